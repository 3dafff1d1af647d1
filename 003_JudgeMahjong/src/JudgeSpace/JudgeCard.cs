using System;
using System.Collections.Generic;
using F = MJACHIEVEFLAG_BIT_OFFSET;

namespace JudgeSpace
{
    /// <summary>
    /// The Guobiao rules engine. Tiles are indices 0-33: suit * 9 + rank - 1 for the three numbered
    /// suits (0 dots, 1 bamboo, 2 characters), 27-30 the winds east to north, 31-33 the red, green
    /// and white dragons. A win is a complete hand (four sets and a pair, seven pairs, thirteen
    /// orphans, honours and knitted, knitted straight) worth at least MIN_HU_FAN points before
    /// flowers; cFanResult[i] holds the points of fan i as numbered by MJACHIEVEFLAG_BIT_OFFSET.
    /// </summary>
    public static class JudgeCard
    {
        public const int CARD_KIND = 34;
        public const int FAN_COUNT = 83;
        public const int MIN_HU_FAN = 8;

        const int CHOW = 0, PUNG = 1, KONG = 2;

        class Meld
        {
            public int kind;
            public int tile;
            public bool concealed;
            public Meld(int k, int t, bool c) { kind = k; tile = t; concealed = c; }
        }

        class Context
        {
            public int winTile;
            public bool selfDrawn;
            public bool miaoShou;
            public bool qiangGang;
            public int quanFeng;
            public int menFeng;
            public int waitCount;
        }

        // Points of fans 1 to 80 (81 flowers and 82 the declared ready hand are set by the callers).
        static readonly int[] POINTS = _points();

        static int[] _points()
        {
            int[] p = new int[FAN_COUNT];
            int[][] bands = { new[] { 1, 7, 88 }, new[] { 8, 13, 64 }, new[] { 14, 15, 48 }, new[] { 16, 18, 32 }, new[] { 19, 27, 24 },
                new[] { 28, 33, 16 }, new[] { 34, 38, 12 }, new[] { 39, 47, 8 }, new[] { 48, 54, 6 }, new[] { 55, 58, 4 },
                new[] { 59, 68, 2 }, new[] { 69, 80, 1 } };
            foreach (int[] b in bands)
                for (int i = b[0]; i <= b[1]; i++) p[i] = b[2];
            return p;
        }

