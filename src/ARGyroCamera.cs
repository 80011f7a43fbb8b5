using UnityEngine;

/// <summary>
/// Stands for the gyroscope camera controller on the rendering camera. Selfie mode switches it off
/// and on.
/// </summary>
public class ARGyroCamera : MonoBehaviour
{
}
