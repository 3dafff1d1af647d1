using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static FactoryMessage;

public class OfflineTests
{
    [Fact]
    public void OfflineHandRunsFromTheStartToTheResultAndContinueDealsTheNext()
    {
        Game.StartPlayer(true);
        UnityPlayer.Feed("click BtnConfirm");
        // the winner's fans on the result, or the drawn game's continue button
        UnityPlayer.Run(40000, () => UnityPlayer.LastScreen.Contains("<AccountType") || UnityPlayer.LastScreen.Contains("[AccountBtnContinue]"));
        string result = UnityPlayer.LastScreen;
        Assert.True(result.Contains("<AccountHP") || result.Contains("<LIUJU_FRONT>"), result);

        // The result closes by itself (continue) and the next hand is dealt.
        UnityPlayer.Feed("click AccountBtnContinue");
        UnityPlayer.Run(3000, () => !UnityPlayer.LastScreen.Contains("<Account") && !UnityPlayer.LastScreen.Contains("<LIUJU"));
        UnityPlayer.Run(3000, () => UnityPlayer.LastScreen.Contains("剩余"));
        Assert.Contains("剩余", UnityPlayer.LastScreen);
        Assert.Empty(UnityPlayer.Exceptions);
    }

    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    // An AutoServer with the given hands (tile bytes) and seat 0 about to discard.
    static AutoServer Table(params int[][] hands)
    {
        UnityPlayer.Reset();
        AutoServer server = new GameObject("Camera").AddComponent<AutoServer>();
        TableItem table = Field<TableItem>(server, "m_TableItem");
        for (int i = 0; i < 4; i++) table.pPlayers[i].cHandCards.AddRange(hands[i]);
        Field<List<int>>(server, "m_cAllCard").AddRange(new[] { 0x01, 0x02, 0x03, 0x04 });
        table.iCurSendPlayer = 0;
        return server;
    }

    static List<SendMsgItem> Sent(AutoServer server)
    {
        return new List<SendMsgItem>(Field<Queue<SendMsgItem>>(server, "m_cSendQueue"));
    }

    static readonly int[] LOOSE = { 0x01, 0x04, 0x07, 0x12, 0x15, 0x18, 0x23, 0x26, 0x29, 0x31, 0x32, 0x33, 0x34 };

    [Fact]
    public void AClaimGoesToTheFirstSeatThatCanWinElseToTheNextSeatsChow()
    {
        // seat 1 can chow and pong the 3 of characters, seat 3 wins on it (all pungs and a single wait)
        int[] chowPong = { 0x21, 0x22, 0x23, 0x23, 0x04, 0x07, 0x12, 0x15, 0x18, 0x31, 0x32, 0x33, 0x34 };
        int[] wins = { 0x12, 0x12, 0x12, 0x15, 0x15, 0x15, 0x27, 0x27, 0x27, 0x34, 0x34, 0x34, 0x23 };
        AutoServer server = Table(new[] { 0x23, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x11, 0x11, 0x11, 0x29 }, chowPong, LOOSE, wins);
        server.HandleSendCardReq((byte)MsgTypeDef.MSG_SENDCARDS_REQ, new SendCardsReqDef { cCard = 0x23 }, 0);
        List<SendMsgItem> sent = Sent(server);
        Assert.Equal((byte)MsgTypeDef.MSG_SENDCARDS_NOTICE, sent[0].msgId);
        SpecialCardsServerDef offer = XConvert.ToObject<SpecialCardsServerDef>(sent[1].msgPtr);
        Assert.Equal((byte)MsgTypeDef.MSG_SPECIAL_SERVER, sent[1].msgId);
        Assert.Equal(3, offer.cTableNumExtra);
        Assert.Equal(1, offer.cIfHu);

        server = Table(new[] { 0x23, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x11, 0x11, 0x11, 0x29 }, chowPong, LOOSE, LOOSE);
        server.HandleSendCardReq((byte)MsgTypeDef.MSG_SENDCARDS_REQ, new SendCardsReqDef { cCard = 0x23 }, 0);
        offer = XConvert.ToObject<SpecialCardsServerDef>(Sent(server)[1].msgPtr);
        Assert.Equal(1, offer.cTableNumExtra);
        Assert.Equal(new sbyte[] { 0, 1, 1 }, new[] { offer.cIfHu, offer.cIfChi, offer.cIfPeng });
    }

    [Fact]
    public void AWinOnADiscardIsScoredFromTheFansAndFlowersAndPaidByTheDiscarder()
    {
        int[] wins = { 0x12, 0x12, 0x12, 0x15, 0x15, 0x15, 0x27, 0x27, 0x27, 0x34, 0x34, 0x34, 0x23 };
        AutoServer server = Table(LOOSE, LOOSE, wins, LOOSE);
        TableItem table = Field<TableItem>(server, "m_TableItem");
        table.pPlayers[2].cFlowerCards.Add(0x41);
        table.iTableCard = 0x23;
        table.iCurSendPlayer = 0;
        table.iSpecialPlayer = 2;
        server.HandleSpecialCardReq((byte)MsgTypeDef.MSG_SPECIAL_REQ, new SpecialCardsReqDef { cType = 4 }, 2);

        SendMsgItem sent = Sent(server).Find(m => m.msgId == (byte)MsgTypeDef.MSG_GAMERESULT_NOTICE);
        GameResultServerDef result = XConvert.ToObject<GameResultServerDef>(sent.msgPtr);
        // the fans once, the flower among them
        int fan = 0;
        foreach (sbyte f in result.cFanResult) fan += f;
        Assert.Equal(1, result.cFanResult[81]);
        Assert.Equal(new[] { -(500 + 100 * fan), 0, 500 + 100 * fan, 0 }, new[] { result.iAmountResult[0], result.iAmountResult[1], result.iAmountResult[2], result.iAmountResult[3] });
        Assert.Equal(2, result.cHuNumExtra);
        Assert.Equal(0, result.cPaoNumExtra);
    }
}
