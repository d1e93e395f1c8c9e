// The twenty game jobs, each played through the start program's scene and commands on a fresh game.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Plays each game job end to end through the command runner. Each test loads a scene with Game,
/// which uses a new temporary data folder unless one is passed. It then drives clicks, drags, taps,
/// waits and keys through Run and checks the printed show and map text or GamingManager state.
/// Tests that need a restart or a prepared save pass the same folder to Game twice, and EditSave or
/// SavedGame rewrite Save.data between the starts. Gold figures chain from the starting 1500 and
/// the 2200 that AddGoldButton pays, so one price change shifts several asserts.
/// </summary>
public class GameJobTests
{
    static string[] Times(int n, string line)
    {
        return Enumerable.Repeat(line, n).ToArray();
    }

    // Rewrites the save of a game that has started once in dir, as time away or an old save would.
    static void EditSave(string dir, Action<GameSaveInfo> edit)
    {
        string path = Path.Combine(dir, "Save.data");
        // The whole save goes through JsonUtility into GameSaveInfo and back, so fields the edit
        // leaves alone keep their saved values.
        GameSaveInfo save = JsonUtility.FromJson<GameSaveInfo>(File.ReadAllText(path));
        edit(save);
        File.WriteAllText(path, JsonUtility.ToJson(save));
    }

    static void SavedGame(string dir, Action<GameSaveInfo> edit)
    {
        // The first start writes Save.data, which EditSave reads, and the second start loads the
        // edited values.
        Game(dir);
        EditSave(dir, edit);
        Game(dir);
    }

    [Fact]
    public void FirstStartHasStartingStateArthurAndTheGuideOnlyOnce()
    {
        string dir = NewDataDir();
        Game(dir);
        string first = Run("show", "map");
        Assert.Contains("MoneyText: 1500", first);
        Assert.Contains("PPText: 150/150", first);
        Assert.Contains("PopulationText: 0/10", first);
        Assert.Contains("LevelText: 第 1 - 1 关", first);
        Assert.Contains("TipContent: <size=50>游戏基本玩法", first);
        // Arthur holds instance #200001 and cell 0, and later tests expect him to keep both
        // through battles and swaps.
        Assert.Contains("unit 3016 #200001 Soldier HP 1000/1000 Idle at (0.00, 0.00, -16.52) cell 0", first);
        // The restart reuses the folder, and the guide does not show on a start that is not the
        // first.
        Game(dir);
        Assert.DoesNotContain("TipContent", Run("show"));
    }

    [Fact]
    public void GuidePagesTenTipsClosesAndReopensAtTheFirst()
    {
        Game();
        // Eight clicks leave the ninth tip on screen, still labelled next; the tenth click reaches
        // the last tip, whose button reads close.
        Assert.Contains("NextButtonLabel: 下一个", Run(Times(8, "click NextButton").Append("show").ToArray()));
        string last = Run("click NextButton", "show");
        Assert.Contains("TipContent: <size=55>操作指南", last);
        Assert.Contains("NextButtonLabel: 关闭", last);
        // Close hides the guide, and GuidButton reopens it at the first tip rather than where it
        // was left.
        Assert.DoesNotContain("TipContent", Run("click NextButton", "show"));
        string again = Run("click GuidButton", "show");
        Assert.Contains("TipContent: <size=50>游戏基本玩法", again);
        Assert.Contains("NextButtonLabel: 下一个", again);
    }

