/*
 * ScriptableObject bundling details, platform and state, which Game.Awake copies via Instantiate
 * and then initializes.
 */
using UnityEngine;

public class GameWrapper : ScriptableObject
{
    public GameDetails details = new GameDetails();
    public GamePlatform platform = new GamePlatform();
    public GameState state = new GameState();

    public void Initialize()
    {

    }
}
