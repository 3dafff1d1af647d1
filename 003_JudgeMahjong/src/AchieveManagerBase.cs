/*
 * Tracks achievement progress in bit arrays: 640 flag bits holding single-bit conditions and
 * multi-bit counters packed at arbitrary offsets, plus two 160-bit sets of completed achievement
 * ids, one acknowledged and one that also holds new completions. Subclasses supply the achievement
 * table and, through GetAchieveFlagsBits, the width of the counter at a bit. InitAchieveInfo and
 * InitAchieveFlags must both run before AddAchieveFlags acts. Setting a flag or raising a counter
 * re-evaluates achievements whose conditions touch the changed bits. GetNewAchieveInfo reports
 * newly satisfied ids and FlushNewAchieve accepts them.
 */
using System;
using System.Collections.Generic;

public abstract class AchieveManagerBase
{
    /// <summary>
    /// Number of 32-bit words of progress flags, giving 640 bit positions.
    /// </summary>
    public const int FLAGS_COUNT = 20;
    /// <summary>
    /// Number of 32-bit words of completed-achievement bits, so achievement ids range from 0 to
    /// 159.
    /// </summary>
    public const int INFO_COUNT = 5;

    /// <summary>
    /// Set once InitAchieveInfo or InitAchieveFlags has loaded state; AddAchieveFlags refuses to
    /// run until both are true.
    /// </summary>
    protected bool m_bInfoWrited;
    protected bool m_bFlagsWrited;

    protected UInt32[] m_iAchieveFlags;
    /// <summary>
    /// Acknowledged completions. m_iNewAchieveInfo is the same set plus any completions found since
    /// the last FlushNewAchieve.
    /// </summary>
    protected UInt32[] m_iAchieveInfo;
    protected UInt32[] m_iNewAchieveInfo;

    protected int m_iAchieveGameID;
    public abstract AchieveItem[] GetAllAchieveItem();
    public abstract void FillAchieveItem();
    /// <summary>
    /// Returns the width in bits of the counter starting at bitIndex. Zero or less means there is
    /// no counter there, and the public counter methods then do nothing.
    /// </summary>
    public abstract int GetAchieveFlagsBits(int bitIndex);

    public AchieveManagerBase()
    {
        m_iAchieveGameID = 0;
        m_iAchieveInfo = new UInt32[INFO_COUNT];
        m_iNewAchieveInfo = new UInt32[INFO_COUNT];
        m_iAchieveFlags = new UInt32[FLAGS_COUNT];
        for (int i = 0; i < INFO_COUNT; ++i)
        {
            m_iAchieveInfo[i] = 0;
            m_iNewAchieveInfo[i] = 0;
        }
        for (int i = 0; i < FLAGS_COUNT; ++i)
        {
            m_iAchieveFlags[i] = 0;
        }
        m_bInfoWrited = false;
        m_bFlagsWrited = false;
    }

    /// <summary>
    /// Reads the acknowledged set only, so an achievement that is completed but not yet flushed
    /// reports false.
    /// </summary>
    public bool IsAchieveFinished(int id)
    {
        return _isInfoSet(id);
    }

    public int GetGameID()
    {
        return m_iAchieveGameID;
    }

    /// <summary>
    /// Id 10 and id 0 select the two concrete managers; any other id yields null.
    /// </summary>
    public static AchieveManagerBase CreateAchieveManagerByID(int id)
    {
        if (id == 10)
        {
            return new MJAchieveManager();
        }
        else if (id == 0)
        {
            return new GlobalAchieveManager();
        }
        return null;
    }

    public virtual int GetAchieveItemCount()
    {
        AchieveItem[] items = GetAllAchieveItem();
        if (items != null)
        {
            return items.Length; 
        }
        return 0;
    }

    public virtual AchieveItem GetAchieveItemByIndex(int index)
    {
        AchieveItem[] items = GetAllAchieveItem();
        if (index >= items.Length || index < 0)
        {
            return null;
        }
        return items[index];
    }

