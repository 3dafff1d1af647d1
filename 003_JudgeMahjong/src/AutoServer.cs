/*
 * Runs a four-seat mahjong table inside the client: requests from seat 1 and from the simulated
 * seats enter a receive queue through OnRecv, and Update hands them one per frame to HandDelayMsg,
 * which routes them to handlers. The handlers change the shared wall (m_cAllCard) and table state
 * (m_TableItem), and queue replies with Send, which Update passes one per frame to MainLogic.
 * Seats other than 1 act by queuing their own requests through the Simulate methods. A ready
 * request runs GenerateCard, DicePoint, DealCard and CallBackDealOk, in that order. Draw and
 * discard then alternate until a hu or an empty wall queues the next ready request. StartServer
 * must succeed before Update does anything.
 */
using static FactoryMessage;
using JudgeSpace;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;



public class AutoServer : MonoBehaviour
{
	/// <summary>
	/// Base amount in CheckHuReq's payout of DI_FEN + TAI_FEN × fan; for example, 3 fan gives 500 +
	/// 300 = 800.
	/// </summary>
	public const int DI_FEN = 500;
	public const int TAI_FEN = 100;
	/// <summary>
	/// Set only by StartServer after MainLogic is found; until then Update returns at once.
	/// </summary>
	bool m_bStart;
	MainLogic m_cMainLogic;

	/// <summary>
	/// Pending requests, from the client and from simulated seats alike; Update handles at most one
	/// per frame, so a handler that queues a request never runs that request during its own call.
	/// </summary>
	Queue<MsgItem>		m_cRecvQueue = new Queue<MsgItem>();
	/// <summary>
	/// Replies already converted to bytes; Update delivers at most one per frame to
	/// MainLogic.OnGameNetMessage.
	/// </summary>
	Queue<SendMsgItem>	m_cSendQueue = new Queue<SendMsgItem>();

	/// <summary>
	/// The wall. Draws take index 0, and flower replacements take the last non-flower tile from the
	/// end.
	/// </summary>
	List<int>		m_cAllCard = new List<int>();
	/// <summary>
	/// Shared hand state. iCurSendPlayer is the seat whose turn it is, iSpecialPlayer is the seat
	/// offered or granted a claim, iTableCard is the last discard and iLastSendCard is the last
	/// drawn tile.
	/// </summary>
	TableItem	    m_TableItem = new TableItem();

	/// <summary>
	/// Packs the type into the high nibble and the value into the low nibble; for example, type 3
	/// and value 7 give 0x37, which is 55.
	/// </summary>
	int MakeCard(int type, int value)
	{
		return (((type & 0xf) << 4) | (value & 0xf));
	}

