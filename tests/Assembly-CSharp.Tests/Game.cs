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
