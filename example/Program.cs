// The start: does Unity's and the Android activity's part for the AR screen. It builds the scene, steps frames
// at 60 a second and takes the typed commands that the README lists, one a line.
using EasyAR;
using FairyGUI;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public class Scene
{
    public static MainController Build(string dataPath, int width, int height)
    {
        // Clears the engine, GUI root and recorded Android calls, so a second Build starts from an
        // empty scene. It then names the game objects as the controller's fields expect and wires
        // them up after AddComponent, before the first Engine.Step.
        Engine.Reset();
        GRoot.inst = new GRoot();
        AndroidJavaObject.Calls.Clear();
        // GetFullPath turns a relative --data value such as "appdata" into an absolute path under
        // the current directory, and the folder is created at once so later file writes find it.
        Application.persistentDataPath = Path.GetFullPath(dataPath);
        Directory.CreateDirectory(Application.persistentDataPath);
        // The network starts out reachable; the "net off" command sets it to NotReachable.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Screen.width = width;
        Screen.height = height;
        GameObject camera = new GameObject("CamerDevice");
        // ARBuilder.CameraDeviceBehaviours finds this component with FindObjectsOfType, so the
        // recorder's StartRecording needs it, and it must be open, to start.
        camera.AddComponent<CameraDeviceBehaviour>();
        GameObject point = new GameObject("Point_Pos");
        point.transform.position = new Vector3(0, -0.5f, 1.5f);
        GameObject plex = new GameObject("Plex_Obj");
        plex.AddComponent<VideoManagerAPI>();
        plex.AddComponent<AudioSource>();
        plex.AddComponent<MeshFilter>();
        // Plex_Obj starts inactive, so Show skips it until something activates it. UnZipTool still
        // plays clips through its VideoManagerAPI and AudioSource.
        plex.SetActive(false);
        GameObject plane = new GameObject("RealityPlane");
        GameObject main = new GameObject("Main");
        MainController controller = main.AddComponent<MainController>();
        main.AddComponent<HelloARRecording>();
        controller.Point_Pos = point;
        controller.Plex_Obj = plex;
        controller.CamerDevice = camera;
        controller.RealityPlane = plane;
        return controller;
    }

    /// <summary>
    /// Feeds Began, Moved and Ended touches, one frame each, so the Moved delta is seen on exactly
    /// one frame. A Move component reading it shifts its model by the delta times 0.005: drag 100 0
    /// moves it 0.5 along x.
    /// </summary>
    public static void Drag(float dx, float dy)
    {
        Input.Feed(KeyCode.None, new Touch { phase = TouchPhase.Began });
        Engine.Step(1f / 60);
        Input.Feed(KeyCode.None, new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, dy) });
        Engine.Step(1f / 60);
        Input.Feed(KeyCode.None, new Touch { phase = TouchPhase.Ended });
        Engine.Step(1f / 60);
    }

    /// <summary>
    /// Prints the shown GUI tree, then one line for each active root game object. Child objects get
    /// no line of their own; only their Animators are reported, through the root's
    /// GetComponentsInChildren.
    /// </summary>
    public static void Show()
    {
        Console.Write(GRoot.inst.Print());
        foreach (GameObject go in Engine.Objects)
        {
            if (go.transform.parent != null || !go.activeSelf)
            {
                continue;
            }
            string line = "scene: " + go.name + " position=" + go.transform.position + " scale=" + go.transform.localScale;
            Animation animation = go.GetComponent<Animation>();
            if (animation != null)
            {
                line += " animation speed=" + animation[animation.clip.name].speed;
            }
            Animator[] animators = go.transform.GetComponentsInChildren<Animator>();
            if (animators.Length > 0)
            {
                line += " animator speed=" + animators[0].speed;
            }
            AudioSource sound = go.GetComponent<AudioSource>();
            if (sound != null)
            {
                line += " sound " + (sound.isPlaying ? "playing" : "stopped") + " volume=" + sound.volume;
            }
            VideoManagerAPI player = go.GetComponent<VideoManagerAPI>();
            if (player != null)
            {
                line += " clip " + (player.playing ? "playing" : "paused") + " vertices=" + go.GetComponent<MeshFilter>().mesh.vertices.Length;
            }
            CameraDeviceBehaviour device = go.GetComponent<CameraDeviceBehaviour>();
            if (device != null)
            {
                line += " camera=" + device.CameraDeviceType + " open=" + device.Opened + " torch=" + device.TorchOn;
            }
            Console.WriteLine(line);
        }
    }
}

