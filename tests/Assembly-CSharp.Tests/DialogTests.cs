/*
 * Drives the table's dialogs through the player by feeding clicks and reading the rendered screen
 * text. AtTable starts an offline player, optionally on a given prefs and config directory, and
 * confirms its way to the table; Click then feeds one click, runs the player until the screen
 * meets a condition and asserts it, with the screen as the failure message.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The table's dialogs, opened from the offline table as a user would.
public class DialogTests
{
    static void AtTable(string dir = null)
    {
        Game.StartPlayer(true, dir: dir);
        UnityPlayer.Feed("click BtnConfirm");
        // Reaching the table is taken as done once the screen shows 剩余.
        UnityPlayer.Run(3000, () => UnityPlayer.LastScreen.Contains("剩余"));
    }

    static void Click(string control, System.Func<string, bool> shows)
    {
        UnityPlayer.Feed("click " + control);
        UnityPlayer.Run(500, () => shows(UnityPlayer.LastScreen));
        Assert.True(shows(UnityPlayer.LastScreen), UnityPlayer.LastScreen);
    }

    [Fact]
    public void AQualityConfirmedInTheSystemDialogIsStoredAndAppliedAtTheNextStart()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        AtTable(dir);
        Click("SYSBTNSYS", s => s.Contains("[SYSDLG_BTN_OK]"));
        UnityPlayer.Feed("click SYSDLG_BTN_QUALITY");
        Click("SYSDLG_BTN_OK", s => !s.Contains("SYSDLG"));
        // Game.StartPlayer hands the player the config.txt in dir, so the confirmed choice shows
        // up in that file.
        Assert.Contains("GC_Quality_Level=0;", File.ReadAllText(Path.Combine(dir, "config.txt")));

        // Level 3 differs from the stored 0, so the check after the restart passes only if the
        // start applied the stored config.
        QualitySettings.SetQualityLevel(3);
        Game.StartPlayer(true, dir: dir);
        UnityPlayer.Run(600, () => UnityPlayer.LastScreen.Contains("[BtnConfirm]"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ThePackShowsTheMoneyTicketsAndYuanbaoTheLobbyHandedOver()
    {
        AtTable();
        // 5000 铜钱, then 3 奖券 and 2 + 1 元宝, each count's digits from the last
        Click("SYSBTNPACK", s => s.Contains("<PACK_BACK> | <POWERNUM0> | <POWERNUM0> | <POWERNUM0> | <POWERNUM5> |")
            && s.Contains("| <POWERNUM3> | <POWERNUM3> | <PACK_CELL_NUM>"));
        Click("COMMON_BTN_CLOSE", s => !s.Contains("PACK_BACK"));
        Assert.Empty(UnityPlayer.Exceptions);
    }

    [Fact]
    public void TheRulesOpenFromTheTablePageOnAndClose()
    {
        AtTable();
        Click("LD_BTN_RULE", s => s.Contains("<RULEDLG_TITLE_10>") && s.Contains("<rule0>"));
        Click("RULE_NEXT_PAGE", s => s.Contains("<rule1>"));
        Click("RULE_BTN_CLOSE", s => !s.Contains("RULEDLG"));
    }
}