	bool IsFlowerCard(int card)
	{
		// True only for tiles built with type 4 (0x41 to 0x48 in GenerateCard).
		if ((card >> 4) == 4)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void OnRecv(byte id, object entry, int player)
	{
		// Only queues the request. The handler runs on a later Update, so calls made from inside
		// handlers do not nest.
		MsgItem msg = new MsgItem(id, entry, player);
		m_cRecvQueue.Enqueue(msg);
	}

	public void Send(byte id, object entry)
	{
		// The entry becomes bytes at call time, and the length is stored next to the buffer for
		// OnGameNetMessage.
		byte[] msg = NetClient.ConvertToByte(entry);
		SendMsgItem item = new SendMsgItem(id, msg, msg.Length);
		m_cSendQueue.Enqueue(item);
	}

	public void HandDelayMsg(byte id, object entry, int player)
	{
		// Ids that match no case are dropped without a reply.
		switch (id)
		{
			case (byte)MsgTypeDef.MSG_SITDOWN_REQ:
				HandleSitDownReq(id, entry, player);
				break;
			case (byte)MsgTypeDef.MSG_READY_REQ:
				HandleReadyReq(id, entry, player);
				break;
			case (byte)MsgTypeDef.MSG_NEXTFLOWER_REQ:
				HandleNextFlowerReq(id, entry, player);
				break;
			case (byte)MsgTypeDef.MSG_SENDCARDS_REQ:
				HandleSendCardReq(id, entry, player);
				break;
			case (byte)MsgTypeDef.MSG_SPECIAL_REQ:
				HandleSpecialCardReq(id, entry, player);
				break;
			case (byte)MsgTypeDef.MSG_TINGPAI_REQ:
				HandleTingReq(id, entry, player);
				break;
		}
	}

	public void HandleTingReq(int id, object entry, int player)
	{
        // Seats outside 0 to 3 are ignored, and so is a second ting from the same seat.
        if (player < 0 || player > 3) 
		{
			return;
		}
		if (m_TableItem.pPlayers[player].bIfTing) 
		{
			return;
		}
		// The caller becomes both the current and the special seat before the notice goes out.
		m_TableItem.iCurSendPlayer = player;
		m_TableItem.iSpecialPlayer = player;
		m_TableItem.pPlayers[player].bIfTing = true;
        TingPaiNoticeDef def = new TingPaiNoticeDef();
        def.cTableNumExtra = (SByte)player;
        def.IfTing = 1;
        Send((byte)MsgTypeDef.MSG_TINGPAI_NOTICE, def);
    }

    /// <summary>
    /// Handles one seat per call, starting from the seat after the dealer. For a dealer on seat 2,
    /// successive calls serve 3, 0 and 1, and the fourth call reaches 2, which starts the dealer's
    /// draw.
    /// </summary>
    public void HandleNextFlowerReq(int id, object entry, int player)
	{
		NextFLowerReqDef pBuDef = (entry as NextFLowerReqDef);
		if (null == pBuDef)
		{
			MessageBox.Instance().Show("处理继续补花消息异常, 请重新登录!");
			return;
		}

		// cCurDealBuHuaPlayer starts on the dealer (DicePoint sets it), so the first step reaches
		// the next seat.
		m_TableItem.cCurDealBuHuaPlayer++;
		m_TableItem.cCurDealBuHuaPlayer %= 4;

		if (m_TableItem.cCurDealBuHuaPlayer != m_TableItem.iMainPlayer)
		{
			// The seat's pile is cleared first, so it holds only the flowers now found in the
			// hand.
			m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cFlowerCards.Clear();
			// Walking backward keeps RemoveAt from shifting tiles that have not been visited yet.
			for (int i = m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cHandCards.Count - 1; i >= 0; i--)
			{
				if (IsFlowerCard(m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cHandCards[i]))
				{
					m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cFlowerCards.Add(m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cHandCards[i]);
					m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cHandCards.RemoveAt(i);
				}
			}

			int iTempFlowerNum = m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cFlowerCards.Count;
            DealFlowerServerDef def = new DealFlowerServerDef();
			// Each flower gets one replacement from the end of the wall. Flowers in the wall are
			// stepped over, so a replacement is never a flower. Slots here start at 0 for the
			// single seat.
			for (int i = 0; i < iTempFlowerNum; i++)
			{
                def.cFlowerCard[i] = (SByte)m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cFlowerCards[i];
                for (int j = m_cAllCard.Count - 1; j >= 0; j--)
				{
					if (!IsFlowerCard(m_cAllCard[j]))
					{
                        def.cChangeCard[i] = (SByte)m_cAllCard[j];
						m_TableItem.pPlayers[m_TableItem.cCurDealBuHuaPlayer].cHandCards.Add(m_cAllCard[j]);
						m_cAllCard.RemoveAt(j);
						break;
					}
				}
			}

            Send((byte)MsgTypeDef.MSG_DEALFLOWER_SERVER, def);
			// Seat 1 answers with its own next-flower request; any other seat gets one queued at
			// once.
			if (m_TableItem.cCurDealBuHuaPlayer != 1)
			{
				SimulateDealFlower(def);
			}
		}
		else
		{
			m_TableItem.iCurSendPlayer = m_TableItem.iMainPlayer;
			DispatchCard(true);
		}
	}

	/// <summary>
	/// Handles a discard from the seat whose turn it is. A request from any other seat, or one that
	/// fails the cast, only shows a message.
	/// </summary>
	public void HandleSendCardReq(int id, object entry, int player)
	{
		SendCardsReqDef cSend = (entry as SendCardsReqDef);
		if (cSend == null || m_TableItem.iCurSendPlayer != player)
		{
			MessageBox.Instance().Show("SendCardsReqDef(" + m_TableItem.iCurSendPlayer + ")(" + player + ")消息异常, 转换失败!");
			return;
		}
		// Only the first matching tile is removed. A tile not in the hand leaves the hand
		// unchanged, but the discard still proceeds.
		for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards.Count; i++)
		{
			if (m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards[i] == cSend.cCard)
			{
				m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards.RemoveAt(i);
				break;
			}
		}

		m_TableItem.iTableCard = cSend.cCard;
        SendCardsNoticeDef def = new SendCardsNoticeDef();
        def.cCard = cSend.cCard;
        def.cTableNumExtra = (SByte)m_TableItem.iCurSendPlayer;
        Send((byte)MsgTypeDef.MSG_SENDCARDS_NOTICE, def);

		// A flower discard skips the claim check: it goes to the flower pile, and the same seat
		// draws again, because iCurSendPlayer is unchanged.
		if (!IsFlowerCard(def.cCard))
		{
			OtherSpecialReq[] myOtherResult = new OtherSpecialReq[] { new OtherSpecialReq(0), new OtherSpecialReq(0), new OtherSpecialReq(0) };
			// The three other seats are checked in turn order and stored by distance; with
			// discarder 2, slots 0, 1 and 2 hold seats 3, 0 and 1.
			for (int i = m_TableItem.iCurSendPlayer + 1; i < m_TableItem.iCurSendPlayer + 4; i++)
			{
				int tempPlayerNum = i % 4;
				myOtherResult[i - m_TableItem.iCurSendPlayer - 1].Clear();
				int[] cardList = m_TableItem.pPlayers[tempPlayerNum].cHandCards.ToArray();
				for (int j = 0; j < cardList.Length; j++)
				{
					// Hand tiles and the discard are turned into JudgeCard's numbering before
					// judging.
					cardList[j] = JudgeCard.MakeCharToCardNum((SByte)cardList[j]);
				}

                bool bTing = false;
                // Only seat 1's ting flag reaches the judge; other seats are judged with bTing
                // false.
                if (tempPlayerNum == 1) 
				{
					if (m_TableItem.pPlayers[tempPlayerNum].bIfTing) 
					{
                        bTing = true;
                    }
                }
                JudgeCard.JudgeOtherSpecialResult(cardList, cardList.Length, JudgeCard.MakeCharToCardNum(cSend.cCard), m_TableItem.pPlayers[tempPlayerNum].resultType, ref myOtherResult[i - m_TableItem.iCurSendPlayer - 1], bTing, true, true, true, true);
			}

            SpecialCardsServerDef svr = new SpecialCardsServerDef();
			// The first pass gives hu priority: the first seat in turn order that can hu gets the
			// offer, and the method returns. Chi is flagged only for slot 0, the seat right after
			// the discarder.
			for (int i = 0; i < 3; i++)
			{
                int tempPlayerNum = (i + m_TableItem.iCurSendPlayer + 1) % 4;
                if (myOtherResult[i].bCanHu == 1)
				{
                    svr.cIfHu = 1;

					if (myOtherResult[i].iChiNum > 0 && i == 0)
					{
                        svr.cIfChi = 1;
					}
					if (myOtherResult[i].iGangNum > 0)
					{
                        svr.cIfGang = 1;
                    }
					if (myOtherResult[i].iPengNum > 0)
					{
                        svr.cIfPeng = 1;
                    }
					
					svr.cTableNumExtra = (SByte)tempPlayerNum;
					m_TableItem.iSpecialPlayer = tempPlayerNum;
					
					Send((byte)MsgTypeDef.MSG_SPECIAL_SERVER, svr);
					if (tempPlayerNum != 1)
					{
						SimulateSpecialCard(tempPlayerNum, myOtherResult[i]);
					}
					return;
				}
			}

			// The second pass runs only if nobody can hu. It offers chi, gang or peng to the first
			// seat that has an allowed option.
			for (int i = 0; i < 3; i++)
			{
                int tempPlayerNum = (i + m_TableItem.iCurSendPlayer + 1) % 4;
                if (myOtherResult[i].iTotalNum > 0)
				{
					if (myOtherResult[i].iChiNum > 0 && i == 0)
					{
                        svr.cIfChi = 1;
					}
					if (myOtherResult[i].iGangNum > 0)
					{
                        svr.cIfGang = 1;
                    }
					if (myOtherResult[i].iPengNum > 0)
					{
                        svr.cIfPeng = 1;
                    }
					// iTotalNum also counts chi, so a seat two or three places away that can only
					// chi sets no flag and is skipped. Because skipped seats set nothing, svr's
					// flags never carry over to a later seat.
					if (svr.cIfChi != 1 && svr.cIfGang != 1 && svr.cIfPeng != 1)
					{
						continue;
					}
					svr.cTableNumExtra = (SByte)tempPlayerNum;
					m_TableItem.iSpecialPlayer = tempPlayerNum;
					
					Send((byte)MsgTypeDef.MSG_SPECIAL_SERVER, svr);
					// Seat 1 waits for the client to answer the offer; other seats answer at once
					// through SimulateSpecialCard.
					if (tempPlayerNum != 1)
					{
						SimulateSpecialCard(tempPlayerNum, myOtherResult[i]);
					}
					return;
				}
			}
			// If no seat claims, the turn passes to the next seat (3 wraps to 0), which then draws
			// below.
			m_TableItem.iCurSendPlayer++;
			m_TableItem.iCurSendPlayer %= 4;
		}
		else
		{
			m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cFlowerCards.Add(cSend.cCard);
		}
		DispatchCard(true);
	}

