/*
 * Checks selfie mode. The animal moves in front of the front camera, pointer input pans, zooms and
 * turns it within bounds, and pressing the button again returns it to tracking. IntoSelfie enters
 * with the Elephant on its target and waits 35 frames for the switch. The base class sets a Linux
 * platform, so the iOS tests set iPhone first.
 */
using UnityEngine;
using Vuforia;
using Xunit;

public class SelfieTests : GameTest
{
    Transform Animal() { return Animals.currentAnimal.transform; }

    void IntoSelfie() { EnterGame("Elephant"); Run("target found", "frames 5", "click SelfieButton", "frames 35"); }

    static Vector3 ToCamera(Transform t) { return Camera.main.transform.position - t.position; }

    [Fact]
    public void SelfieModePutsTheAnimalBeforeTheFrontCameraAndBack()
    {
        IntoSelfie();
        // In selfie mode the animal sits at (0, 0, 5), facing the camera within 0.1°. Tracking is
        // stopped and the front camera is on.
        Assert.Equal(new Vector3(0, 0, 5), Animal().position);
        Assert.True(Vector3.Angle(Animal().forward, ToCamera(Animal())) < 0.1f);
        Assert.NotNull(Animal().GetComponent<SelfieObjectController>());
        Assert.False(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Assert.Null(Camera.main.GetComponent<InvertCullingScript>());

        // A 200-pixel drag must move x by 3.5 × 200 / 1920 ≈ 0.365. Scrolling 10 brings z from 5
        // to 1.
        Run("tap 960 540", "drag 1160 540");
        Assert.Equal(3.5f * 200f / 1920f, Animal().position.x, 3);
        Run("release 1160 540", "scroll 10");
        Assert.Equal(1f, Animal().position.z, 3);
        // Losing the target in selfie mode must leave the tracker's status at TRACKED.
        Run("target lost", "frames 2");
        Assert.Equal(TrackableBehaviour.Status.TRACKED, TrackerHandler.Instance.Status);

        Run("click SelfieButton", "frames 2");
        Assert.Null(Animal().GetComponent<SelfieObjectController>());
        Assert.True(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        Assert.True(Animal().localScale.y > 0);
        Assert.True(Camera.main.GetComponent<ARCameraFocus>().enabled);
    }

    [Fact]
    public void SelfieModeShowsTheAnimalAfterTheTargetWasLost()
    {
        EnterGame("Elephant");
        Run("target found", "frames 5", "target lost", "frames 5", "click SelfieButton", "frames 35");
        Assert.True(Animals.currentAnimal.activeSelf);
        Assert.Equal(new Vector3(0, 0, 5), Animal().position);
        Assert.NotNull(Animal().GetComponent<SelfieObjectController>());
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
    }

    [Fact]
    public void PanAndZoomStayInsideTheBounds()
    {
        IntoSelfie();
        // 5 · tan 30° ≈ 2.887 is the y limit and 2.887 × 16 / 9 ≈ 5.132 is the x limit that a huge
        // drag is clamped to. Scrolling far back clamps z at 10.
        float halfHeight = 5f * Mathf.Tan(30f * Mathf.Deg2Rad);
        Run("tap 0 0", "drag 9000 9000", "release 9000 9000");
        Assert.Equal(halfHeight * 16f / 9f, Animal().position.x, 3);
        Assert.Equal(halfHeight, Animal().position.y, 3);
        Run("scroll -100");
        Assert.Equal(10f, Animal().position.z, 3);
    }

    [Fact]
    public void RotatingKeepsTheRollAtZero()
    {
        IntoSelfie();
        Quaternion before = Animal().rotation;
        Run("rightdrag 900 500", "rightdrag 1100 800", "rightdrag 1300 300", "release 1300 300");
        Assert.NotEqual(before, Animal().rotation);
        // Euler z may come back just below 360, so values near either end count as zero roll.
        float z = Animal().eulerAngles.z;
        Assert.True(z < 0.01f || z > 359.99f);
    }

    [Fact]
    public void OnIOSTheCameraInvertsCullingWhileTheControllerIsOn()
    {
        // The platform is set before IntoSelfie so that it is already iPhone when selfie mode
        // starts.
        Application.platform = RuntimePlatform.IPhonePlayer;
        IntoSelfie();
        Assert.NotNull(Camera.main.GetComponent<InvertCullingScript>());
        Assert.True(Animal().localScale.y < 0);

        Run("click SelfieButton", "frames 2");
        Assert.Null(Camera.main.GetComponent<InvertCullingScript>());
        Assert.False(GL.invertCulling);
        Assert.True(Animal().localScale.y > 0);
    }

    [Fact]
    public void OnIOSASmallPanMovesTheAnimalALittle()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        IntoSelfie();
        // A 20-pixel pan must move the animal less than half a unit on each axis.
        Run("tap 960 540", "drag 980 540", "release 980 540");
        Assert.InRange(Animal().position.x, -0.5f, 0.5f);
        Assert.InRange(Animal().position.y, -0.5f, 0.5f);
    }
}