    [Fact]
    public void DeployChargesGoldAndPopulationAndRefusesTakenCellsShortGoldAndFullPopulation()
    {
        Game();
        string list = Run("click DeployButton", "show");
        // The soldier page lists these prices in this order; 3003 is absent because it is locked
        // on a new game until the shop unlocks it.
        Assert.Matches(@"\[3005\]: 20\n.*\[3001\]: 30\n.*\[3002\]: 40\n.*\[3010\]: 80\n", list.Replace("\r", ""));
        Assert.DoesNotContain("[3003]", list);
        // The second drag onto the same cell is refused, so only 3001's 30 gold and one population
        // are charged, and cell 18 joins the base's cell 0 in taken.
        string placed = Run("drag 3001 " + At(18), "drag 3002 " + At(18), "show", "map");
        Assert.Contains("MoneyText: 1470", placed);
        Assert.Contains("PopulationText: 1/10", placed);
        Assert.Contains("taken: 0,18\n", placed.Replace("\r", ""));
        // Fortress 1007 costs more than the 1470 left and is refused, and its message must be
        // confirmed before the next click.
        Assert.Contains("金钱不足,无法创建单位!", Run("click FortressButton", "drag 1007 " + At(20), "show"));
        Run("click MessageConfirmButton", "click SoldierButton");
        // Ten drags of 3005 at 20 gold go onto cells 1 to 10. With 3001 already counted, only nine
        // fit under the cap of 10, so gold ends at 1470 - 9 × 20 = 1290 and cell 10 stays free.
        Run(Enumerable.Range(1, 10).Select(c => "drag 3005 " + At(c)).ToArray());
        string full = Run("show", "map");
        Assert.Contains("人口已经达到上限", full);
        Assert.Contains("PopulationText: 10/10", full);
        Assert.Contains("MoneyText: 1290", full);
        Assert.Contains("taken: 0,1,2,3,4,5,6,7,8,9,18\n", full.Replace("\r", ""));
    }

    [Fact]
    public void FortressPopulationBuildingAndArcherOnAWallArePlaced()
    {
        Game();
        // The ad raises 1500 to 3700, and its message is confirmed before the deploy list opens.
        Run("click AddGoldButton", "click MessageConfirmButton", "click DeployButton");
        // The archer is dropped on the fortress's own cell, which puts it on the wall instead of
        // on a cell.
        Run("click FortressButton", "drag 1004 " + At(25), "click SoldierButton", "drag 3010 " + At(25));
        string s = Run("click BuildingButton", "drag 2001 " + At(1), "show", "map");
        Assert.Contains("unit 1004 #100001 Fortress HP 4000/4000", s);
        Assert.Contains("cells 25,26,27", s);
        Assert.Matches(@"unit 3010 #200002 Soldier .* on a wall", s);
        Assert.Contains("unit 2001 #100002 Building HP 250/250 Idle at (0.64, 0.10, -17.16) cells 1", s);
        // Building 2001 raises the population cap from 10 to 14, and the archer counts as 1. Gold
        // is 2620 = 3700 - 800 for fortress 1004 - 80 for archer 3010 - 200 for building 2001.
        Assert.Contains("PopulationText: 1/14", s);
        Assert.Contains("MoneyText: 2620", s);
        // Dropped onto a wall straight from the field, with no free cell passed on the way.
        Run("click FortressButton", "drag 1004 " + At(61), "click SoldierButton", "drag 3010 " + At(63));
        // There are two archers on walls now, one on each fortress.
        Assert.Equal(2, Regex.Matches(Run("map"), "on a wall").Count);
    }

    [Fact]
    public void WithdrawReturnsTheLastUnitsWithTheirPrice()
    {
        Game();
        Run("click DeployButton", "drag 3001 " + At(18), "click BuildingButton", "drag 2001 " + At(1));
        // Withdraw takes back the latest placement first: the building's full 200 returns and the
        // cap falls back to 10.
        string one = Run("click WithdrawButton", "show", "map");
        Assert.Contains("MoneyText: 1470", one);
        Assert.Contains("PopulationText: 1/10", one);
        Assert.Contains("taken: 0,18\n", one.Replace("\r", ""));
        // The second press refunds 3001's 30 and leaves only the base's cell; with nothing left to
        // withdraw, the button is disabled.
        string both = Run("click WithdrawButton", "show", "map");
        Assert.Contains("MoneyText: 1500", both);
        Assert.Contains("PopulationText: 0/10", both);
        Assert.Contains("taken: 0\n", both.Replace("\r", ""));
        Assert.Contains("WithdrawButton(disabled)", both);
    }

