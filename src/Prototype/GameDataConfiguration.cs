/*
 * ScriptableObject referencing the GameDataWrapper asset; Reload reloads it from Resources at
 * Data/GameDataWrapper.
 */
using UnityEngine;

namespace Prototype
{
    public class GameDataConfiguration : ScriptableObject
    {
        public GameDataWrapper data;

        public void Reload()
        {
            data = Resources.Load<GameDataWrapper>("Data/GameDataWrapper");
        }
    }
}
