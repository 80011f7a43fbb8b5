using UnityEngine;
using Vuforia;

/// <summary>
/// The Vuforia calls of selfie mode: the object tracker and the camera direction.
/// </summary>
public static class XVuforia
{
    public static void StopTracking()
    {
        Debug.Log("[XVuforia] StopTracking().");
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
    }

    public static void StartTracking()
    {
        Debug.Log("[XVuforia] StartTracking().");
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
    }

    /// <summary>
    /// Switches between the back and the front camera; the camera is restarted in the new
    /// direction.
    /// </summary>
    public static void ToggleCamera()
    {
        CameraDevice.CameraDirection direction = CameraDevice.CameraDirection.CAMERA_FRONT;
        if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            direction = CameraDevice.CameraDirection.CAMERA_BACK;
        }

        Debug.Log("[XVuforia] ToggleCamera(). Camera is now " + direction);

        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
    }
}
