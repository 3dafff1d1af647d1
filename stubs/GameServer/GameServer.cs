// Stand-in for the signup, game and competition servers, on 127.0.0.1. It speaks the game's framing
// (NetClient) and message classes (XConvert) and answers from each request: signup -> game server
// address; authen -> OK or the error the request deserves; competition authen -> the waiting count
// and the start notice; then the table with the player and three others, who discard what they
// draw. The local player's discards and claims are played out; a hand ends drawn when the wall runs
// out or with the local player's win, scored by the game's JudgeCard. On the competition link it
// sends the start time and the rank after each hand and, on the path its options choose, the
// elimination (with revive), or the promotion to the final and the placing. It plays no mahjong of its own.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JudgeSpace;
using static FactoryMessage;

public class GameServer
{
    public const int LOCAL = 1;          // the client's seat
    public const int DI_FEN = 500, TAI_FEN = 100;

    public int SignupPort = 9100, GamePort = 9200;
    // The web service (the disconnect report and the other pages) on 127.0.0.1; 0: none.
    public int WebPort = 9300;
    public sbyte SignupError = SIGNUPSERVER_USER_ERROR.SIGNUPSERVER_USER_ERROR_SUCCESS;
    public sbyte AuthenError = ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_OK;
    // How many of the listed game servers (the first ones) answer that the room is full.
    public int FullServers = 0;
    public int Seed = Environment.TickCount;
    // A stacked deal (tile bytes): the local player's 13 tiles, then the first tile drawn in the hand.
    public List<int> Stacked = new List<int>();
    public Action<string> Log = Console.WriteLine;
    // The competition's path: "" plays hands on; "eliminated" puts the player out at Place after Hands
    // hands (revive offered when Revive); "final" promotes the player after Hands hands, plays
    // FinalHands hands in the final and places the player at Place.
    public string Compete = "";
    public int Hands = 1, FinalHands = 1, Place = 0;
    public bool Revive = true;
    // The game link drops after this many discards in a hand (0: never); the table waits for the player.
    public int DropAfter = 0;
    public const int ENTRANTS = 16, COMPETE_AMOUNT = 10000;

    class Link
    {
        public Socket socket;
        public void Send(byte type, byte[] body)
        {
            byte[] buf = new byte[5 + body.Length];
            BitConverter.GetBytes(body.Length).CopyTo(buf, 0);
            buf[4] = type;
            body.CopyTo(buf, 5);
            lock (this)
            {
                try { socket.Send(buf); } catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
            }
        }
        public void Send(byte type, object msg) { Send(type, XConvert.ToByte(msg)); }
    }

    List<TcpListener> m_listeners = new List<TcpListener>();
    HttpListener m_web;
    Link m_game, m_compete;
    int m_iUserID, m_iHandsPlayed, m_iDiscards;
    // seated at a running table; away from it (the link gone), offered the rejoin; what the table does on the return
    bool m_bSeated, m_bAway, m_bRejoinOffered;
    Action m_resume;
    int[] m_amounts = new int[4];

    // the table
    Random m_rand;
    List<int> m_wall = new List<int>();
    List<int>[] m_hands = new List<int>[4];
    List<int>[] m_flowers = new List<int>[4], m_discards = new List<int>[4];
    ResultTypeDef[] m_melds = new ResultTypeDef[4];
    int m_iDealer = -1, m_iCur, m_iTableCard, m_iDiscarder, m_iLastDraw, m_iFirstMoIndex;
    bool m_bOffered;

    public void Start()
    {
        m_rand = new Random(Seed);
        Listen(SignupPort, OnSignup);
        Listen(GamePort, OnGame);
        Listen(GamePort + 1, OnCompete);
        Log("[server] signup 127.0.0.1:" + SignupPort + ", game :" + GamePort + ", competition :" + (GamePort + 1));
        if (WebPort > 0) StartWeb();
    }

    public void Stop()
    {
        foreach (TcpListener l in m_listeners) l.Stop();
        if (m_web != null) m_web.Close();
    }

