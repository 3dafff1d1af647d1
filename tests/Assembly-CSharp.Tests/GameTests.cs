/*
 * Unit tests run single parts of the game through the UnityPlayer frame loop: hand analysis, seat
 * coordinates, tile sorting, one table message through the network client and the delay lock,
 * achievement counters, and lobby audience animation. Several tests call Game.Boot and then step
 * frames with UnityPlayer.Run, sometimes with a stop condition, because names and configs load
 * over several frames. TableCoord's fields and CommonData's game client are static, so each test
 * sets what it reads before using it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using JudgeMahjong;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void AnalyseHandCardNamesTheNeededTilesOfAHandNotReady()
    {
        // three chows, then 2 and 4 bamboo, east and north: one tile short of ready
        int[] hand = { 0, 1, 2, 3, 4, 5, 10, 12, 15, 16, 17, 27, 30 };
        // Both lists are passed by ref and filled by the call. The second call below reuses them
        // while need still holds 11, so its Empty check passes only if a false result leaves need
        // empty.
        List<int> need = new List<int>(), discard = new List<int>();
        bool found = JudgeNeedTing.AnalyseHandCard(hand, hand.Length, ref need, ref discard);
        Assert.True(found);
        // Drawing 11 fills the gap between 10 and 12, and 27 is the tile the call names to
        // discard.
        Assert.Equal(new[] { 11 }, need);
        Assert.Equal(new[] { 27 }, discard);

        // a chow, a pung, a pair and 4-5 of dots, then the 9 of dots, 1 of bamboo and north: two
        // tiles short, as the 9 and the 1 make no partial run across the suits
        hand = new[] { 0, 0, 3, 4, 8, 9, 19, 20, 21, 27, 27, 27, 30 };
        Assert.False(JudgeNeedTing.AnalyseHandCard(hand, hand.Length, ref need, ref discard));
        Assert.Empty(need);
    }

    [Fact]
    public void TableCoordPlacesTheFourSeatsAroundTheTable()
    {
        // The statics are set before any call because GetHandCardPos reads them as shared state.
        TableCoord.x = 0.2f; TableCoord.y = 0.3f; TableCoord.z = 0.15f; TableCoord.tableH = 1;
        Vector3 bottom = TableCoord.GetHandCardPos(Common.POS_BOTTOM, 3, 1);
        Vector3 top = TableCoord.GetHandCardPos(Common.POS_TOP, 3, 1);
        Vector3 left = TableCoord.GetHandCardPos(Common.POS_LEFT, 3, 1);
        Vector3 right = TableCoord.GetHandCardPos(Common.POS_RIGHT, 3, 1);
        // Top is bottom turned half round the table centre, so x and z flip sign while the height
        // stays the same. Left is right turned the same way.
        Assert.Equal(new Vector3(-bottom.x, bottom.y, -bottom.z), top);
        Assert.Equal(new Vector3(-right.x, right.y, -right.z), left);
        // A quarter turn carries bottom's x offset onto right's z, checked to four decimal places.
        Assert.Equal(bottom.x, right.z, 4);
        Assert.Equal(Vector3.zero, TableCoord.GetHandCardRotate(Common.POS_BOTTOM));
        Assert.Equal(90f, TableCoord.GetHandCardRotate(Common.POS_LEFT).y);
        Assert.Equal(-180f, TableCoord.GetHandCardRotate(Common.POS_TOP).y);
    }

    [Fact]
    public void MJSorterPutsFlowersFirstThenOrdersBySuitAndRank()
    {
        UnityPlayer.Reset();
        // Two values each have high hex digit 4, 0 and 2, and one has 1. The asserts show both
        // sorters keep the groups in the order 4, 0, 1, 2, and the flag reverses order only inside
        // each group.
        int[] values = { 0x21, 0x05, 0x43, 0x11, 0x01, 0x41, 0x29 };
        ArrayList cards = new ArrayList();
        foreach (int v in values)
        {
            MJValue mj = new GameObject("mj").AddComponent<MJValue>();
            mj.m_iValue = v;
            cards.Add(mj);
        }
        cards.Sort(MJSorter.GetSorter(false));
        Assert.Equal(new[] { 0x41, 0x43, 0x01, 0x05, 0x11, 0x21, 0x29 }, Values(cards));
        cards.Sort(MJSorter.GetSorter(true));
        Assert.Equal(new[] { 0x43, 0x41, 0x05, 0x01, 0x11, 0x29, 0x21 }, Values(cards));
    }

    static int[] Values(ArrayList cards)
    {
        List<int> v = new List<int>();
        foreach (MJValue mj in cards) v.Add(mj.m_iValue);
        return v.ToArray();
    }

    [Fact]
    public void TableMessageReachesMainLogicThroughCompeteLogicAndWaitsWhileLocked()
    {
        Game.Boot();
        MainLogic main = new GameObject("main").AddComponent<MainLogic>();
        new GameObject(CommonData.OBJECT_NAME).AddComponent<CommonData>();
        // Port 0 lets the system pick a free loopback port, which is read back from LocalEndpoint
        // for the connect.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        NetClient net = CommonData.m_cGameClient;
        net.SetCallBack(main.OnGameNetMessage, closed => { }, result => { });
        net.ConnectServer(NetComm.NetProxy.ProxyType.PROXY_NONE, "", 0, "127.0.0.1", (ushort)((IPEndPoint)server.LocalEndpoint).Port, "", "");
        NetworkStream s = server.AcceptTcpClient().GetStream();
        // The lock is set before the message is written, so the message is held rather than shown
        // when the frames run.
        main.LockDelayMsg(true);
        // A five-byte frame: four zero bytes, then the delay-kick protocol code.
        s.Write(new byte[] { 0, 0, 0, 0, Protocol.TABLE_PLAYER_DELAY_KICK }, 0, 5);
        System.Threading.Thread.Sleep(200);
        UnityPlayer.Run(3);
        Assert.False(MessageBox.IsShow());

        // Releasing the lock lets the held message through, and its text reaches the screen
        // output.
        main.LockDelayMsg(false);
        UnityPlayer.Run(3);
        Assert.Contains("游戏运行速度过慢", UnityPlayer.LastScreen);
        net.Disconnect();
        server.Stop();
    }

    [Fact]
    public void AchievementsAreAwardedByTheirCountersAndNamedFromTheirConfigs()
    {
        Game.Boot();
        // ID 10 yields an MJAchieveManager and ID 0 below a GlobalAchieveManager, as the casts
        // require.
        MJAchieveManager mj = (MJAchieveManager)AchieveManagerBase.CreateAchieveManagerByID(10);
        mj.FillAchieveItem();
        mj.InitAchieveInfo(0, 0, 0, 0, 0);
        mj.InitAchieveFlags(new uint[AchieveManagerBase.FLAGS_COUNT]);
        // Nine stays below the threshold. One more makes 10, which awards achievement 61.
        mj.AddHuPaiCount(9);
        Assert.Empty(mj.GetNewAchieveInfo());
        mj.AddHuPaiCount(1);
        Assert.Equal(new[] { 61 }, mj.GetNewAchieveInfo());
        mj.FlushNewAchieve();
        Assert.True(mj.IsAchieveFinished(61));
        AchieveItem item = mj.GetAchieveItemById(61);
        // Names arrive over several frames, so up to 100 steps run until both the name and the
        // counter text are filled.
        UnityPlayer.Run(100, () => item.achieveName.Length > 0 && item.listDependent[0].GetNameInAchieve(61).Length > 0);
        Assert.Equal("胡牌新手", item.achieveName);
        Assert.Equal("累计胡牌 10 次", item.listDependent[0].GetNameInAchieve(61));

        // the game centre's own: a game played, a win, 100 元宝 gained
        GlobalAchieveManager global = (GlobalAchieveManager)AchieveManagerBase.CreateAchieveManagerByID(0);
        global.FillAchieveItem();
        global.InitAchieveInfo(0, 0, 0, 0, 0);
        global.InitAchieveFlags(new uint[AchieveManagerBase.FLAGS_COUNT]);
        global.BeginNewGame();
        global.AddWinTimes();
        global.AddGainYuanbaoCount(100);
        Assert.Equal(new[] { 0, 8, 19 }, global.GetNewAchieveInfo());
        item = global.GetAchieveItemById(19);
        UnityPlayer.Run(100, () => item.achieveName.Length > 0 && item.listDependent[0].GetNameInAchieve(19).Length > 0);
        Assert.Equal("初战告捷", item.achieveName);
        Assert.Equal("赢得比赛 1 场", item.listDependent[0].GetNameInAchieve(19));

        // the 7-bit level counter: 20 levels reach the tiers of 5, 10 and 20
        global.FlushNewAchieve();
        // The flush first takes 0, 8 and 19 off the new list, so only the level tiers 1, 2 and 3
        // are reported.
        global.SetLevelNum(20);
        Assert.Equal(new[] { 1, 2, 3 }, global.GetNewAchieveInfo());
    }

    [Fact]
    public void TheLobbyAudienceGetsAnAnimatedPlaneOnEachSeat()
    {
        Game.Boot();
        GameObject all = new GameObject("audience_all");
        for (int i = 0; i < 2; i++)
        {
            GameObject seat = new GameObject("seat" + i);
            seat.AddComponent<MeshRenderer>();
            seat.transform.parent = all.transform;
        }
        AudienceManager audience = new AudienceManager();
        // Config, animation info and textures load in this order, each step waiting for the
        // previous step's flag. The first wait also stops on an error, so a failed load does not
        // run all 200 steps.
        audience.LoadConfig();
        UnityPlayer.Run(200, () => audience.m_bConfigLoaded || audience.HasError());
        audience.LoadAudAnimInfos();
        UnityPlayer.Run(200, () => audience.m_bAnimLoaded);
        audience.SetAudTextures();
        UnityPlayer.Run(20);
        Assert.False(audience.HasError());
        foreach (string seat in new[] { "Audience_1", "Audience_2" })
        {
            PlaneAnim anim = GameObject.Find(seat).GetComponent<PlaneAnim>();
            Assert.Equal(8, anim.frames);
            Assert.NotNull(anim.texture);
            // Eight frames at quarter-width, half-height scale make a 4 by 2 grid: 0.25 times 0.5
            // is one eighth of the texture per frame.
            Assert.Equal(new Vector2(0.25f, 0.5f), anim.renderer.material.mainTextureScale);
        }
    }
}
