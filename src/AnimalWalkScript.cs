/*
 * Walks an animal toward the latest tapped marker by moving it along its own forward axis and
 * steering with a look-at tween. Goals come from the base class's marker event or from SetGoal.
 * Each LateUpdate, while the animal is walking and awake, it sets the animator speed to the
 * animal's multiplier, steps forward and restarts the tween. It also hides the marker once the
 * animal is close and stops it within stopDistance. PauseWalk, ResumeWalk and SetGoal share
 * isWalkPaused, so a goal set during a pause does not restart the walk.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Prototype;

public class AnimalWalkScript : AnimalWalkBaseScript
{
    [SerializeField]
    bool recalculateOnSize = true;

    [SerializeField]
    private float walkSpeed;

    [SerializeField]
    private float stopDistance;

    [SerializeField]
    private float markerRemoveDistance;

    [SerializeField]
    private float minimumGoalDistanceToChangeGoals;

    [SerializeField]
    [Range(0, 1f)]
    private float rotationSpeed;

    [SerializeField]
    private float minimumAngularSpeed;

    [SerializeField]
    string walkingAnimationVariable = "Walking";

    public delegate void MoveEvent();

    public MoveEvent CloseToGoalEvent;

    public bool IsIgnoringYAxis;
    public bool IsAsleep;
    public bool IsWalking;

    /// <summary>
    /// Copied in Start from the current animal's data; it is applied as animator speed only while
    /// walking, and arrival resets the speed to 1.
    /// </summary>
    public float walkingSpeedMultiplier;

    private Vector3 activeGoal;

    private TouchTargetVisuals targetVisual;
    private Tween rotateTween;

    private bool isWalkPaused;
    public float angle;

    [Header("Test")]

    public float turnAngSpeed = 25;
    public float forwardSpeed = .25f;
    public float turnSpeedMultiplier = .6f;

    public void SetGoal(Vector3 goal)
    {
        if (GoalsFarEnoughApart(goal, activeGoal))
        {
            if (!isWalkPaused)
            {
                IsWalking = true;
            }
            
            // Only the goal changes; the walk carries on from the current position and facing.
            activeGoal = ReturnGoalWithIgnoredAxes(goal);
        }
    }

    public void PauseWalk()
    {
        if (IsWalking)
        {
            IsWalking = false;
            KillRotateTween();
            isWalkPaused = true;
        }
    }

    public void ResumeWalk()
    {
        if (isWalkPaused)
        {
            IsWalking = true;
            // Steers again with a fresh tween, because PauseWalk killed the previous one.
            ResetRotationMovement();
            isWalkPaused = false;
        }
    }

    protected override void OnTouchTargetPlace(TouchTargetVisuals _targetVisuals)
    {
        // A marker placed closer than markerRemoveDistance is dropped at once; the marker is
        // stored before the goal check, so a rejected marker removes itself.
        if (InMarkerRemoveDistance(_targetVisuals.transform.position))
        {
            _targetVisuals.RemoveImmediate();

            return;
        }

        targetVisual = _targetVisuals;

        if (!GoalsFarEnoughApart(activeGoal, _targetVisuals.transform.position))
        {
            RemoveTargetVisuals();
            return;
        }

        SetGoal(_targetVisuals.transform.position);
    }

    private void Start()
    {
        RecalculateVars();
        ListenToTouchVisualsIfPossible();
        GetAnimatorComponent();

        walkingSpeedMultiplier = GameData.animals.currentARAnimal.speedMultiplier;
    }

    public void StopAll()
    {
        IsWalking = false;

        if (animatorComponent != null)
            animatorComponent.SetBool(walkingAnimationVariable, false);

        KillRotateTween();
        RemoveTargetVisuals();
        transform.Reset();
    }

    private void RecalculateVars()
    {
        if (!recalculateOnSize)
            return;

        // This needs a parent transform; for example, a parent x scale of 0.5 halves walkSpeed and
        // every distance threshold.
        float scaleMul = transform.parent.transform.localScale.x;

        walkSpeed *= scaleMul;
        stopDistance *= scaleMul;
        markerRemoveDistance *= scaleMul;
        minimumGoalDistanceToChangeGoals *= scaleMul;
        rotationSpeed *= scaleMul;
    }

    private void LateUpdate()
    {
        if (IsWalking && !IsAsleep)
        {
            animatorComponent.speed = walkingSpeedMultiplier;
            MoveToGoal();
        }

        // Runs every frame, walking or not, so the marker can vanish before the animal actually
        // stops.
        if (InMarkerRemoveDistance(activeGoal))
            RemoveTargetVisuals();

        CheckReachedGoalAndStop(activeGoal);
    }

    private void MoveToGoal()
    {
        // Moves along the current facing, not straight at the goal, so the path curves while the
        // tween turns the animal; for example, a walkSpeed of 0.5 at 60 fps moves about 0.0083
        // units per frame.
        transform.Translate(transform.forward * walkSpeed * Time.deltaTime, Space.World);
        // Restarting the tween every frame recomputes its duration from the new angle. For
        // example, a 45° turn at a rotationSpeed of 1 gives (180 − 45)/180 = 0.75 s.
        ResetRotationMovement();

        animatorComponent.SetBool(walkingAnimationVariable, true);
    }

    private void ResetRotationMovement()
    {
        KillRotateTween();

        float angle = Vector3.Angle(transform.forward, activeGoal - transform.position);

        float timeToRotate = ((180 - angle) / (rotationSpeed * 180 + 1e-9f));

        timeToRotate = Mathf.Clamp(timeToRotate, minimumAngularSpeed, Mathf.Infinity);

        rotateTween = transform.DOLookAt(activeGoal, timeToRotate).SetEase(Ease.Linear);
    }

    private void KillRotateTween()
    {
        if (rotateTween != null)
            rotateTween.Kill();
    }

    private void CheckReachedGoalAndStop(Vector3 goal)
    {
        if (!IsWalking)
            return;

        if (!IsInStoppingDistance(goal))
            return;

        IsWalking = false;
        animatorComponent.SetBool(walkingAnimationVariable, false);
        // Undoes the walking multiplier set in LateUpdate.
        animatorComponent.speed = 1;
        KillRotateTween();
        RemoveTargetVisuals();
    }

    private bool GoalsFarEnoughApart(Vector3 goal1, Vector3 goal2)
    {
        // Uses a strict comparison, so a distance exactly equal to the threshold is rejected.
        return Vector3.Distance(goal1, goal2) > minimumGoalDistanceToChangeGoals;
    }

    private Vector3 ReturnGoalWithIgnoredAxes(Vector3 goal)
    {
        if (IsIgnoringYAxis)
            goal = new Vector3(goal.x, transform.position.y, goal.z);

        return goal;
    }

    private float GetAngleToTarget(Vector3 targetPosition)
    {
        Vector3 locPos = transform.InverseTransformPoint(targetPosition);
        return Mathf.Atan2(locPos.x, locPos.z) * Mathf.Rad2Deg;
    }

    private void RemoveTargetVisuals()
    {
        if (targetVisual != null)
            targetVisual.Remove();
    }

    private bool InMarkerRemoveDistance(Vector3 goal)
    {
        return Vector3.Distance(transform.position, goal) < markerRemoveDistance;
    }

    private bool IsInStoppingDistance(Vector3 goal)
    {
        return Vector3.Distance(transform.position, goal) < stopDistance;
    }
}
