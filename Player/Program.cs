// The start: does the host's part and no more. It sets the stand-ins up (the page and game centre,
// PlayerPrefs, simulated input), registers the scene builders, loads the boot scene and runs frames
// until the game quits or the frame limit.
using System;
using System.Collections.Generic;
using System.IO;
using MfcClient;
using UnityEngine;

public static class Player
{
    public const string BOOT_OBJECT = "boot";

    public static int Main(string[] args)
    {
        Dictionary<string, string> opt = new Dictionary<string, string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (!args[i].StartsWith("--")) continue;
            bool flag = i + 1 >= args.Length || args[i + 1].StartsWith("--");
            opt[args[i].Substring(2)] = flag ? "true" : args[++i];
        }
        if (opt.ContainsKey("help"))
        {
            Console.WriteLine("options: --webplayer DIR --prefs FILE --config FILE --input FILE --frames N --user ID --token T"
                + " --room N --signup HOST:PORT --web HOST:PORT --offline --quiet");
            return 0;
        }
        string root = AppContext.BaseDirectory;
        while (root != null && !Directory.Exists(Path.Combine(root, "webplayer"))) root = Path.GetDirectoryName(root);
        string dir = Path.Combine(Path.GetTempPath(), "mj-player-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);

        Start(Get(opt, "webplayer", Path.Combine(root ?? ".", "webplayer")), Get(opt, "prefs", Path.Combine(dir, "prefs.txt")),
            Get(opt, "config", Path.Combine(dir, "config.txt")), int.Parse(Get(opt, "user", "10001")), Get(opt, "token", "token10001"),
            int.Parse(Get(opt, "room", "1")), Get(opt, "signup", "127.0.0.1:9100"), opt.ContainsKey("offline"), !opt.ContainsKey("quiet"),
            Get(opt, "web", null));

        if (opt.ContainsKey("input")) foreach (string line in File.ReadAllLines(opt["input"])) UnityPlayer.Feed(line);
        else if (Console.IsInputRedirected) { string line; while ((line = Console.ReadLine()) != null) UnityPlayer.Feed(line); }

        int frames = UnityPlayer.Run(int.Parse(Get(opt, "frames", "30000")));
        Console.WriteLine("[player] " + (UnityPlayer.HasQuit ? "quit" : "stopped") + " after " + frames + " frames");
        return UnityPlayer.HasQuit ? 0 : 1;
    }

    static string Get(Dictionary<string, string> opt, string key, string def)
    {
        string v;
        return opt.TryGetValue(key, out v) ? v : def;
    }

    // The page, the lobby's PlayerPrefs, the scene builders and the boot scene; web, when given, is the
    // web service's host (and port).
    public static GameCentre Start(string webplayer, string prefs, string config, int user, string token, int room, string signup, bool offline, bool log,
        string web = null)
    {
        UnityPlayer.Reset();
        UnityPlayer.Content = typeof(MainLogic).Assembly;
        UnityPlayer.ResetStatics();
        if (web != null) HttpHelper.sDomain = web;
        UnityPlayer.ShowLog = log;
        UnityPlayer.MinFrameMs = offline ? 0 : 1;
        PlayerPrefs.FilePath = prefs;
        MainLogic.AUTO_PLAY_VERSION = offline;
        GameCentre centre = new GameCentre(webplayer, config, BOOT_OBJECT);
        string[] hostPort = signup.Split(':');
        centre.WriteLobbyPrefs(user, token, room, hostPort[0], int.Parse(hostPort[1]));

        UnityPlayer.RegisterScene(LobbyLevelLoader.LEVEL_NAME, BuildGameScene);
        UnityPlayer.Boot = () => new GameObject(BOOT_OBJECT).AddComponent<LobbyLevelLoader>();
        UnityPlayer.Boot();
        return centre;
    }

    // What the game scene's file holds: the logic and dialogs on one object, the table, the lights
    // and the camera (with the offline server).
    static void BuildGameScene()
    {
        GameObject logic = new GameObject("MainLogic");
        logic.AddComponent<MainLogic>();
        logic.AddComponent<SignupManager>();
        logic.AddComponent<NewSkinScript>();
        logic.AddComponent<AccountDlg>();
        logic.AddComponent<AccountLiujuDlg>();
        logic.AddComponent<CompeteTipsDlg>();
        logic.AddComponent<MJFaceDlg>();
        logic.AddComponent<RuleAndWorkFlowDlg>();

        GameObject table = new GameObject("table");
        table.AddComponent<MeshRenderer>();
        table.AddComponent<ShaiZiMovationScript>();
        new GameObject("lightPoint").AddComponent<Light>();
        new GameObject("lightDir").AddComponent<Light>().type = LightType.Directional;
        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AutoServer>();
        camera.AddComponent<ObjectEmiter>();
    }
}
