/*
 * Works out which tiles a mahjong hand is waiting on and which tiles to throw away. Tiles are
 * integers: value / 9 is the suit, where 0 to 2 are the suits that can form runs, and value % 9 +
 * 1 is the rank. AnalyseHandCard copies the hand and strips runs and triplets with SearchShunKe
 * and SearchKeShun, trying a second order when the first does not suit. It then passes the
 * leftover to AnalyFourCard when four tiles remain, or to JudgeSevenTing and AnlySevenCard when
 * seven remain. Those helpers fill the caller's need and discard lists, and a non-empty need list
 * makes the result true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JudgeMahjong
{
    public class JudgeNeedTing
    {
        public JudgeNeedTing()
        {

        }
        /// <summary>
        /// 先搜刻子
        /// </summary>
        /// <param name="listCards"></param>
        private static void SearchKeShun(ref List<int> listCards, ref List<int> listTemp)
        {
            // Moves one triplet per call from listCards to listTemp and recurses for the next one.
            // A triplet is seen only when its three equal values sit next to each other in the
            // list. Fewer than two tiles ends the call at once.
            if (listCards.Count < 2)
            {
                return;
            }
            int i = 0;
            // i is declared outside the loop so the check below can tell whether the loop ran out
            // without a match, which leaves i at Count - 2. Example: [3,3,3,5,6] matches at i = 0
            // and leaves [5,6] in listCards and [3,3,3] in listTemp; i = 0 then equals the new
            // Count - 2, so recursion stops.
            for (; i < listCards.Count - 2; ++i)
            {
                if (listCards[i] == listCards[i + 1] && listCards[i] == listCards[i + 2])
                {
                    listTemp.Add(listCards[i]);
                    listTemp.Add(listCards[i + 1]);
                    listTemp.Add(listCards[i + 2]);
                    // Removing from the highest index down keeps i and i + 1 pointing at the tiles
                    // just matched.
                    listCards.RemoveAt(i + 2);
                    listCards.RemoveAt(i + 1);
                    listCards.RemoveAt(i);
                    break;
                }
            }
            // Compared with the count after any removal, so this is true after a pass with no
            // match and also when a match at index i left exactly i + 2 tiles.
            if (i == listCards.Count - 2)
            {
                return;
            }
            SearchKeShun(ref listCards, ref listTemp);
        }

        /// <summary>
        /// 先搜顺子
        /// </summary>
        /// <param name="listCards"></param>
        /// <param name="listTemp"></param>
        private static void SearchShunKe(ref List<int> listCards, ref List<int> listTemp)
        {
            // Moves one run of three consecutive suit tiles per call from listCards to listTemp
            // and recurses. The start is the first tile, in list order, whose two successors
            // appear anywhere in the list, so unlike SearchKeShun this does not need matching
            // tiles to be adjacent.
            int count, j, i;
            bool bIsOne, bIsTwo;
            // -3 stands for no run found: the middle and last searches then look for -2 and -1,
            // which no nonnegative tile matches, so nothing more is removed.
            int iPublic = -3;
            //循环搜索
            for (i = 0; i < listCards.Count; ++i)
            {
                bIsOne = false;
                bIsTwo = false;
                //记录起头的牌


                if ((listCards[i] >= 0 && listCards[i] < 7) || (listCards[i] >= 9 && listCards[i] < 16) || (listCards[i] >= 18 && listCards[i] < 25))
                {
                    // Only tiles of rank 1 to 7 in the three suits (0-6, 9-15, 18-24) reach this
                    // scan, so value + 1 and value + 2 stay in the same suit; the whole list is
                    // searched for both.
                    for (j = 0; j < listCards.Count; ++j)
                    {
                        if (listCards[i] + 1 == listCards[j])
                        {
                            bIsOne = true;
                        }
                        if (listCards[i] + 2 == listCards[j])
                        {
                            bIsTwo = true;
                        }
                        if (bIsOne && bIsTwo)
                        {
                            break;
                        }
                    }

                }
                else
                {
                    continue;
                }
                //添加到新的牌中
                if (bIsOne && bIsTwo)
                {
                    //记录顺子第一张牌
                    iPublic = listCards[i];

                    // Only the start tile is removed here. The middle and last tiles are removed
                    // by value below, taking the first copy of each.
                    listTemp.Add(listCards[i]);
                    listCards.RemoveAt(i);
                    break;
                }
            }
            // count is taken after the start tile is removed; when no run was found the loop left
            // i equal to the untouched Count, which ends recursion at the check below. Example:
            // [1,2,3,3] moves 1, 2 and 3 to listTemp and leaves [3], and the next call finds no
            // run and returns.
            count = listCards.Count;
            //找中间那张
            for (j = 0; j < listCards.Count; ++j)
            {
                if (listCards[j] == iPublic + 1)
                {
                    listTemp.Add(listCards[j]);
                    listCards.RemoveAt(j);
                    break;
                }
            }
            //找最后那张
            for (j = 0; j < listCards.Count; ++j)
            {
                if (listCards[j] == iPublic + 2)
                {
                    listTemp.Add(listCards[j]);
                    listCards.RemoveAt(j);
                    break;
                }
            }
            if (i == count)
            {
                return;
            }
            SearchShunKe(ref listCards, ref listTemp);
        }

        /// <summary>
        /// 解析三张牌型的组成
        /// </summary>
        /// <param name="listSanCards"></param>
        /// <param name="listNeedCards"></param>
        /// <param name="listWantSendCards"></param>
        private static void AnalyFourCard(ref List<int> listSanCards, ref List<int> listNeedCards, ref List<int> listWantSendCards)
        {
            // Takes the four tiles left after melds. For every same-suit pair of them that is
            // equal or one or two apart, it adds the tiles that would complete the pair to
            // listNeedCards, then adds tiles to throw away to listWantSendCards. Six slots in
            // DuiList cover every pair four tiles can form, with -1 marking an empty slot.
            // Example: [3,4,7,7] yields pairs (3,4) and (7,7), giving needs [5,2,7] and discards
            // [7,7,3].
            int i, j;
            //定义每对牌的组横纵坐标两头代表前两张的牌
            int[][] DuiList = new int[][]{new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1}};
            //组数
            int Count = 0;

            //获取所有对数
            for (i = 0; i < listSanCards.Count; i++)
            {
                // Same suit means equal value / 9; this also holds above the three suits, so equal
                // or near values there are recorded too.
                int col = listSanCards[i] / 9;
                for (j = i + 1; j < listSanCards.Count; ++j)
                {
                    int row = listSanCards[j] / 9;
                    if (listSanCards[i] == listSanCards[j] + 1 || listSanCards[i] == listSanCards[j] - 1
                        || listSanCards[i] == listSanCards[j] + 2 || listSanCards[i] == listSanCards[j] - 2
                        || listSanCards[i] == listSanCards[j])
                    {
                        //记录是否同色也就是万条筒，不同肯定没用。
                        if (col == row)
                        {
                            DuiList[Count][0] = listSanCards[i];
                            DuiList[Count][1] = listSanCards[j];
                            Count++;
                        }
                    }
                }
            }

            //循环分析那些牌是需要听下张的牌，那些是牌型组成
            for (i = 0; i < 6; ++i)
            {
                //存在对子组成
                if (DuiList[i][0] != -1 && DuiList[i][1] != -1)
                {
                    // iJudgeNum is the rank, 1 to 9, of the pair's first tile and iCol its suit;
                    // only iCol below 3 may wait on a run.
                    int iJudgeNum = (DuiList[i][0] % 9) + 1;
                    int iCol = DuiList[i][0] / 9;
                    //如果是情况1的序列,这时候要判断连接是否成立，边张不能连接
                    if (DuiList[i][0] == DuiList[i][1] + 1 || DuiList[i][0] == DuiList[i][1] - 1)
                    {
                        if (iCol < 3)
                        {

                            // Here the first tile is the higher one. Rank 9 (an 8-9 pair) can only
                            // wait on 7, and rank 2 (a 1-2 pair) only on 3. Any other pair waits
                            // on both ends; for example, 5 over 4 waits on 6 and 3.
                            if (DuiList[i][0] == DuiList[i][1] + 1)
                            {
                                if (iJudgeNum == 9)
                                {
                                    listNeedCards.Add(DuiList[i][0] - 2);
                                }
                                else if (iJudgeNum == 2)
                                {
                                    listNeedCards.Add(DuiList[i][0] + 1);
                                }
                                else
                                {
                                    listNeedCards.Add(DuiList[i][0] + 1);
                                    listNeedCards.Add(DuiList[i][0] - 2);
                                }
                            }
                            else
                            {
                                // Here the first tile is the lower one: rank 8 (8-9) waits on 7,
                                // rank 1 (1-2) waits on 3, and any other pair waits on first + 2
                                // and first - 1.
                                if (iJudgeNum == 8)
                                {
                                    listNeedCards.Add(DuiList[i][0] - 1);
                                }
                                else if (iJudgeNum == 1)
                                {
                                    listNeedCards.Add(DuiList[i][0] + 2);
                                }
                                else
                                {
                                    listNeedCards.Add(DuiList[i][0] + 2);
                                    listNeedCards.Add(DuiList[i][0] - 1);
                                }
                            }

                        }
                    }
                    //如果是情况2，序列
                    if (DuiList[i][0] == DuiList[i][1] + 2 || DuiList[i][0] == DuiList[i][1] - 2)
                    {
                        if (iCol < 3)
                        {

                            // A gap of two waits on the middle tile: first - 1 when the first tile
                            // is higher, first + 1 when it is lower.
                            if (DuiList[i][0] == DuiList[i][1] + 2)
                            {
                                if (iJudgeNum > 2)
                                {
                                    listNeedCards.Add(DuiList[i][0] - 1);
                                }
                            }
                            else
                            {
                                if (iJudgeNum < 8)
                                {
                                    listNeedCards.Add(DuiList[i][0] + 1);
                                }
                            }

                        }
                    }

                    //如果是情况3，有扣子
                    if (DuiList[i][0] == DuiList[i][1] && DuiList[i][0] > -1 && DuiList[i][1] > -1)
                    {
                        // An equal pair waits on a third copy of itself.
                        listNeedCards.Add(DuiList[i][0]);
                    }
                }
            }

            // Second pass over the same pairs in the same order, picking for each the first of the
            // four tiles whose value is not in the pair as its discard.
            for (i = 0; i < 6; ++i)
            {

                //寻找多余牌，所有不在数组里面的牌都是多余牌
                if (DuiList[i][0] != -1 && DuiList[i][1] != -1)
                {
                    for (j = 0; j < listSanCards.Count; j++)
                    {
                        int iDNum = (DuiList[i][0] % 9) + 1;
                        int iCol = DuiList[i][0] / 9;
                        if (listSanCards[j] != DuiList[i][0] && listSanCards[j] != DuiList[i][1])
                        {

                            // For a suit run the spare tile is added once for an edge wait and
                            // twice for an open one. This matches the number of waits the first
                            // loop listed for that pair, so for suit tiles both lists advance
                            // together.
                            if (DuiList[i][0] == DuiList[i][1] + 1 || DuiList[i][0] == DuiList[i][1] - 1)
                            {
                                if (iCol < 3)
                                {
                                    if (DuiList[i][0] == DuiList[i][1] - 1)
                                    {
                                        if (iDNum == 8 || iDNum == 1)
                                        {
                                            listWantSendCards.Add(listSanCards[j]);
                                            break;
                                        }
                                        else
                                        {
                                            listWantSendCards.Add(listSanCards[j]);
                                            listWantSendCards.Add(listSanCards[j]);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (iDNum == 9 || iDNum == 2)
                                        {
                                            listWantSendCards.Add(listSanCards[j]);
                                            break;
                                        }
                                        else
                                        {
                                            listWantSendCards.Add(listSanCards[j]);
                                            listWantSendCards.Add(listSanCards[j]);
                                            break;
                                        }
                                    }

                                }
                            }
                            //无组牌。
                            else
                            {
                                // Suit pairs that are equal or two apart list one wait, so the
                                // spare goes in once; non-suit pairs two apart also land here.
                                listWantSendCards.Add(listSanCards[j]);
                                break;
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Decides whether seven sorted tiles split into three two-tile units plus one leftover
        /// tile, removing each unit from a copy in listTemp. A unit is a pair or two same-suit
        /// tiles one or two apart. With listTemp empty on entry, a true result leaves exactly one
        /// tile in it, which AnalyseHandCard uses as the discard. Example: [0,0,4,5,9,9,20] loses
        /// 0-0, 9-9 and then 4-5, leaving [20].
        /// </summary>
        private static bool JudgeSevenTing(List<int> listSanCards, ref List<int> listTemp)
        {
            int i, j;
            int count = 0;
            int two = 0;
            for (i = 0; i < listSanCards.Count; i++)
            {
                listTemp.Add(listSanCards[i]);
            }
            //寻找对牌，只寻找前三个对牌
            for (j = 0; j < listTemp.Count - 1; ++j)
            {
                // Three identical passes each remove the first adjacent equal pair, so at most
                // three pairs count; adjacency needs the sorted order the caller provides.
                if (listTemp[j] == listTemp[j + 1])
                {
                    ++count;
                    listTemp.RemoveAt(j + 1);
                    listTemp.RemoveAt(j);
                    break;
                }
            }
            // A third copy of a value stays behind after an earlier pass takes its pair, and it
            // pairs again only with an equal neighbour.
            for (j = 0; j < listTemp.Count - 1; ++j)
            {
                if (listTemp[j] == listTemp[j + 1])
                {
                    ++count;
                    listTemp.RemoveAt(j + 1);
                    listTemp.RemoveAt(j);
                    break;
                }
            }
            for (j = 0; j < listTemp.Count - 1; ++j)
            {
                if (listTemp[j] == listTemp[j + 1])
                {
                    ++count;
                    listTemp.RemoveAt(j + 1);
                    listTemp.RemoveAt(j);
                    break;
                }
            }
            // Two-apart or adjacent units are looked for only while at least two tiles remain.
            if (listTemp.Count > 1)
            {
                //寻找两头同的牌
                for (i = 0; i < listTemp.Count - 1; ++i)
                {
                    int col = listTemp[i] / 9;
                    if (col < 3 && col == listTemp[i + 1] / 9)
                    {
                        // Both tiles must share a suit, so a pair across a suit boundary, such
                        // as 8 and 9, is not counted here.
                        if (listTemp[i] == listTemp[i + 1] - 1 || listTemp[i] == listTemp[i + 1] - 2)
                        {
                            listTemp.RemoveAt(i + 1);
                            listTemp.RemoveAt(i);
                            ++two;
                            break;
                        }
                    }
                }
                //寻找顺子
                if (listTemp.Count > 1)
                {
                    // Same test again, so up to two such units are counted.
                    for (i = 0; i < listTemp.Count - 1; ++i)
                    {
                        int col = listTemp[i] / 9;

                        if (col < 3 && col == listTemp[i + 1] / 9)
                        {
                            if (listTemp[i] + 1 == listTemp[i + 1] || listTemp[i] + 2 == listTemp[i + 1])
                            {
                                listTemp.RemoveAt(i + 1);
                                listTemp.RemoveAt(i);
                                ++two;
                                break;
                            }
                        }
                    }
                }
            }
            // Each accepted combination removes three units of two tiles, leaving one of the
            // seven.
            if (
                   (count == 1 && two == 2)
                   || (count == 2 && two == 1)
                   || (count == 3 && two == 0)
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Lists the waits for seven leftover tiles that JudgeSevenTing accepted. It records every
        /// same-suit pair of tiles that are equal or one or two apart, keeping pairs with value / 9
        /// of 3 or more only when they are equal, and counts the equal pairs. Waits then come from
        /// the equal pairs alone when there are three, and from the one- and two-apart suit pairs
        /// otherwise. Last, it strips up to three adjacent equal pairs from the input list, which
        /// AnalyseHandCard does not read again.
        /// </summary>
        private static void AnlySevenCard(ref List<int> listSanCards, ref List<int> listNeedCards)
        {
            int i, j;
            //定义每对牌的组横纵坐标两头代表前两张的牌
            int[][] DuiList = new int[][]{new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1},
                                        new int[]{-1,-1}};
            //组数
            int Count = 0;

            // KeNum keeps the first three equal-pair values; KeCount counts every equal pair of
            // positions, so three copies of one value count as three.
            int[] KeNum = new int[] { -1, -1, -1 };
            //暗刻数量
            int KeCount = 0;
            //获取所有对数
            for (i = 0; i < listSanCards.Count; i++)
            {

                int icol = listSanCards[i] / 9;
                for (j = i + 1; j < listSanCards.Count; ++j)
                {
                    int jcol = listSanCards[j] / 9;
                    if (listSanCards[i] == listSanCards[j] + 1 || listSanCards[i] == listSanCards[j] - 1
                        || listSanCards[i] == listSanCards[j] + 2 || listSanCards[i] == listSanCards[j] - 2
                        || listSanCards[i] == listSanCards[j])
                    {


                        if (icol == jcol)
                        {
                            //记录是否同色也就是万条筒，不同肯定没用。
                            if (icol < 3)
                            {
                                DuiList[Count][0] = listSanCards[i];
                                DuiList[Count][1] = listSanCards[j];
                                Count++;
                            }
                            else if (listSanCards[i] == listSanCards[j])
                            {

                                DuiList[Count][0] = listSanCards[i];
                                DuiList[Count][1] = listSanCards[j];
                                Count++;
                            }
                        }
                    }
                }
            }

            for (i = 0; i < 14; ++i)
            {
                if (DuiList[i][0] != -1 && DuiList[i][1] != -1)
                {
                    if (DuiList[i][0] == DuiList[i][1])
                    {
                        if (KeCount < 3)
                        {
                            KeNum[KeCount] = DuiList[i][0];
                        }
                        KeCount++;
                    }
                }
            }

            //暗刻等于1个
            if (KeCount == 1)
            {
                // With a single equal pair, every recorded pair that uses its value is dropped, so
                // those tiles feed no wait; for [0,0,1,...] this drops (0,0) and both (0,1) pairs.
                for (i = 0; i < 14; ++i)
                {
                    if (DuiList[i][0] != -1 && DuiList[i][1] != -1)
                    {
                        if (KeNum[0] == DuiList[i][0] || KeNum[0] == DuiList[i][1])
                        {
                            DuiList[i][0] = -1;
                            DuiList[i][1] = -1;
                        }
                    }
                }
            }

            //寻找缺失牌

            //列出需要听哪张牌
            for (i = 0; i < 14; ++i)
            {
                // Example: for [0,0,4,5,9,9,20] the pairs (0,0) and (9,9) make KeCount 2, so only
                // (4,5), ranks 5 and 6 with the lower tile first, gives waits, adding 6 and 3.
                if (DuiList[i][0] != -1 && DuiList[i][1] != -1 && DuiList[i][0] != -1 && DuiList[i][1] != -1)
                {

                    int iDNum = (DuiList[i][0] % 9) + 1;
                    int iCol = DuiList[i][0] / 9;

                    // With three equal pairs, only their values are waits and the one- and
                    // two-apart pairs are ignored.
                    if (KeCount == 3)
                    {
                        if (DuiList[i][0] == DuiList[i][1])
                        {
                            listNeedCards.Add(DuiList[i][0]);
                        }
                    }
                    else
                    {

                        // Otherwise equal pairs add nothing, and the rank rules match
                        // AnalyFourCard: edge runs wait on one tile, open runs on two and gapped
                        // pairs on the middle.
                        if (iCol < 3)
                        {

                            if (DuiList[i][0] == DuiList[i][1] + 1 || DuiList[i][0] == DuiList[i][1] - 1)
                            {

                                if (DuiList[i][0] == DuiList[i][1] + 1)
                                {
                                    if (iDNum == 9)
                                    {
                                        listNeedCards.Add(DuiList[i][0] - 2);
                                    }
                                    else if (iDNum == 2)
                                    {
                                        listNeedCards.Add(DuiList[i][0] + 1);
                                    }
                                    else
                                    {
                                        listNeedCards.Add(DuiList[i][0] + 1);
                                        listNeedCards.Add(DuiList[i][0] - 2);
                                    }
                                }
                                else
                                {
                                    if (iDNum == 8)
                                    {
                                        listNeedCards.Add(DuiList[i][0] - 1);
                                    }
                                    else if (iDNum == 1)
                                    {
                                        listNeedCards.Add(DuiList[i][0] + 2);
                                    }
                                    else
                                    {
                                        listNeedCards.Add(DuiList[i][0] + 2);
                                        listNeedCards.Add(DuiList[i][0] - 1);
                                    }
                                }

                            }
                            if (DuiList[i][0] == DuiList[i][1] + 2 || DuiList[i][0] == DuiList[i][1] - 2)
                            {

                                if (DuiList[i][0] == DuiList[i][1] + 2)
                                {
                                    if (iDNum > 2)
                                    {
                                        listNeedCards.Add(DuiList[i][0] - 1);
                                    }
                                }
                                else
                                {
                                    if (iDNum < 8)
                                    {
                                        listNeedCards.Add(DuiList[i][0] + 1);
                                    }
                                }

                            }
                        }
                    }
                }
            }



            //删除数据组牌
            for (i = 0; i < listSanCards.Count - 1; ++i)
            {
                // Removes up to three adjacent equal pairs from the sorted list, the same passes
                // JudgeSevenTing makes on its copy; the change reaches the caller through ref.
                if (listSanCards[i] == listSanCards[i + 1])
                {
                    listSanCards.RemoveAt(i + 1);
                    listSanCards.RemoveAt(i);
                    break;
                }
            }
            for (i = 0; i < listSanCards.Count - 1; ++i)
            {
                if (listSanCards[i] == listSanCards[i + 1])
                {

                    listSanCards.RemoveAt(i + 1);
                    listSanCards.RemoveAt(i);
                    break;
                }
            }
            for (i = 0; i < listSanCards.Count - 1; ++i)
            {
                if (listSanCards[i] == listSanCards[i + 1])
                {

                    listSanCards.RemoveAt(i + 1);
                    listSanCards.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Returns true when the hand has at least one wait. It copies the first iHandCount tiles
        /// and strips melds with runs first and triplets second; unless exactly four tiles then
        /// remain, it starts again with triplets first. Only a leftover of four or seven tiles is
        /// analysed, and only then are lNeedCard and lWantSendCard cleared; otherwise they keep
        /// what the caller passed, and the result reflects that.
        /// </summary>
        public static bool AnalyseHandCard(int[] iHandCard, int iHandCount, ref List<int> lNeedCard, ref List<int> lWantSendCard)
        {
            List<int> listTemp = new List<int>();
            List<int> listProcessCard = new List<int>();
            listTemp.Clear();
            listProcessCard.Clear();
            for (int i = 0; i < iHandCount; ++i)
            {
                listProcessCard.Add(iHandCard[i]);
            }
            // Order matters: for values 0,0,0,1,2, runs first takes 0-1-2 and leaves 0,0, while
            // triplets first takes 0,0,0 and leaves 1,2.
            SearchShunKe(ref listProcessCard, ref listTemp);
            SearchKeShun(ref listProcessCard, ref listTemp);
            //判定和牌不是一定解析顺子和刻子，也要解析刻子和顺子
            if (listProcessCard.Count != 4)
            {
                listProcessCard.Clear();
                listTemp.Clear();
                for (int i = 0; i < iHandCount; ++i)
                {
                    listProcessCard.Add(iHandCard[i]);
                }
                SearchKeShun(ref listProcessCard, ref listTemp);
                SearchShunKe(ref listProcessCard, ref listTemp);
            }

            if (4 == listProcessCard.Count || 7 == listProcessCard.Count)
            {
                lNeedCard.Clear();
                lWantSendCard.Clear();
                if (listProcessCard.Count == 4)
                {
                    AnalyFourCard(ref listProcessCard, ref lNeedCard, ref lWantSendCard);
                }
                else
                {
                    // JudgeSevenTing and AnlySevenCard both find pairs by adjacency, so the
                    // leftover is sorted first.
                    listProcessCard.Sort();
                    List<int> listTemp2 = new List<int>();
                    listTemp2.Clear();
                    if (JudgeSevenTing(listProcessCard, ref listTemp2))
                    {
                        AnlySevenCard(ref listProcessCard, ref lNeedCard);
                        // The single tile JudgeSevenTing left over is added once per wait, so both
                        // lists end the same length.
                        for (int i = 0; i < lNeedCard.Count; ++i)
                        {
                            if (listTemp2.Count > 0)
                            {
                                lWantSendCard.Add(listTemp2[0]);
                            }
                        }
                    }


                }
            }
            if (lNeedCard.Count > 0)
            {

                return true;

            }
            else
            {
                return false;
            }
        }
    }
}
