/*
 * Moves an animal to a tapped marker in one timed hop. A marker event from the base class, or a
 * SetGoal call, records the start position and the goal and resets the hop clock. While the animal
 * is grounded, LateUpdate turns it toward the goal; once SetAirborne("true") arrives, it lerps the
 * position from start to goal over a fixed 0.35 seconds. SetAirborne("false") marks the hop done,
 * and JumpDone ends the walk, clears the marker and stops the walking animation. PauseWalk,
 * ResumeWalk and SetGoal share isWalkPaused, so a goal set during a pause does not restart motion.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AnimalJumpScript : AnimalWalkBaseScript
{
    /// <summary>
    /// When true, Start multiplies the distance, speed and rotation fields below by the parent's x
    /// scale, once.
    /// </summary>
    [SerializeField]
    bool recalculateOnSize = true;

    [SerializeField]
    private float walkSpeed;

    [SerializeField]
    private float stopDistance;

    [SerializeField]
    private float markerRemoveDistance;

    /// <summary>
    /// A new goal must lie strictly farther than this from the current one to be accepted.
    /// </summary>
    [SerializeField]
    private float minimumGoalDistanceToChangeGoals;

    [SerializeField]
    [Range(0, 1f)]
    private float rotationSpeed;

    /// <summary>
    /// Used in ResetRotationMovement as the lower limit, in seconds, on the look-at tween's
    /// duration.
    /// </summary>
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
    /// Starts at Vector3.zero, so a first goal within minimumGoalDistanceToChangeGoals of the world
    /// origin is rejected.
    /// </summary>
    private Vector3 activeGoal;

    private TouchTargetVisuals targetVisual;
    private Tween rotateTween;

    private bool isWalkPaused;

    [Header("Jumping")]
    public bool isAirborne = false;
    [Header("Jumping")]
    public bool isJumpDone = false;

    public Vector3 startPosition;
    public float distanceToGoal;
    /// <summary>
    /// sourceDurationToGoal is the hop length in seconds and durationToGoal the time elapsed so
    /// far; their ratio is the lerp fraction in MoveToGoal.
    /// </summary>
    public float sourceDurationToGoal;
    public float durationToGoal;
    public float maxYHeight;
    float startAirborneTime;
    public float airBorneTime = 0.35f;

    public void SetGoal(Vector3 goal)
    {
        // A goal no farther than the threshold is ignored entirely, so a hop already in progress
        // is left untouched.
        if (GoalsFarEnoughApart(goal, activeGoal))
        {
            if (!isWalkPaused)
            {
                IsWalking = true;
            }
            // The start point is captured here because MoveToGoal always lerps from it, not from
            // the moving position.
            startPosition = transform.position;
            activeGoal = ReturnGoalWithIgnoredAxes(goal);
            CalculateJumpParameters();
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
            // Aims again with a fresh DOLookAt tween, because PauseWalk killed the previous one.
            ResetRotationMovement();
            isWalkPaused = false;
        }
    }

    protected override void OnTouchTargetPlace(TouchTargetVisuals _targetVisuals)
    {
        // A marker placed closer than markerRemoveDistance to the animal is dropped at once and
        // never becomes a goal.
        if (InMarkerRemoveDistance(_targetVisuals.transform.position))
        {
            _targetVisuals.RemoveImmediate();

            return;
        }

        // This is stored before the distance check, so RemoveTargetVisuals below removes this new
        // marker rather than the previous one.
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
        // Scaling runs before subscribing, so every marker event sees the scaled distances;
        // animatorComponent stays null until the last call.
        RecalculateVars();
        ListenToTouchVisualsIfPossible();
        GetAnimatorComponent();
    }

    public void StopAll()
    {
        IsWalking = false;

        // The null check lets StopAll run before Start has fetched the Animator.
        if (animatorComponent != null)
            animatorComponent.SetBool(walkingAnimationVariable, false);

        KillRotateTween();
        RemoveTargetVisuals();
    }

    private void RecalculateVars()
    {
        if (!recalculateOnSize)
            return;

        // This needs a parent transform and uses only its x scale; for example, a parent scale of
        // 0.1 turns a stopDistance of 2 into 0.2.
        float scaleMul = transform.parent.transform.localScale.x;

        walkSpeed *= scaleMul;
        stopDistance *= scaleMul;
        markerRemoveDistance *= scaleMul;
        minimumGoalDistanceToChangeGoals *= scaleMul;
        rotationSpeed *= scaleMul;
    }

    private void LateUpdate()
    {
        // Grounded phase: each frame closes 70% of the remaining turn toward the goal, so facing
        // settles within a few frames.
        if (IsWalking && !isAirborne && !isJumpDone)
        {
            var cacheRotation = Quaternion.LookRotation(
                  (activeGoal - transform.position).normalized);
            transform.rotation = Quaternion.Lerp(transform.rotation,
                   cacheRotation, .7f);

        }

        // Airborne phase: keeps facing the goal and advances the hop; the zero check skips
        // LookRotation once the animal is on the goal.
        if (IsWalking && !IsAsleep && isAirborne)
        {
            Vector3 heading = (activeGoal - transform.position).normalized;
            if (heading != Vector3.zero)
            {
                var cacheRotation = Quaternion.LookRotation(
                       (activeGoal - transform.position).normalized);
                transform.rotation = Quaternion.Lerp(transform.rotation,
                       cacheRotation, .7f);
            }
            MoveToGoal();
        }
    }

    void MoveToGoal()
    {
        // Elapsed time is capped at the hop length, so the fraction stops at 1 and the animal
        // rests exactly on the goal. For example, 0.175 s into a 0.35 s hop gives 0.5, the
        // midpoint of a straight line.
        durationToGoal = Mathf.Min(sourceDurationToGoal, durationToGoal + Time.deltaTime);
        transform.position = Vector3.Lerp(startPosition, activeGoal, durationToGoal / sourceDurationToGoal);

        animatorComponent.SetBool(walkingAnimationVariable, true);
    }

    private void ResetRotationMovement()
    {
        KillRotateTween();

        float angle = Vector3.Angle(transform.forward, activeGoal - transform.position);

        // Larger angles give shorter tweens: with a rotationSpeed of 0.5, a 90° turn takes 90/90 =
        // 1 s and a 0° one takes 2 s. The 1e-9 keeps a rotationSpeed of 0 from dividing by zero.
        float timeToRotate = ((180 - angle) / (rotationSpeed * 180 + 1e-9f));

        // The clamp sets only a lower bound; there is no upper limit.
        timeToRotate = Mathf.Clamp(timeToRotate, minimumAngularSpeed, Mathf.Infinity);

        rotateTween = transform.DOLookAt(activeGoal, timeToRotate).SetEase(Ease.Linear);
    }

    private void KillRotateTween()
    {
        if (rotateTween != null)
            rotateTween.Kill();
    }

    /// <summary>
    /// Does nothing while not walking; once within stopDistance, it stops the walk, the animation,
    /// the tween and the marker.
    /// </summary>
    private void CheckReachedGoalAndStop(Vector3 goal)
    {
        if (!IsWalking)
            return;

        if (!IsInStoppingDistance(goal))
            return;

        IsWalking = false;
        animatorComponent.SetBool(walkingAnimationVariable, false);
        KillRotateTween();
        RemoveTargetVisuals();
    }

    private bool GoalsFarEnoughApart(Vector3 goal1, Vector3 goal2)
    {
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
        // Returns the signed yaw in the animal's local frame, positive to the right; for example,
        // a local point at (1, 0, 1) gives 45°.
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

    private void CalculateJumpParameters()
    {
        distanceToGoal = Vector3.Distance(transform.position, activeGoal);
        // Sets a fixed hop length; durationToGoal restarts at zero so the next hop begins at
        // startPosition.
        sourceDurationToGoal = 0.35f;
        durationToGoal = 0f;
        walkSpeed = distanceToGoal / durationToGoal;
        maxYHeight = transform.position.y + 5f;
        // Both flags are reset so LateUpdate goes back to the grounded turning branch until
        // SetAirborne arrives.
        isJumpDone = false;
        isAirborne = false;
        // start animation
        animatorComponent.SetBool(walkingAnimationVariable, true);
    }

    public void SetAirborne(string aBoolAsString)
    {
        // bool.Parse accepts only "true" or "false" (in any case, with surrounding spaces allowed)
        // and throws FormatException for any other text.
        isAirborne = bool.Parse(aBoolAsString);
        // Landing marks the hop done, which stops grounded turning; taking off records the
        // take-off time.
        if (!isAirborne)
        {
            isJumpDone = true;
        }
        if (isAirborne)
        {
            startAirborneTime = Time.time;
        }
    }

    public void JumpDone()
    {
        // Clears isAirborne but not isJumpDone, so the grounded branch stays off until the next
        // CalculateJumpParameters.
        IsWalking = false;
        isAirborne = false;
        RemoveTargetVisuals();
        animatorComponent.SetBool(walkingAnimationVariable, false);
    }

}
