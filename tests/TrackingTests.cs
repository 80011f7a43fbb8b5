/*
 * Checks how the animal follows the image target. It is parented and shown when found, unparented
 * and hidden when lost, and reset after a timeout, and distance states are raised as the camera
 * moves. The constructor enters with the Elephant and records every distance state from then on.
 * Shown looks at the first MeshRenderer, inactive ones included.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrackingTests : GameTest
{
    readonly List<TrackerDistanceState> states = new List<TrackerDistanceState>();

    public TrackingTests()
    {
        EnterGame("Elephant");
        TrackerHandler.Instance.DistanceStateChangeEvent += s => states.Add(s);
    }

    static bool Shown() { return Animals.currentAnimal.GetComponentInChildren<MeshRenderer>(true).enabled; }

    [Fact]
    public void TheAnimalAppearsOnTheTargetFacingTheCameraAndGoesWhenLost()
    {
        GameObject target = GameObject.Find("ImageTarget");
        Run("target found", "frames 5");

        Transform animal = Animals.currentAnimal.transform;
        Assert.True(animal.gameObject.activeSelf);
        Assert.Same(target.transform, animal.parent);
        // When found, the scale is the target's times 1.2. Facing is checked only in the
        // horizontal plane by zeroing y.
        Assert.Equal(target.transform.localScale * 1.2f, animal.localScale);
        Vector3 toCamera = Camera.main.transform.position - animal.position;
        toCamera.y = 0;
        Assert.True(Vector3.Angle(animal.forward, toCamera) < 1f);
        Assert.True(Shown());
        Assert.False(InterfaceScript.instance.gamePanelScript.searchingTarget);
        Assert.True(Logged("Initial track"));

        Run("target lost", "frames 5");
        Assert.False(animal.gameObject.activeSelf);
        Assert.Null(animal.parent);
        Assert.Equal(Vector3.one, animal.localScale);
        Assert.True(InterfaceScript.instance.gamePanelScript.searchingTarget);

        // Disabling and enabling the handler runs its disable and enable steps. It must still
        // react to the target afterwards.
        var handler = target.GetComponent<Vuforia.SafariCentralTrackableEventHandler>();
        handler.enabled = false;
        handler.enabled = true;
        Run("target found", "frames 2");
        Assert.True(animal.gameObject.activeSelf);
    }

    [Fact]
    public void DistanceStatesAreRaisedOnChangeAndExtendedTrackingCounts()
    {
        // At 50 units away only TooFar is raised, and no Initial track is logged.
        Run("camera 0 0 50", "target found", "frames 5");
        Assert.Equal(new[] { TrackerDistanceState.TooFar }, states);
        Assert.False(Logged("Initial track"));

        // Camera distances of about 1.41, 0.14 and 1.41 give InRange, TooClose and InRange.
        // Extended tracking keeps InRange, and losing the target raises None.
        Run("camera 0 1 -1", "frames 2", "camera 0 0.1 -0.1", "frames 2", "camera 0 1 -1", "target extended", "frames 2");
        Assert.Equal(TrackerDistanceState.InRange, states[states.Count - 1]);
        Run("target lost", "frames 2");
        Assert.Equal(new[] { TrackerDistanceState.TooFar, TrackerDistanceState.InRange, TrackerDistanceState.TooClose, TrackerDistanceState.InRange, TrackerDistanceState.None }, states);
        // Initial track is logged exactly once in the whole run.
        Assert.Single(log.FindAll(l => l == "Initial track"));
    }

    [Fact]
    public void AfterTheTimeoutTheAnimalIsResetAndHiddenUntilFoundAgain()
    {
        Run("target found", "frames 5", "target lost");
        Transform model = Animals.currentAnimal.transform.GetChild(0);
        model.localPosition = new Vector3(0.5f, 0, 0.5f);
        // The model is moved off its origin so the reset can be seen. There is no reset 110 frames
        // after the loss, one by 125, and the reset puts the model back at zero and hides it.
        int resets = log.FindAll(l => l == "ResetAnimal").Count;

        Run("frames 110");
        Assert.Equal(resets, log.FindAll(l => l == "ResetAnimal").Count);
        Run("frames 15");
        Assert.Equal(resets + 1, log.FindAll(l => l == "ResetAnimal").Count);
        Assert.Equal(Vector3.zero, model.localPosition);
        Assert.False(Shown());

        Run("target found", "frames 2");
        Assert.True(Shown());
    }
}