        // The fans a fan implies, which are then not counted.
        static readonly Dictionary<F, F[]> EXCLUDES = new Dictionary<F, F[]>
        {
            { F.DA_SI_XI, new[] { F.XIAO_SI_XI, F.SAN_FENG_KE, F.PENG_PENG_HE, F.QUAN_FENG_KE, F.MENG_FENG_KE } },
            { F.DA_SAN_YUAN, new[] { F.XIAO_SAN_YUAN, F.SHUANG_JIAN_KE, F.JIAN_KE } },
            { F.LV_YI_SE, new[] { F.HUN_YI_SE } },
            { F.JIU_LIAN_BAO_DENG, new[] { F.QING_YI_SE, F.MENG_QIAN_QING, F.YAO_JIU_KE, F.WU_ZI, F.QUE_YI_MENG } },
            { F.SI_GANG, new[] { F.SAN_GANG, F.PENG_PENG_HE, F.SHUANG_AN_GANG, F.SHUANG_MING_GANG, F.AN_GANG, F.MING_GANG, F.DAN_DIAO_JIANG } },
            { F.LIAN_QI_DUI, new[] { F.QI_DUI, F.QING_YI_SE, F.BU_QIU_REN, F.MENG_QIAN_QING, F.DAN_DIAO_JIANG, F.WU_ZI, F.QUE_YI_MENG } },
            { F.SHI_SAN_YAO, new[] { F.WU_MENG_QI, F.BU_QIU_REN, F.MENG_QIAN_QING, F.DAN_DIAO_JIANG, F.HUN_YAO_JIU } },
            { F.QING_YAO_JIU, new[] { F.HUN_YAO_JIU, F.PENG_PENG_HE, F.QUAN_DAI_YAO, F.SHUANG_TONG_KE, F.YAO_JIU_KE, F.WU_ZI } },
            { F.XIAO_SI_XI, new[] { F.SAN_FENG_KE } },
            { F.XIAO_SAN_YUAN, new[] { F.SHUANG_JIAN_KE, F.JIAN_KE } },
            { F.ZI_YI_SE, new[] { F.PENG_PENG_HE, F.HUN_YAO_JIU, F.QUAN_DAI_YAO, F.YAO_JIU_KE } },
            { F.SI_AN_KE, new[] { F.MENG_QIAN_QING, F.PENG_PENG_HE, F.SAN_AN_KE, F.SHUANG_AN_KE, F.BU_QIU_REN } },
            { F.YI_SE_SHUANG_LONG_HUI, new[] { F.PING_HE, F.QI_DUI, F.QING_YI_SE, F.YI_BAN_GAO, F.LAO_SAO_FU, F.WU_ZI, F.QUE_YI_MENG } },
            { F.YI_SE_SI_TONG_SHUN, new[] { F.YI_SE_SAN_TONG_SHUN, F.YI_SE_SAN_JIE_GAO, F.YI_BAN_GAO, F.SI_GUI_YI } },
            { F.YI_SE_SI_JIE_GAO, new[] { F.YI_SE_SAN_TONG_SHUN, F.YI_SE_SAN_JIE_GAO, F.PENG_PENG_HE } },
            { F.YI_SE_SI_BU_GAO, new[] { F.YI_SE_SAN_BU_GAO } },
            { F.SAN_GANG, new[] { F.SHUANG_AN_GANG, F.SHUANG_MING_GANG, F.AN_GANG, F.MING_GANG } },
            { F.HUN_YAO_JIU, new[] { F.PENG_PENG_HE, F.YAO_JIU_KE, F.QUAN_DAI_YAO } },
            { F.QI_DUI, new[] { F.BU_QIU_REN, F.MENG_QIAN_QING, F.DAN_DIAO_JIANG } },
            { F.QI_XING_BU_KAO, new[] { F.QUAN_BU_KAO, F.WU_MENG_QI, F.BU_QIU_REN, F.MENG_QIAN_QING, F.DAN_DIAO_JIANG } },
            { F.QUAN_SHUANG_KE, new[] { F.PENG_PENG_HE, F.DUAN_YAO, F.WU_ZI } },
            { F.QING_YI_SE, new[] { F.WU_ZI, F.QUE_YI_MENG } },
            { F.YI_SE_SAN_TONG_SHUN, new[] { F.YI_SE_SAN_JIE_GAO, F.YI_BAN_GAO } },
            { F.YI_SE_SAN_JIE_GAO, new[] { F.YI_SE_SAN_TONG_SHUN } },
            { F.QUAN_DA, new[] { F.DA_YU_WU, F.WU_ZI } },
            { F.QUAN_ZHONG, new[] { F.DUAN_YAO, F.WU_ZI } },
            { F.QUAN_XIAO, new[] { F.XIAO_YU_WU, F.WU_ZI } },
            { F.QING_LONG, new[] { F.LIAN_LIU, F.LAO_SAO_FU } },
            { F.SAN_SE_SHUANG_LONG_HUI, new[] { F.XI_XIANG_FENG, F.LAO_SAO_FU, F.WU_ZI, F.PING_HE } },
            { F.QUAN_DAI_WU, new[] { F.DUAN_YAO, F.WU_ZI } },
            { F.SAN_TONG_KE, new[] { F.SHUANG_TONG_KE } },
            { F.SAN_AN_KE, new[] { F.SHUANG_AN_KE } },
            { F.QUAN_BU_KAO, new[] { F.WU_MENG_QI, F.BU_QIU_REN, F.MENG_QIAN_QING, F.DAN_DIAO_JIANG } },
            { F.DA_YU_WU, new[] { F.WU_ZI } },
            { F.XIAO_YU_WU, new[] { F.WU_ZI } },
            { F.TUI_BU_DAO, new[] { F.QUE_YI_MENG } },
            { F.SAN_SE_SAN_TONG_SHUN, new[] { F.XI_XIANG_FENG } },
            { F.MIAO_SHOU_HUI_CHUN, new[] { F.ZI_MO } },
            { F.QIANG_GANG_HE, new[] { F.HE_JUE_ZHANG } },
            { F.QUAN_QIU_REN, new[] { F.DAN_DIAO_JIANG } },
            { F.SHUANG_AN_GANG, new[] { F.AN_GANG } },
            { F.SHUANG_JIAN_KE, new[] { F.JIAN_KE } },
            { F.BU_QIU_REN, new[] { F.MENG_QIAN_QING, F.ZI_MO } },
            { F.SHUANG_MING_GANG, new[] { F.MING_GANG } },
            { F.PING_HE, new[] { F.WU_ZI } },
            { F.DUAN_YAO, new[] { F.WU_ZI } },
        };

        #region tile codes
        /// <summary>
        /// Tile byte (suit &lt;&lt; 4 | rank) to index 0-33; -1 for flowers and anything else.
        /// </summary>
        public static int MakeCharToCardNum(sbyte c)
        {
            int type = (c >> 4) & 0x0F;
            int value = c & 0x0F;
            if (type < 3 && value >= 1 && value <= 9) return type * 9 + value - 1;
            if (type == 3 && value >= 1 && value <= 7) return 27 + value - 1;
            return -1;
        }

        /// <summary>
        /// Index 0-33 to tile byte; 0 (no tile) for anything else.
        /// </summary>
        public static sbyte MakeCardNumToChar(int num)
        {
            if (num < 0 || num >= CARD_KIND) return 0;
            if (num < 27) return (sbyte)((num / 9) << 4 | (num % 9 + 1));
            return (sbyte)(0x30 | (num - 27 + 1));
        }
        #endregion

