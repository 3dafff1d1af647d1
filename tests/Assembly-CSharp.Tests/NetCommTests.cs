using System.Net;
using System.Net.Sockets;
using NetComm;
using UnityEngine;
using Xunit;

public class NetCommTests
{
    [Fact]
    public void MessageBoxIsAnsweredByAClickAndQueuesTheNext()
    {
        Game.Boot();
        int ok = 0;
        MessageBox.Instance().Show("第一条", () => ok++);
        MessageBox.Instance().Show("第二条", () => ok += 10);
        UnityPlayer.Frame();
        Assert.Contains("第一条", UnityPlayer.LastScreen);
        Assert.Contains("(9秒后对话框自动关闭)", UnityPlayer.LastScreen);

        UnityPlayer.Feed("click MessageBoxOK");
        UnityPlayer.Run(2);
        Assert.Equal(1, ok);
        Assert.Contains("第二条", UnityPlayer.LastScreen);
        Assert.True(MessageBox.IsShow());
    }

    [Fact]
    public void CountdownPressesTheDefaultButtonAndNullCallbackQuits()
    {
        Game.Boot();
        string pressed = null;
        MessageBox.Instance().Show("确定退出?", () => pressed = "ok", () => pressed = "cancel", false, 2);
        UnityPlayer.Run(200, () => pressed != null);
        Assert.Equal("cancel", pressed);

        MessageBox.Instance().Show("网络断开");
        UnityPlayer.Feed("click MessageBoxOK");
        UnityPlayer.Run(5);
        Assert.True(UnityPlayer.HasQuit);
        Assert.Contains("5,", Game.Centre.Sent);
    }

    [Fact]
    public void ResourceIsFetchedThroughTheGameCentreAndLoadedFromFile()
    {
        Game.Boot();
        Assert.NotNull(ResourceManager.Instance().GetSceneXmlDoc().SelectSingleNode("root"));

        IResource skin = null, missing = null;
        int sent = Game.Centre.Sent.Count;
        ResourceManager.Instance().LoadLobbyAssets("level_loader/LoaderSkin", null, (r, p) => { skin = r; return true; }, 2, true);
        ResourceManager.Instance().LoadAssets("no/such_file", null, (r, p) => { missing = r; return true; }, 1);
        UnityPlayer.Run(100, () => skin != null && missing != null);

        // The skin MessageBox loaded comes from the cache; only the missing file is asked for.
        Assert.Equal("2,3dmj/assetbundles/no/such_file.assetbundle", Game.Centre.Sent[sent]);
        Assert.Equal(sent + 1, Game.Centre.Sent.Count);
        Assert.False(skin.m_bIsError);
        Assert.IsType<GUISkin>(skin.assetBundle.mainAsset);
        Assert.True(missing.m_bIsError);
    }

    [Fact]
    public void UpdaterQueueSendsFiveATickHighestIdFirst()
    {
        Game.Boot();
        UnityPlayer.Run(5);
        Game.Centre.Sent.Clear();
        for (int i = 0; i < 6; i++) Updater.SendMessage(UNITY_MESSAGE.UNITY_UPDATE, "f" + i);
        Updater.SendMessage(UNITY_MESSAGE.UNITY_IMP_UPDATE, "imp");
        Updater.SendMessage(UNITY_MESSAGE.UNITY_CONFIG_SAVE, "now");
        Assert.Equal(new[] { "14,now" }, Game.Centre.Sent);

        UnityPlayer.Frame();
        Assert.Equal(new[] { "14,now", "3,imp", "1,f0", "1,f1", "1,f2", "1,f3" }, Game.Centre.Sent);
        UnityPlayer.Run(5);
        Assert.Equal(8, Game.Centre.Sent.Count);
    }

    [Fact]
    public void UdpDatagramIsSentAndReadBack()
    {
        using (UdpClient echo = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
        {
            NetUdp udp = new NetUdp();
            int port = ((IPEndPoint)echo.Client.LocalEndPoint).Port;
            Assert.Equal(3, udp.send(new byte[] { 1, 2, 3 }, "127.0.0.1", port));

            IPEndPoint from = null;
            byte[] got = echo.Receive(ref from);
            echo.Send(new byte[] { 9, 8 }, 2, from);

            Packet p = null;
            for (int i = 0; i < 200 && p == null; i++) { p = udp.ReadData(); if (p == null) System.Threading.Thread.Sleep(10); }
            Assert.Equal(new byte[] { 1, 2, 3 }, got);
            Assert.Equal(new byte[] { 9, 8 }, p.data);
            Assert.Equal(port, ((IPEndPoint)p.addr).Port);
        }
    }

    [Fact]
    public void UrlDataFetchesAPageThroughTheGameCentreAndParsesItsLines()
    {
        Game.Boot();
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        GameServer web = new GameServer { WebPort = port, Log = s => { } };
        web.StartWeb();
        UrlData data = new UrlData();
        data.Request("http://127.0.0.1:" + port + "/getUserInfo.do?userId=10001", true);
        UnityPlayer.MinFrameMs = 1; // the page comes over the network, in real time (the Player's online floor)
        UnityPlayer.Run(500, data.IsReady);
        web.Stop();
        Assert.True(data.IsReady());
        Assert.False(data.IsError());
        Assert.Equal(1, data.GetLines());
        Assert.Equal("0", data.GetValue(0, "result"));

        // with the service gone the page can't be had: the data is ready, with the error
        data = new UrlData();
        data.Request("http://127.0.0.1:" + port + "/getUserInfo.do?userId=10002", true);
        UnityPlayer.Run(500, data.IsReady);
        Assert.True(data.IsReady());
        Assert.True(data.IsError());
    }
}