	/// <summary>
	/// hasCard true draws from the front of the wall. hasCard false, used after a chi or peng,
	/// sends tile 0, so the seat discards without drawing.
	/// </summary>
	public void DispatchCard(bool hasCard)
	{
        SendCardsServerDef def = new SendCardsServerDef();
		// An empty wall ends the hand only when a draw is due. With hasCard false the turn goes on
		// without a draw.
		if (m_cAllCard.Count == 0 && hasCard)
		{
            // Ends the hand as a draw with no winner and no discarder. Hands are packed 14 slots
            // per seat, so seat 2 starts at slot 28.
            GameResultServerDef result = new GameResultServerDef();
			result.cPaoNumExtra = -1;
			result.bLiuJu = 1;
			result.cHuNumExtra = -1;

			for (int i = 0; i < 4; i++)
			{
				List<int> ptempList = m_TableItem.pPlayers[i].cHandCards;
				for (int j = 0; j < ptempList.Count; j++)
				{
                    result.cHandCards[i * 14 + j] = (SByte)ptempList[j];
				}
			}
            Send((byte)MsgTypeDef.MSG_GAMERESULT_NOTICE, result);
            // The next hand starts once the client has shown the result and goes on.
            OnRecv((byte)MsgTypeDef.MSG_READY_REQ, new ReadyReqDef(), 1);
			return;
		}

		int tempCardNum = 0;
		if (hasCard)
		{
			tempCardNum = m_cAllCard[0];
			m_cAllCard.RemoveAt(0);

			m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards.Add(tempCardNum);
			m_TableItem.iLastSendCard = tempCardNum;
		}

		def.cTableNumExtra = (SByte)m_TableItem.iCurSendPlayer;
		def.cCard = (SByte)tempCardNum;
		Send((byte)MsgTypeDef.MSG_SENDCARDS_SERVER, def);
		
		// Simulated seats act right away. A non-flower draw is first checked for self hu or gang,
		// and if a request is queued, the discard is skipped. Tile 0 (no draw) also counts as a
		// non-flower, so a seat that has just claimed is checked too.
		if (m_TableItem.iCurSendPlayer != 1)
		{
			if (!IsFlowerCard(tempCardNum))
			{
				if (SimulateCheckSelfSpecial())
				{
					return;
				}
			}

			// A drawn flower is discarded through this path, and HandleSendCardReq then moves it
			// to the flower pile and draws again.
			SimulateSendCard(def);
		}
	}

	public void HandleAuthenReq()
	{
		// Called only from StartServer; the reply goes straight to MainLogic rather than through
		// the send queue.
		m_cMainLogic.OnAuthenOK();
	}

    /// <summary>
    /// Builds one buffer: the SitDownResDef bytes followed by four PlayerInfoDef records. The
    /// buffer is queued directly rather than through Send, because Send converts a single entry.
    /// </summary>
    public void HandleSitDownReq(byte id, object entry, int player)
    {
        SitDownReqDef def = (entry as SitDownReqDef);
        if (null == def)
        {
            MessageBox.Instance().Show("SitDownReqDef消息异常, 转换失败!");
            return;
        }
        SitDownResDef res = new SitDownResDef();
        res.cError = 0;
        res.cTableNumExtra = 1;
        res.cPlayerNum = 4;
        // The table follows the reply: the local player on seat 1, the automatic seats around it.
        List<byte> msg = new List<byte>(NetClient.ConvertToByte(res));
        for (int i = 0; i < 4; i++)
        {
            PlayerInfoDef p = new PlayerInfoDef();
            p.cTableNumExtra = (SByte)i;
            // Seat 1 gets AppInfo's user id and MainLogic's seat-1 name and sex. The other seats
            // get id i + 1 (1, 3, 4 for seats 0, 2, 3), a fixed name, and sex i % 2.
            p.iUserID = i == 1 ? AppInfo.iUserID : i + 1;
            p.szNickName = i == 1 ? m_cMainLogic.m_pTablePlayer[1].szNickName : MainLogic.PLAYER_NAME[i];
            p.cSexType = (byte)(i == 1 ? m_cMainLogic.m_pTablePlayer[1].cSexType : i % 2);
            msg.AddRange(NetClient.ConvertToByte(p));
        }
        m_cSendQueue.Enqueue(new SendMsgItem((byte)MsgTypeDef.MSG_SITDOWN_RES, msg.ToArray(), msg.Count));
    }

    public void HandleReadyReq(byte id, object entry, int player)
    {
        ReadyReqDef def = (entry as ReadyReqDef);
        if (null == def)
        {
            MessageBox.Instance().Show("ReadyReqDef消息异常, 转换失败!");
            return;
        }

        ReadyNoticeDef not = new ReadyNoticeDef();
        Send((byte)MsgTypeDef.MSG_READY_NOTICE, not);

        // DicePoint must come before DealCard and CallBackDealOk, because both read the dealer it
        // sets. GenerateCard must come before DealCard, which takes 52 tiles from the wall.
        m_TableItem.Clear();

        GenerateCard();
        DicePoint();
        DealCard();
        CallBackDealOk();
    }