        #region the three judges
        /// <summary>
        /// The own turn, the hand holding 3n+2 tiles (the drawn one, iLastCard, included): kongs
        /// (bGang), a self-drawn win (bHu) and the discards that leave the hand ready (bTing).
        /// iQuanFeng and iMenFeng are the round and seat winds (FENG_DIR), anything else when unknown.
        /// Once the player declared ready (bIfTing) only a kong of the drawn tile that keeps the waits
        /// is offered.
        /// </summary>
        public static bool JudgeSpecialResult(int[] cards, int count, int iQuanFeng, ResultTypeDef res, bool bIfTing, int iLastCard,
            int iMenFeng, bool bGang, bool bHu, bool bTing, bool bReserved, ref SpecialCardsHuReq result)
        {
            if (result.cFanResult == null) result = new SpecialCardsHuReq(0);
            int[] c = _counts(cards, count);
            List<Meld> melds = _melds(res);

            if (bGang)
            {
                List<int> waits = bIfTing && iLastCard >= 0 ? _waits(_without(c, iLastCard), melds) : null;
                for (int t = 0; t < CARD_KIND && result.iGangNum < result.iGangCardNum.Length; t++)
                {
                    Meld pung = melds.Find(m => m.kind == PUNG && m.tile == t);
                    bool added = pung != null && c[t] >= 1;
                    if (c[t] < 4 && !added) continue;
                    if (bIfTing)
                    {
                        if (t != iLastCard) continue;
                        int[] after = (int[])c.Clone();
                        after[t] -= added ? 1 : 4;
                        List<Meld> afterMelds = new List<Meld>(melds);
                        afterMelds.Remove(pung);
                        afterMelds.Add(new Meld(KONG, t, !added));
                        List<int> waitsAfter = _waits(after, afterMelds);
                        if (waitsAfter.Count == 0 || string.Join(",", waitsAfter) != string.Join(",", waits)) continue;
                    }
                    result.iGangCardNum[result.iGangNum] = t;
                    result.iGangHandCardNum[result.iGangNum] = added ? 1 : 0;
                    result.iGangNum++;
                }
                if (result.iGangNum > 0) result.iPengGang = result.iGangHandCardNum[0];
            }

            if (bHu && iLastCard >= 0 && c[iLastCard] > 0)
            {
                Context ctx = _context(res, iLastCard, true, iQuanFeng, iMenFeng);
                int[] fans = _bestFans(c, melds, ctx);
                if (fans != null && _total(fans) >= MIN_HU_FAN)
                {
                    result.cIfHu = 1;
                    _copyFans(fans, result.cFanResult);
                }
            }

            if (bTing)
            {
                for (int t = 0; t < CARD_KIND && result.iTingNum < SpecialCardsHuReq.MAX_TING; t++)
                {
                    if (c[t] == 0) continue;
                    List<int> waits = _waits(_without(c, t), melds);
                    if (waits.Count == 0) continue;
                    result.iTingCardNum[result.iTingNum] = t;
                    for (int j = 0; j < waits.Count && j < SpecialCardsHuReq.MAX_WAIT; j++)
                        result.iTingHuCardNum[result.iTingNum * SpecialCardsHuReq.MAX_WAIT + j] = waits[j];
                    result.iTingNum++;
                }
            }
            return result.cIfHu == 1 || result.iGangNum > 0 || result.iTingNum > 0;
        }

        /// <summary>
        /// Another seat's discard iTableCard against a hand of 3n+1 tiles: the chows, pong and kong
        /// it allows (none once the player declared ready) and a win.
        /// </summary>
        public static bool JudgeOtherSpecialResult(int[] cards, int count, int iTableCard, ResultTypeDef res, ref OtherSpecialReq result,
            bool bIfTing, bool bChi, bool bPeng, bool bGang, bool bHu)
        {
            if (result.cFanResult == null) result = new OtherSpecialReq(0);
            if (iTableCard < 0 || iTableCard >= CARD_KIND) return false;
            int[] c = _counts(cards, count);
            int t = iTableCard;

            if (!bIfTing && bChi && t < 27)
            {
                int rank = t % 9;
                int[][] options = { new[] { t + 1, t + 2 }, new[] { t - 1, t + 1 }, new[] { t - 2, t - 1 } };
                bool[] fits = { rank <= 6, rank >= 1 && rank <= 7, rank >= 2 };
                for (int k = 0; k < 3; k++)
                {
                    if (!fits[k] || c[options[k][0]] == 0 || c[options[k][1]] == 0) continue;
                    result.chiCard[k * 2] = options[k][0];
                    result.chiCard[k * 2 + 1] = options[k][1];
                    result.iChiNum++;
                }
            }
            if (!bIfTing && bPeng && c[t] >= 2)
            {
                result.iPengNum = 1;
                result.iPengCard = t;
            }
            if (!bIfTing && bGang && c[t] >= 3)
            {
                result.iGangNum = 1;
                result.iGangCard = t;
            }
            if (bHu)
            {
                c[t]++;
                List<Meld> melds = _melds(res);
                int[] fans = _bestFans(c, melds, _context(res, t, false, -1, 0));
                if (fans != null && _total(fans) >= MIN_HU_FAN)
                {
                    result.bCanHu = 1;
                    _copyFans(fans, result.cFanResult);
                }
            }
            result.iTotalNum = result.iChiNum + result.iPengNum + result.iGangNum + result.bCanHu;
            return result.iTotalNum > 0;
        }

        /// <summary>
        /// Is the hand ready: for 3n+1 tiles its waits; for 3n+2 tiles the discards that leave it
        /// ready, each with its waits.
        /// </summary>
        public static bool JudgePlayTingInfo(int[] cards, int count, ResultTypeDef res, ref ResultTingInfo info, bool bAll)
        {
            if (info.iTingHuCardNum == null) info = new ResultTingInfo(0);
            int[] c = _counts(cards, count);
            List<Meld> melds = _melds(res);
            List<int> discards = new List<int>();
            if (count % 3 == 2)
            {
                for (int t = 0; t < CARD_KIND; t++)
                    if (c[t] > 0) discards.Add(t);
            }
            else
                discards.Add(-1);

            foreach (int d in discards)
            {
                if (info.iTingNum >= SpecialCardsHuReq.MAX_TING) break;
                List<int> waits = _waits(d < 0 ? c : _without(c, d), melds);
                if (waits.Count == 0) continue;
                info.iTingCardNum[info.iTingNum] = d;
                for (int j = 0; j < waits.Count && j < SpecialCardsHuReq.MAX_WAIT; j++)
                    info.iTingHuCardNum[info.iTingNum * SpecialCardsHuReq.MAX_WAIT + j] = waits[j];
                info.iTingNum++;
            }
            return info.iTingNum > 0;
        }
        #endregion

