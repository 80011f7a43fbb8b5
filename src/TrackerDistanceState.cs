/// <summary>
/// Camera distance to the tracked target; None while the target is not tracked.
/// </summary>
public enum TrackerDistanceState { None, TooClose, InRange, TooFar }
