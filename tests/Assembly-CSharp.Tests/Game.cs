using System;
using System.IO;
using MfcClient;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Sets the stand-ins up the way the Player does, and starts the boot object's services.
static class Game
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static GameCentre Centre;

    // The Player's start, as the game centre starts the web player, with the PlayerPrefs and config in
    // dir (fresh ones by default).
    public static void StartPlayer(bool offline, string signup = "127.0.0.1:1", string token = "token", int room = 1, string dir = null, string web = null)
    {
        dir = dir ?? Directory.CreateTempSubdirectory().FullName;
        // the last run's links close with its process (the start gives the new one its statics anew)
        foreach (NetClient c in new[] { CommonData.m_cGameClient, CommonData.m_cNetAllStack }) c.Disconnect();
        Player.Start(Path.Combine(Root, "webplayer"), Path.Combine(dir, "prefs.txt"), Path.Combine(dir, "config.txt"),
            10001, token, room, signup, offline, false, web);
    }

    // A fresh page with the boot object's services (Updater, MessageBox, ResourceManager), run until ready.
    public static GameObject Boot()
    {
        UnityPlayer.Reset();
        UnityPlayer.ShowLog = false;
        ResourceManager.GAME_RESOURCE_PATH = "3dmj/";
        Centre = new GameCentre(Path.Combine(Root, "webplayer"), null, "boot");
        GameObject boot = new GameObject("boot");
        boot.AddComponent<Updater>();
        boot.AddComponent<MessageBox>();
        boot.AddComponent<ResourceManager>();
        UnityPlayer.Run(500, () => MessageBox.Instance().IsInited());
        Assert.True(MessageBox.Instance().IsInited());
        return boot;
    }
}