        #region hand shapes
        static int[] _counts(int[] cards, int count)
        {
            int[] c = new int[CARD_KIND];
            for (int i = 0; i < count && i < cards.Length; i++)
                if (cards[i] >= 0 && cards[i] < CARD_KIND) c[cards[i]]++;
            return c;
        }

        static int[] _without(int[] c, int t)
        {
            int[] r = (int[])c.Clone();
            if (r[t] > 0) r[t]--;
            return r;
        }

        static int _tile(int type, int value)
        {
            return MakeCharToCardNum((sbyte)((type << 4) | (value & 0x0F)));
        }

        static List<Meld> _melds(ResultTypeDef res)
        {
            List<Meld> melds = new List<Meld>();
            if (res == null) return melds;
            for (int i = 0; i < res.iPengNum && i < ResultTypeDef.MAX_MELD; i++)
            {
                int t = _tile(res.pengType[i].iType, res.pengType[i].iValue);
                if (t >= 0) melds.Add(new Meld(res.pengType[i].iGangType == 0 ? PUNG : KONG, t, res.pengType[i].iGangType == 2));
            }
            for (int i = 0; i < res.iChiNum && i < ResultTypeDef.MAX_MELD; i++)
            {
                int t = _tile(res.chiType[i].iType, res.chiType[i].iFirstValue);
                if (t >= 0) melds.Add(new Meld(CHOW, t, false));
            }
            return melds;
        }

        static Context _context(ResultTypeDef res, int winTile, bool selfDrawn, int quanFeng, int menFeng)
        {
            Context ctx = new Context();
            ctx.winTile = winTile;
            ctx.selfDrawn = selfDrawn;
            ctx.miaoShou = res != null && res.lastCard.bMiaoShou != 0;
            ctx.qiangGang = res != null && res.lastCard.bQiangGang != 0;
            ctx.quanFeng = quanFeng;
            ctx.menFeng = menFeng;
            return ctx;
        }

        static int _sum(int[] c)
        {
            int s = 0;
            foreach (int n in c) s += n;
            return s;
        }

        static bool _isYao(int t)
        {
            return t >= 27 || t % 9 == 0 || t % 9 == 8;
        }

        // The tiles a hand of 3n+1 tiles waits for (a tile all four of which it holds is none).
        static List<int> _waits(int[] c, List<Meld> melds)
        {
            List<int> waits = new List<int>();
            int[] all = _allTiles(c, melds);
            for (int t = 0; t < CARD_KIND; t++)
            {
                if (all[t] >= 4) continue;
                c[t]++;
                if (_isComplete(c, melds.Count)) waits.Add(t);
                c[t]--;
            }
            return waits;
        }

        static bool _isComplete(int[] c, int meldNum)
        {
            if (_sum(c) != 14 - 3 * meldNum) return false;
            if (meldNum == 0 && (_isSevenPairs(c) || _isThirteenOrphans(c) || _isHonoursKnitted(c))) return true;
            bool found = false;
            _knittedStraights(c, meldNum, (pair, sets) => found = true);
            if (!found) _decompose(c, (pair, sets) => found = true);
            return found;
        }

        static bool _isSevenPairs(int[] c)
        {
            int pairs = 0;
            foreach (int n in c)
            {
                if (n % 2 != 0) return false;
                pairs += n / 2;
            }
            return pairs == 7;
        }

        static readonly int[] ORPHANS = { 0, 8, 9, 17, 18, 26, 27, 28, 29, 30, 31, 32, 33 };

        static bool _isThirteenOrphans(int[] c)
        {
            int n = 0;
            foreach (int t in ORPHANS)
            {
                if (c[t] == 0) return false;
                n += c[t];
            }
            return n == 14 && _sum(c) == 14;
        }

        // The six knitted patterns: suit s holds ranks PERM[p][s]+1, +4, +7.
        static readonly int[][] PERM = { new[] { 0, 1, 2 }, new[] { 0, 2, 1 }, new[] { 1, 0, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 }, new[] { 2, 1, 0 } };

        static bool _inKnit(int[] perm, int t)
        {
            return t >= 27 || (t % 9) % 3 == perm[t / 9];
        }

        static bool _isHonoursKnitted(int[] c)
        {
            if (_sum(c) != 14) return false;
            foreach (int n in c) if (n > 1) return false;
            foreach (int[] perm in PERM)
            {
                bool ok = true;
                for (int t = 0; t < 27 && ok; t++) if (c[t] > 0 && !_inKnit(perm, t)) ok = false;
                if (ok) return true;
            }
            return false;
        }

        // The tiles left once the knitted straight of the pattern is taken, or null when one is missing.
        static int[] _takeKnit(int[] c, int[] perm)
        {
            int[] rest = (int[])c.Clone();
            for (int s = 0; s < 3; s++)
                for (int k = 0; k < 3; k++)
                    if (rest[s * 9 + perm[s] + k * 3]-- == 0) return null;
            return rest;
        }

        static bool _hasKnittedStraight(int[] c)
        {
            return Array.Exists(PERM, perm => _takeKnit(c, perm) != null);
        }

        // Each knitted straight with the rest as sets and a pair.
        static void _knittedStraights(int[] c, int meldNum, Action<int, List<Meld>> found)
        {
            if (meldNum > 1) return;
            foreach (int[] perm in PERM)
            {
                int[] rest = _takeKnit(c, perm);
                if (rest != null) _decompose(rest, found);
            }
        }

