/*
 * Checks tap-to-move. A tap places a marker and a ripple, the Elephant walks or the Lemur jumps to
 * it, and the marker goes when the animal arrives. OnTarget finds the target first so the animal
 * is out. Model is the animal's first child, which carries the movement scripts, and Flat measures
 * distance with height ignored.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class TapToMoveTests : GameTest
{
    void OnTarget(string anAnimal) { EnterGame(anAnimal); Run("target found", "frames 5"); }

    static Transform Model() { return Animals.currentAnimal.transform.GetChild(0); }

    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

    [Fact]
    public void TheElephantWalksToTheMarkerAndStops()
    {
        OnTarget("Elephant");
        Run("tap 900 500", "frames 2");
        GameObject marker = GameObject.Find("Touch Target Pivot");
        Assert.NotNull(GameObject.Find("Ripple(Clone)"));
        Vector3 goal = marker.transform.position;
        // The marker sits 0.1 above the ground plane.
        Assert.Equal(0.1f, goal.y, 3);

        Run("release 900 500", "frames 10");
        Assert.True(Model().GetComponent<Animator>().GetBool("Walking"));
        Run("frames 200");
        // After 200 frames the model must be within 0.02 × 1.2 = 0.024 of the goal, and more than
        // 0.1 from the origin.
        Assert.True(Flat(Model().position, goal) < 0.02f * 1.2f);
        Assert.True(Flat(Model().position, Vector3.zero) > 0.1f);
        Assert.False(Model().GetComponent<Animator>().GetBool("Walking"));
        // Unity's == reports a destroyed object as null while the C# reference is not null, so
        // Assert.Null would not pass here.
        Assert.True(marker == null);
        Assert.Null(GameObject.Find("Ripple(Clone)"));

        // A second tap after arriving starts a new walk.
        Run("tap 1200 300", "release 1200 300", "frames 10");
        Assert.True(Model().GetComponent<AnimalWalkScript>().IsWalking);
    }

    [Fact]
    public void AMarkerMovedAndPlacedAgainBobsOnceAndADestroyedAnimalHearsNoMore()
    {
        OnTarget("Elephant");
        Run("tap 500 200", "release 500 200", "frames 70");
        GameObject marker = GameObject.Find("Touch Target Pivot");
        int playing = DOTween.TotalPlayingTweens();
        // The camera is moved before a tap near the bottom edge and a drag. Placing the marker
        // again must reuse the same marker and start no extra tween.
        Run("camera 0 0.5 -3", "tap 900 1070", "drag 900 300", "release 900 300", "frames 70");
        Assert.Same(marker, GameObject.Find("Touch Target Pivot"));
        Assert.Equal(playing, DOTween.TotalPlayingTweens());

        // Once the animal is destroyed and a frame passes, nothing is left subscribed to the place
        // event.
        Object.Destroy(Animals.currentAnimal);
        Run("frames 1");
        Assert.Null(InputManager.Instance.GetComponent<InputVisuals>().TouchTargetPlaceEvent);
    }

    [Fact]
    public void TheLemurJumpsToTheMarker()
    {
        OnTarget("Lemur");
        Run("tap 700 400", "frames 2");
        Vector3 goal = GameObject.Find("Touch Target Pivot").transform.position;
        // Three frames after release the Lemur is still grounded and more than 0.3 away. It is
        // airborne after 10 more frames and has landed on the goal after 30 more.
        Run("release 700 400", "frames 3");
        var jump = Model().GetComponent<AnimalJumpScript>();
        Assert.False(jump.isAirborne);
        Assert.True(Flat(Model().position, goal) > 0.3f);
        Run("frames 10");
        Assert.True(jump.isAirborne);
        Run("frames 30");
        Assert.True(jump.isJumpDone);
        Assert.False(jump.IsWalking);
        Assert.True(Flat(Model().position, goal) < 0.001f);
        Run("frames 20");
        Assert.Null(GameObject.Find("Touch Target Pivot"));
    }

    [Fact]
    public void GoalRulesTapOnTheAnimalCloseGoalsAndPause()
    {
        OnTarget("Elephant");
        // A tap at the screen centre hits the animal itself, so no marker is placed and it does
        // not walk.
        Run("tap 960 540", "release 960 540", "frames 1");
        var walk = Model().GetComponent<AnimalWalkScript>();
        Assert.Null(GameObject.Find("Touch Target Pivot"));
        Assert.False(walk.IsWalking);

        // (0.03, 0, 0.03) is about 0.042 away, too close to start walking, while (1, 0, 0) is far
        // enough.
        walk.SetGoal(new Vector3(0.03f, 0f, 0.03f));
        Assert.False(walk.IsWalking);
        walk.SetGoal(new Vector3(1f, 0f, 0f));
        Assert.True(walk.IsWalking);
        Run("frames 5");
        // While paused the position must not change over 20 frames. After resume it moves again.
        walk.PauseWalk();
        Vector3 paused = Model().position;
        Run("frames 20");
        Assert.Equal(paused, Model().position);
        walk.ResumeWalk();
        Run("frames 20");
        Assert.NotEqual(paused, Model().position);
    }

    [Fact]
    public void InputManagerReportsStartDownAndUpOnly()
    {
        OnTarget("Elephant");
        var states = new List<TouchState>();
        InputManager.Instance.TouchEvent += t => states.Add(t.State);
        // A drag between tap and release still gives a single Down, with Start before it and Up
        // after.
        Run("tap 700 400", "drag 710 400", "release 710 400", "frames 3");
        Assert.Equal(new[] { TouchState.Start, TouchState.Down, TouchState.Up }, states);
    }
}
