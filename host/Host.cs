// The console host: the engine's and the person's part. It builds the scenes (Scenes.cs), starts
// the game as the engine would, steps frames at a fixed time step, and feeds the input a person
// and the camera would give, one typed command a line. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Vuforia;

public static class Host
{
    public const float FrameTime = 1f / 60f;
    static readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

    public static void Main()
    {
        // The servers the game calls by URL: one stand-in on loopback, and every request pointed at it.
        var tokens = (Environment.GetEnvironmentVariable("GAME_SERVER_PAGE_TOKENS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        var server = new Servers.StandInServer(tokens, Environment.GetEnvironmentVariable("GAME_SERVER_FALLBACK_TOKEN") ?? "fallbackToken", Environment.GetEnvironmentVariable("GAME_SERVER_CONDIMENT") ?? "salt");
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_WEB_REDIRECT"))) server.Redirect();
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = Execute(line);
            if (output.Length > 0) Console.Write(output);
        }
    }

    /// <summary>Starts the game afresh, as the engine starts it.</summary>
    public static void Start()
    {
        Player.Reset();
        fingers.Clear();
        Player.sceneBuilder = Scenes.Build;
        Player.Start(typeof(Game).Assembly, "Main");
    }

    public static void Frames(int aCount) { for (int i = 0; i < aCount; i++) Player.Step(FrameTime); }

    static float F(string aText) { return float.Parse(aText, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; returns what it prints.</summary>
    public static string Execute(string aLine)
    {
        string[] a = aLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        switch (a[0])
        {
            case "frames":
                Frames(int.Parse(a[1]));
                return "";
            case "click":
                return Click(a[1]) ? "" : "click: no shown button named " + a[1] + "\n";
            case "look":
                return Look();
            case "key":
                Hold(a[1], true);
                Frames(1);
                Hold(a[1], false);
                Frames(1);
                return "";
            case "hold":
            case "up":
                Hold(a[1], a[0] == "hold");
                Frames(1);
                return "";
            case "swipe":
                GameObject panel = GameObject.Find(a[1]);
                if (panel == null) return "swipe: no shown object named " + a[1] + "\n";
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                EventSystem.Drag(panel, centre, centre + new Vector2(F(a[2]), F(a[3])));
                Frames(1);
                return "";
            case "tap":
            case "drag":
            case "release":
            case "rightdrag":
                Input.mousePosition = new Vector3(F(a[1]), F(a[2]), 0f);
                Input.SetMouseButton(a[0] == "rightdrag" ? 1 : 0, a[0] != "release");
                if (a[0] == "release") Input.SetMouseButton(1, false);
                Frames(1);
                return "";
            case "scroll":
                Input.SetAxis("Mouse ScrollWheel", F(a[1]));
                Frames(1);
                return "";
            case "touches":
                Touches(a.Skip(1).Select(F).ToArray());
                Frames(1);
                return "";
            case "target":
                var status = a[1] == "found" ? TrackableBehaviour.Status.TRACKED : a[1] == "extended" ? TrackableBehaviour.Status.EXTENDED_TRACKED : TrackableBehaviour.Status.NO_POSE;
                UnityEngine.Object.FindObjectOfType<TrackableBehaviour>().SetStatus(status);
                return "";
            case "camera":
                PlaceCamera(GameObject.Find("ARCamera").transform, new Vector3(F(a[1]), F(a[2]), F(a[3])));
                return "";
            case "login":
                var answer = a[1] == "accept" ? FB.LoginAnswer.Accept : a[1] == "cancel" ? FB.LoginAnswer.Cancel : FB.LoginAnswer.Error;
                FB.AnswerLogin(answer, a.Length > 2 ? a[2] : null, a.Length > 3 ? a[3] : null, a.Length > 4 ? a[4] : null);
                return "";
            case "platform":
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), a[1]);
                return "";
            default:
                return "unknown command: " + a[0] + "\n";
        }
    }

    /// <summary>The AR camera at aPosition, looking at the target at the origin.</summary>
    public static void PlaceCamera(Transform anARCamera, Vector3 aPosition)
    {
        anARCamera.position = aPosition;
        anARCamera.rotation = Quaternion.LookRotation(-aPosition, Vector3.up);
    }

    static void Hold(string aName, bool aHeld)
    {
        if (Enum.TryParse(aName, out KeyCode key)) Input.SetKey(key, aHeld);
        else Input.SetButton(aName, aHeld);
    }

    static void Touches(float[] aPoints)
    {
        var touches = new List<Touch>();
        for (int i = 0; i + 1 < aPoints.Length; i += 2)
        {
            var pos = new Vector2(aPoints[i], aPoints[i + 1]);
            int id = i / 2;
            TouchPhase phase = !fingers.ContainsKey(id) ? TouchPhase.Began : fingers[id] == pos ? TouchPhase.Stationary : TouchPhase.Moved;
            touches.Add(new Touch { fingerId = id, position = pos, phase = phase });
            fingers[id] = pos;
        }
        foreach (int gone in fingers.Keys.Where(k => k >= touches.Count).ToList()) fingers.Remove(gone);
        Input.touchSupported = true;
        Input.SetTouches(touches.ToArray());
    }

    /// <summary>A person waits (up to five seconds) for the named button to show, then clicks it.</summary>
    static bool Click(string aName)
    {
        for (int i = 0; i < 300; i++)
        {
            GameObject go = GameObject.Find(aName);
            if (go != null && go.GetComponent<EventTrigger>() != null && EventSystem.Click(go))
            {
                Frames(1);
                return true;
            }
            Frames(1);
        }
        return false;
    }

    static string Look()
    {
        var sb = new StringBuilder();
        var canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            foreach (Transform child in canvas.transform)
            {
                if (!child.gameObject.activeSelf) continue;
                sb.Append(child.GetComponent<PanelScript>() != null ? "Panel " : "Shown ").Append(child.name).Append('\n');
                foreach (var text in child.GetComponentsInChildren<TMP_Text>())
                {
                    sb.Append("  ").Append(text.name).Append(": ").Append(text.text).Append('\n');
                }
                foreach (var image in child.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.sprite != null))
                {
                    sb.Append("  ").Append(image.name).Append(": picture ").Append(image.sprite.name).Append(' ').Append(image.sprite.rect.width).Append('x').Append(image.sprite.rect.height)
                      .Append(image.transform.parent is RectTransform box ? ", in " + box.sizeDelta : "").Append('\n');
                }
            }
        }
        if (Prototype.GameData.initialized && Prototype.GameData.animals.currentARAnimal != null && !string.IsNullOrEmpty(Prototype.GameData.animals.currentARAnimal.prefabName))
        {
            var data = Prototype.GameData.animals.currentARAnimal;
            sb.Append("Chosen animal: ").Append(data.prefabName).Append(", photos left ").Append(data.amountOfPhotosLeft)
              .Append(data.isSilver ? ", silver" : "").Append(data.isBronze ? ", bronze" : "").Append('\n');
        }
        GameObject animal = Animals.currentAnimal;
        if (animal != null)
        {
            Transform t = animal.transform;
            sb.Append("Animal ").Append(animal.name).Append(animal.activeSelf ? " shown" : " hidden")
              .Append(", parent ").Append(t.parent != null ? t.parent.name : "none")
              .Append(", at ").Append(t.position).Append(", model at ").Append(t.GetChild(0).position).Append(", scale ").Append(t.localScale).Append('\n');
            sb.Append("  components: ").Append(string.Join(", ", t.GetComponents<Component>().Select(c => c.GetType().Name))).Append('\n');
            sb.Append("  model: ").Append(string.Join(", ", t.GetChild(0).GetComponents<Component>().Select(c => c.GetType().Name))).Append('\n');
            var anim = t.GetChild(0).GetComponent<Animator>();
            if (anim != null) sb.Append("  Walking ").Append(anim.GetBool("Walking")).Append(", renderers ").Append(t.GetComponentInChildren<Renderer>(true).enabled ? "on" : "off").Append('\n');
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector3 toCam = cam.transform.position - t.position;
                toCam.y = 0f;
                sb.Append("  angle to camera ").Append(Vector3.Angle(t.forward, toCam).ToString("F1", CultureInfo.InvariantCulture)).Append('\n');
            }
        }
        var tracker = UnityEngine.Object.FindObjectOfType<TrackerHandler>();
        if (tracker != null)
        {
            object distance = typeof(TrackerHandler).GetField("currentDistanceState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tracker);
            sb.Append("Tracking ").Append(tracker.Status).Append(", distance ").Append(distance)
              .Append(", camera ").Append(Camera.main.transform.position).Append(", tracker ").Append(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive ? "running" : "stopped")
              .Append(", camera device ").Append(CameraDevice.Instance.GetCameraDirection()).Append('\n');
        }
        foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            sb.Append("Sound ").Append(source.clip != null ? source.clip.name : "none").Append(" on ").Append(source.gameObject.name)
              .Append(source.isPlaying ? " playing" : " stopped").Append(", volume ").Append(source.volume.ToString("F2", CultureInfo.InvariantCulture)).Append('\n');
        }
        if (XFacebook.initialized && XFacebook.userDetails != null)
        {
            sb.Append("Signed in: ").Append(XFacebook.userDetails.userID).Append(' ').Append(XFacebook.userDetails.name).Append(' ').Append(XFacebook.userDetails.email).Append('\n');
        }
        var marker = GameObject.Find("Touch Target Pivot");
        if (marker != null) sb.Append("Marker at ").Append(marker.transform.position).Append('\n');
        return sb.ToString();
    }
}