        // Every way to take a pair and sets from the tiles.
        static void _decompose(int[] c, Action<int, List<Meld>> found)
        {
            for (int p = 0; p < CARD_KIND; p++)
            {
                if (c[p] < 2) continue;
                c[p] -= 2;
                _findSets(c, 0, new List<Meld>(), sets => found(p, sets));
                c[p] += 2;
            }
        }

        static void _findSets(int[] c, int from, List<Meld> sets, Action<List<Meld>> found)
        {
            int i = from;
            while (i < CARD_KIND && c[i] == 0) i++;
            if (i == CARD_KIND)
            {
                found(new List<Meld>(sets));
                return;
            }
            if (c[i] >= 3)
            {
                c[i] -= 3;
                sets.Add(new Meld(PUNG, i, true));
                _findSets(c, i, sets, found);
                sets.RemoveAt(sets.Count - 1);
                c[i] += 3;
            }
            if (i < 27 && i % 9 <= 6 && c[i + 1] > 0 && c[i + 2] > 0)
            {
                c[i]--; c[i + 1]--; c[i + 2]--;
                sets.Add(new Meld(CHOW, i, true));
                _findSets(c, i, sets, found);
                sets.RemoveAt(sets.Count - 1);
                c[i]++; c[i + 1]++; c[i + 2]++;
            }
        }

        static int[] _allTiles(int[] c, List<Meld> melds)
        {
            int[] all = (int[])c.Clone();
            foreach (Meld m in melds)
            {
                if (m.kind == CHOW) { all[m.tile]++; all[m.tile + 1]++; all[m.tile + 2]++; }
                else all[m.tile] += m.kind == KONG ? 4 : 3;
            }
            return all;
        }
        #endregion

        #region fans
        static int _total(int[] fans)
        {
            int s = 0;
            for (int i = 1; i <= (int)F.ZI_MO; i++) s += fans[i];
            return s;
        }

        static void _copyFans(int[] fans, sbyte[] target)
        {
            for (int i = 0; i < target.Length && i < fans.Length; i++) target[i] = (sbyte)fans[i];
        }

        static void _add(int[] fans, F fan, int times)
        {
            fans[(int)fan] += POINTS[(int)fan] * times;
        }

        static void _exclude(int[] fans)
        {
            for (int i = 1; i <= (int)F.ZI_MO; i++)
            {
                F[] excluded;
                if (fans[i] > 0 && EXCLUDES.TryGetValue((F)i, out excluded))
                    foreach (F e in excluded) fans[(int)e] = 0;
            }
            if (_total(fans) == 0) _add(fans, F.WU_FAN_HE, 1);
        }

        // The best-scoring reading of a complete hand (the winning tile included), or null.
        static int[] _bestFans(int[] c, List<Meld> melds, Context ctx)
        {
            if (_sum(c) != 14 - 3 * melds.Count) return null;
            ctx.waitCount = _waits(_without(c, ctx.winTile), melds).Count;
            int[] full = (int[])c.Clone();
            int[] best = null;
            Action<int[]> consider = fans =>
            {
                _exclude(fans);
                if (best == null || _total(fans) > _total(best)) best = fans;
            };

            if (melds.Count == 0)
            {
                if (_isThirteenOrphans(c)) consider(_specialFans(c, ctx, F.SHI_SAN_YAO));
                if (_isSevenPairs(c)) consider(_specialFans(c, ctx, _isLianQiDui(c) ? F.LIAN_QI_DUI : F.QI_DUI));
                if (_isHonoursKnitted(c))
                {
                    int honours = 0;
                    for (int t = 27; t < CARD_KIND; t++) honours += c[t];
                    int[] fans = _specialFans(c, ctx, honours == 7 ? F.QI_XING_BU_KAO : F.QUAN_BU_KAO);
                    if (_hasKnittedStraight(c)) _add(fans, F.ZU_HE_LONG, 1);
                    consider(fans);
                }
            }
            // each place the winning tile may take: the pair (-1), a concealed set, or the knitted
            // straight (-2), which holds what the pair and the sets leave of it
            Action<int, List<Meld>, bool> read = (pair, sets, knitted) =>
            {
                int concealedSets = sets.Count, inStraight = full[ctx.winTile] - (pair == ctx.winTile ? 2 : 0);
                sets.AddRange(melds);
                if (pair == ctx.winTile) consider(_setFans(full, pair, sets, -1, ctx, knitted));
                for (int k = 0; k < concealedSets; k++)
                {
                    Meld m = sets[k];
                    bool holds = m.kind == CHOW ? ctx.winTile >= m.tile && ctx.winTile <= m.tile + 2 : ctx.winTile == m.tile;
                    if (!holds) continue;
                    consider(_setFans(full, pair, sets, k, ctx, knitted));
                    inStraight -= m.kind == CHOW ? 1 : 3;
                }
                if (knitted && inStraight > 0) consider(_setFans(full, pair, sets, -2, ctx, true));
            };
            _knittedStraights(c, melds.Count, (pair, sets) => read(pair, sets, true));
            _decompose(c, (pair, sets) => read(pair, sets, false));
            return best;
        }

        static bool _isLianQiDui(int[] c)
        {
            for (int s = 0; s < 3; s++)
                for (int start = 0; start <= 2; start++)
                {
                    bool ok = true;
                    for (int k = 0; k < 7 && ok; k++) if (c[s * 9 + start + k] != 2) ok = false;
                    if (ok) return true;
                }
            return false;
        }