    [Fact]
    public void ADeployedSoldierMovesToAFreeCellAndPackingUpSaves()
    {
        string dir = NewDataDir();
        Game(dir);
        Run("click DeployButton", "drag 3001 " + At(18), "drag 3002 " + At(19));
        // A move onto cell 19, held by 3002, leaves 3001 on cell 18, while a move to the free cell
        // 33 succeeds.
        Assert.Matches("unit 3001 .* cell 18", Run("move " + At(18) + " " + At(19), "map"));
        Assert.Matches("unit 3001 .* cell 33", Run("move " + At(18) + " " + At(33), "map"));
        // The move alone does not write the save; packing up the deploy list does, storing the new
        // cell in GridIDs.
        Assert.DoesNotContain("[33]", File.ReadAllText(Path.Combine(dir, "Save.data")));
        Run("click PackupButton", "wait 1");
        Assert.Contains("\"GridIDs\":[33]", File.ReadAllText(Path.Combine(dir, "Save.data")));
    }

    [Fact]
    public void InfoShowsNameAttackHPAndDescription()
    {
        Game();
        // After the info command, the next show has no NameText, so the info panel does not stay
        // open.
        string info = Run("click DeployButton", "info 3001");
        Assert.Contains("NameText: 长矛兵", info);
        Assert.Contains("AttackText: 10", info);
        Assert.Contains("HPText: 100", info);
        Assert.Contains("DesLabel: 价格低廉的士兵", info);
        Assert.DoesNotContain("NameText", Run("show"));
    }

    [Fact]
    public void ShopUpgradesAndUnlocksAndRefusesWhenShort()
    {
        Game();
        // The 3700 gold is spent in this order: building 2002, fortress 1009, the upgrade of 3001
        // to level 2, then the unlock of 3003.
        Run("click AddGoldButton", "click MessageConfirmButton", "click ShopButton", "wait 1");
        Run("click ShopBuildingButton", "click UnlockButton2002", "click MessageConfirmButton");
        Run("click ShopFortressButton", "click UnlockButton1009", "click MessageConfirmButton", "click ShopSoldierButton");
        // Level 2 shows attack 12 and HP 120, against the 10 and 100 that info shows at level 1,
        // and 200 as the next upgrade price.
        string up = Run("click UpgradeButton3001", "click MessageConfirmButton", "show");
        Assert.Contains("SoldierName3001: 长矛兵 - Lv.2", up);
        Assert.Contains("SoldierAttack3001: 12", up);
        Assert.Contains("SoldierHP3001: 120", up);
        Assert.Contains("UpgradePrice3001: 200", up);
        Assert.Contains("成功解锁:战斧兵", Run("click UpgradeButton3003", "show"));
        // Unit 3012 costs more than the 350 left, so gold stays 350 and the unit stays locked.
        string shortOf = Run("click MessageConfirmButton", "click UpgradeButton3012", "show");
        Assert.Contains("MessageText: 金币不足!", shortOf);
        Assert.Contains("MoneyText: 350", shortOf);
        Assert.True(GM.CheckBuildings(2002) && GM.CheckFortress(1009) && GM.CheckUnlockUnit(3003));
        Assert.False(GM.CheckUnlockUnit(3012));
        Assert.Equal(2, GM.GetUpateInfo(3001).Level);
        // An upgrade or a fortress dearer than the gold left is refused too.
        Run("click MessageConfirmButton", "click UpgradeButton3001", "click MessageConfirmButton");
        Assert.Contains("MessageText: 金币不足!", Run("click UpgradeButton3001", "show"));
        string fortress = Run("click MessageConfirmButton", "click ShopFortressButton", "click UnlockButton1010", "show");
        Assert.Contains("MessageText: 金币不足!", fortress);
        Assert.Contains("MoneyText: 150", fortress);
        Assert.True(GM.GetUpateInfo(3001).Level == 3 && !GM.CheckFortress(1010));
        // So is a building whose button was shown before another unlock spent the gold.
        Game();
        Run("click AddGoldButton", "click MessageConfirmButton", "click ShopButton", "wait 1", "click ShopBuildingButton");
        // Unlocking 2006 brings 3700 to 1200; the 2003 button, shown before that spend, still
        // checks the gold and refuses.
        string building = Run("click UnlockButton2006", "click MessageConfirmButton", "click UnlockButton2003", "show");
        Assert.Contains("MessageText: 金币不足!", building);
        Assert.Contains("MoneyText: 1200", building);
        Assert.False(GM.CheckBuildings(2003));
    }

