/*
 * Holds one achievement's definition (id, dependency string, display name, points, reward amounts
 * and display order) and turns the dependency string into a list of FlagsItem conditions. Both
 * constructors store the id and the string, create listDependent and then call ParseDependent,
 * which splits the string on '|' and appends one FlagsItem per condition. The manager base class
 * later evaluates that list against its flag bits to decide whether the achievement is complete.
 */
using System;
using System.Collections.Generic;


public class AchieveItem
{
    public int id;
    public string dependentFlags = string.Empty;
    public string achieveName = string.Empty;
    public int type;
    public int achievePoint;
    public string description = string.Empty;
    public string prizeName = string.Empty;
    public int prizeDress;
    public int prizeTool;
    public int prizeToolCount;
    public int prizeGold;
    public int prizeSilver;
    public int prizeYuanbao;
    public int prizeExp;
    public int prizeEnergy;
    public int prizeEnergyLimit;
    public int display_order;

    /// <summary>
    /// Conditions parsed from dependentFlags; all of them must hold for the achievement to
    /// complete. It must exist before ParseDependent runs, since parsing only appends to it.
    /// </summary>
    public List<FlagsItem> listDependent; 
    /// <summary>
    /// Leaves every reward at zero and the name empty; SetExtraInfo can fill them in later. t_flags
    /// must not be null, because parsing calls Split on it.
    /// </summary>
    public AchieveItem(int t_id, string t_flags)
    {
        id = t_id;
        dependentFlags = t_flags;
        achieveName = string.Empty;
        achievePoint = 0;
        prizeName = string.Empty;
        prizeDress = 0;
        prizeTool = 0;
        prizeGold = 0;
        prizeSilver = 0;
        prizeYuanbao = 0;
        prizeExp = 0;
        prizeEnergy = 0;
        prizeEnergyLimit = 0;
        display_order = 0;
        listDependent = new List<FlagsItem>();
        // ParseDependent is virtual, so an override runs here before a derived constructor's own
        // body.
        ParseDependent();
    }
    
    public AchieveItem(int t_id, string t_flags, string name, int point, string ownName, int dress, int tool, int gold, int silver, int yuanbao, int exp, int energy, int elimit, int order)
    {
        id = t_id;
        dependentFlags = t_flags;
        listDependent = new List<FlagsItem>();
        SetExtraInfo(name, point, ownName, dress, tool, gold, silver, yuanbao, exp, energy, elimit, order);
        ParseDependent();
    }

    /// <summary>
    /// Each '|'-separated token is trimmed and turned into conditions: '#start-count-limit' adds
    /// one cumulative counter, 'a' adds one single-flag bit, and 'a-b' adds one single-flag bit for
    /// each index from a to b inclusive. For example, '3-5|#40-8-10' gives bits 3, 4 and 5 plus an
    /// 8-bit counter at bit 40 with limit 10. Empty tokens are ignored, and calling this again
    /// appends rather than replaces.
    /// </summary>
    public virtual void ParseDependent()
    {
        string[] arrFlags = dependentFlags.Split(new char[] { '|' });
        for (int i = 0; i < arrFlags.Length; ++i)
        {
            arrFlags[i] = arrFlags[i].Trim();
            if (arrFlags[i] != string.Empty)
            {
                try
                {
                    int[] ints = new int[3];
                    if (arrFlags[i][0] == '#')
                    {
                        FlagsItem item = new FlagsItem();
                        arrFlags[i] = arrFlags[i].Substring(1);

                        string[] intStr = arrFlags[i].Split(new char[] { '-' });
                        // A counter token must have exactly three parts; anything else is skipped
                        // silently.
                        if (intStr.Length != 3)
                        {
                            continue;
                        }
                        for (int j = 0; j < intStr.Length; ++j)
                        {
                            // A part that fails to parse is stored as 0, since TryParse writes 0
                            // on failure.
                            int.TryParse(intStr[j], out ints[j]);
                        }
                        item.SetCumulate(ints[0], ints[1], ints[2]);
                        listDependent.Add(item);
                    }
                    else
                    {
                        string[] intStr = arrFlags[i].Split(new char[] { '-' });
                        ints[1] = 1;
                        if (intStr.Length > 2)
                        {
                            continue;
                        }
                        for (int j = 0; j < intStr.Length; ++j)
                        {
                            int.TryParse(intStr[j], out ints[j]);
                        }
                        // A lone number is a range of one bit, e.g. '7' gives start 7 and end 7.
                        if (intStr.Length == 1)
                        {
                            ints[1] = ints[0];
                        }

                        // If the start is greater than the end, nothing is added.
                        for (int j = ints[0]; j <= ints[1]; ++j)
                        {
                            FlagsItem item = new FlagsItem();
                            item.SetNoCumulate(j);
                            listDependent.Add(item);
                        }
                    }
                    
                }
                catch (Exception e)
                {
                    // A failure in one token is logged and parsing continues with the next token.
                    Logger.Log(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Does not touch type, description or prizeToolCount.
    /// </summary>
    public void SetExtraInfo(string name, int point, string ownName, int dress, int tool, int gold, int silver, int yuanbao, int exp, int energy, int elimit, int order)
    {
        achieveName = name;
        achievePoint = point;
        prizeName = ownName;
        prizeDress = dress;
        prizeTool = tool;
        prizeGold = gold;
        prizeSilver = silver;
        prizeYuanbao = yuanbao;
        prizeExp = exp;
        prizeEnergy = energy;
        prizeEnergyLimit = elimit;
        display_order = order;
    }
}