        // Thirteen orphans, seven pairs and honours-and-knitted: the shape's fan and the fans of the
        // tiles and of how the hand was won.
        static int[] _specialFans(int[] c, Context ctx, F shape)
        {
            int[] fans = new int[FAN_COUNT];
            _add(fans, shape, 1);
            _tileFans(fans, c, new List<Meld>());
            _winFans(fans, ctx, true, false);
            return fans;
        }

        // Fans that depend only on which tiles the hand holds.
        static void _tileFans(int[] fans, int[] all, List<Meld> kongs)
        {
            bool[] suit = new bool[3];
            bool honours = false, winds = false, dragons = false, terminals = false, simples = false;
            bool big = true, mid = true, small = true, over5 = true, under5 = true, green = true, reversible = true;
            for (int t = 0; t < CARD_KIND; t++)
            {
                if (all[t] == 0) continue;
                if (t >= 27)
                {
                    honours = true;
                    if (t <= 30) winds = true; else dragons = true;
                    big = mid = small = over5 = under5 = false;
                    green &= t == 32;
                    reversible &= t == 33;
                    continue;
                }
                int s = t / 9, rank = t % 9 + 1;
                suit[s] = true;
                if (rank == 1 || rank == 9) terminals = true; else simples = true;
                big &= rank >= 7; mid &= rank >= 4 && rank <= 6; small &= rank <= 3;
                over5 &= rank >= 6; under5 &= rank <= 4;
                green &= s == 1 && (rank == 2 || rank == 3 || rank == 4 || rank == 6 || rank == 8);
                reversible &= (s == 0 && rank != 6 && rank != 7) || (s == 1 && rank != 1 && rank != 3 && rank != 7);
            }
            int suits = (suit[0] ? 1 : 0) + (suit[1] ? 1 : 0) + (suit[2] ? 1 : 0);

            if (green) _add(fans, F.LV_YI_SE, 1);
            if (suits == 0) _add(fans, F.ZI_YI_SE, 1);
            else if (!simples && !honours) _add(fans, F.QING_YAO_JIU, 1);
            else if (!simples && terminals) _add(fans, F.HUN_YAO_JIU, 1);
            if (suits == 1) _add(fans, honours ? F.HUN_YI_SE : F.QING_YI_SE, 1);
            if (suits == 3 && winds && dragons) _add(fans, F.WU_MENG_QI, 1);
            if (suits == 2) _add(fans, F.QUE_YI_MENG, 1);
            if (!honours) _add(fans, F.WU_ZI, 1);
            if (!honours && !terminals) _add(fans, F.DUAN_YAO, 1);
            if (big) _add(fans, F.QUAN_DA, 1);
            if (mid) _add(fans, F.QUAN_ZHONG, 1);
            if (small) _add(fans, F.QUAN_XIAO, 1);
            if (over5) _add(fans, F.DA_YU_WU, 1);
            if (under5) _add(fans, F.XIAO_YU_WU, 1);
            if (reversible) _add(fans, F.TUI_BU_DAO, 1);
            for (int t = 0; t < CARD_KIND; t++)
                if (all[t] == 4 && !kongs.Exists(m => m.tile == t)) _add(fans, F.SI_GUI_YI, 1);
        }

        // Fans of how the hand was won.
        static void _winFans(int[] fans, Context ctx, bool concealedHand, bool allClaimed)
        {
            if (concealedHand) _add(fans, ctx.selfDrawn ? F.BU_QIU_REN : F.MENG_QIAN_QING, 1);
            if (allClaimed && !ctx.selfDrawn) _add(fans, F.QUAN_QIU_REN, 1);
            if (ctx.selfDrawn) _add(fans, F.ZI_MO, 1);
            if (ctx.miaoShou) _add(fans, ctx.selfDrawn ? F.MIAO_SHOU_HUI_CHUN : F.HAI_DI_LAO_YUE, 1);
            if (ctx.qiangGang && !ctx.selfDrawn) _add(fans, F.QIANG_GANG_HE, 1);
        }