    [Fact]
    public void UnlockingArthurKnightReplacesArthurOnHisCell()
    {
        Game();
        // Unlocking 3017 costs 2000 of the 3700 and swaps Arthur in place. The new unit keeps
        // instance #200001, his position and cell 0, with HP 1325.
        string s = Run("click AddGoldButton", "click MessageConfirmButton", "click ShopButton", "wait 1", "click UpgradeButton3017", "show", "map");
        Assert.Contains("MessageText: 成功解锁:亚瑟骑士", s);
        Assert.Contains("MoneyText: 1700", s);
        Assert.Contains("unit 3017 #200001 Soldier HP 1325/1325 Idle at (0.00, 0.00, -16.52) cell 0", s);
        Assert.DoesNotContain("unit 3016", s);
        // GM.MainArthur must point at the new unit, since battles and the defeat test reach Arthur
        // through it.
        Assert.Equal(3017, GM.MainArthur.GetComponent<UnitBase>().UnitID);
    }

    [Fact]
    public void AVictorySpendsTenPPRaisesTheLevelAndPaysTheReward()
    {
        Game();
        // With no units deployed, level 1-1 sends three 4005 enemies along their roads.
        string begun = Run("click BeginGameButton", "show", "map");
        Assert.Contains("EnemyInfo: 敌方单位:<color=red>3/3</color>", begun);
        Assert.Contains("unit 4005 #0 Enemy HP 48/48 AttackToPoint at (-12.90, 0.00, -20.99)", begun);
        Assert.Contains("unit 4005 #0 Enemy HP 48/48 AttackToPoint at (-8.91, 0.00, -26.96)", begun);
        string won = Run("wait 25", "show");
        Assert.Contains("EnemyInfo: 敌方单位:<color=red>0/3</color>", won);
        Assert.Contains("RewardText: +60", won);
        // Collecting the reward gives 1500 + 60 = 1560 and PP 150 - 10 = 140. The PP timer starts
        // near three minutes, so only its prefix 02:5 is checked, and the level moves to 1-2.
        string back = Run("click ObtainButton", "show");
        Assert.Contains("MoneyText: 1560", back);
        Assert.Contains("PPText: 140/150", back);
        Assert.Contains("PPTimer: 02:5", back);
        Assert.Contains("LevelText: 第 1 - 2 关", back);
    }

    [Fact]
    public void ADefeatPaysHalfSpendsFivePPAndRestoresTheUnits()
    {
        Game();
        // Buying 3001 for 30 leaves 1470, and after ten seconds one of the three enemies is down.
        Run("click DeployButton", "drag 3001 " + At(18), "click PackupButton", "wait 1", "click BeginGameButton", "wait 10");
        Assert.Contains("2/3", Run("show"));
        MeleeSoldier arthur = GM.MainArthur.GetComponent<MeleeSoldier>();
        // 5000 damage is more than Arthur's 1000 HP and ends the battle as a defeat; Capture keeps
        // whatever it prints out of the test output.
        Capture(() => arthur.OnTakeDamage(UnityEngine.Object.FindObjectOfType<EnemySoldier>().gameObject, 5000));
        Assert.Contains("RewardText: +10", Run("wait 1", "show"));
        // The defeat gives 1470 + 10 = 1480 and spends five PP. The level stays 1-1, and both
        // units are back on their cells at full HP.
        string back = Run("click ObtainButton", "wait 1", "show", "map");
        Assert.Contains("MoneyText: 1480", back);
        Assert.Contains("PPText: 145/150", back);
        Assert.Contains("LevelText: 第 1 - 1 关", back);
        Assert.Contains("unit 3016 #200001 Soldier HP 1000/1000 Idle at (0.00, 0.00, -16.52) cell 0", back);
        Assert.Contains("unit 3001 #200002 Soldier HP 100/100 Idle at (0.00, 0.00, -19.08) cell 18", back);
    }

