/*
 * Describes one condition of an achievement: either a single flag bit or a counter packed into
 * several bits with a completion limit. It also holds display state (finished, current count) that
 * the achievement manager writes after reading the flags. Names can be set per achievement, and
 * for counters the '#' in a name is replaced by the limit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlagsItem
{
    private string m_strName;
    private bool m_bIsCumulate;
    private int m_iBitOffset;
    private int m_iBitCount;
    private int m_iLimit;
    private bool m_bFinished;
    private int m_iCurValue;
    
    /// <summary>
    /// Per-achievement names; the first name added for an id wins.
    /// </summary>
    private Dictionary<int, string> m_dicNames = new Dictionary<int, string>();
    public FlagsItem()
    {
    }

    public void SetCumulate(int startBit, int bitCount, int limit)
    {
        m_bIsCumulate = true;
        m_iBitOffset = startBit;
        m_iBitCount = bitCount;
        m_iLimit = limit;
    }

    public int GetCurCount()
    {
        return m_iCurValue;
    }

    public void SetCurCount(int i)
    {
        m_iCurValue = i;
    }
    
    public int GetLimit()
    {
        return m_iLimit;
    }

    public void AddAchieveSpecName(int id, string name)
    {
        if (m_dicNames.ContainsKey(id))
        {
            return;
        }
        m_dicNames.Add(id, name);
    }

    public string GetNameInAchieve(int achieveid)
    {
        if (m_dicNames.ContainsKey(achieveid))
        {
            return _getName(m_dicNames[achieveid]);
        }
        return _getName(m_strName);
    }

    /// <summary>
    /// For a counter, a name like 'Win#games' with limit 10 becomes 'Win 10 games'; a name without
    /// exactly one '#' gives an empty string. Single-flag names are returned unchanged.
    /// </summary>
    public string _getName(string str)
    {
        if (!m_bIsCumulate)
        {
            return str;
        }
        string[] strArr = str.Split(new char[] { '#' });
        if (strArr.Length != 2)
        {
            return string.Empty;
        }

        return strArr[0] + " " + m_iLimit.ToString() + " " + strArr[1];
    }

    public void SetName(string str)
    {
        m_strName = str;
    }

    public void SetFinished(bool finish)
    {
        m_bFinished = finish;
    }

    public void SetNoCumulate(int startBit)
    {
        m_bIsCumulate = false;
        m_iBitOffset = startBit;
        m_iBitCount = 1;
        m_iLimit = 0;
    }

    /// <summary>
    /// For a counter, returns true if offset or offset+count falls inside its bits [start,
    /// start+width); e.g. a counter at 40 with width 8 matches changes starting at 40 to 47. For a
    /// single flag the range offset..offset+count is inclusive at both ends, so a change at offset
    /// with count 1 matches bits offset and offset+1.
    /// </summary>
    public bool IsIncludeOffset(int offset, int count)
    {
        if (m_bIsCumulate)
        {
            if ((m_iBitOffset <= offset && offset < m_iBitOffset + m_iBitCount) || 
                (m_iBitOffset <= offset + count && offset + count < m_iBitOffset + m_iBitCount))
            {
                 return true;
            }
            return false;
        }
        else
        {
            if (m_iBitOffset >= offset && m_iBitOffset <= offset + count)
            {
                return true;
            }
            return false;
        }
    }
    
    public bool IsFinished()
    {
        return m_bFinished;
    }

    /// <summary>
    /// Counts at or above the limit satisfy it; single flags have limit 0.
    /// </summary>
    public bool CanFinish(int count)
    {
        if (count >= m_iLimit)
        {
            return true;
        }
        return false;
    }

    public bool IsCumulate()
    {
        return m_bIsCumulate;
    }

    public int GetStartBitOffset()
    {
        return m_iBitOffset;
    }

    public int GetBitsOffsetCount()
    {
        if (m_bIsCumulate)
        {
            return m_iBitCount;
        }
        return 1;
    }

    /// <summary>
    /// For counters, i may be 0 to the width inclusive and other values give -1; single flags
    /// ignore i.
    /// </summary>
    public int GetBitsOffset(int i)
    {
        if (m_bIsCumulate)
        {
            if (i > m_iBitCount || i < 0)
            {
                return -1;
            }
            return m_iBitOffset + i;
        }
        return m_iBitOffset;
    }

    /// <summary>
    /// Counters return -1, so a start-to-end loop over one runs zero times; callers use this only
    /// for single flags.
    /// </summary>
    public int GetEndBitOffset()
    {
        if (m_bIsCumulate)
        {
            return -1;
        }
        return m_iBitOffset;
    }

}