    // Each page request is logged and answered 200 with a line of the web service's form ("0|result=0").
    public void StartWeb()
    {
        m_web = new HttpListener();
        m_web.Prefixes.Add("http://127.0.0.1:" + WebPort + "/");
        m_web.Start();
        Log("[server] web service 127.0.0.1:" + WebPort);
        Thread t = new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = m_web.GetContext(); } catch (Exception) { return; }
                Log("[server] web " + Uri.UnescapeDataString(c.Request.Url.PathAndQuery));
                byte[] body = System.Text.Encoding.UTF8.GetBytes("0|result=0\n");
                c.Response.StatusCode = 200;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        });
        t.IsBackground = true;
        t.Start();
    }

    void Listen(int port, Action<Link, byte, byte[]> handler)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        m_listeners.Add(listener);
        Thread t = new Thread(() =>
        {
            while (true)
            {
                Socket s;
                try { s = listener.AcceptSocket(); } catch (Exception) { return; }
                Link link = new Link { socket = s };
                Thread r = new Thread(() => Read(link, handler));
                r.IsBackground = true;
                r.Start();
            }
        });
        t.IsBackground = true;
        t.Start();
    }

    void Read(Link link, Action<Link, byte, byte[]> handler)
    {
        try
        {
            while (true)
            {
                byte[] head = ReadExactly(link.socket, 5);
                byte[] body = ReadExactly(link.socket, BitConverter.ToInt32(head, 0));
                lock (this) handler(link, head[4], body);
            }
        }
        catch (Exception e)
        {
            if (!(e is SocketException || e is ObjectDisposedException)) Log("[server] " + e);
        }
        link.socket.Close();
        lock (this)
        {
            if (link != m_game || !m_bSeated || m_bAway) return;
            // the player left the running table: it waits
            m_bAway = true;
            m_resume = null;
            Log("[server] the player is away from the table");
        }
    }

    static byte[] ReadExactly(Socket s, int len)
    {
        byte[] buf = new byte[len];
        for (int got = 0; got < len;)
        {
            int n = s.Receive(buf, got, len - got, SocketFlags.None);
            if (n <= 0) throw new SocketException((int)SocketError.ConnectionReset);
            got += n;
        }
        return buf;
    }

    static int Packed(IPAddress ip)
    {
        byte[] b = ip.GetAddressBytes();
        return b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24;
    }

    // Runs a step of the competition a little later (real time), so that each of its screens shows.
    void After(int ms, Action step)
    {
        Thread t = new Thread(() => { Thread.Sleep(ms); lock (this) step(); });
        t.IsBackground = true;
        t.Start();
    }

    #region signup, authen, competition
    void OnSignup(Link link, byte type, byte[] body)
    {
        if (type != COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_USER_SIGNUP_REQ) return;
        List<byte> list = new List<byte>(XConvert.ToByte(new SignupGameServerListNoticeDef { iGameServerCount = FullServers + 1 }));
        for (int i = 0; i <= FullServers; i++)
            list.AddRange(XConvert.ToByte(new SignupGameServerItemDef { iGameServerID = i + 1, iIP1 = Packed(IPAddress.Loopback), iPort1 = GamePort, iMaxPlayerNum = 4 }));
        link.Send(COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_GAMESERVER_LIST_NOTIC, list.ToArray());
        link.Send(COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_ARD_USER_SIGNUP_RES,
            new UserSignUpResDef { cError = SignupError, iIP1 = Packed(IPAddress.Loopback), iPort1 = GamePort });
        Log("[server] signup -> game server :" + GamePort + (SignupError != 0 ? " error " + SignupError : ""));
    }

    // The token the lobby hands over for a user.
    public static string TokenOf(int user) { return "token" + user; }

    int m_iAuthens;

    AuthenResDef Authen(byte[] body, bool game)
    {
        AuthenReqDef req = XConvert.ToObject<AuthenReqDef>(body);
        if (game && m_bAway && req.iUserID == m_iUserID && req.szUserToken == TokenOf(req.iUserID))
        {
            // the player's table runs: the locked signup and game servers, where the player may rejoin
            Log("[server] authen user " + req.iUserID + ": playing at a table");
            return new AuthenResDef { iPlaySignupServerID = 1, iPlayServerID = 1 };
        }
        sbyte error = AuthenError;
        if (game && m_iAuthens++ < FullServers) error = ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_ROOM_FULL;
        if (error == 0 && req.szUserToken != TokenOf(req.iUserID)) error = ARD_COMMON_AUTHEN_ERROR.ARD_COMMON_AUTHEN_ERROR_PASSWORD;
        m_iUserID = req.iUserID;
        Log("[server] authen user " + req.iUserID + (error != 0 ? " error " + error : " ok"));
        return new AuthenResDef { cError = error };
    }

    void OnGame(Link link, byte type, byte[] body)
    {
        switch (type)
        {
            case COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_REQ:
                m_game = link;
                if (m_bRejoinOffered)
                {
                    Rejoin();
                    break;
                }
                AuthenResDef res = Authen(body, true);
                m_bRejoinOffered = res.iPlayServerID > 0;
                link.Send(COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_RES, res);
                break;
            case OP_READY_REQ:
                if (m_iHandsPlayed == 0) m_compete.Send(OP_COMPETE_START_TIME_NOTICE, new CompeteStartTimeNoticeDef());
                Deal();
                break;
            case (byte)MSG_ID.MSG_SENDCARDS_REQ:
                SendCardsReqDef send = XConvert.ToObject<SendCardsReqDef>(body);
                if (m_iCur == LOCAL && m_hands[LOCAL].Remove(send.cCard)) Discard(LOCAL, send.cCard);
                break;
            case (byte)MSG_ID.MSG_SPECIALCARDS_REQ:
                OnSpecial(XConvert.ToObject<SpecialCardsReqDef>(body));
                break;
            case (byte)MSG_ID.MSG_TINGPAI_REQ:
                link.Send((byte)MSG_ID.MSG_P2TR_TINGP_NOTICE, new TingPaiNoticeDef { cTableNumExtra = LOCAL, IfTing = 1 });
                break;
            case OP_URGE_CARD_NOTICE:
                link.Send(OP_URGE_CARD_NOTICE, body);
                break;
            case OP_CLI_ESCAPE_REQ:
                Log("[server] the player leaves the table");
                link.Send(OP_CLI_ESCAPE_RES, new byte[0]);
                break;
        }
    }

    void OnCompete(Link link, byte type, byte[] body)
    {
        if (type == OP_COMPETE_SIGNUP_AGAIN_REQ)
        {
            // revived: back in the preliminaries, waiting for a table
            link.Send(OP_COMPETE_SIGNUP_AGAIN_RES, new CompeteSignupAgainResDef { cError = 0, iFirstMoney = 10000 });
            link.Send(OP_COMPETE_WAIT_DESK_NOTICE, new CompeteWaitDeskNoticeDef { iWaitDeskCount = 3 });
            Log("[server] revived, waiting for a table");
            return;
        }
        if (type != COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_AUTHEN_REQ || m_game == null) return;
        if (Authen(body, false).cError != 0) return;
        if (m_bSeated)
        {
            // a rejoin: the competition goes on, no new start and no new seat
            m_compete = link;
            link.Send(OP_COMPETE_STATUS_NOTICE, new CompeteStatusNoticeDef { iStepState = (int)CompeteLogic.COMPETE_STATUS.SIGNUP_CHECK });
            return;
        }
        m_compete = link;
        // The players join one by one; when the table is full the competition starts.
        for (int n = 1; n <= 4; n++)
        {
            int joined = n;
            After(300 * n, () => link.Send(215, new CompeteWaitPlayerNumNoticeDef { iCurWaitPlayerNum = joined }));
        }
        After(1500, () =>
        {
            // The competition starts and the player is seated with three others, each with the initial amount.
            m_game.Send(COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_START_COMPLETE_NOTICE, new CompeteStateNoticeDef { iState = 1 });
            for (int i = 0; i < 4; i++) m_amounts[i] = COMPETE_AMOUNT;
            m_bSeated = true;
            SitDown();
            Log("[server] competition starts, table seated");
        });
    }

    // The player and three others sit down with their competition amounts; the client then asks to be ready.
    void SitDown()
    {
        List<byte> sit = new List<byte>(XConvert.ToByte(new SitDownResDef { iTableNum = 1, cTableNumExtra = LOCAL, cPlayerNum = 4 }));
        AddPlayers(sit);
        m_game.Send(OP_SITDOWN_RES, sit.ToArray());
    }

    void AddPlayers(List<byte> msg)
    {
        for (int i = 0; i < 4; i++)
            msg.AddRange(XConvert.ToByte(new PlayerInfoDef
            {
                cTableNumExtra = (sbyte)i, cSexType = (byte)(i % 2), iUserID = i == LOCAL ? m_iUserID : 900 + i,
                szNickName = i == LOCAL ? "玩家" + m_iUserID : "对手" + i, iFirstMoney = 10000, iCompeteAmount = m_amounts[i]
            }));
    }

    // The player is back at the table: the rejoin (212), then the table as it stands (105), and play goes on.
    void Rejoin()
    {
        m_bAway = m_bRejoinOffered = false;
        m_game.Send(COMMON_MESSAGE_ID.COMMON_MESSAGE_ID_3D_COMPLETE_AGAIN_LOGIN_RES, new CompeteAgainLoginResDef());
        List<byte> msg = new List<byte>(XConvert.ToByte(new AgainLoginResDef { cTableNumExtra = LOCAL, cPlayerNum = 4 }));
        AddPlayers(msg);
        AgainGameLoginResDef table = new AgainGameLoginResDef
        {
            iTime = IPAddress.HostToNetworkOrder(10), cQuanFengValue = 1, cMainPlayer = (sbyte)m_iDealer, cCurMoPlayer = (sbyte)m_iCur,
            cCurGetPlayer = (sbyte)(m_hands[m_iCur].Count % 3 == 2 ? m_iCur : -1), cTableCardPlayer = (sbyte)m_iDiscarder,
            cTableCard = (sbyte)m_iTableCard, cFirstMoPlayer = (sbyte)m_iDealer, cFirstMoIndex = (sbyte)m_iFirstMoIndex,
            iDiMoney = TAI_FEN, iEachTaiMoney = TAI_FEN
        };
        for (int i = 0; i < 4; i++)
        {
            table.cHandCardsNum[i] = (sbyte)m_hands[i].Count;
            for (int j = 0; j < m_hands[i].Count; j++) table.cHandCards[i * 14 + j] = (sbyte)m_hands[i][j];
            for (int j = 0; j < m_discards[i].Count; j++) table.cSendCards[i * 22 + j] = (sbyte)m_discards[i][j];
            for (int j = 0; j < m_flowers[i].Count; j++) table.cHandHuaCards[i * 8 + j] = (sbyte)m_flowers[i][j];
            table.resultType[i] = m_melds[i];
        }
        msg.AddRange(XConvert.ToByte(table));
        m_game.Send(OP_AGAIN_LOGIN_RES, msg.ToArray());
        Log("[server] the player rejoins the table");
        Action resume = m_resume;
        m_resume = null;
        if (resume == null && m_bOffered)
        {
            // the offer went with the link: the claim is passed
            m_bOffered = false;
            resume = () => Draw((m_iDiscarder + 1) % 4);
        }
        // the table goes on once the player has had the time to set it up again
        if (resume != null) After(3000, resume);
    }
    #endregion

    #region the table
    static bool IsFlower(int card) { return card >> 4 == 4; }

    void Deal()
    {
        m_wall.Clear();
        for (int n = 0; n < 4; n++)
            for (int t = 0; t < 34; t++) m_wall.Add(JudgeCard.MakeCardNumToChar(t));
        for (int v = 1; v <= 8; v++) m_wall.Add(0x40 | v);
        for (int i = m_wall.Count - 1; i > 0; i--)
        {
            int j = m_rand.Next(i + 1);
            int tmp = m_wall[i]; m_wall[i] = m_wall[j]; m_wall[j] = tmp;
        }
        for (int k = 0; k < Stacked.Count; k++)
        {
            int at = k < 13 ? 13 * LOCAL + k : 52 + k - 13;
            int from = m_wall.FindIndex(at, c => c == Stacked[k]);
            if (from < 0) continue;
            m_wall[from] = m_wall[at];
            m_wall[at] = Stacked[k];
        }
        m_iDealer = m_iDealer < 0 ? m_rand.Next(4) : (m_iDealer + 1) % 4;
        m_iDiscards = 0;
        for (int i = 0; i < 4; i++)
        {
            m_hands[i] = m_wall.GetRange(0, 13);
            m_wall.RemoveRange(0, 13);
            m_flowers[i] = new List<int>();
            m_discards[i] = new List<int>();
            m_melds[i] = new ResultTypeDef();
        }
        m_game.Send(OP_READY_NOTICE, new ReadyNoticeDef { iUserID = m_iUserID });
        m_game.Send((byte)MSG_ID.MSG_P2TR_GIVEPOINT, new DicePointNoticeDef
        {
            cMainPlayer = (sbyte)m_iDealer, cQuanFengValue = 1, iTime = IPAddress.HostToNetworkOrder(1), iDiMoney = TAI_FEN, iEachTaiMoney = TAI_FEN
        });
        DealCardsServerDef deal = new DealCardsServerDef();
        for (int i = 0; i < 2; i++) { deal.cPoint0[i] = (sbyte)m_rand.Next(1, 7); deal.cPoint1[i] = (sbyte)m_rand.Next(1, 7); }
        for (int i = 0; i < 4; i++) deal.iMengFengValue[i] = i + 1;
        deal.cFirstMoPlayer = (sbyte)m_iDealer;
        deal.cFirstMoIndex = (sbyte)(18 - (deal.cPoint0[0] + deal.cPoint0[1]));
        m_iFirstMoIndex = deal.cFirstMoIndex;
        for (int i = 0; i < 13; i++) deal.cCards[i] = (sbyte)m_hands[LOCAL][i];
        m_game.Send((byte)MSG_ID.MSG_P2TR_GIVECARD, deal);

        // Flowers are replaced from the back of the wall, every seat in one message (eight a seat).
        DealFlowerServerDef flowers = new DealFlowerServerDef();
        for (int i = 0; i < 4; i++)
        {
            foreach (int f in m_hands[i].FindAll(IsFlower))
            {
                int k = m_flowers[i].Count;
                m_hands[i].Remove(f);
                m_flowers[i].Add(f);
                int index = m_wall.FindLastIndex(c => !IsFlower(c));
                flowers.cFlowerCard[8 * i + k] = (sbyte)f;
                flowers.cChangeCard[8 * i + k] = (sbyte)m_wall[index];
                m_hands[i].Add(m_wall[index]);
                m_wall.RemoveAt(index);
            }
        }
        m_game.Send((byte)MSG_ID.MSG_P2TR_DEAL_FLOWER, flowers);
        Log("[server] hand dealt, dealer seat " + m_iDealer);
        Draw(m_iDealer);
    }

    // The seat draws from the front of the wall (nothing after a claim); an empty wall ends the hand.
    void Draw(int seat, bool hasCard = true)
    {
        m_iCur = seat;
        int card = 0;
        if (hasCard)
        {
            if (m_wall.Count == 0)
            {
                Result(-1, -1, null);
                return;
            }
            card = m_wall[0];
            m_wall.RemoveAt(0);
            m_hands[seat].Add(card);
            m_iLastDraw = card;
        }
        m_game.Send((byte)MSG_ID.MSG_P2TR_SENDCARDS, new SendCardsServerDef { cTableNumExtra = (sbyte)seat, cCard = (sbyte)card });
        if (seat != LOCAL)
        {
            m_hands[seat].Remove(card);
            Discard(seat, card);
        }
    }

    void Discard(int seat, int card)
    {
        m_game.Send((byte)MSG_ID.MSG_P2TR_SENDCARDSNOTICE, new SendCardsNoticeDef { cTableNumExtra = (sbyte)seat, cCard = (sbyte)card });
        if (IsFlower(card))
        {
            m_flowers[seat].Add(card);
            Draw(seat);
            return;
        }
        m_iTableCard = card;
        m_iDiscarder = seat;
        m_discards[seat].Add(card);
        if (++m_iDiscards == DropAfter)
        {
            // the game link drops; the table goes on when the player is back
            m_resume = () => Claims(seat, card);
            DropAfter = 0;
            m_bAway = true;
            Log("[server] the game link drops after " + m_iDiscards + " discards");
            m_game.socket.Close();
            return;
        }
        Claims(seat, card);
    }

    // After a discard: the local player's claims are offered, else the next seat draws.
    void Claims(int seat, int card)
    {
        if (seat != LOCAL)
        {
            OtherSpecialReq other = new OtherSpecialReq(0);
            int[] hand = m_hands[LOCAL].ConvertAll(c => JudgeCard.MakeCharToCardNum((sbyte)c)).ToArray();
            JudgeCard.JudgeOtherSpecialResult(hand, hand.Length, JudgeCard.MakeCharToCardNum((sbyte)card), m_melds[LOCAL], ref other,
                false, (seat + 1) % 4 == LOCAL, true, m_wall.Count > 0, true);
            if (other.iTotalNum > 0)
            {
                m_bOffered = true;
                m_game.Send((byte)MSG_ID.MSG_P2TR_SPECIALC, new SpecialCardsServerDef
                {
                    cTableNumExtra = LOCAL, cIfChi = (sbyte)(other.iChiNum > 0 ? 1 : 0), cIfPeng = (sbyte)other.iPengNum,
                    cIfGang = (sbyte)other.iGangNum, cIfHu = (sbyte)other.bCanHu
                });
                return;
            }
        }
        Draw((seat + 1) % 4);
    }

    void AddMeld(int seat, int tile, int gangType, bool other)
    {
        ResultTypeDef r = m_melds[seat];
        r.pengType[r.iPengNum] = new PengTypeDef { iType = tile >> 4, iValue = tile & 0xF, iGangType = gangType, bOther = other ? 1 : 0 };
        r.iPengNum++;
    }

    void Notice(int type, int tag, sbyte[] cards, int pengGang = 0)
    {
        SpecialCardsNoticeDef not = new SpecialCardsNoticeDef { cTableNumExtra = LOCAL, cType = (sbyte)type, cTagNumExtra = (sbyte)tag, cIfPengGang = (sbyte)pengGang };
        Array.Copy(cards, not.cCards, Math.Min(cards.Length, not.cCards.Length));
        m_game.Send((byte)MSG_ID.MSG_P2TR_SPECIALC_NOTICE, not);
    }

    void OnSpecial(SpecialCardsReqDef req)
    {
        List<int> hand = m_hands[LOCAL];
        int tile = req.cCards[0];
        if (m_bOffered)
        {
            // the answer to an offer on another seat's discard
            m_bOffered = false;
            int t = m_iTableCard;
            if (req.cType >= 1 && req.cType <= 3) m_discards[m_iDiscarder].RemoveAt(m_discards[m_iDiscarder].Count - 1);
            switch (req.cType)
            {
                case 1:
                    hand.Remove(req.cCards[0]);
                    hand.Remove(req.cCards[1]);
                    int first = Math.Min(t, Math.Min(req.cCards[0], req.cCards[1]));
                    ResultTypeDef r = m_melds[LOCAL];
                    r.chiType[r.iChiNum] = new ChiTypeDef { iType = first >> 4, iFirstValue = first & 0xF, iChiValue = t & 0xF, bOther = 1 };
                    r.iChiNum++;
                    Notice(1, m_iDiscarder, req.cCards);
                    Draw(LOCAL, false);
                    return;
                case 2:
                    hand.Remove(t); hand.Remove(t);
                    AddMeld(LOCAL, t, 0, true);
                    Notice(2, m_iDiscarder, new[] { (sbyte)t });
                    Draw(LOCAL, false);
                    return;
                case 3:
                    hand.RemoveAll(c => c == t);
                    AddMeld(LOCAL, t, 1, true);
                    Notice(3, m_iDiscarder, new[] { (sbyte)t });
                    Draw(LOCAL);
                    return;
                case 4:
                    hand.Add(t);
                    Result(LOCAL, m_iDiscarder, req);
                    return;
                default:
                    Notice(0, m_iDiscarder, new sbyte[0]);
                    Draw((m_iDiscarder + 1) % 4);
                    return;
            }
        }
        if (m_iCur != LOCAL) return;
        // the own turn: a self-drawn win or a kong
        if (req.cType == 4)
        {
            Result(LOCAL, -1, req);
        }
        else if (req.cType == 3)
        {
            if (req.cIfPengGang == 1)
            {
                ResultTypeDef r = m_melds[LOCAL];
                for (int i = 0; i < r.iPengNum; i++)
                    if (r.pengType[i].iType == tile >> 4 && r.pengType[i].iValue == (tile & 0xF) && r.pengType[i].iGangType == 0) r.pengType[i].iGangType = 1;
                hand.Remove(tile);
                Notice(3, -1, new[] { (sbyte)tile }, 1);
            }
            else
            {
                hand.RemoveAll(c => c == tile);
                AddMeld(LOCAL, tile, 2, false);
                Notice(3, -1, new[] { (sbyte)tile });
            }
            Draw(LOCAL);
        }
    }

    // The end of the hand: a win by the local player (self-drawn when discarder is -1), or drawn.
    void Result(int winner, int discarder, SpecialCardsReqDef req)
    {
        GameResultServerDef res = new GameResultServerDef();
        res.cHuNumExtra = (sbyte)winner;
        res.cPaoNumExtra = (sbyte)discarder;
        res.bLiuJu = (sbyte)(winner < 0 ? 1 : 0);
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < m_hands[i].Count && j < 14; j++) res.cHandCards[i * 14 + j] = (sbyte)m_hands[i][j];
            res.resultType[i] = m_melds[i];
        }
        if (winner >= 0)
        {
            int[] hand = m_hands[winner].ConvertAll(c => JudgeCard.MakeCharToCardNum((sbyte)c)).ToArray();
            sbyte[] fans;
            bool won;
            if (discarder < 0)
            {
                SpecialCardsHuReq hu = new SpecialCardsHuReq(0);
                JudgeCard.JudgeSpecialResult(hand, hand.Length, -1, m_melds[winner], false, JudgeCard.MakeCharToCardNum((sbyte)m_iLastDraw), 0,
                    false, true, false, false, ref hu);
                fans = hu.cFanResult; won = hu.cIfHu == 1;
            }
            else
            {
                OtherSpecialReq other = new OtherSpecialReq(0);
                int[] before = m_hands[winner].GetRange(0, m_hands[winner].Count - 1).ConvertAll(c => JudgeCard.MakeCharToCardNum((sbyte)c)).ToArray();
                JudgeCard.JudgeOtherSpecialResult(before, before.Length, JudgeCard.MakeCharToCardNum((sbyte)m_iTableCard), m_melds[winner], ref other,
                    false, false, false, false, true);
                fans = other.cFanResult; won = other.bCanHu == 1;
            }
            if (!won)
            {
                // Not a win: the claim is declined and play goes on.
                Log("[server] no win: the hand is not complete or under 8 points");
                if (discarder >= 0) { m_hands[winner].RemoveAt(m_hands[winner].Count - 1); Notice(0, discarder, new sbyte[0]); Draw((discarder + 1) % 4); }
                return;
            }
            Array.Copy(fans, res.cFanResult, Math.Min(fans.Length, res.cFanResult.Length));
            res.cFanResult[81] = (sbyte)m_flowers[winner].Count;
            int total = 0;
            foreach (sbyte f in res.cFanResult) total += f;
            int pay = DI_FEN + TAI_FEN * total;
            for (int i = 0; i < 4; i++)
            {
                if (i == winner) res.iAmountResult[i] = discarder < 0 ? 3 * pay : pay;
                else if (discarder < 0 || i == discarder) res.iAmountResult[i] = -pay;
            }
            Log("[server] seat " + winner + " wins, " + total + " fan");
        }
        else
            Log("[server] the wall is empty: a drawn game");
        m_game.Send((byte)MSG_ID.MSG_P2TR_GAMERESULT, res);
        m_iHandsPlayed++;
        for (int i = 0; i < 4; i++) m_amounts[i] += res.iAmountResult[i];
        m_compete.Send(OP_COMPETE_RANK_NOTICE, new CompeteRankNoticeDef
        {
            iCurRank = RankOf(LOCAL), iLeftPlayer = Math.Max(4, ENTRANTS - 4 * m_iHandsPlayed), iCompeteAmount = m_amounts[LOCAL]
        });
        if (Compete == "eliminated" && m_iHandsPlayed == Hands)
        {
            After(1000, () => m_compete.Send(OP_COMPETE_FAILED_NOTICE, new CompeteFailedNoticeDef { iOrder = Place > 0 ? Place : 12, iCanSignup = Revive ? 1 : 0 }));
            Log("[server] eliminated in the preliminaries");
            return;
        }
        if (Compete == "final" && m_iHandsPlayed == Hands)
        {
            // the preliminaries end: waiting for the other tables, then promoted to the final
            m_compete.Send(OP_COMPETE_STATUS_NOTICE, new CompeteStatusNoticeDef { iStepState = (int)CompeteLogic.COMPETE_STATUS.SIGNUP_END });
            After(1000, () =>
            {
                m_compete.Send(OP_COMPETE_STATUS_NOTICE, new CompeteStatusNoticeDef { iStepState = (int)CompeteLogic.COMPETE_STATUS.FINAL_RUNNING });
                CompeteBrevetNoticeDef brevet = new CompeteBrevetNoticeDef { iRound = 1 };
                for (int i = 0; i < 4; i++)
                {
                    brevet.iRank[i] = RankOf(i);
                    brevet.cTag[i] = 1;
                    brevet.cPass[i] = (sbyte)(i == LOCAL || brevet.iRank[i] <= 2 ? 1 : 0);
                }
                m_compete.Send(OP_COMPETE_BREVET_NOTICE, brevet);
                Log("[server] promoted to the final");
                SitDown();
            });
            return;
        }
        if (Compete == "final" && m_iHandsPlayed == Hands + FinalHands)
        {
            After(1000, () => m_compete.Send(OP_COMPETE_OVER_NOTICE, new CompeteOverNoticeDef { iOrder = Place > 0 ? Place : 1 }));
            Log("[server] the competition is over");
            return;
        }
        // The next hand follows at once: the client asks to be ready only when it sits down.
        Deal();
    }

    // The seat's place at the table by its competition amount.
    int RankOf(int seat)
    {
        int rank = 1;
        for (int i = 0; i < 4; i++)
            if (m_amounts[i] > m_amounts[seat] || (m_amounts[i] == m_amounts[seat] && i < seat)) rank++;
        return rank;
    }
    #endregion

    public static int Main(string[] args)
    {
        GameServer server = new GameServer();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--signup": server.SignupPort = int.Parse(v); break;
                case "--game": server.GamePort = int.Parse(v); break;
                case "--web": server.WebPort = int.Parse(v); break;
                case "--seed": server.Seed = int.Parse(v); break;
                case "--signup-error": server.SignupError = sbyte.Parse(v); break;
                case "--authen-error": server.AuthenError = sbyte.Parse(v); break;
                case "--full": server.FullServers = int.Parse(v); break;
                case "--compete": server.Compete = v; break;
                case "--hands": server.Hands = int.Parse(v); break;
                case "--final-hands": server.FinalHands = int.Parse(v); break;
                case "--place": server.Place = int.Parse(v); break;
                case "--revive": server.Revive = v != "0"; break;
                case "--drop-after": server.DropAfter = int.Parse(v); break;
                case "--hand": foreach (string t in v.Split(',')) server.Stacked.Add(Convert.ToInt32(t, 16)); break;
            }
        }
        server.Start();
        Console.WriteLine("[server] running; Ctrl+C ends it");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