    [Fact]
    public void InABattleUnitsTurnToTheNextEnemyChaseItAndTheirArrowsLand()
    {
        const string won = "EnemyInfo: 敌方单位:<color=red>0/3</color>";
        // A soldier in front turns to the next enemy after each kill and runs after it.
        Game();
        Run("click DeployButton", "drag 3001 " + At(18), "click PackupButton", "wait 1", "click BeginGameButton");
        Assert.Contains(won, Run("wait 14", "show"));
        // Enemies that have killed a soldier walk on to Arthur.
        Game();
        Run("click DeployButton", "drag 3005 " + At(48), "click PackupButton", "wait 1", "click BeginGameButton");
        Assert.Contains(won, Run("wait 25", "show"));
        // An archer on a wall turns to the enemy at its fortress once its first target walks off.
        Game();
        Run("click AddGoldButton", "click MessageConfirmButton", "click DeployButton", "click FortressButton", "drag 1004 " + At(45));
        Run("click SoldierButton", "drag 3010 " + At(47), "click PackupButton", "wait 1", "click BeginGameButton");
        Assert.Contains(won, Run("wait 15", "show"));
        // Archers on a wall at double speed: every arrow lands, and none is left flying.
        Game();
        Run("click AddGoldButton", "click MessageConfirmButton", "click DeployButton", "click FortressButton", "drag 1004 " + At(48));
        Run("click SoldierButton", "drag 3010 " + At(48), "drag 3010 " + At(49), "click PackupButton", "wait 1");
        Assert.Contains(won, Run("click BeginGameButton", "click SpeedSwitchButton", "wait 26", "show"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CrossbowArrow>());
    }

    [Fact]
    public void ABattleNeedsTenPP()
    {
        // PP 9 is one short of the ten a battle needs, and RemainingTime is set to a full 180 so
        // no point comes back during the test.
        SavedGame(NewDataDir(), s => { s.PlayerPP = 9; s.RemainingTime = 180; });
        string s = Run("click BeginGameButton", "show");
        Assert.Contains("MessageText: 你的体力不足!", s);
        // The main screen stays: BeginGameButton is still shown and no enemy count appears.
        Assert.Contains("BeginGameButton", s);
        Assert.DoesNotContain("EnemyInfo", s);
    }

    [Fact]
    public void SpeedPauseResumeAndLeavingTheBattleRestoresTheUnits()
    {
        Game();
        Run("click DeployButton", "drag 3001 " + At(18), "click PackupButton", "wait 1", "click BeginGameButton");
        // Each press of SpeedSwitchButton flips between 2x and 1x and sets Time.timeScale to
        // match.
        Assert.Contains("marks: SpeedMark2x", Run("click SpeedSwitchButton", "show"));
        Assert.Equal(2, Time.timeScale);
        Assert.Contains("marks: SpeedMark1x", Run("click SpeedSwitchButton", "show"));
        // While paused, five more seconds leave the map printout unchanged, and it changes again
        // once the game resumes.
        string paused = Run("wait 6", "click PauseButton", "map");
        Assert.Equal(paused, Run("wait 5", "map"));
        Assert.NotEqual(paused, Run("click ResumeButton", "wait 1", "map"));
        // Leaving through the pause menu spends no PP, removes the enemies and puts every unit
        // back as it was before the battle.
        string left = Run("click PauseButton", "click ExitFightButton", "wait 3", "show", "map");
        Assert.Contains("PPText: 150/150", left);
        Assert.DoesNotContain("Enemy", left);
        Assert.Contains("unit 3016 #200001 Soldier HP 1000/1000 Idle at (0.00, 0.00, -16.52) cell 0", left);
        Assert.Contains("unit 3001 #200002 Soldier HP 100/100 Idle at (0.00, 0.00, -19.08) cell 18", left);
    }

    [Fact]
    public void TheDoubleButtonDoublesTheReward()
    {
        Game();
        // Double turns the 60 reward into 120 and removes its own button. Only the text after
        // "controls:" is searched, so earlier mentions of the name don't count.
        string doubled = Run("click BeginGameButton", "wait 25", "click DoubleButton", "show");
        Assert.Contains("RewardText: +120", doubled);
        Assert.DoesNotContain("DoubleButton", doubled.Substring(doubled.IndexOf("controls:")));
        // The doubled reward gives 1500 + 120 = 1620.
        Assert.Contains("MoneyText: 1620", Run("click ObtainButton", "show"));
    }

    [Fact]
    public void RepairModeRepairsForTheCostAndRefusesUndamagedOrUnaffordable()
    {
        Game();
        // Fortress 800 and building 200 leave 500 gold.
        Run("click DeployButton", "click FortressButton", "drag 1004 " + At(25), "click BuildingButton", "drag 2001 " + At(1));
        Run("click PackupButton", "wait 1", "click RepairButton");
        GameObject source = GM.MainArthur;
        // The 100 damage leaves building 2001 at 150/250, and the 3000 leaves the fortress at
        // 1000/4000.
        UnityEngine.Object.FindObjectsOfType<Building>().First(b => b.UnitID == 2001).OnTakeDamage(source, 100);
        UnityEngine.Object.FindObjectOfType<Fortress>().OnTakeDamage(source, 3000);
        // The building's 100 missing HP are priced at 64, which leaves 500 - 64 = 436.
        Assert.Contains("维修费用:64", Run("tap " + At(1), "show"));
        string repaired = Run("click ConfirmButton", "show", "map");
        Assert.Contains("MoneyText: 436", repaired);
        Assert.Contains("unit 2001 #100002 Building HP 250/250", repaired);
        Assert.Contains("该单位无需维修", Run("tap " + At(1), "show"));
        // Tapping cell 26, the middle of the fortress's cells, prices its 3000 missing HP at 600.
        // That is more than 436, so the repair is refused and HP stays 1000.
        Assert.Contains("维修费用:600", Run("click MessageConfirmButton", "tap " + At(26), "show"));
        string refused = Run("click ConfirmButton", "show", "map");
        Assert.Contains("金钱不足!无法完成维修", refused);
        Assert.Contains("unit 1004 #100001 Fortress HP 1000/4000", refused);
    }

    [Fact]
    public void SellModeSellsSoldierBuildingAndFortressForTheirPriceAndFreesTheirCells()
    {
        Game();
        Run("click DeployButton", "drag 3001 " + At(18), "click FortressButton", "drag 1004 " + At(25));
        Run("click BuildingButton", "drag 2001 " + At(1), "click PackupButton", "wait 1", "click SellButton");
        // At full HP, each sale pays 0.8 of the buying price: 30 → 24, 200 → 160, 800 → 640. Gold
        // goes 1500 - 1030 = 470, then 470 + 824 = 1294, and the fortress sale frees 25, 26 and
        // 27.
        Assert.Contains("回收价格:24", Run("tap " + At(18), "show"));
        Assert.Contains("回收价格:160", Run("click ConfirmButton", "tap " + At(1), "show"));
        Assert.Contains("回收价格:640", Run("click ConfirmButton", "tap " + At(26), "show"));
        string sold = Run("click ConfirmButton", "wait 1", "show", "map");
        Assert.Contains("MoneyText: 1294", sold);
        Assert.Contains("PopulationText: 0/10", sold);
        Assert.Contains("taken: 0\n", sold.Replace("\r", ""));
    }

    [Fact]
    public void SellModeRefusesTheBaseAndArthurAndCancelKeepsTheUnit()
    {
        Game();
        Run("click DeployButton", "drag 3001 " + At(18), "click PackupButton", "wait 1", "click SellButton");
        // Tapping the base at (1.5, -15) and Arthur on cell 0 are both refused as unsellable.
        Assert.Contains("MessageText: 该单位无法出售", Run("tap 1.5 -15", "show"));
        Assert.Contains("MessageText: 该单位无法出售", Run("click MessageConfirmButton", "tap " + At(0), "show"));
        Assert.Contains("回收价格:24", Run("click MessageConfirmButton", "tap " + At(18), "show"));
        // Cancel closes the offer without paying and without freeing cell 18.
        string kept = Run("click CancelButton", "wait 1", "show", "map");
        Assert.Contains("MoneyText: 1470", kept);
        Assert.Contains("taken: 0,18\n", kept.Replace("\r", ""));
        Assert.DoesNotContain("回收价格", kept);
    }

    [Fact]
    public void SettingsChangeAndSurviveARestart()
    {
        string dir = NewDataDir();
        Game(dir);
        // Each toggle flips from on, so all three end off.
        Run("click SettingsButton", "toggle MusicToggle", "toggle SoundToggle", "toggle HighPerformanceToggle");
        string closed = Run("slide VolumeSlider 0.3", "slide NotchSlider 0.5", "click CloseButton", "show");
        Assert.DoesNotContain("MusicToggle", closed);
        // After the restart in the same folder, the panel values, the static flags,
        // AudioListener.volume and a 30 frame-rate target must all come back.
        Game(dir);
        string s = Run("click SettingsButton", "show");
        Assert.Contains("MusicToggle[off] SoundToggle[off] HighPerformanceToggle[off] VolumeSlider=0.3 NotchSlider=0.5", s);
        Assert.False(SettingsPanel.MusicEnable || SettingsPanel.SoundEnable);
        Assert.Equal(0.3f, AudioListener.volume, 3);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void AdsAddGoldByLevelAndThirtyPPUpToTheMaximum()
    {
        Game();
        // AddPP at full PP shows a message and adds nothing.
        Assert.Contains("体力已经满了!", Run("click AddPPButton", "show"));
        string gold = Run("click MessageConfirmButton", "click AddGoldButton", "show");
        Assert.Contains("MoneyText: 3700", gold);
        Assert.Contains("恭喜!获得2200金币!", gold);
        // This saved game has GameLevel 3 and PP 100. The ad pays 2600 there (1500 → 4100), each
        // PP ad adds 30, and 130 + 30 is capped at 150, which hides the timer.
        SavedGame(NewDataDir(), s => { s.PlayerPP = 100; s.RemainingTime = 180; s.GameLevel = 3; });
        Assert.Contains("MoneyText: 4100", Run("click AddGoldButton", "click MessageConfirmButton", "show"));
        Assert.Contains("PPText: 130/150", Run("click AddPPButton", "click MessageConfirmButton", "show"));
        string capped = Run("click AddPPButton", "click MessageConfirmButton", "show");
        Assert.Contains("PPText: 150/150", capped);
        Assert.DoesNotContain("PPTimer", capped);
    }

    [Fact]
    public void PPComesBackOneEach180SecondsAndForTimeAway()
    {
        string dir = NewDataDir();
        // PP is 100 with 3 seconds left on the timer. After one second nothing has come back;
        // after four, the point has arrived and the timer has restarted at 180 seconds.
        SavedGame(dir, s => { s.PlayerPP = 100; s.RemainingTime = 3; });
        Assert.Contains("PPText: 100/150", Run("wait 1", "show"));
        string one = Run("wait 3", "show");
        Assert.Contains("PPText: 101/150", one);
        Assert.Contains("PPTimer: 02:5", one);
        // 1090 seconds away with 100 left on the timer: the first 100 seconds give one point and
        // the other 990 give five full 180-second periods, so 101 + 6 = 107.
        EditSave(dir, s => { s.RemainingTime = 100; s.ExitTime = DateTime.Now.AddSeconds(-1090).ToBinary(); });
        Game(dir);
        Assert.Contains("PPText: 107/150", Run("show"));
    }

    [Fact]
    public void RestartingWithTheSameFolderBringsBackGoldLevelPPUnlocksAndUnits()
    {
        string dir = NewDataDir();
        Game(dir);
        // Unlocking 3003 costs 1000 of the 3700. Then 3001, fortress 1004, a wall archer and
        // building 2001 take 1110, and the 1-1 win pays 60: 3700 - 1000 - 1110 + 60 = 1650.
        Run("click AddGoldButton", "click MessageConfirmButton", "click ShopButton", "wait 1", "click UpgradeButton3003");
        Run("click MessageConfirmButton", "click ShopPanel", "wait 1", "click DeployButton", "drag 3001 " + At(18));
        Run("click FortressButton", "drag 1004 " + At(25), "click SoldierButton", "drag 3010 " + At(25));
        Run("click BuildingButton", "drag 2001 " + At(1), "click PackupButton", "wait 1");
        Run("click BeginGameButton", "wait 25", "click ObtainButton");
        // The fortress may take hits in the battle, so its HP is read before the restart and must
        // be the same after it.
        string hp = Regex.Match(Run("map"), @"Fortress HP \d+/4000").Value;
        Game(dir);
        string after = Run("show", "map");
        Assert.Contains("MoneyText: 1650", after);
        Assert.Contains("PPText: 140/150", after);
        Assert.Contains("PopulationText: 2/14", after);
        Assert.Contains("LevelText: 第 1 - 2 关", after);
        Assert.Contains("unit 3001 #200002 Soldier HP 100/100 Idle at (0.00, 0.00, -19.08) cell 18", after);
        Assert.Contains("unit 1004 #100001 " + hp, after);
        Assert.Matches("unit 3010 #200003 .* on a wall", after);
        // The wall archer holds no cell; cells 25 to 27 belong to the fortress.
        Assert.Contains("taken: 0,1,18,25,26,27\n", after.Replace("\r", ""));
        Assert.True(GM.CheckUnlockUnit(3003));
    }

    [Fact]
    public void EscapeOnTheMainScreenOpensTheExitPanelWhoseConfirmSavesAndQuits()
    {
        string dir = NewDataDir();
        Game(dir);
        // Escape on the main screen opens the exit panel, and its cancel button closes it again.
        Assert.Contains("ExitCancelButton", Run("key esc", "show"));
        Assert.DoesNotContain("ExitCancelButton", Run("click ExitCancelButton", "show"));
        Run("click AddGoldButton", "click MessageConfirmButton", "key esc", "click ExitConfirmButton");
        // Confirming requests quit after the save is written; the save holds the 3700 gold from
        // the ad.
        Assert.True(Application.QuitRequested);
        Assert.Contains("\"PlayerMoneny\":3700", File.ReadAllText(Path.Combine(dir, "Save.data")));
    }

    [Theory]
    [InlineData("DeployButton")]
    [InlineData("SellButton")]
    [InlineData("RepairButton")]
    public void EscapeLeavesDeploySellAndRepairMode(string mode)
    {
        Game();
        // Each of these modes hides BeginGameButton while it is open.
        Assert.DoesNotContain("BeginGameButton", Run("click " + mode, "show"));
        string s = Run("key esc", "wait 1", "show");
        Assert.Contains("BeginGameButton", s);
        // After escape, the three mode buttons show their first images, and the exit panel does
        // not open the way it does on the main screen.
        Assert.Contains("marks: DeployImg1 RepairImg1 SellImg1", s);
        Assert.DoesNotContain("ExitCancelButton", s);
    }

    [Fact]
    public void TheCameraPansWithADragAndZoomsWithAPinchWithinItsLimits()
    {
        Game();
        Vector3 start = Camera.main.transform.position;
        // A drag 3 units to the right moves the camera more than 1 to the left, and a drag upward
        // moves it back in z.
        Run("move 0 -19 3 -19", "wait 1");
        Assert.True(Camera.main.transform.position.x < start.x - 1);
        Run("move 0 -19 0 -16", "wait 1");
        Assert.True(Camera.main.transform.position.z < start.z - 1);
        // A pinch in reaches the field-of-view limit of 70 at once. One pinch out lands between 50
        // and 60, and three more stop at the limit of 35.
        Run("pinch in");
        Assert.Equal(70, Camera.main.fieldOfView);
        Run("pinch out");
        Assert.InRange(Camera.main.fieldOfView, 50, 60);
        Run("pinch out", "pinch out", "pinch out");
        Assert.Equal(35, Camera.main.fieldOfView);
        // A pan then a pause at once: the camera still glides to the pan's end.
        Run("click BeginGameButton", "wait 1");
        Vector3 battle = Camera.main.transform.position;
        // The pause comes right after the pan. Two seconds later the camera is more than 1 to the
        // left, and one more second moves it less than 0.01, so the glide has finished.
        Run("move -6 -22.5 -4 -22.5", "click PauseButton", "wait 2");
        Vector3 paused = Camera.main.transform.position;
        Assert.True(paused.x < battle.x - 1, paused.ToString());
        Run("wait 1");
        Assert.True(Vector3.Distance(paused, Camera.main.transform.position) < 0.01f);
    }

    [Fact]
    public void AMessagesConfirmButtonClosesIt()
    {
        Game();
        Assert.Contains("MessageText: 恭喜!获得2200金币!", Run("click AddGoldButton", "show"));
        string closed = Run("click MessageConfirmButton", "show");
        Assert.DoesNotContain("MessageText", closed);
        Assert.DoesNotContain("MessageConfirmButton", closed);
    }
}
