/*
 * Runs the game's scripts without a device. Start registers the Home and Game scene builders,
 * loads Home and steps the launch frames. Run turns one typed command into a call on the live
 * scene's scripts, or into an input change, then steps frames. Screen reads back one status line.
 * BuildHome and BuildGame wire objects and fields as a scene file would, and Label records each
 * text in the static list that Screen prints, which BuildGame therefore empties on every load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part that Unity plays on a phone: it builds the Home and Game scenes from the
/// scripts as the scene files would hold them, runs frames and takes typed commands.
/// </summary>
public static class Host
{
    /// <summary>
    /// Labels made by Label for the current Game build, in creation order; Screen prints only those
    /// still active.
    /// </summary>
    static readonly List<Text> texts = new List<Text>();

    public static string Start()
    {
        // Invariant culture makes float.Parse read "0.5" and the screen formats print a dot,
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.scenesInBuild.Clear();
        // List order is the build index: Home is 0 and Game is 1, so a load by index 1 gives Game.
        SceneManager.scenesInBuild.Add(("Home", BuildHome));
        SceneManager.scenesInBuild.Add(("Game", BuildGame));
        Application.bundleIdentifier = "com.example.piperunner";
        // This only marks Home as pending; its objects are built by the scene manager at the end
        // of the first Step.
        SceneManager.LoadScene("Home");
        // The launch: Home is loaded, then started, then the ads object that it made starts.
        for (int i = 0; i < 3; i++) Engine.Step();
        return Screen();
    }

    /// <summary>Runs one typed command, then its frames (one, or S seconds for wait S), and returns the screen.</summary>
    public static string Run(string command)
    {
        // The appended empty word gives a one-word command a words[1] to match on; such a command
        // then falls to default.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        // Each lookup gives null when its scene is not loaded, and the when guards use Object's
        // bool conversion, so a scene command finding no object falls to the error reply.
        var home = Object.FindObjectOfType<HomeManager>();
        var gameScene = Object.FindObjectOfType<GameScene>();
        int frames = 1;
        switch (words[0], words[1])
        {
            // Seconds become 60 frames each, rounded: wait 2.5 runs 150 frames, wait 0.01 runs 1,
            // wait 0 runs none.
            case ("wait", _): frames = (int)Math.Round(float.Parse(words[1]) * 60); break;
            case ("click", "play") when home: home.PlayGame("Game"); break;
            case ("click", "rate") when home: home.RateUS(); break;
            case ("click", "like") when home: home.LikeUS(); break;
            case ("click", "pause") when gameScene: Object.FindObjectOfType<GameManager>().PauseGame(gameScene.pause_Panel); break;
            // "off" must match before the general gaze case, where int.Parse would throw on it;
            // gaze N passes N as an int.
            case ("gaze", "off") when gameScene: gameScene.OnPointerExitUI(); break;
            case ("gaze", _) when gameScene: gameScene.OnPointerEnterUI(int.Parse(words[1])); break;
            // Nothing resets acceleration, so a tilt holds for all later frames until the next
            // tilt command.
            case ("tilt", _): Input.acceleration = new Vector3(float.Parse(words[1]), 0, 0); break;
            // Writes only the pitch of the Head object given to VRCameraRotation as _input; its
            // yaw and roll become 0.
            case ("look", _) when gameScene: Object.FindObjectOfType<VRCameraRotation>()._input.localEulerAngles = new Vector3(float.Parse(words[1]), 0, 0); break;
            // Key names are KeyCode members (Escape, P); the key is down for the next frame only,
            // since Step clears keysDown at its end.
            case ("key", _): Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); break;
            default: return "no such command here: " + command;
        }
        // The command's call runs before the frames, so a scene load it requests takes effect at
        // the end of the first frame.
        for (int i = 0; i < frames; i++) Engine.Step();
        return Screen();
    }

    /// <summary>The scene, timeScale, live texts, gaze fill, pipe z and roll, bend, camera pitch and live hurdle pieces.</summary>
    public static string Screen()
    {
        // timeScale prints with up to two decimals, e.g. 1 as "1" and 0.5 as "0.5".
        var line = $"{SceneManager.GetActiveScene().name} timeScale={Time.timeScale:0.##}";
        var gameScene = Object.FindObjectOfType<GameScene>();
        // Home has no GameScene, so its screen is only the scene name and timeScale.
        if (!gameScene) return line;
        var bend = Object.FindObjectOfType<CurvedWorld_Controller>();
        // Labels under an inactive panel drop out. Hurdles counts active objects tagged Hurdles:
        // instantiated copies carry the tag but not asset, while the prefabs stay out.
        return line + string.Concat(texts.Where(t => t.gameObject.activeInHierarchy).Select(t => $" {t.gameObject.name}={t.text}"))
            + $" fill={gameScene.ProgressBarImage.fillAmount:0.00} pipe z={gameScene.PipeTrans.position.z:0.0}"
            + $" roll={gameScene.PipeTrans.localEulerAngles.z:0} bend={bend._V_CW_Bend_X:0.0},{bend._V_CW_Bend_Y:0.0}"
            + $" pitch={Camera.main.transform.localEulerAngles.x:0} hurdles={GameObject.FindGameObjectsWithTag("Hurdles").Length}";
    }

    static void BuildHome()
    {
        // As an asset, the Ads object stays out of the scene, so its scripts get no Awake, Start
        // or Update until a copy is instantiated.
        var ads = new GameObject("Ads") { asset = true };
        // The reference points at a component of the same object, so Instantiate repoints a copy's
        // ads field at the copy's own ad script.
        ads.AddComponent<Ads_Script>().ads = ads.AddComponent<GoogleMobileAdsDemoScript>();
        new GameObject("HomeManager").AddComponent<HomeManager>().AdsObject = ads;
    }

    static void BuildGame()
    {
        // texts is static and outlives scene loads, so labels from an earlier Game build are
        // dropped before the new ones are added.
        texts.Clear();
        var pipe = new GameObject("Pipe");
        var movement = pipe.AddComponent<PipeMovement>();
        (movement.maxSpeed, movement.accelration) = (30, 30);
        // Two 24-long sections end to end; the looper behind the camera sends each 48 ahead.
        var pipe1 = Place(new GameObject("Pipe1"), pipe, new Vector3(0, 0, 12), new Vector3(6, 6, 24));
        pipe1.AddComponent<MeshRenderer>();
        pipe1.AddComponent<Collider>();
        // Each section is centred at half its length, so Pipe1 spans z 0 to 24 and Pipe2 spans 24
        // to 48 in the Pipe's space.
        Place(new GameObject("Pipe2"), pipe, new Vector3(0, 0, 36), new Vector3(6, 6, 24)).AddComponent<Collider>();
        var looper = Place(new GameObject("PipeLooper"), null, new Vector3(0, 0, -20), Vector3.one);
        looper.AddComponent<Collider>();
        // GetChild(1) is Pipe2, the Pipe's second child after Pipe1.
        looper.AddComponent<PipeLooper>().Pipes = new[] { pipe1, pipe.transform.GetChild(1).gameObject };

        // The camera and the player sit low in the pipe, so rolling the pipe moves hurdles off them.
        var camera = Place(new GameObject("Main Camera"), null, new Vector3(0, -2, 0), Vector3.one);
        camera.AddComponent<Camera>();
        var cameraRotation = camera.AddComponent<VRCameraRotation>();
        cameraRotation._input = new GameObject("Head").transform;
        cameraRotation._manager = new GameObject("RotationManager").AddComponent<RotationManager>();
        cameraRotation._manager.Pipe = pipe.transform;
        // The rotation manager holds the Pipe and the bend controller whose two values Screen
        // prints as bend.
        cameraRotation._manager._controller = new GameObject("CurvedWorld").AddComponent<CurvedWorld_Controller>();
        // The player shares the camera's spot, and at scale 0.5 its box collider is 0.5 wide on
        // each axis.
        var player = Place(new GameObject("Player"), null, new Vector3(0, -2, 0), new Vector3(0.5f, 0.5f, 0.5f));
        player.AddComponent<PlayerPhysics>();
        player.AddComponent<Collider>();
        var gameScene = player.AddComponent<GameScene>();
        gameScene.PipeTrans = pipe.transform;

        var hurdles = new GameObject("Hurdles");
        var pool = hurdles.AddComponent<ObjectPoolerScript>();
        (pool.CubeObj, pool.ConeObj, pool.CircleObj) = (Prefab("Cube"), Prefab("Cone"), Prefab("Circle"));
        var generator = hurdles.AddComponent<HurdleGenerator>();
        generator.ParrentOfAllHurdle = pipe;
        generator.hurdleDelay = new Vector2(1.5f, 3);
        // Types 0-5 have one piece or two facing ones, 6-8 three, 9-11 four, around the pipe's axis.
        generator.ChildCount = new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4 };
        // Names cycle Cube, Cone, Circle by index mod 3, so index 4 is "Cone x2" and 11 is "Circle
        // x4".
        generator.Type = generator.ChildCount.Select((n, i) => new[] { "Cube", "Cone", "Circle" }[i % 3] + " x" + n).ToArray();
        // Angles are flattened type by type, 1+1+1+2+2+2+3+3+3+4+4+4 = 30 in all, and an n-piece
        // type gets steps of 360/n: 0, 120 and 240 for three.
        var angles = generator.ChildCount.SelectMany(n => Enumerable.Range(0, n).Select(k => 360f / n * k)).ToArray();
        // Pieces sit on a radius-2 circle about the pipe axis: angle 0 gives (0, -2, 0), the
        // player's height, and 180 gives (0, 2, 0).
        generator.Position = angles.Select(a => new Vector3(2 * Mathf.Sin(a * Mathf.Deg2Rad), -2 * Mathf.Cos(a * Mathf.Deg2Rad), 0)).ToArray();
        generator.Rotation = angles.Select(a => new Vector3(0, 0, a)).ToArray();
        generator.Scale = angles.Select(a => new Vector3(1, 1, 10)).ToArray();
        // A serialized private field, set as Unity's scene loader sets it.
        typeof(HurdleGenerator).GetField("mesh", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(generator,
            new Meshes { CubesMeshes = BlankMeshes(), ConesMeshes = BlankMeshes(), CirclesMeshes = BlankMeshes() });

        var header = new GameObject("HeaderPanel");
        gameScene.header_panel = header;
        gameScene.DistCover_text = Label("Distance", "0M", header);
        gameScene.BestDist_Text = Label("Best", "0M", header);
        var pausePanel = new GameObject("PausePanel");
        gameScene.pause_Panel = pausePanel;
        gameScene.pausePanelTitle = Label("PauseTitle", "Pause", pausePanel);
        gameScene.DistCover_text2 = Label("PauseDistance", "0M", pausePanel);
        gameScene.BestDist_Text2 = Label("PauseBest", "0M", pausePanel);
        // The Resume label serves as the play button and is also the ButtonText held by the pause
        // parameters.
        var playLabel = Label("PlayButton", "Resume", pausePanel);
        gameScene.PlayButton = playLabel.gameObject;
        gameScene.RestartButton = Label("RestartButton", "Restart", pausePanel).gameObject;
        // The countdown has no parent, so hiding either panel leaves it shown.
        gameScene.countDown_Text = Label("Countdown", "5", null);
        gameScene.ProgressBarImage = new GameObject("GazeProgress").AddComponent<Image>();
        var parameters = new GameObject("GameManager").AddComponent<GameManager>().paramerets =
            new GameObject("PausePanelParameter").AddComponent<PausePanelParameter>();
        (parameters.Title, parameters.ButtonText) = (gameScene.pausePanelTitle, playLabel);
    }

    static GameObject Place(GameObject gameObject, GameObject parent, Vector3 position, Vector3 scale)
    {
        // SetParent keeps the world position, so local position and scale are set after it; a null
        // parent leaves the object at the root.
        gameObject.transform.SetParent(parent?.transform);
        (gameObject.transform.localPosition, gameObject.transform.localScale) = (position, scale);
        return gameObject;
    }

    static GameObject Prefab(string name)
    {
        // asset keeps the template out of the scene, and its copies keep the Hurdles tag that
        // Screen counts.
        var prefab = new GameObject(name) { asset = true, tag = "Hurdles" };
        prefab.AddComponent<MeshFilter>();
        prefab.AddComponent<Collider>();
        return prefab;
    }

    // Blank placeholders for the eight colours of a hurdle shape.
    static Mesh[] BlankMeshes() => Enumerable.Range(0, 8).Select(i => new Mesh { name = "Blank " + i }).ToArray();

    static Text Label(string name, string text, GameObject parent)
    {
        var label = Place(new GameObject(name), parent, Vector3.zero, Vector3.one).AddComponent<Text>();
        label.text = text;
        texts.Add(label);
        return label;
    }
}