    /// <summary>
    /// Every seat's flowers are replaced, the dealer's first, and one message tells the client all
    /// of them (eight slots a seat); then the dealer draws.
    /// </summary>
    public void CallBackDealOk()
    {
        DealFlowerServerDef pBu = new DealFlowerServerDef();
        for (int k = 0; k < 4; k++)
        {
            // Seats are handled starting with the dealer; with dealer 3 the order is 3, 0, 1, 2.
            int seat = (m_TableItem.iMainPlayer + k) % 4;
            int iFlowerNum = 0;
            // Walking backward keeps RemoveAt from skipping tiles.
            for (int i = m_TableItem.pPlayers[seat].cHandCards.Count - 1; i >= 0; i--)
            {
                if (IsFlowerCard(m_TableItem.pPlayers[seat].cHandCards[i]))
                {
                    iFlowerNum++;
                    m_TableItem.pPlayers[seat].cFlowerCards.Add(m_TableItem.pPlayers[seat].cHandCards[i]);
                    m_TableItem.pPlayers[seat].cHandCards.RemoveAt(i);
                }
            }

            // cFlowerCards is read from index 0, so this lists the flowers just moved only when
            // the seat's pile was empty before the deal.
            for (int i = 0; i < iFlowerNum; i++)
            {
                // Slots are placed by seat number, not by order: seat 2's third flower goes to
                // slot 8 × 2 + 2 = 18.
                pBu.cFlowerCard[8 * seat + i] = (SByte)m_TableItem.pPlayers[seat].cFlowerCards[i];
                // Replacements come from the end of the wall, stepping over flowers, so normal
                // draws from the front are not disturbed.
                for (int j = m_cAllCard.Count - 1; j >= 0; j--)
                {
                    if (!IsFlowerCard(m_cAllCard[j]))
                    {
                        pBu.cChangeCard[8 * seat + i] = (SByte)m_cAllCard[j];
                        m_TableItem.pPlayers[seat].cHandCards.Add(m_cAllCard[j]);
                        m_cAllCard.RemoveAt(j);
                        break;
                    }
                }
            }
        }
        Send((byte)MsgTypeDef.MSG_DEALFLOWER_SERVER, pBu);
        // The dealer draws first, and that draw gives the dealer the extra tile.
        m_TableItem.iCurSendPlayer = m_TableItem.iMainPlayer;
        DispatchCard(true);
    }

    /// <summary>
    /// Deals 13 tiles from the front of the wall to seats 0, 1, 2 and 3 in that order, whoever is
    /// dealer, then sends the dice and seat 1's hand.
    /// </summary>
    public void DealCard()
    {
		m_TableItem.iCurSendPlayer = m_TableItem.iMainPlayer;
        for (int i = 0; i < 4; i++)
        {
            m_TableItem.pPlayers[i].cHandCards.Clear();
            for (int j = 0; j < 13; j++)
            {
                m_TableItem.pPlayers[i].cHandCards.Add(m_cAllCard[0]);
                m_cAllCard.RemoveAt(0);
            }
        }
        
        DealCardsServerDef def = new DealCardsServerDef();
        // Seeds with the whole seconds since start-up. Range's upper bound is exclusive, so each
        // die is 1 to 6.
        UnityEngine.Random.seed = (int)Time.time;
        def.cPoint0[0] = (SByte)UnityEngine.Random.Range(1, 7);
        def.cPoint0[1] = (SByte)UnityEngine.Random.Range(1, 7);
        def.cPoint1[0] = (SByte)UnityEngine.Random.Range(1, 7);
        def.cPoint1[1] = (SByte)UnityEngine.Random.Range(1, 7);
        def.iMengFengValue[0] = 1;
        def.iMengFengValue[1] = 2;
        def.iMengFengValue[2] = 3;
        def.iMengFengValue[3] = 4;
        def.iHappyMoney = 0;
        def.cFirstMoPlayer = (SByte)m_TableItem.iMainPlayer;
        // Uses the first pair only: dice 3 and 5 give 18 − 8 = 10, and the range is 6 to 16.
        def.cFirstMoIndex = (SByte)(18 - (def.cPoint0[0] + def.cPoint0[1]));
        m_TableItem.cFirstMoIndex = m_TableItem.iMainPlayer;

		//处理-发牌
        for (int i = 0; i < 13; i++)
        {
            // Only seat 1's tiles go to the client; the other hands stay in m_TableItem.
            def.cCards[i] = (SByte)m_TableItem.pPlayers[1].cHandCards[i];
        }
        Send((byte)MsgTypeDef.MSG_DEALCARDS_SERVER, def);
    }

    /// <summary>
    /// Picks the dealer and sends the round data.
    /// </summary>
    public void DicePoint()
    {
        DicePointNoticeDef def = new DicePointNoticeDef();
        // -1 marks the first hand: a random dealer from 0 to 3, round 0, and iLianZhuang all zero.
        // Later hands pass the dealer to the next seat, 3 wrapping to 0.
        if (m_TableItem.iMainPlayer == -1)
        {
			m_TableItem.iMainPlayer = UnityEngine.Random.Range(0, 4);
			m_TableItem.iFirstMainPlayer = m_TableItem.iMainPlayer;
            m_TableItem.iRoundNum = 0;

			m_TableItem.iLianZhuang[0] = 0;
			m_TableItem.iLianZhuang[1] = 0;
			m_TableItem.iLianZhuang[2] = 0;
			m_TableItem.iLianZhuang[3] = 0;
        }
        else
        {
            if (m_TableItem.iMainPlayer == 3)
            {
				m_TableItem.iMainPlayer = 0;
			}
            else
            {
				m_TableItem.iMainPlayer++;
			}
		}
		
		// Four rounds per value, wrapping after 16: rounds 0 to 3 give 1, rounds 4 to 7 give 2,
		// and round 16 gives 1 again.
		m_TableItem.iQuanFengValue = m_TableItem.iRoundNum / 4 % 4 + 1;

        def.cMainPlayer = (SByte)m_TableItem.iMainPlayer;
        def.cQuanFengValue = (SByte)m_TableItem.iQuanFengValue;
        def.iRoundNum = m_TableItem.iRoundNum;
        def.cRoomType = 0;
		m_TableItem.cCurDealBuHuaPlayer = (SByte)m_TableItem.iMainPlayer;
        // Sends the value 1 in network byte order.
        def.iTime = IPAddress.HostToNetworkOrder(1);
        def.iDiMoney = TAI_FEN;
        def.iEachTaiMoney = TAI_FEN;
        Send((byte)MsgTypeDef.MSG_DICE_NOTICE, def);
	}
	
