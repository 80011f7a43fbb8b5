using UnityEngine;

/// <summary>
/// Stands for the AR camera's autofocus component on the rendering camera. Selfie mode switches it
/// off and on.
/// </summary>
public class ARCameraFocus : MonoBehaviour
{
}
