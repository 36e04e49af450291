/*
 * Loads each table straight from encrypted tab-separated text, with no GameManager, and checks its
 * lookups. The message, wave, league and mission tables are covered, along with how server data
 * overrides mission values and boss stats.
 */
using Xunit;

public class MonsterMissionLeagueTests
{
    [Fact]
    public void MessageTableAnswersACodeAndTakesTheLanguageText()
    {
        MessageTable table = new MessageTable();
        table.LoadFile(TableTests.Encrypted("11\t종료할까요?\n27\t골드가 부족합니다.\n"));
        table.LoadLanguageFile(TableTests.Encrypted("27\tNot enough gold.\n"), "Eng");

        Assert.Equal(2, table.miCount);
        // LM.EXIT_MSG answers row 11. A code with no row gives null.
        Assert.Equal("종료할까요?", table.Get(LM.EXIT_MSG).mMessage);
        Assert.Equal("Not enough gold.", table.Get(LM.INSUFFICIENCY_GOLD).mMessage);
        Assert.Null(table.Get(LM.NETWORK_RELOGIN));
    }

    [Fact]
    public void WaveTableGivesTheRowInForceAtAWave()
    {
        string rates = "\t100\t100\t100\t100\t100\t10\t100\t30\t5\t2\t1\t3\t10\t60\t30\t20\t60\t30\t20\t60\t30\t20\n";
        WaveTable table = new WaveTable();
        // Rows start at waves 10, 1 and 5 out of order. A wave takes the row with the largest
        // start not above it: wave 7 uses row 5 and wave 30 uses row 10. Wave 0 is below every
        // start and gives null.
        table.LoadFile(TableTests.Encrypted("10\t6\t3" + rates + "1\t4\t1" + rates + "5\t5\t2" + rates));

        Assert.Equal(4, table.GetWave(1).miEnemyCount);
        Assert.Equal(5, table.GetWave(7).miEnemyCount);
        Assert.Equal(3, table.GetWave(30).miRangeEnemyCount);
        Assert.Null(table.GetWave(0));
    }

    [Fact]
    public void MissionValueStopsAtTheTargetAndOnlyAChangeIsFlagged()
    {
        MissionTable missions = new MissionTable();
        missions.LoadFile(TableTests.Encrypted("1\t7\t전투 10회\t10\tACH_10\n2\t7\t전투 50회\t50\t\n3\t8\t보스 1회\t1\t\n"));
        MissionGroupTable groups = new MissionGroupTable();
        groups.LoadFile(TableTests.Encrypted("7\tBATTLE_CLEAR\t전투\n8\tBOSS_KILL\t보스\n"));
        groups.BindMission(missions);
        ReceiveMission fromServer = new ReceiveMission();
        fromServer.miCode = 2;
        fromServer.miValue = 4;
        // The server value 4 on mission 2 becomes the group's value.
        missions.Get(2).SetMissionData(fromServer);

        // Adding 8 gives 12. Mission 1 stops at its target 10, mission 2 (target 50) takes 12, and
        // group 8's mission stays unflagged.
        groups.SetValue("BATTLE_CLEAR", groups.GetValue("BATTLE_CLEAR") + 8, MissionGroupTable.ValueSetType.GreatEqual);

        Assert.Equal(10, missions.Get(1).miValue);
        Assert.Equal(12, missions.Get(2).miValue);
        Assert.True(missions.Get(1).mbChangeValue && missions.Get(2).mbChangeValue);
        Assert.False(missions.Get(3).mbChangeValue);
        Assert.Equal(12, groups.GetValue("BATTLE_CLEAR"));

        missions.ResetChangeValueFlag();
        // Under GreatEqual, 11 does not lower 12, so nothing changes and nothing is flagged.
        groups.SetValue("BATTLE_CLEAR", 11, MissionGroupTable.ValueSetType.GreatEqual);

        Assert.Equal(12, missions.Get(2).miValue);
        Assert.False(missions.Get(1).mbChangeValue || missions.Get(2).mbChangeValue);
    }

    [Fact]
    public void LeagueTableFindsALeagueByItsIndex()
    {
        LeagueTable table = new LeagueTable();
        table.LoadFile(TableTests.Encrypted("1\t브론즈\n2\t실버\n"));
        table.LoadLanguageFile(TableTests.Encrypted("2\tSilver\n"), "Eng");

        Assert.Equal("브론즈", table.GetLeagueIndex(1).mName);
        Assert.Equal("Silver", table.GetLeagueIndex(2).mName);
        Assert.Null(table.GetLeagueIndex(-1));
    }

    [Fact]
    public void BossRefDataReplacesTheTableStatsThroughMonsterData()
    {
        BossData boss = new BossData();
        boss.miHPRate = 100;
        ReceiveRefBoss fromServer = new ReceiveRefBoss();
        fromServer.miHPRate = 800;
        fromServer.mfMoveSpeed = 1.5f;

        // The server's values overwrite the boss's own, so HP rate 100 becomes 800.
        boss.SetRefData(fromServer);

        Assert.Equal(800, boss.miHPRate);
        Assert.Equal(1.5f, boss.mfMoveSpeed);
    }
}
