/*
 * End-to-end tests start a GameServer on free loopback ports, boot the player against it with
 * Game.StartPlayer, and drive it by feeding clicks and window events to UnityPlayer. RunUntil
 * steps frames until a condition on the server log or the last screen holds, and the asserts then
 * check both. Both Start overloads go through s_iWebPort, so a test can start the server's web
 * service later on the port the player was already given.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Port 0 makes the system pick a free port. The listener stops at once so the server can bind
    /// the number returned.
    /// </summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // four concealed pungs waiting on the 9 of dots, which the dealer draws (and discards)
    static readonly int[] PUNGS = { 0x12, 0x12, 0x12, 0x05, 0x05, 0x05, 0x27, 0x27, 0x27, 0x23, 0x23, 0x23, 0x09, 0x09 };

    /// <summary>
    /// Set on every Start and read later when a test turns the server's web service on by hand.
    /// </summary>
    static int s_iWebPort;

    // The server stand-in on free ports, and the Player's start against it (a server made with WebPort 0
    // starts its web service later, on s_iWebPort).
    static GameServer Start(string token, List<string> log, params int[] hand)
    {
        return Start(new GameServer(), token, 1, log, hand);
    }

    static GameServer Start(GameServer server, string token, int room, List<string> log, params int[] hand)
    {
        // Signup, game and web ports are new on each start, and server log lines go straight into
        // the caller's list.
        server.SignupPort = FreePort(); server.GamePort = FreePort(); server.Seed = 1; server.Log = log.Add;
        s_iWebPort = FreePort();
        // A WebPort of 0 is kept, which leaves the web service off. The player is still given
        // s_iWebPort, where StartWeb can serve later.
        if (server.WebPort != 0) server.WebPort = s_iWebPort;
        server.Stacked.AddRange(hand);
        server.Start();
        Game.StartPlayer(false, "127.0.0.1:" + server.SignupPort, token, room, web: "127.0.0.1:" + s_iWebPort);
        return server;
    }

    static void RunUntil(System.Func<bool> done)
    {
        // This runs at most 400 rounds of 50 steps. It returns silently on timeout, so the assert
        // that follows is what fails.
        for (int i = 0; i < 400 && !done(); i++) UnityPlayer.Run(50);
    }

    [Fact]
    public void LoginChainReachesTheTableRetriesAFullServerAndRefusesAWrongToken()
    {
        List<string> log = new List<string>();
        // The token from TokenOf(10001) is accepted for user 10001, and the last part shows a
        // different token being refused.
        GameServer server = Start(GameServer.TokenOf(10001), log);
        RunUntil(() => log.Contains("[server] hand dealt, dealer seat 0"));
        server.Stop();
        Assert.Equal("对手0", MainLogic.Instance().m_pTablePlayer[0].szNickName);
        Assert.Contains("[server] competition starts, table seated", log);
        Assert.True(CommonData.m_bGameConnected && CommonData.m_bAllStackConnected);

        // a practice room walks the server list: the first answers that the room is full
        log.Clear();
        server = Start(new GameServer { FullServers = 1 }, GameServer.TokenOf(10001), 2, log);
        RunUntil(() => log.Contains("[server] competition starts, table seated"));
        server.Stop();
        // FullServers = 1 makes the first server answer full, so the first two authen lines are
        // error 2 and then ok.
        Assert.Equal(new[] { "[server] authen user 10001 error 2", "[server] authen user 10001 ok" }, log.FindAll(l => l.Contains("authen")).GetRange(0, 2));

        server = Start("wrong", log);
        RunUntil(() => UnityPlayer.LastScreen.Contains("抱歉, 您的密码错误!"));
        server.Stop();
        Assert.Contains("抱歉, 您的密码错误!", UnityPlayer.LastScreen);
    }

    [Fact]
    public void TheLocalPlayerWinsOnTheFirstDiscardAndThenSelfDrawnWithTheCachedHuEffect()
    {
        // the winning tile is discarded by the dealer, and the next hand the local player deals and draws it
        List<string> log = new List<string>();
        GameServer server = Start(GameServer.TokenOf(10001), log, PUNGS);
        UnityPlayer.Feed("click BTNHU");
        RunUntil(() => UnityPlayer.LastScreen.Contains("<AccountType"));
        Assert.Contains("<AccountType12>", UnityPlayer.LastScreen);
        // The discard win is logged for seat 1 at 66 fan, and the self-drawn win in the next hand
        // at 67.
        Assert.Contains("[server] seat 1 wins, 66 fan", log);

        // The Hu button shown with no account screen left means the next hand has reached the
        // local player's chance to win.
        RunUntil(() => UnityPlayer.LastScreen.Contains("[BTNHU]") && !UnityPlayer.LastScreen.Contains("<Account"));
        UnityPlayer.Feed("click BTNHU");
        RunUntil(() => UnityPlayer.LastScreen.Contains("<AccountType"));
        server.Stop();
        Assert.Contains("<AccountType12>", UnityPlayer.LastScreen);
        Assert.Contains("[server] seat 1 wins, 67 fan", log);
    }

    [Fact]
    public void ClosingTheWindowAtTheTableEscapesAndQuits()
    {
        List<string> log = new List<string>();
        GameServer server = Start(GameServer.TokenOf(10001), log);
        // Waiting also for seat 0 of the table players makes sure the table is filled before the
        // window closes.
        RunUntil(() => log.Contains("[server] competition starts, table seated") && MainLogic.Instance().m_pTablePlayer[0] != null);
        UnityPlayer.Feed("close");
        UnityPlayer.Feed("click MessageBoxOK");
        RunUntil(() => UnityPlayer.HasQuit);
        server.Stop();
        Assert.True(UnityPlayer.HasQuit);
        Assert.Contains("[server] the player leaves the table", log);
    }

    [Fact]
    public void EliminatedInThePreliminariesTheRevivedPlayerWaitsForATable()
    {
        List<string> log = new List<string>();
        // With Compete set to eliminated, this preliminary hand ends the player's run even though
        // the player wins it.
        GameServer server = Start(new GameServer { Compete = "eliminated" }, GameServer.TokenOf(10001), 1, log, PUNGS);
        UnityPlayer.Feed("click BTNHU");
        RunUntil(() => UnityPlayer.LastScreen.Contains("[COMPETEINFO_REVIVE]"));
        // the rank after the hand: first at the table with the win's points on the initial amount
        Assert.Contains("<COMPETEINFO_PRE_FAILED>", UnityPlayer.LastScreen);
        UnityPlayer.Feed("click COMPETEINFO_REVIVE");
        // Choosing revive opens a question box that must be confirmed before the wait-for-table
        // screen appears.
        RunUntil(() => UnityPlayer.LastScreen.Contains("复活吗?"));
        UnityPlayer.Feed("click MessageBoxOK");
        RunUntil(() => UnityPlayer.LastScreen.Contains("<WAITDESK_BACK>"));
        server.Stop();
        Assert.Contains("<WAITDESK_BACK>", UnityPlayer.LastScreen);
        Assert.Contains("[server] revived, waiting for a table", log);

        // a player who lets the offer run out loses only the offer, and still returns to the lobby
        log.Clear();
        server = Start(new GameServer { Compete = "eliminated" }, GameServer.TokenOf(10001), 1, log, PUNGS);
        UnityPlayer.Feed("click BTNHU");
        // The first wait sees the countdown text, and the second waits for it to run out. The
        // player must still be running and able to return to the lobby.
        RunUntil(() => UnityPlayer.LastScreen.Contains("秒后将取消复活资格!"));
        RunUntil(() => !UnityPlayer.LastScreen.Contains("秒后将取消复活资格!"));
        Assert.False(UnityPlayer.HasQuit);
        UnityPlayer.Feed("click COMPETEINFO_RETURN_LOBBY");
        RunUntil(() => UnityPlayer.HasQuit);
        server.Stop();
        Assert.Contains("[server] the player leaves the table", log);
    }

    [Fact]
    public void PromotedToTheFinalThePlayerPlaysItAndIsPlacedWithGoldAndYuanbao()
    {
        List<string> log = new List<string>();
        // Compete final with Place 1 promotes the player after the preliminary and places them
        // first in the final.
        GameServer server = Start(new GameServer { Compete = "final", Place = 1 }, GameServer.TokenOf(10001), 1, log, PUNGS);
        UnityPlayer.Feed("click BTNHU");
        RunUntil(() => UnityPlayer.LastScreen.Contains("<COMPETEINFO_PRE_PASS>"));
        Assert.Contains("<COMPETEUI_ST_FINAL>", UnityPlayer.LastScreen);
        UnityPlayer.Feed("click BTNHU");
        RunUntil(() => UnityPlayer.LastScreen.Contains("[COMPETEINFO_OK2]"));
        Assert.Contains("<COMPETEINFO_WIN_1ST>", UnityPlayer.LastScreen);
        Assert.Contains("<COMPETEINFO_AWARD_JB>", UnityPlayer.LastScreen);
        Assert.Contains("<COMPETEINFO_AWARD_YB>", UnityPlayer.LastScreen);
        UnityPlayer.Feed("click COMPETEINFO_OK2");
        RunUntil(() => UnityPlayer.HasQuit);
        server.Stop();
        Assert.True(UnityPlayer.HasQuit);
        Assert.Equal(2, log.FindAll(l => l.StartsWith("[server] seat 1 wins")).Count);
        Assert.Empty(UnityPlayer.Exceptions);
    }

    /// <summary>
    /// Copies the hand as sorted ints so two snapshots compare by content, not by the order the
    /// tiles sit in.
    /// </summary>
    static List<int> Hand()
    {
        List<int> hand = new List<int>();
        foreach (object c in MainLogic.Instance().m_mjInHand) hand.Add((int)c);
        hand.Sort();
        return hand;
    }

    [Fact]
    public void ADroppedLinkIsReportedAndReloadsTheWebPlayerWhichRejoinsTheSameTableAndPlaysTheHandOut()
    {
        // the web service is down when the link drops: the report is stored, and sent again at the next table
        List<string> log = new List<string>();
        // DropAfter 3 breaks the link and WebPort 0 keeps the web service off, so the disconnect
        // report cannot be sent and is stored.
        GameServer server = Start(new GameServer { DropAfter = 3, WebPort = 0 }, GameServer.TokenOf(10001), 1, log);
        RunUntil(() => UnityPlayer.LastScreen.Contains("网络连接错误,请重启客户端。") && PlayerPrefsRW.GetDisconnectLogCount() == 1);
        Assert.Equal(1, PlayerPrefsRW.GetDisconnectLogCount());
        // The web service starts only now, on the port the player was already given.
        server.WebPort = s_iWebPort;
        server.StartWeb();
        // The tiles-left text and the hand are captured before reconnecting so the rejoined table
        // can be matched against them.
        string left = System.Text.RegularExpressions.Regex.Match(UnityPlayer.LastScreen, "剩余\\d+张").Value;
        Assert.StartsWith("剩余", left);
        List<int> hand = Hand();
        UnityPlayer.Feed("click MessageBoxOK");
        RunUntil(() => UnityPlayer.LastScreen.Contains("现在进入么?"));
        UnityPlayer.Feed("click MessageBoxOK");
        // Rejoining restores the tiles-left text, and the second check waits until the [BTNlkcg]
        // element is gone.
        RunUntil(() => UnityPlayer.LastScreen.Contains(left) && !UnityPlayer.LastScreen.Contains("[BTNlkcg]"));
        Assert.Equal(hand, Hand());
        // The stored report goes out once the web service answers, which brings the count back to
        // zero.
        RunUntil(() => PlayerPrefsRW.GetDisconnectLogCount() == 0);
        Assert.Contains(log, l => l.StartsWith("[server] web /saveUsersDisconnect.do?userId=10001&") && l.EndsWith("&type=1&serverId=1"));
        // The hand may end on either of the two end screens, so either one counts.
        RunUntil(() => UnityPlayer.LastScreen.Contains("<LIUJU_FRONT>") || UnityPlayer.LastScreen.Contains("<AccountHP"));
        server.Stop();
        Assert.Contains("[server] the player rejoins the table", log);
        Assert.True(UnityPlayer.LastScreen.Contains("<LIUJU_FRONT>") || UnityPlayer.LastScreen.Contains("<AccountHP"), UnityPlayer.LastScreen);
    }
}