    /// <summary>
    /// Builds the 144-tile wall and shuffles it.
    /// </summary>
    public void GenerateCard()
    {
        m_cAllCard.Clear();
        for (int i = 0; i < 4; i++)
        {
            // Makes 27 tiles per copy, 4 copies: j / 9 is the type and j % 9 + 1 the value, so j =
            // 13 gives type 1, value 5, which is 0x15.
            for (int j = 0; j < 9 * 3; j++)
            {
                m_cAllCard.Add(MakeCard(j / 9, (j % 9 + 1)));
            }
        }
        // Adds 4 copies of type 3, values 1 to 7 (28 tiles), then one each of the type-4 flowers 1
        // to 8.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 7; j++)
            {
                m_cAllCard.Add(MakeCard(3, j + 1));
            }
        }
        for (int j = 0; j < 8; j++)
        {
            m_cAllCard.Add(MakeCard(4, j + 1));
        }

        // Seeded from the UTC file time cut down to int.
        UnityEngine.Random.seed = (int)DateTime.UtcNow.ToFileTimeUtc();
        // Makes 288 random pair swaps over indexes 0 to 143; a draw of the same index twice makes
        // no swap.
        for (int i = 0; i < 288; i++)
        {
			int first = UnityEngine.Random.Range(0, 144);
            int end = UnityEngine.Random.Range(0, 144);
            if (first != end)
            {
                int temp = m_cAllCard[first];
                m_cAllCard[first] = m_cAllCard[end];
                m_cAllCard[end] = temp;
            }
        }
    }

	public void StartServer()
	{
        // Does nothing unless AUTO_PLAY_VERSION is set. MainLogic must exist before m_bStart is
        // set, because Update uses it.
        if (!MainLogic.AUTO_PLAY_VERSION) 
		{
			return;
		}

		m_cMainLogic = MainLogic.Instance();
		if (!m_cMainLogic)
		{
			MessageBox.Instance().Show("未能找到MainLogic, AUTO_PLAY_VERSION需要");
			return;
		}
        m_bStart = true;
        HandleAuthenReq();
	}

	void Update()
	{
		if (!MainLogic.AUTO_PLAY_VERSION) 
		{
			return;
		}

		if (!m_bStart)
		{
			return;
		}
		if (m_cMainLogic == null)
		{
			return;
		}
		// While MainLogic reports its client messages locked, neither queue moves.
		if (m_cMainLogic.IsClientMsgLocked())
		{
			return;
		}
		// One reply is delivered before one request is handled, so the replies a handler queues
		// wait at least until the next frame.
		if (m_cSendQueue.Count > 0)
		{
			SendMsgItem item = m_cSendQueue.Dequeue();
			m_cMainLogic.OnGameNetMessage(item.msgId, item.msgPtr, item.msgLen);
		}
		if (m_cRecvQueue.Count > 0)
		{
			MsgItem item = m_cRecvQueue.Dequeue();
			HandDelayMsg(item.msgId, item.msgEntry, item.msgPlayer);
		}
	}
	
	/// <summary>
	/// Judges the current seat's hand together with the last drawn tile. If it can hu or gang, it
	/// queues that request and returns true, and DispatchCard then skips the discard.
	/// </summary>
	public bool SimulateCheckSelfSpecial()
	{
		int[] tempList = m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards.ToArray();
        for (int i = 0; i < tempList.Length; i++)
        {
            tempList[i] = JudgeCard.MakeCharToCardNum((SByte)tempList[i]);
        }

        SpecialCardsHuReq hureq = new SpecialCardsHuReq(0);
        hureq.Clear();
        JudgeCard.JudgeSpecialResult(tempList, tempList.Length, -1, m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].resultType, false, JudgeCard.MakeCharToCardNum((SByte)m_TableItem.iLastSendCard), 0, true, true, false, false, ref hureq);
        for (int i = 0; i < hureq.iGangNum; i++)
		{
			// Gang and chi tiles come back in JudgeCard's numbering and are turned back into tile
			// codes here.
			hureq.iGangCardNum[i] = JudgeCard.MakeCardNumToChar(hureq.iGangCardNum[i]);
		}
        for (int i = 0; i < hureq.iChiNum; i++)
        {
            hureq.iChiCardNum[i] = JudgeCard.MakeCardNumToChar(hureq.iChiCardNum[i]);
        }
		hureq.iPengCardNum = JudgeCard.MakeCardNumToChar(hureq.iPengCardNum);

        // Hu comes before gang.
        if (hureq.cIfHu == 1)
        {
            SpecialCardsReqDef zquest = new SpecialCardsReqDef();
            zquest.cType = 4;
            OnRecv((byte)MsgTypeDef.MSG_SPECIAL_REQ, zquest, m_TableItem.iCurSendPlayer);
            return(true);
        }
        else if (hureq.iGangNum > 0)
        {
            SpecialCardsReqDef zquest = new SpecialCardsReqDef();
            zquest.cType = 3;
            zquest.cCards[0] = (SByte)hureq.iGangCardNum[0];
            // iGangHandCardNum[0] == 1 sets cIfPengGang to 1, which CheckGangReq treats as adding
            // to an existing peng. Otherwise it is treated as four tiles in hand.
            if (hureq.iGangHandCardNum[0] == 1)
            {
                zquest.cIfPengGang = 1;
            }
            else
            {
                zquest.cIfPengGang = 0;
            }
            OnRecv((byte)MsgTypeDef.MSG_SPECIAL_REQ, zquest, m_TableItem.iCurSendPlayer);
            return (true);
        }
        return(false);
	}

    /// <summary>
    /// Queues the next-flower confirmation for the seat just served. HandleNextFlowerReq checks
    /// only that the entry is not null before moving on to the next seat.
    /// </summary>
    public void SimulateDealFlower(DealFlowerServerDef deal)
    {
        NextFLowerReqDef seq = new NextFLowerReqDef();
        seq.cGiveFlowerOk = 1;
        OnRecv((byte)MsgTypeDef.MSG_NEXTFLOWER_REQ, seq, m_TableItem.cCurDealBuHuaPlayer);
    }

    public void SimulateSendCard(SendCardsServerDef svr)
    {
        SendCardsReqDef sendboy = new SendCardsReqDef();
        ArrayList arrayList = new ArrayList();
        // MainLogic.SearchSendCard chooses from a copy of the hand. A result of -1 falls back to
        // the tile just drawn, when cCard is not 0.
        for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards.Count; i++)
        {
            arrayList.Add(m_TableItem.pPlayers[m_TableItem.iCurSendPlayer].cHandCards[i]);
        }
        int searchResult = MainLogic.SearchSendCard(arrayList);
        if (searchResult != -1)
        {
            sendboy.cCard = (SByte)searchResult;
        }
        else if (svr.cCard != 0)
        {
            sendboy.cCard = svr.cCard;
        }
        else
        {
            // After a claim nothing was drawn: the last tile of the hand goes.
            sendboy.cCard = (SByte)(int)arrayList[arrayList.Count - 1];
        }
        OnRecv((byte)MsgTypeDef.MSG_SENDCARDS_REQ, sendboy, m_TableItem.iCurSendPlayer);
    }

    /// <summary>
    /// Turns a judge result into a claim request with precedence hu (4), gang (3), peng (2), chi
    /// (1). These codes match the switch in HandleSpecialCardReq.
    /// </summary>
    public void SimulateSpecialCard(int player, OtherSpecialReq other)
    {
        SpecialCardsReqDef sp = new SpecialCardsReqDef();
        if (other.bCanHu != 0)
        {
            sp.cType = 4;
        }
        else if (other.iGangNum > 0)
        {
            sp.cType = 3;
            // No cIfPengGang is set here, so CheckGangReq takes its branch for a discard claimed
            // by another seat.
            sp.cCards[0] = JudgeCard.MakeCardNumToChar(other.iGangCard);
        }
        else if (other.iPengNum > 0)
        {
            sp.cType = 2;
            sp.cCards[0] = JudgeCard.MakeCardNumToChar(other.iPengCard);
        }
        else
        {
            sp.cType = 1;
            // chiCard holds up to three pairs, and a negative first entry marks an empty pair. The
            // first usable pair is sent; if none is usable, cCards keep their default values.
            for (int i = 0; i < 3; i++)
            {
                if (other.chiCard[i * 2] < 0)
                {
                    continue;
                }
                sp.cCards[0] = JudgeCard.MakeCardNumToChar(other.chiCard[i * 2]);
                sp.cCards[1] = JudgeCard.MakeCardNumToChar(other.chiCard[i * 2 + 1]);
                break;
            }
        }
        OnRecv((byte)MsgTypeDef.MSG_SPECIAL_REQ, sp, player);
    }

    public void HandleSpecialCardReq(byte id, object entry, int player)
    {
        SpecialCardsReqDef def = (entry as SpecialCardsReqDef);
        if (null == def)
        {
            MessageBox.Instance().Show("HandleSpecialCardReq消息异常, 转换失败!");
            return;
        }
        // Hand sizes outside 1 to 14 only raise a message; the request is still processed.
        for (int i = 0; i < 4; i++)
        {
            if (m_TableItem.pPlayers[i].cHandCards.Count <= 0 || m_TableItem.pPlayers[i].cHandCards.Count > 14)
            {
                MessageBox.Instance().Show("Number Error(" + m_TableItem.pPlayers[i].cHandCards.Count + ")!");
            }
        }
        int iType = def.cType;

        sbyte[] cCards = new sbyte[4];
        cCards = def.cCards;
        // Type 4 is hu, 3 gang, 2 peng and 1 chi. Any other value, 0 included, counts as giving
        // up.
        switch (iType)
        {
            case 4:
                CheckHuReq(player);
                break;
            case 3:
                CheckGangReq(cCards, entry, player);
                break;
            case 2:
                CheckPengReq(cCards, entry);
                break;
            case 1:
                CheckChiReq(cCards, entry);
                break;
            default:
                CheckGiveUpReq();
                break;
        }
    }

	/// <summary>
	/// Adds only positive entries; {2, 0, -1, 3} gives 5.
	/// </summary>
	private int GetTotalFan(sbyte[] cFanResult)
	{
		int retValue = 0;
		for (int i = 0; i < cFanResult.Length; i++)
		{
			if (cFanResult[i] > 0)
			{
				retValue += cFanResult[i];
			}
		}

		return retValue;
	}

	/// <summary>
	/// The flower count is the size of the seat's flower pile, and CheckHuReq adds it as fan.
	/// </summary>
	private int GetHuaNumber(int ipPlayer)
	{
		int retValue = m_TableItem.pPlayers[ipPlayer].cFlowerCards.Count;
		return retValue;
	}

	/// <summary>
	/// A caller who is the current seat is a self-draw win; any other caller wins on iTableCard.
	/// Each path sends the result and queues a ready request for seat 1, which starts the next
	/// hand.
	/// </summary>
	private void CheckHuReq(int iCurPlayer)
	{
		if (iCurPlayer == m_TableItem.iCurSendPlayer)
		{
			int[] tempList = m_TableItem.pPlayers[iCurPlayer].cHandCards.ToArray();
			// A self-draw hand should hold 3n + 2 tiles (14 with no melds). Other counts only
			// raise a message.
			if (tempList.Length % 3 != 2)
			{
				MessageBox.Instance().Show("CheckHuReq:ziMO(" + tempList.Length + ")!");
			}
            for (int i = 0; i < tempList.Length; i++)
            {
                tempList[i] = JudgeCard.MakeCharToCardNum((SByte)tempList[i]);
            }

            SpecialCardsHuReq hureq = new SpecialCardsHuReq(0);
            hureq.Clear();
            JudgeCard.JudgeSpecialResult(tempList, tempList.Length, -1, m_TableItem.pPlayers[iCurPlayer].resultType, false, JudgeCard.MakeCharToCardNum((SByte)m_TableItem.iLastSendCard), 0, false, true, false, false, ref hureq);

			GameResultServerDef def = new GameResultServerDef();
			def.cPaoNumExtra = -1;
			def.bLiuJu = 0;
			def.cHuNumExtra = (SByte)iCurPlayer;
			// The fan array is cloned, so writing the flower count into slot 81 below leaves
			// hureq's array alone, and GetTotalFan counts flowers once, through iHuaNumber.
			def.cFanResult = (sbyte[])hureq.cFanResult.Clone();

			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 14; j++)
				{
					if (j < m_TableItem.pPlayers[i].cHandCards.Count)
					{
						def.cHandCards[i * 14 + j] = (SByte)m_TableItem.pPlayers[i].cHandCards[j];
					}
				}
			}

			int iHuaNumber = GetHuaNumber(iCurPlayer);

			if (iHuaNumber > 0)
			{
				def.cFanResult[81] = (SByte)iHuaNumber;
			}
			int iTotalNormalFan = 0;
			iTotalNormalFan = GetTotalFan(hureq.cFanResult);
			iTotalNormalFan += iHuaNumber;

            // Self-draw: each of the three others pays the full amount. With 4 fan that is 500 +
            // 400 = 900, so the winner gets +2700 and each other seat −900.
            for (int i = 0; i < 4; i++)
            {
                if (i == iCurPlayer)
                {
                    def.iMoneyResult[i] = 3 * (DI_FEN + TAI_FEN * iTotalNormalFan);
                }
                else
                {
                    def.iMoneyResult[i] = -1 * (DI_FEN + TAI_FEN * iTotalNormalFan);
                }
                def.iAmountResult[i] = def.iMoneyResult[i];
            }

            Send((byte)MsgTypeDef.MSG_GAMERESULT_NOTICE, def);
            OnRecv((byte)MsgTypeDef.MSG_READY_REQ, new ReadyReqDef(), 1);
		}
		else
		{
			int[] tempList = m_TableItem.pPlayers[iCurPlayer].cHandCards.ToArray();
			// A hand claiming the discard should hold 3n + 1 tiles (13 with no melds), because the
			// discard is passed to the judge separately.
			if (tempList.Length % 3 != 1)
			{
				MessageBox.Instance().Show("CheckHuReq:HuPai(" + tempList.Length + ")!");
			}
            for (int i = 0; i < tempList.Length; i++)
            {
                tempList[i] = JudgeCard.MakeCharToCardNum((SByte)tempList[i]);
            }

            OtherSpecialReq otherReq = new OtherSpecialReq(0);
            JudgeCard.JudgeOtherSpecialResult(tempList, tempList.Length, JudgeCard.MakeCharToCardNum((SByte)m_TableItem.iTableCard), m_TableItem.pPlayers[iCurPlayer].resultType, ref otherReq, false, false, false, false, true);

			GameResultServerDef def = new GameResultServerDef();
			def.cPaoNumExtra = (SByte)m_TableItem.iCurSendPlayer;
			def.bLiuJu = 0;
			def.cHuNumExtra = (SByte)iCurPlayer;
			def.cFanResult = (sbyte[])otherReq.cFanResult.Clone();

			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 14; j++)
				{
					if (j < m_TableItem.pPlayers[i].cHandCards.Count)
					{
						def.cHandCards[i * 14 + j] = (SByte)m_TableItem.pPlayers[i].cHandCards[j];
					}
				}
			}

			int iHuaNumber = GetHuaNumber(iCurPlayer);

			if (iHuaNumber > 0)
			{
				def.cFanResult[81] = (SByte)iHuaNumber;
			}
			int iTotalNormalFan = 0;
			iTotalNormalFan = GetTotalFan(otherReq.cFanResult);
			iTotalNormalFan += iHuaNumber;

            // Only the winner and the discarder get amounts; with 2 fan that is +700 and −700. The
            // other two seats keep their default values.
            for (int i = 0; i < 4; i++)
            {
                if (i == iCurPlayer)
                {
                    def.iMoneyResult[i] = DI_FEN + TAI_FEN * iTotalNormalFan;
                }
                else if (i == m_TableItem.iCurSendPlayer)
                {
                    def.iMoneyResult[i] = -1 * (DI_FEN + TAI_FEN * iTotalNormalFan);
                }
                def.iAmountResult[i] = def.iMoneyResult[i];
            }

            Send((byte)MsgTypeDef.MSG_GAMERESULT_NOTICE, def);
            OnRecv((byte)MsgTypeDef.MSG_READY_REQ, new ReadyReqDef(), 1);
        }
	}

	/// <summary>
	/// Applies a chi for iSpecialPlayer, the seat offered the claim. No seat argument is passed, so
	/// the request's sender is not compared with it.
	/// </summary>
	private void CheckChiReq(sbyte[] cCards, object entry)
	{
        SpecialCardsReqDef def = (entry as SpecialCardsReqDef);
        if (null == def)
        {
            MessageBox.Instance().Show("CheckChiReq消息异常, 转换失败!");
            return;
        }
        if (m_TableItem.iCurSendPlayer == -1)
        {
            MessageBox.Instance().Show("CheckChiReq:iCurSendPlayer(" + m_TableItem.iCurSendPlayer + ")");
            return;
        }

		sbyte temp;
		// The lowest of the two hand tiles and the discard starts the sequence. Hand 0x13 and 0x14
		// with discard 0x12 give start 0x12, so iType is 1, iFirstValue 2 and iChiValue 2.
		if (cCards[0] < cCards[1])
		{
			temp = cCards[0];
		}
		else
		{
			temp = cCards[1];
		}
		if (temp > m_TableItem.iTableCard)
		{
			temp = (SByte)m_TableItem.iTableCard;
		}

		int iChiNum = m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iChiNum;
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.chiType[iChiNum].iType = (temp >> 4);
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.chiType[iChiNum].iFirstValue = (temp & 0xf);

		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.chiType[iChiNum].bOther = 1;
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.chiType[iChiNum].iChiValue = (m_TableItem.iTableCard & 0xf);

		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iChiNum++;

		// Removes one copy of each of the two hand tiles; the discard itself was never in the
		// hand.
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; j++)
			{
				if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[j] == cCards[i])
				{
					m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.RemoveAt(j);
					break;
				}
			}
		}
        SpecialCardsNoticeDef not = new SpecialCardsNoticeDef();
        not.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
        not.cType = 1;
		for (int i = 0; i < 3; i++)
		{
			not.cCards[i] = cCards[i];
		}
        Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, not);

		// The claiming seat takes the turn and discards without drawing.
		m_TableItem.iCurSendPlayer = m_TableItem.iSpecialPlayer;
		DispatchCard(false);
	}

	private void CheckPengReq(sbyte[] cCards, object entry)
	{
		// Fewer than two matching tiles only raise a message; the peng is still recorded, and
		// whatever matches is removed.
		int iWillPengNum = 0;
		for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; i++)
		{
			if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[i] == cCards[0])
			{
				iWillPengNum++;
			}
		}
		if (iWillPengNum < 2)
		{
			MessageBox.Instance().Show("CheckPengReq:iWillPengNum(" + iWillPengNum + ")");
		}

		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; j++)
			{
				if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[j] == cCards[0])
				{
					m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.RemoveAt(j);
					break;
				}
			}
		}

		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iType = (cCards[0] >> 4);
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iValue = (cCards[0] & 0xf);
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].bOther = 1;
		m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum++;
        SpecialCardsNoticeDef not = new SpecialCardsNoticeDef();
        not.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
        not.cType = 2;
        // cTagNumExtra names the discarder, who is still iCurSendPlayer at this point.
        not.cTagNumExtra = (SByte)m_TableItem.iCurSendPlayer;
        not.cCards[0] = (SByte)m_TableItem.iTableCard;
        Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, not);

		// As with chi, the claiming seat discards next without drawing.
		m_TableItem.iCurSendPlayer = m_TableItem.iSpecialPlayer;
		DispatchCard(false);
	}
	
	/// <summary>
	/// Handles three cases. On the seat's own turn with cIfPengGang 0, the four tiles are in hand.
	/// On its own turn with cIfPengGang 1, a tile is added to an existing peng. Otherwise another
	/// seat's discard is claimed. The entry was already checked for null in HandleSpecialCardReq.
	/// </summary>
	private void CheckGangReq(sbyte[] cCards, object entry, int player)
	{
        SpecialCardsReqDef def = (entry as SpecialCardsReqDef);
        int iIfPengGangValue = def.cIfPengGang;

		m_TableItem.iSpecialPlayer = player;
		if (m_TableItem.iCurSendPlayer == player)
		{
			if (iIfPengGangValue == 0)
			{
				int iHintNumber = 0;
				for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; i++)
				{
					if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[i] == cCards[0])
					{
						iHintNumber++;
					}
				}
				// With fewer than four copies the method returns before DispatchCard, so no draw
				// or turn change follows.
				if (iHintNumber < 4)
				{
					MessageBox.Instance().Show("ANGANG ERROR(" + iHintNumber + ")!");
					return;
				}

				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; j++)
					{
						if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[j] == cCards[0])
						{
							m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.RemoveAt(j);
							break;
						}
					}
				}
				m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iType = (cCards[0] >> 4);
				m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iValue = (cCards[0] & 0xf);
				// bOther 0 and iGangType 2 mark a gang made entirely from the hand.
				m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].bOther = 0;
				m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iGangType = 2;
				m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum++;
                SpecialCardsNoticeDef not = new SpecialCardsNoticeDef();
                not.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
                not.cType = 3;
                not.cTagNumExtra = -1;
                not.cCards[0] = cCards[0];
                Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, not);
            }
			else if (iIfPengGangValue == 1)
			{
				bool bIfSure = false;
				// iValue holds the high nibble and is compared with pengType.iType; iType holds
				// the low nibble and is compared with pengType.iValue.
				int iValue = (cCards[0] >> 4);
				int iType = (cCards[0] & 0xf);
				for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum; i++)
				{
					// Only a peng not yet upgraded (iGangType 0) qualifies, and a match is marked
					// iGangType 1.
					if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[i].iType == (SByte)iValue &&
						m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[i].iValue == (SByte)iType &&
						m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[i].iGangType == 0)
					{
						bIfSure = true;
						m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[i].iGangType = 1;
					}
				}
				if (!bIfSure)
				{
					MessageBox.Instance().Show("BUGANG ERROR!");
					return;
				}

				// The table card is cleared, and one copy is taken from the hand to complete the
				// set.
				m_TableItem.iTableCard = 0;
				for (int i = 0; i < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; i++)
				{
					if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[i] == cCards[0])
					{
						m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.RemoveAt(i);
						break;
					}
				}
                SpecialCardsNoticeDef not = new SpecialCardsNoticeDef();
                not.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
                not.cType = 3;
                not.cTagNumExtra = -1;
                not.cCards[0] = cCards[0];
                not.cIfPengGang = 1;
                Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, not);
            }
            // Both own-turn branches end with a replacement draw for the same seat. Any other
            // cIfPengGang value records nothing but still draws.
            DispatchCard(true);
		}
		else
		{
			// Three copies come from the hand and the fourth is the discard; the set is recorded
			// as claimed (bOther 1, iGangType 1).
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.Count; j++)
				{
					if (m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards[j] == cCards[0])
					{
						m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].cHandCards.RemoveAt(j);
						break;
					}
				}
			}
			m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iType = (cCards[0] >> 4);
			m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iValue = (cCards[0] & 0xf);
			m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].bOther = 1;
			m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.pengType[m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum].iGangType = 1;
			m_TableItem.pPlayers[m_TableItem.iSpecialPlayer].resultType.iPengNum++;
            SpecialCardsNoticeDef not = new SpecialCardsNoticeDef();
			not.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
			not.cType = 3;
			not.cTagNumExtra = (SByte)m_TableItem.iCurSendPlayer;
			not.cCards[0] = cCards[0];
            Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, not);

            // The claiming seat takes the turn and draws a replacement, unlike chi and peng.
            m_TableItem.iCurSendPlayer = m_TableItem.iSpecialPlayer;
			DispatchCard(true);
		}
	}

	/// <summary>
	/// Announces the pass for iSpecialPlayer. The turn moves to the seat after the discarder (3
	/// wraps to 0), and that seat draws; other seats that could also have claimed are not asked
	/// again.
	/// </summary>
	private void CheckGiveUpReq()
	{
        SpecialCardsNoticeDef def = new SpecialCardsNoticeDef();
        def.cTableNumExtra = (SByte)m_TableItem.iSpecialPlayer;
        def.cType = 0;
        Send((byte)MsgTypeDef.MSG_SPECIAL_NOTICE, def);

        if (m_TableItem.iCurSendPlayer == 3)
        {
            m_TableItem.iCurSendPlayer = 0;
        }
        else
        {
            m_TableItem.iCurSendPlayer++;
        }
        DispatchCard(true);
    }
}