public class Program
{
    /// <summary>
    /// Arguments are read in flag and value pairs. Unknown flags are skipped, and a trailing flag
    /// without a value is ignored.
    /// </summary>
    public static void Main(string[] args)
    {
        string data = "appdata";
        int width = 1080;
        int height = 1920;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--screen":
                    // "--screen 720x1280" gives width 720 and height 1280.
                    string[] size = args[i + 1].Split('x');
                    width = int.Parse(size[0]);
                    height = int.Parse(size[1]);
                    break;
                case "--server":
                    AppConfig.ServerUrl = args[i + 1].TrimEnd('/') + "/";
                    break;
                case "--data":
                    data = args[i + 1];
                    break;
            }
        }
        MainController controller = Scene.Build(data, width, height);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Reads stdin on its own thread so frames keep stepping while no input arrives. At end of
        // input it queues "quit" so the loop returns. As a background thread it does not keep the
        // process alive.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        }) { IsBackground = true }.Start();
        float wait = 0;
        // Blocks until the first command arrives, so no frame is stepped before it.
        string line = lines.Take();
        while (true)
        {
            // Only the first line arrives already taken; after that, a new line is taken only once
            // wait has run down. "wait 0.5" holds the queue for about 30 frames of 1/60 s.
            if (line != null || wait <= 0 && lines.TryTake(out line))
            {
                if (line.Trim() == "quit")
                {
                    return;
                }
                wait = Run(controller, line.Trim().Split(' '));
                line = null;
            }
            // One frame runs on every pass, even after a command, so two commands always have at
            // least one frame between them.
            Engine.Step(1f / 60);
            wait -= 1f / 60;
            // Frame time is fixed at 1/60 s whatever the sleep really takes; the 16 ms sleep only
            // keeps the pace near real time.
            Thread.Sleep(16);
        }
    }

    /// <summary>
    /// Returns the seconds to hold further commands. Only "wait" returns non-zero; an empty line
    /// gives "" and prints the command list.
    /// </summary>
    static float Run(MainController controller, string[] c)
    {
        switch (c[0])
        {
            case "click":
                Tap(GRoot.inst.Find(c[1]), -1);
                break;
            case "item":
                Tap(GRoot.inst.Find(c[1]), int.Parse(c[2]));
                break;
            case "send":
                // Calls the named public MainController method by reflection, passing the third
                // word as its only string argument, or no arguments when there is none.
                Engine.Run(() => typeof(MainController).GetMethod(c[1]).Invoke(controller, c.Length > 2 ? new object[] { c[2] } : null));
                break;
            case "wait":
                return float.Parse(c[1]);
            case "key":
                // Every "key" command sends Escape, whatever word follows.
                Input.Feed(KeyCode.Escape);
                break;
            case "drag":
                Scene.Drag(float.Parse(c[1]), float.Parse(c[2]));
                break;
            case "net":
                Application.internetReachability = c[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "show":
                Scene.Show();
                break;
            default:
                Console.WriteLine("commands: click PATH, item LIST INDEX, send METHOD [ARG], wait SECONDS, key escape, drag DX DY, net on|off, show, quit");
                break;
        }
        return 0;
    }

    /// <summary>
    /// An index of -1 taps obj itself; any other index treats obj as a GList and taps that item.
    /// The result is read after Engine.Run returns, and it stays false for a missing object.
    /// </summary>
    static void Tap(GObject obj, int index)
    {
        bool tapped = false;
        Engine.Run(() => tapped = obj != null && (index < 0 ? obj.Tap() : ((GList)obj).TapItem(index)));
        if (!tapped)
        {
            Console.WriteLine(obj == null ? "no such object" : "not reachable: hidden or untouchable");
        }
    }
}