    /// <summary>
    /// The fast path covers tables whose array index equals the id. Otherwise a linear scan returns
    /// the first match, or null.
    /// </summary>
    public virtual AchieveItem GetAchieveItemById(int id)
    {
        AchieveItem[] items = GetAllAchieveItem();
        if (id < items.Length && id >= 0 && items[id].id == id)
        {
            return items[id];
        }
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].id == id)
            {
                return items[i];
            }
        }
        return null;
    }


    /// <summary>
    /// For each achievement, the first condition that overlaps the changed range triggers a
    /// re-evaluation of all of its conditions, which also refreshes each condition's finished state
    /// and current count; the break then stops further checks of that achievement. If every
    /// condition holds, the id is set in the new set only, so it appears in GetNewAchieveInfo until
    /// flushed. Nothing here clears a completion.
    /// </summary>
    protected virtual void _checkNewAchieve(int bitChanged, int bitCount)
    {
        AchieveItem[] items = GetAllAchieveItem();
        if (bitChanged < 0 || items == null)
        {
            return;
        }
        for (int i = 0; i < items.Length; ++i)
        {
            for (int j = 0; j < items[i].listDependent.Count; ++j)
            {
                bool changed = items[i].listDependent[j].IsIncludeOffset(bitChanged, bitCount);
                if (changed)
                {
                    bool bCanFinish = true;
                    for (int k = 0; k < items[i].listDependent.Count; ++k)
                    {
                        // A counter is satisfied once its packed value reaches its limit.
                        if (items[i].listDependent[k].IsCumulate())
                        {
                            int i_count = GetAchieveFlagsCount(items[i].listDependent[k].GetStartBitOffset(), items[i].listDependent[k].GetBitsOffsetCount());
                            if (!items[i].listDependent[k].CanFinish(i_count))
                            {
                                bCanFinish = false;
                                items[i].listDependent[k].SetCurCount(i_count);
                            }
                            else
                            {
                                items[i].listDependent[k].SetFinished(true);
                                items[i].listDependent[k].SetCurCount(i_count);
                            }
                        }
                        else
                        {
                            // Single-flag conditions cover start to end bit; the second loop is
                            // what decides bCanFinish and the final finished state.
                            for (int l = items[i].listDependent[k].GetStartBitOffset(); l <= items[i].listDependent[k].GetEndBitOffset(); ++l)
                            {
                                items[i].listDependent[k].SetFinished(_isFlagsSet(l));
                            }
                            for (int l = items[i].listDependent[k].GetStartBitOffset(); l <= items[i].listDependent[k].GetEndBitOffset(); ++l)
                            {
                                if (!_isFlagsSet(l))
                                {
                                    bCanFinish = false;
                                    items[i].listDependent[k].SetFinished(false);
                                }
                                else
                                {
                                    items[i].listDependent[k].SetFinished(true);
                                }
                            }
                        }
                    }
                    if (bCanFinish)
                    {
                        _setNewInfoBit(items[i].id);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets one single-bit condition. It returns false without re-checking achievements when state
    /// is not loaded yet, the index is out of range, or the bit was already set, so repeating a
    /// flag never re-triggers completion.
    /// </summary>
    public virtual bool AddAchieveFlags(int bitIndex)
    {
        if (m_bFlagsWrited == false || m_bInfoWrited == false)
        {
            return false;
        }
        bool bRet = _setFlagsBit(bitIndex);
        if (bRet)
        {
            _checkNewAchieve(bitIndex, 1);
            return true;
        }
        return false;
    }

    public virtual void IncreaseAchieveFlagsCount(int bitIndex, int values)
    {
        int bitCount = GetAchieveFlagsBits(bitIndex);
        if (bitCount <= 0)
        {
            return;
        }
        IncreaseAchieveFlagsCount(bitIndex, bitCount, values);
    }

    /// <summary>
    /// Adds values to the counter of bitCount bits starting at bitIndex, which may straddle two
    /// words. If the result would not fit in bitCount bits, the counter is left unchanged and false
    /// is returned; e.g. a 4-bit counter at 14 plus 2 exceeds 15. Unlike AddAchieveFlags it does
    /// not wait for loaded state. On success it re-checks achievements touching the counter.
    /// </summary>
    protected virtual bool IncreaseAchieveFlagsCount(int bitIndex, int bitCount, int values)
    {
        UInt32 getABit = 0;
        if (values < 0)
        {
            return false;
        }
        // The field must end before bit 640 and fit in one 32-bit value.
        if (bitIndex < 0 || bitIndex + bitCount >= FLAGS_COUNT * 32 || bitCount > 32)
        {
            return false;
        }

        UInt32 rankIndex_begin = (UInt32)(bitIndex / 32);
        // end is the word holding the bit just past the field. A field ending exactly on a word
        // boundary, such as bit 28 with 4 bits, therefore takes the two-word path with an empty
        // second mask.
        UInt32 rankIndex_end = (UInt32)((bitIndex + bitCount) / 32);
        if (rankIndex_end != rankIndex_begin)
        {
            // Worked example: bitIndex 30 and bitCount 4 give begin 0 and end 1. andOld1 is 3,
            // covering bits 30-31 of word 0, and andOld2 is 3, covering bits 0-1 of word 1. The
            // value is the low pair from word 0 joined with the high pair shifted up by 2.
            UInt32 andOld1 = (UInt32)1 << (int)((rankIndex_end * 32) - bitIndex);
            UInt32 andOld2 = (UInt32)1 << (int)(bitIndex + bitCount - rankIndex_end * 32);
            andOld1--;
            andOld2--;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            getABit |= (m_iAchieveFlags[rankIndex_end] & andOld2) << ((int)(rankIndex_end * 32 - bitIndex) % 32);
            if (getABit + values > (1 << bitCount) - 1)
            {
                return false;
            }
            getABit += (uint)values;
            // Splits the new value back: the low part returns to the top of the first word and the
            // rest goes to the bottom of the second.
            UInt32 setAs1 = getABit & andOld1;
            UInt32 setAs2 = getABit >> (int)(rankIndex_end * 32 - bitIndex);

            // Clears the old field bits before OR-ing in the new ones; otherwise stale bits would
            // survive.
            m_iAchieveFlags[rankIndex_begin] &= (andOld1 << (bitIndex % 32)) ^ 0xFFFFFFFF;
            m_iAchieveFlags[rankIndex_begin] |= setAs1 << (bitIndex % 32);
            m_iAchieveFlags[rankIndex_end] &= (andOld2 ^ 0xFFFFFFFF);
            m_iAchieveFlags[rankIndex_end] |= setAs2;
            _checkNewAchieve(bitIndex, bitCount);
            return true;
        }
        else
        {
            // Single-word case, e.g. bitIndex 8 and bitCount 4 read mask 0xF from bits 8-11.
            UInt32 andOld1 = (1u << bitCount) - 1;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            if (getABit + values > andOld1)
            {
                return false;
            }
            getABit += (uint)values;
            getABit <<= (bitIndex % 32);
            andOld1 <<= (bitIndex % 32);
            m_iAchieveFlags[rankIndex_begin] &= andOld1 ^ 0xFFFFFFFFu;
            m_iAchieveFlags[rankIndex_begin] |= getABit;
            _checkNewAchieve(bitIndex, bitCount);
            return true;
        }
    }

    public virtual void DecreaseAchieveFlagsCount(int bitIndex, int values)
    {
        int bitCount = GetAchieveFlagsBits(bitIndex);
        if (bitCount <= 0)
        {
            return;
        }
        DecreaseAchieveFlagsCount(bitIndex, bitCount, values);
    }
    /// <summary>
    /// Mirror of the increase overload: subtracting below zero is rejected and leaves the counter
    /// unchanged. It never calls _checkNewAchieve, so lowering a counter neither marks nor unmarks
    /// an achievement.
    /// </summary>
    protected virtual bool DecreaseAchieveFlagsCount(int bitIndex, int bitCount, int values)
    {
        UInt32 getABit = 0;
        if (values < 0)
        {
            return false;
        }
        if (bitIndex < 0 || bitIndex + bitCount >= FLAGS_COUNT * 32 || bitCount > 32)
        {
            return false;
        }

        UInt32 rankIndex_begin = (UInt32)(bitIndex / 32);
        UInt32 rankIndex_end = (UInt32)((bitIndex + bitCount) / 32);
        if (rankIndex_end != rankIndex_begin)
        {
            UInt32 andOld1 = (UInt32)1 << (int)((rankIndex_end * 32) - bitIndex);
            UInt32 andOld2 = (UInt32)1 << (int)(bitIndex + bitCount - rankIndex_end * 32);
            andOld1--;
            andOld2--;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            getABit |= (m_iAchieveFlags[rankIndex_end] & andOld2) << ((int)(rankIndex_end * 32 - bitIndex) % 32);
            // In C#, uint minus int is evaluated as long, so this difference can be negative.
            if (getABit - values < 0)
            {
                return false;
            }
            getABit -= (uint)values;
            UInt32 setAs1 = getABit & andOld1;
            UInt32 setAs2 = getABit >> (int)(rankIndex_end * 32 - bitIndex);

            m_iAchieveFlags[rankIndex_begin] &= (andOld1 << (bitIndex % 32)) ^ 0xFFFFFFFF;
            m_iAchieveFlags[rankIndex_begin] |= setAs1 << (bitIndex % 32);
            m_iAchieveFlags[rankIndex_end] &= (andOld2 ^ 0xFFFFFFFF);
            m_iAchieveFlags[rankIndex_end] |= setAs2;
            return true;
        }
        else
        {
            UInt32 andOld1 = (1u << bitCount) - 1;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            if (getABit - values < 0)
            {
                return false;
            }
            getABit -= (uint)values;
            getABit <<= (bitIndex % 32);
            andOld1 <<= (bitIndex % 32);
            m_iAchieveFlags[rankIndex_begin] &= andOld1 ^ 0xFFFFFFFFu;
            m_iAchieveFlags[rankIndex_begin] |= getABit;
            return true;
        }
    }

    public virtual int GetAchieveFlagsCount(int bitIndex)
    {
        int bitCount = GetAchieveFlagsBits(bitIndex);
        if (bitCount <= 0)
        {
            return 0;
        }
        return GetAchieveFlagsCount(bitIndex, bitCount);
    }
    /// <summary>
    /// Reads the packed counter with the same masks as the increase overload; an invalid range
    /// reads as 0.
    /// </summary>
    protected virtual int GetAchieveFlagsCount(int bitIndex, int bitCount)
    {
        UInt32 getABit = 0;
        if (bitIndex < 0 || bitIndex + bitCount >= FLAGS_COUNT * 32 || bitCount > 32)
        {
            return 0;
        }

        UInt32 rankIndex_begin = (UInt32)(bitIndex / 32);
        UInt32 rankIndex_end = (UInt32)((bitIndex + bitCount) / 32);
        if (rankIndex_end != rankIndex_begin)
        {
            UInt32 andOld1 = (UInt32)1 << (int)((rankIndex_end * 32) - bitIndex);
            UInt32 andOld2 = (UInt32)1 << (int)(bitIndex + bitCount - rankIndex_end * 32);
            andOld1--;
            andOld2--;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            getABit |= (m_iAchieveFlags[rankIndex_end] & andOld2) << ((int)(rankIndex_end * 32 - bitIndex) % 32);

            return (int)(getABit);
        }
        else
        {
            UInt32 andOld1 = (1u << bitCount) - 1;
            getABit = (m_iAchieveFlags[rankIndex_begin] >> (bitIndex % 32)) & andOld1;
            return (int)(getABit);
        }
    }
    public virtual void ClearAchieveFlagsCount(int bitIndex)
    {
        int bitCount = GetAchieveFlagsBits(bitIndex);
        if (bitCount <= 0)
        {
            return;
        }
        ClearAchieveFlagsCount(bitIndex, bitCount);
    }
    /// <summary>
    /// Zeroes the field using the same one- or two-word masks as the counter readers.
    /// </summary>
    protected virtual void ClearAchieveFlagsCount(int bitIndex, int bitCount)
    {
        if (bitIndex < 0 || bitIndex + bitCount >= FLAGS_COUNT * 32 || bitCount > 32)
        {
            return;
        }

        UInt32 rankIndex_begin = (UInt32)(bitIndex / 32);
        UInt32 rankIndex_end = (UInt32)((bitIndex + bitCount) / 32);
        if (rankIndex_end != rankIndex_begin)
        {
            UInt32 andOld1 = (UInt32)1 << (int)((rankIndex_end * 32) - bitIndex);
            andOld1--;
            andOld1 <<= (bitIndex % 32);
            andOld1 ^= 0xFFFFFFFFu;
            m_iAchieveFlags[rankIndex_begin] &= andOld1;

            UInt32 andOld2 = (UInt32)1 << (int)(bitIndex + bitCount - rankIndex_end * 32);
            andOld2--;
            andOld2 ^= 0xFFFFFFFFu; 
            m_iAchieveFlags[rankIndex_end] &= andOld2;
        }
        else
        {
            UInt32 andOld1 = (1u << bitCount) - 1;
            andOld1 <<= (bitIndex % 32);
            andOld1 ^= 0xFFFFFFFFu;
            m_iAchieveFlags[rankIndex_begin] &= andOld1;
        }
    }

    /// <summary>
    /// Returns a new list holding the same FlagsItem objects as the achievement with this id, or an
    /// empty list if none matches.
    /// </summary>
    public virtual List<FlagsItem> GetNeededFlagsByAchieveInfo(int bitIndex)
    {
        AchieveItem[] items = GetAllAchieveItem();
        List<FlagsItem> ret = new List<FlagsItem>();
        if (bitIndex < 0)
        {
            return ret;
        }
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].id == bitIndex)
            {
                ret = new List<FlagsItem>(items[i].listDependent);
                return ret;
            }
        }
        return ret;
    }

    /// <summary>
    /// Sets the bit in both sets, so the id counts as completed but never shows up in
    /// GetNewAchieveInfo.
    /// </summary>
    public virtual void AddAchieveInfo(int bitIndex)
    {
        _setInfoBit(bitIndex);
        _setNewInfoBit(bitIndex);
    }

    /// <summary>
    /// Returns ids set in exactly one of the two sets, i.e. completions not yet flushed. Bit j of
    /// word i gives id i*32+j, so word 1 bit 3 is id 35.
    /// </summary>
    public virtual List<int> GetNewAchieveInfo()
    {
        UInt32[] newAc = new UInt32[INFO_COUNT];
        for (int i = 0; i < INFO_COUNT; ++i)
        {
            newAc[i] = m_iAchieveInfo[i] ^ m_iNewAchieveInfo[i];
        }
        List<int> ret = new List<int>();
        for (int i = 0; i < INFO_COUNT; ++i)
        {
            if (newAc[i] == 0)
            {
                continue;
            }
            for (int j = 0; j < 32; ++j)
            {
                if ((newAc[i] & (1 << j)) != 0)
                {
                    ret.Add(i * 32 + j);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Makes the acknowledged set equal to the new set, after which GetNewAchieveInfo returns an
    /// empty list.
    /// </summary>
    public virtual void FlushNewAchieve()
    {
        for (int i = 0; i < INFO_COUNT; ++i)
        {
            m_iAchieveInfo[i] = m_iNewAchieveInfo[i];
        }

    }

    /// <summary>
    /// Loads both sets with the same words, so nothing is pending as new.
    /// </summary>
    public virtual void InitAchieveInfo(UInt32 inf0, UInt32 inf1, UInt32 inf2, UInt32 inf3, UInt32 inf4)
    {
        m_iNewAchieveInfo[0] = m_iAchieveInfo[0] = inf0;
        m_iNewAchieveInfo[1] = m_iAchieveInfo[1] = inf1;
        m_iNewAchieveInfo[2] = m_iAchieveInfo[2] = inf2;
        m_iNewAchieveInfo[3] = m_iAchieveInfo[3] = inf3;
        m_iNewAchieveInfo[4] = m_iAchieveInfo[4] = inf4;
        m_bInfoWrited = true;
    }
    /// <summary>
    /// Like the five-argument overload this marks info as loaded, so AddAchieveFlags
    /// is enabled once flags are loaded too.
    /// </summary>
    public virtual void InitAchieveInfo(UInt32[] infos)
    {
        // infos must hold at least INFO_COUNT words.
        for (int i = 0; i < INFO_COUNT; ++i)
        {
            m_iNewAchieveInfo[i] = m_iAchieveInfo[i] = infos[i];
        }
        m_bInfoWrited = true;
    }

    /// <summary>
    /// Ignores input whose length is not exactly FLAGS_COUNT, leaving the flags unloaded. After
    /// copying, it refreshes every condition's finished state and counter value from the loaded
    /// bits but marks no achievement as newly completed.
    /// </summary>
    public virtual void InitAchieveFlags(UInt32[] flags)
    {
        AchieveItem[] items = GetAllAchieveItem();
        if (flags.Length != FLAGS_COUNT)
        {
            return;
        }
        for (int i = 0; i < FLAGS_COUNT; ++i)
        {
            m_iAchieveFlags[i] = flags[i];
        }
        m_bFlagsWrited = true;

        for (int i = 0; i < items.Length; ++i)
        {
            for (int j = 0; j < items[i].listDependent.Count; ++j)
            {
                for (int k = 0; k < items[i].listDependent.Count; ++k)
                {
                    if (items[i].listDependent[k].IsCumulate())
                    {
                        int i_count = GetAchieveFlagsCount(items[i].listDependent[k].GetStartBitOffset(), items[i].listDependent[k].GetBitsOffsetCount());
                        if (!items[i].listDependent[k].CanFinish(i_count))
                        {
                            items[i].listDependent[k].SetFinished(false);
                        }
                        else
                        {
                            items[i].listDependent[k].SetFinished(true);
                        }
                        items[i].listDependent[k].SetCurCount(i_count);
                    }
                    else
                    {
                        // A single-flag condition covers one bit, so only its start bit is
                        // checked.
                        int bit_index = items[i].listDependent[k].GetStartBitOffset();
                        if (!_isFlagsSet(bit_index))
                        {
                            items[i].listDependent[k].SetFinished(false);
                        }
                        else
                        {
                            items[i].listDependent[k].SetFinished(true);
                        }
                    }
                }
            }
        }
    }

    protected void _setInfoBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        m_iAchieveInfo[iArrIndex] |= ((uint)1 << iRankIndex );
    }

    protected void _clrInfoBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        m_iAchieveInfo[iArrIndex] &= ~((uint)1 << iRankIndex );
    }

    protected void _setNewInfoBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        m_iNewAchieveInfo[iArrIndex] |= ((uint)1 << iRankIndex);
    }

    protected void _clrNewInfoBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        m_iNewAchieveInfo[iArrIndex] &= ~((uint)1 << iRankIndex);
    }

    /// <summary>
    /// Returns true only when the bit was previously clear.
    /// </summary>
    protected bool _setFlagsBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= FLAGS_COUNT * 32)
        {
            return false;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        UInt32 ui_old = m_iAchieveFlags[iArrIndex];
        m_iAchieveFlags[iArrIndex] |= ((uint)1 << iRankIndex);

        return !(m_iAchieveFlags[iArrIndex] == ui_old);
    }

    protected void _clrFlagsBit(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= FLAGS_COUNT * 32)
        {
            return;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        m_iAchieveFlags[iArrIndex] &= ~((uint)1 << iRankIndex);
    }

    /// <summary>
    /// Out-of-range indices read as unset.
    /// </summary>
    protected bool _isFlagsSet(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= FLAGS_COUNT * 32)
        {
            return false;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        return (m_iAchieveFlags[iArrIndex] & ((UInt32)1 << iRankIndex)) != 0;
    }

    protected bool _isInfoSet(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return false;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        return (m_iAchieveInfo[iArrIndex] & ((UInt32)1 << iRankIndex)) != 0;
    }

    protected bool _isNewInfoSet(int bitIndex)
    {
        if (bitIndex < 0 || bitIndex >= INFO_COUNT * 32)
        {
            return false;
        }
        int iArrIndex = bitIndex / 32;
        int iRankIndex = bitIndex % 32;

        return (m_iNewAchieveInfo[iArrIndex] & ((UInt32)1 << iRankIndex)) != 0;
    }
}