        // A hand of sets and a pair (with a knitted straight when knitted is set). winPos is the set
        // the winning tile completes, -1 the pair.
        static int[] _setFans(int[] c, int pair, List<Meld> sets, int winPos, Context ctx, bool knitted)
        {
            int[] fans = new int[FAN_COUNT];
            if (knitted) _add(fans, F.ZU_HE_LONG, 1);
            List<Meld> pungs = sets.FindAll(m => m.kind != CHOW);
            List<Meld> chows = sets.FindAll(m => m.kind == CHOW);
            List<Meld> kongs = sets.FindAll(m => m.kind == KONG);
            bool concealedHand = !sets.Exists(m => !m.concealed);
            _tileFans(fans, _allTiles(c, sets.FindAll(m => !m.concealed || m.kind == KONG)), kongs);

            // kongs and concealed pungs
            int an = kongs.FindAll(m => m.concealed).Count, ming = kongs.Count - an;
            if (kongs.Count == 4) _add(fans, F.SI_GANG, 1);
            else if (kongs.Count == 3) _add(fans, F.SAN_GANG, 1);
            else
            {
                if (an == 2) _add(fans, F.SHUANG_AN_GANG, 1);
                else if (an == 1) _add(fans, F.AN_GANG, 1);
                if (ming == 2) _add(fans, F.SHUANG_MING_GANG, 1);
                else if (ming == 1) _add(fans, F.MING_GANG, 1);
            }
            int hidden = 0;
            for (int k = 0; k < sets.Count; k++)
                if (sets[k].kind != CHOW && sets[k].concealed && !(k == winPos && !ctx.selfDrawn)) hidden++;
            if (hidden == 4) _add(fans, F.SI_AN_KE, 1);
            else if (hidden == 3) _add(fans, F.SAN_AN_KE, 1);
            else if (hidden == 2) _add(fans, F.SHUANG_AN_KE, 1);

            // pungs
            if (pungs.Count == 4) _add(fans, F.PENG_PENG_HE, 1);
            int dragonPungs = pungs.FindAll(m => m.tile >= 31).Count;
            int windPungs = pungs.FindAll(m => m.tile >= 27 && m.tile <= 30).Count;
            bool dragonPair = pair >= 31, windPair = pair >= 27 && pair <= 30;
            if (dragonPungs == 3) _add(fans, F.DA_SAN_YUAN, 1);
            else if (dragonPungs == 2) _add(fans, dragonPair ? F.XIAO_SAN_YUAN : F.SHUANG_JIAN_KE, 1);
            else if (dragonPungs == 1) _add(fans, F.JIAN_KE, 1);
            if (windPungs == 4) _add(fans, F.DA_SI_XI, 1);
            else if (windPungs == 3) _add(fans, windPair ? F.XIAO_SI_XI : F.SAN_FENG_KE, 1);
            foreach (Meld m in pungs)
            {
                if (m.tile >= 27 && m.tile <= 30)
                {
                    bool quan = m.tile - 27 == ctx.quanFeng - 1, men = m.tile - 27 == ctx.menFeng - 1;
                    if (quan) _add(fans, F.QUAN_FENG_KE, 1);
                    if (men) _add(fans, F.MENG_FENG_KE, 1);
                    if (!quan && !men && windPungs < 3) _add(fans, F.YAO_JIU_KE, 1);
                }
                else if (m.tile < 27 && _isYao(m.tile)) _add(fans, F.YAO_JIU_KE, 1);
            }
            _pungCombinations(fans, pungs.FindAll(m => m.tile < 27));

            // chows
            _chowCombinations(fans, chows, pair);
            if (chows.Count == 4 && pair < 27) _add(fans, F.PING_HE, 1);

            // every set
            bool allYao = _isYao(pair), allFive = pair < 27 && pair % 9 == 4, allEven = pungs.Count == 4 && pair < 27 && pair % 9 % 2 == 1;
            foreach (Meld m in sets)
            {
                if (m.kind == CHOW)
                {
                    allYao &= m.tile % 9 == 0 || m.tile % 9 == 6;
                    allFive &= m.tile % 9 >= 2 && m.tile % 9 <= 4;
                }
                else
                {
                    allYao &= _isYao(m.tile);
                    allFive &= m.tile < 27 && m.tile % 9 == 4;
                    allEven &= m.tile < 27 && m.tile % 9 % 2 == 1;
                }
            }
            if (knitted) allYao = allFive = allEven = false;
            if (allYao) _add(fans, F.QUAN_DAI_YAO, 1);
            if (allFive) _add(fans, F.QUAN_DAI_WU, 1);
            if (allEven) _add(fans, F.QUAN_SHUANG_KE, 1);

            // nine gates: one suit 1112345678999 plus the winning tile
            if (sets.TrueForAll(m => m.concealed && m.kind != KONG) && pair < 27)
            {
                int s = pair / 9;
                int[] rest = _without(c, ctx.winTile);
                int[] gates = { 3, 1, 1, 1, 1, 1, 1, 1, 3 };
                bool nine = _sum(rest) == 13;
                for (int r = 0; r < 9 && nine; r++) nine = rest[s * 9 + r] == gates[r];
                if (nine) _add(fans, F.JIU_LIAN_BAO_DENG, 1);
            }

            _winFans(fans, ctx, concealedHand, !knitted && sets.TrueForAll(m => !m.concealed));
            if (ctx.waitCount == 1 && winPos != -2)
            {
                if (winPos == -1) _add(fans, F.DAN_DIAO_JIANG, 1);
                else if (sets[winPos].kind == CHOW)
                {
                    int start = sets[winPos].tile;
                    if (ctx.winTile == start + 1) _add(fans, F.KAN_ZHANG, 1);
                    else if ((start % 9 == 0 && ctx.winTile == start + 2) || (start % 9 == 6 && ctx.winTile == start)) _add(fans, F.BIAN_ZHANG, 1);
                }
            }
            return fans;
        }

        static void _pungCombinations(int[] fans, List<Meld> pungs)
        {
            // same rank in different suits
            for (int rank = 0; rank < 9; rank++)
            {
                int n = pungs.FindAll(m => m.tile % 9 == rank).Count;
                if (n == 3) _add(fans, F.SAN_TONG_KE, 1);
                else if (n == 2) _add(fans, F.SHUANG_TONG_KE, 1);
            }
            // consecutive ranks in one suit
            for (int s = 0; s < 3; s++)
            {
                int run = 0, longest = 0;
                for (int r = 0; r < 9; r++)
                {
                    run = pungs.Exists(m => m.tile == s * 9 + r) ? run + 1 : 0;
                    longest = Math.Max(longest, run);
                }
                if (longest >= 4) _add(fans, F.YI_SE_SI_JIE_GAO, 1);
                else if (longest == 3) _add(fans, F.YI_SE_SAN_JIE_GAO, 1);
            }
            // consecutive ranks in three suits
            for (int r = 0; r < 7; r++)
                foreach (int[] perm in PERM)
                    if (pungs.Exists(m => m.tile == perm[0] * 9 + r) && pungs.Exists(m => m.tile == perm[1] * 9 + r + 1) && pungs.Exists(m => m.tile == perm[2] * 9 + r + 2))
                    {
                        _add(fans, F.SAN_SE_SAN_JIE_GAO, 1);
                        return;
                    }
        }

