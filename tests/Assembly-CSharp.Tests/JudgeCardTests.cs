using System.Collections.Generic;
using JudgeSpace;
using Xunit;

// Hands are written as ranks then a suit letter: p dots, s bamboo, m characters, z honours
// (1-7: east, south, west, north, red, green, white), and handed over as the callers do.
public class JudgeCardTests
{
    static List<sbyte> Bytes(string hand)
    {
        List<sbyte> tiles = new List<sbyte>();
        List<int> ranks = new List<int>();
        foreach (char ch in hand.Replace(" ", ""))
        {
            if (char.IsDigit(ch)) { ranks.Add(ch - '0'); continue; }
            int suit = "psmz".IndexOf(ch);
            foreach (int r in ranks) tiles.Add((sbyte)(suit << 4 | r));
            ranks.Clear();
        }
        return tiles;
    }

    static int[] Hand(string hand) { return Bytes(hand).ConvertAll(b => JudgeCard.MakeCharToCardNum(b)).ToArray(); }
    static int Tile(string tile) { return Hand(tile)[0]; }

    static ResultTypeDef Melds(string pungs, int gangType = 0, string chows = "")
    {
        ResultTypeDef res = new ResultTypeDef();
        foreach (sbyte b in Bytes(pungs))
        {
            res.pengType[res.iPengNum].iType = b >> 4;
            res.pengType[res.iPengNum].iValue = b & 0xf;
            res.pengType[res.iPengNum].iGangType = gangType;
            res.iPengNum++;
        }
        foreach (sbyte b in Bytes(chows))
        {
            res.chiType[res.iChiNum].iType = b >> 4;
            res.chiType[res.iChiNum].iFirstValue = b & 0xf;
            res.iChiNum++;
        }
        return res;
    }

    // AutoServer.CheckHuReq's form for a win on a discard.
    static OtherSpecialReq WinOn(string hand, string discard, ResultTypeDef res = null)
    {
        int[] cards = Hand(hand);
        OtherSpecialReq other = new OtherSpecialReq(0);
        JudgeCard.JudgeOtherSpecialResult(cards, cards.Length, Tile(discard), res ?? new ResultTypeDef(), ref other, false, false, false, false, true);
        return other;
    }

    static int Total(sbyte[] fans)
    {
        int sum = 0;
        foreach (sbyte f in fans) sum += f;
        return sum;
    }

    [Fact]
    public void TileCodesConvertBothWays()
    {
        Assert.Equal(0, JudgeCard.MakeCharToCardNum(0x01));
        Assert.Equal(26, JudgeCard.MakeCharToCardNum(0x29));
        Assert.Equal(33, JudgeCard.MakeCharToCardNum(0x37));
        Assert.Equal(-1, JudgeCard.MakeCharToCardNum(0x41));
        for (int n = 0; n < 34; n++) Assert.Equal(n, JudgeCard.MakeCharToCardNum(JudgeCard.MakeCardNumToChar(n)));
        Assert.Equal(0, JudgeCard.MakeCardNumToChar(-1));
    }

    [Fact]
    public void EachHandShapeWinsAndANearMissDoesNot()
    {
        Assert.Equal(1, WinOn("19p19s19m1234567z", "5z").bCanHu);            // thirteen orphans
        Assert.Equal(1, WinOn("1133p5577s22m11z5z", "5z").bCanHu);           // seven pairs
        Assert.Equal(0, WinOn("1133p5577s22m11z6z", "5z").bCanHu);
        Assert.Equal(1, WinOn("147p258s36m12345z", "6z").bCanHu);            // honours and knitted
        Assert.Equal(0, WinOn("147p258s36m12345z", "6p").bCanHu);
        OtherSpecialReq knitted = WinOn("147p258s369m111z2z", "2z");         // knitted straight
        Assert.Equal(1, knitted.bCanHu);
        Assert.Equal(12, knitted.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.ZU_HE_LONG]);
        Assert.Equal(1, WinOn("12356789p234s66z", "4p").bCanHu);             // four sets and a pair
        Assert.Equal(0, WinOn("12356789p234s67z", "6z").bCanHu);
        // complete, but pure double chow, all chows, concealed, no honours: 6 points, under 8
        Assert.Equal(0, WinOn("12345p345s678m22m", "6p").bCanHu);

