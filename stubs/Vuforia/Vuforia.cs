// Stand-in for the Vuforia AR plug-in (the device is not rebuilt): a trackable that holds the
// status the host says the camera sees and tells its registered handlers, the object tracker that
// runs until stopped, and the camera device with its back and front cameras.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE = 0, LIMITED = 1, DETECTED = 2, TRACKED = 3, EXTENDED_TRACKED = 4 }

        [SerializeField] private string mTrackableName = "Target";
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get { return mTrackableName; } }
        public Status CurrentStatus { get; private set; } = Status.NO_POSE;

        public void RegisterTrackableEventHandler(ITrackableEventHandler aHandler) { if (!handlers.Contains(aHandler)) handlers.Add(aHandler); }
        public bool UnregisterTrackableEventHandler(ITrackableEventHandler aHandler) { return handlers.Remove(aHandler); }

        /// <summary>What the camera sees now (the host's part): every registered handler hears the change.</summary>
        public void SetStatus(Status aStatus)
        {
            Status previous = CurrentStatus;
            CurrentStatus = aStatus;
            foreach (var h in handlers.ToList()) h.OnTrackableStateChanged(previous, aStatus);
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; } = true;
        public bool Start() { IsActive = true; return true; }
        public void Stop() { IsActive = false; }
    }

    public class ObjectTracker : Tracker { }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; private set; } = new TrackerManager();
        readonly Dictionary<System.Type, Tracker> trackers = new Dictionary<System.Type, Tracker>();

        public T GetTracker<T>() where T : Tracker, new()
        {
            if (!trackers.TryGetValue(typeof(T), out var t)) trackers[typeof(T)] = t = new T();
            return (T)t;
        }

        /// <summary>A fresh device, as at a new start (between tests).</summary>
        public static void Reset() { Instance = new TrackerManager(); CameraDevice.Instance = new CameraDevice(); }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public static CameraDevice Instance { get; internal set; } = new CameraDevice();
        CameraDirection direction = CameraDirection.CAMERA_BACK;

        public bool Init(CameraDirection aDirection) { direction = aDirection == CameraDirection.CAMERA_DEFAULT ? CameraDirection.CAMERA_BACK : aDirection; return true; }
        public bool Deinit() { return true; }
        public bool Start() { return true; }
        public bool Stop() { return true; }
        public CameraDirection GetCameraDirection() { return direction; }
    }
}