        // The chow fans: the best combination of three or four chows, then the pairs of chows, each
        // chow joining at most one pair.
        static void _chowCombinations(int[] fans, List<Meld> sets, int pair)
        {
            List<int> chows = sets.ConvertAll(m => m.tile);
            chows.Sort();
            List<int> used = new List<int>();
            if (chows.Count == 4)
            {
                int s = chows[0] / 9;
                bool oneSuit = chows.TrueForAll(t => t / 9 == s);
                int d1 = chows[1] - chows[0], d2 = chows[2] - chows[1], d3 = chows[3] - chows[2];
                if (oneSuit && chows[0] == chows[3]) { _add(fans, F.YI_SE_SI_TONG_SHUN, 1); return; }
                if (oneSuit && d1 == d2 && d2 == d3 && (d1 == 1 || d1 == 2)) { _add(fans, F.YI_SE_SI_BU_GAO, 1); return; }
                if (oneSuit && chows[0] == chows[1] && chows[2] == chows[3] && chows[0] % 9 == 0 && chows[2] % 9 == 6 && pair == s * 9 + 4)
                {
                    _add(fans, F.YI_SE_SHUANG_LONG_HUI, 1);
                    return;
                }
                for (int a = 0; a < 3; a++)
                    for (int b = 0; b < 3; b++)
                    {
                        int c = 3 - a - b;
                        if (a == b || c < 0 || c == a || c == b) continue;
                        if (chows.Contains(a * 9) && chows.Contains(a * 9 + 6) && chows.Contains(b * 9) && chows.Contains(b * 9 + 6) && pair == c * 9 + 4)
                        {
                            _add(fans, F.SAN_SE_SHUANG_LONG_HUI, 1);
                            return;
                        }
                    }
            }

            // the best combination of three chows, by points
            F best = 0;
            List<int> bestUsed = null;
            for (int i = 0; i < chows.Count; i++)
                for (int j = i + 1; j < chows.Count; j++)
                    for (int k = j + 1; k < chows.Count; k++)
                    {
                        int a = chows[i], b = chows[j], c = chows[k];
                        F fan = 0;
                        bool oneSuit = a / 9 == b / 9 && b / 9 == c / 9;
                        bool threeSuits = a / 9 != b / 9 && b / 9 != c / 9 && a / 9 != c / 9;
                        if (oneSuit && a == b && b == c) fan = F.YI_SE_SAN_TONG_SHUN;
                        else if (oneSuit && a % 9 == 0 && b % 9 == 3 && c % 9 == 6) fan = F.QING_LONG;
                        else if (oneSuit && b - a == c - b && (b - a == 1 || b - a == 2)) fan = F.YI_SE_SAN_BU_GAO;
                        else if (threeSuits)
                        {
                            int[] r = { a % 9, b % 9, c % 9 };
                            Array.Sort(r);
                            if (r[0] == 0 && r[1] == 3 && r[2] == 6) fan = F.HUA_LONG;
                            else if (r[0] == r[2]) fan = F.SAN_SE_SAN_TONG_SHUN;
                            else if (r[1] == r[0] + 1 && r[2] == r[1] + 1) fan = F.SAN_SE_SAN_BU_GAO;
                        }
                        if (fan != 0 && (best == 0 || POINTS[(int)fan] > POINTS[(int)best]))
                        {
                            best = fan;
                            bestUsed = new List<int> { i, j, k };
                        }
                    }
            if (best != 0)
            {
                _add(fans, best, 1);
                // the fourth chow may still pair with one of the three, in a fan the three do not cancel
                F[] cancelled;
                EXCLUDES.TryGetValue(best, out cancelled);
                for (int i = 0; i < chows.Count; i++)
                {
                    if (bestUsed.Contains(i)) continue;
                    foreach (int u in bestUsed)
                    {
                        F fan = _chowPair(chows[i], chows[u]);
                        if (fan == 0 || (cancelled != null && Array.IndexOf(cancelled, fan) >= 0)) continue;
                        _add(fans, fan, 1);
                        return;
                    }
                }
                return;
            }

            bool[] paired = new bool[chows.Count];
            for (int i = 0; i < chows.Count; i++)
                for (int j = i + 1; j < chows.Count && !paired[i]; j++)
                {
                    if (paired[j]) continue;
                    F fan = _chowPair(chows[i], chows[j]);
                    if (fan == 0) continue;
                    _add(fans, fan, 1);
                    paired[i] = paired[j] = true;
                }
        }

        // The fan of two chows together, or 0.
        static F _chowPair(int a, int b)
        {
            bool sameSuit = a / 9 == b / 9;
            if (a == b) return F.YI_BAN_GAO;
            if (!sameSuit && a % 9 == b % 9) return F.XI_XIANG_FENG;
            if (sameSuit && Math.Abs(a - b) == 3) return F.LIAN_LIU;
            if (sameSuit && Math.Abs(a - b) == 6) return F.LAO_SAO_FU;
            return 0;
        }
        #endregion
    }
}