        int[] cards = Hand("19p19s19m1234567z1p");
        SpecialCardsHuReq self = new SpecialCardsHuReq(0);
        JudgeCard.JudgeSpecialResult(cards, cards.Length, -1, new ResultTypeDef(), false, Tile("1p"), 0, false, true, false, false, ref self);
        Assert.Equal(1, self.cIfHu);
        Assert.Equal(89, Total(self.cFanResult));                              // thirteen orphans and self-drawn
    }

    [Fact]
    public void ScoredHandsFollowTheGuobiaoTable()
    {
        // pure straight 16, concealed hand 2, one voided suit 1
        OtherSpecialReq straight = WinOn("12356789p234s66z", "4p");
        Assert.Equal(16, straight.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.QING_LONG]);
        Assert.Equal(2, straight.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.MENG_QIAN_QING]);
        Assert.Equal(1, straight.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.QUE_YI_MENG]);
        Assert.Equal(0, straight.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.LAO_SAO_FU]);
        Assert.Equal(19, Total(straight.cFanResult));

        // all pungs 6, single wait 1, no honours 1: exactly the minimum
        OtherSpecialReq pungs = WinOn("333m9p", "9p", Melds("2s5p7m"));
        Assert.Equal(1, pungs.bCanHu);
        Assert.Equal(6, pungs.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.PENG_PENG_HE]);
        Assert.Equal(1, pungs.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.DAN_DIAO_JIANG]);
        Assert.Equal(8, Total(pungs.cFanResult));

        // thirteen orphans 88: five types, concealed hand and the single wait are implied
        Assert.Equal(88, Total(WinOn("19p19s19m1234567z", "5z").cFanResult));

        // big three dragons 88 implies the dragon pungs, all terminals and honours 32 implies all pungs;
        // three concealed pungs 16 still count
        OtherSpecialReq dragons = WinOn("555666777z9s", "9s", Melds("1p"));
        Assert.Equal(88, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.DA_SAN_YUAN]);
        Assert.Equal(0, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.JIAN_KE]);
        Assert.Equal(0, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.SHUANG_JIAN_KE]);
        Assert.Equal(16, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.SAN_AN_KE]);
        Assert.Equal(32, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.HUN_YAO_JIU]);
        Assert.Equal(0, dragons.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.PENG_PENG_HE]);

        // knitted straight 12 with a claimed dragon pung 2 is not all claimed, and waits on the pair 1
        OtherSpecialReq knitted = WinOn("147p258s369m7z", "7z", Melds("6z"));
        Assert.Equal(0, knitted.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.QUAN_QIU_REN]);
        Assert.Equal(15, Total(knitted.cFanResult));
        // a knitted straight's pair wait counts (the winning tile outside the straight)
        Assert.Equal(16, Total(WinOn("147p258s369m111z2z", "2z").cFanResult));

        // the fourth chow pairs into the fan that stands: pure double chow 1, not the cancelled
        // terminal chows or mixed double chow
        OtherSpecialReq dragonAndDouble = WinOn("123456789789p1s", "1s");
        Assert.Equal(1, dragonAndDouble.cFanResult[(int)MJACHIEVEFLAG_BIT_OFFSET.YI_BAN_GAO]);
        Assert.Equal(23, Total(dragonAndDouble.cFanResult));
        Assert.Equal(14, Total(WinOn("123p123123s123m5p", "5p").cFanResult));
    }

    [Fact]
    public void ReadyHandsListTheirWaits()
    {
        int[] Waits(string hand, ResultTypeDef res = null)
        {
            int[] cards = Hand(hand);
            ResultTingInfo info = new ResultTingInfo(0);
            JudgeCard.JudgePlayTingInfo(cards, cards.Length, res ?? new ResultTypeDef(), ref info, true);
            return System.Array.FindAll(info.iTingHuCardNum, w => w != -1);
        }
        Assert.Equal(new[] { Tile("9p") }, Waits("333m9p", Melds("2s5p7m")));
        Assert.Equal(new[] { Tile("1p"), Tile("4p"), Tile("7p") }, Waits("23456p999s111m55m"));
        Assert.Equal(new[] { Tile("5z") }, Waits("1133p5577s22m11z5z"));
        Assert.Empty(Waits("1357p2468s13579m"));

        // the own turn: which discard leaves the hand ready, and on what
        int[] cards = Hand("23456p999s111m55m7z");
        SpecialCardsHuReq ting = new SpecialCardsHuReq(0);
        JudgeCard.JudgeSpecialResult(cards, cards.Length, -1, new ResultTypeDef(), false, -1, 0, false, false, true, false, ref ting);
        Assert.Equal(1, ting.iTingNum);
        Assert.Equal(Tile("7z"), ting.iTingCardNum[0]);
        Assert.Equal(Tile("7p"), ting.iTingHuCardNum[2]);
        Assert.Equal(-1, ting.iTingHuCardNum[3]);
    }

    [Fact]
    public void DiscardsOfferChowsPongAndKong()
    {
        int[] cards = Hand("3467p55p5p99s11m3z");
        OtherSpecialReq other = new OtherSpecialReq(0);
        JudgeCard.JudgeOtherSpecialResult(cards, cards.Length, Tile("5p"), new ResultTypeDef(), ref other, false, true, true, true, true);
        Assert.Equal(3, other.iChiNum);
        Assert.Equal(new[] { Tile("6p"), Tile("7p"), Tile("4p"), Tile("6p"), Tile("3p"), Tile("4p") }, other.chiCard);
        Assert.Equal(1, other.iPengNum);
        Assert.Equal(1, other.iGangNum);
        Assert.Equal(Tile("5p"), other.iGangCard);
        Assert.Equal(5, other.iTotalNum);

        OtherSpecialReq edge = new OtherSpecialReq(0);
        JudgeCard.JudgeOtherSpecialResult(cards, cards.Length, Tile("8p"), new ResultTypeDef(), ref edge, false, true, true, true, true);
        Assert.Equal(1, edge.iChiNum);
        Assert.Equal(new[] { -1, -1, -1, -1, Tile("6p"), Tile("7p") }, edge.chiCard);
        Assert.Equal(0, edge.iPengNum);

        OtherSpecialReq ready = new OtherSpecialReq(0);
        JudgeCard.JudgeOtherSpecialResult(cards, cards.Length, Tile("5p"), new ResultTypeDef(), ref ready, true, true, true, true, true);
        Assert.Equal(0, ready.iTotalNum);
    }

    [Fact]
    public void OwnTurnOffersConcealedAndAddedKongs()
    {
        int[] cards = Hand("9999s2s123p456m78m");
        SpecialCardsHuReq kong = new SpecialCardsHuReq(0);
        JudgeCard.JudgeSpecialResult(cards, cards.Length, -1, Melds("2s"), false, Tile("2s"), 0, true, true, false, false, ref kong);
        Assert.Equal(2, kong.iGangNum);
        Assert.Equal(new[] { Tile("2s"), Tile("9s") }, new[] { kong.iGangCardNum[0], kong.iGangCardNum[1] });
        Assert.Equal(new[] { 1, 0 }, new[] { kong.iGangHandCardNum[0], kong.iGangHandCardNum[1] });
        Assert.Equal(1, kong.iPengGang);
        Assert.Equal(0, kong.cIfHu);

        // once ready, only a kong of the drawn tile that keeps the waits
        SpecialCardsHuReq ready = new SpecialCardsHuReq(0);
        JudgeCard.JudgeSpecialResult(cards, cards.Length, -1, Melds("2s"), true, Tile("2s"), 0, true, false, false, false, ref ready);
        Assert.Equal(0, ready.iGangNum);
    }
}
