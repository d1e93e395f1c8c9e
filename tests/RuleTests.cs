// The rules the game jobs rest on: display helpers, the shipped tables, sell and repair prices,
// unlocks by level, the population cap, building properties, damage reduction, PP and the save.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// Checks the rules under the game jobs directly. Pure helpers are called with worked inputs, while
/// the other tests load a fresh game and set up state with GamingManager calls mixed with commands.
/// Deploy places one unit by id and closes the list, Unit finds a placed unit in the scene by id,
/// and LeaveBattle starts a battle and exits it through the pause menu, returning the next show.
/// Unlocks that tests need are granted with AddUnlockBuilding or AddUnlockFortress rather than
/// bought in the shop.
/// </summary>
public class RuleTests
{
    // Opens the deploy list on the unit's page, drags the unit onto the cell and packs the list up.
    static void Deploy(int id, int cell)
    {
        // The id range picks the list page: below 2000 is fortress, below 3000 is building,
        // anything else is soldier. For example, 2005 opens BuildingButton.
        string page = id < 2000 ? "FortressButton" : id < 3000 ? "BuildingButton" : "SoldierButton";
        Run("click DeployButton", "click " + page, "drag " + id + " " + At(cell), "click PackupButton", "wait 1");
    }

    static string TapCell(int cell)
    {
        return Run("tap " + At(cell));
    }

    static T Unit<T>(int id) where T : UnitBase
    {
        // First throws if no unit of that type carries the id.
        return UnityEngine.Object.FindObjectsOfType<T>().First(u => u.UnitID == id);
    }

    static string LeaveBattle()
    {
        // Leaving at once makes the game restore the units as placed, so callers can check what
        // survives a left battle.
        return Run("click BeginGameButton", "wait 1", "click PauseButton", "click ExitFightButton", "wait 0.5", "show");
    }

    [Theory]
    [InlineData(3, "1 - 3")]
    [InlineData(26, "6 - 1")]
    [InlineData(50, "10 - 5")]
    public void NumToLevelShowsStageAndStep(int level, string shown)
    {
        // Levels come in five steps per stage: 26 gives stage (26 - 1) / 5 + 1 = 6 and step (26 -
        // 1) % 5 + 1 = 1.
        Assert.Equal(shown, ConstData.NumToLevel(level));
    }

    [Theory]
    [InlineData(7, "00:07")]
    [InlineData(75, "01:15")]
    [InlineData(3725, "01:02:05")]
    [InlineData(90061, "1:01:01:01")]
    public void SecondsPrintAsClockText(int seconds, string shown)
    {
        // 90061 seconds is 1 day, 1 hour, 1 minute and 1 second; the hour and day fields are
        // printed only when reached.
        Assert.Equal(shown, Utils.SecondsTimeToStandardStr(seconds));
    }

    [Theory]
    [InlineData(999L, "999", "999")]
    [InlineData(1500L, "1.50K", "1.50K")]
    [InlineData(2345678L, "2.35M", "2.35M")]
    [InlineData(3000000000L, "3.00B", "3.00B")]
    [InlineData(4000000000000L, "4000.00B", "4.00T")]
    public void NumbersAbbreviateByPowersOfAThousand(long n, string asLong, string asBig)
    {
        // The long overload tops out at B, so four trillion prints as 4000.00B, while the
        // BigInteger overload goes on to T; 2345678 rounds to 2.35M.
        Assert.Equal(asLong, Utils.NumberAbbreviation(n));
        Assert.Equal(asBig, Utils.NumberAbbreviation(new System.Numerics.BigInteger(n)));
    }

    [Fact]
    public void EveryShippedLevelLoadsWithEnemiesThatHavePrefabsAndStats()
    {
        Game();
        Assert.Equal(50, GM.LevelInfos.Count);
        foreach (LevelInfo level in GM.LevelInfos)
        {
            Assert.NotEmpty(level.EnemyInfos);
            foreach (RoadEnemy road in level.EnemyInfos)
            {
                // Each road's enemy id must name a prefab under Resources/Prefabs/Units/Enemies,
                // and loading it at the level's EnemyLevel must give positive HP and attack.
                GameObject prefab = Resources.Load<GameObject>("Prefabs/Units/Enemies/" + road.EnemyID);
                Assert.NotNull(prefab);
                EnemySoldier enemy = UnityEngine.Object.Instantiate(prefab).GetComponent<EnemySoldier>();
                enemy.LoadUnitInfo(level.EnemyLevel);
                Assert.True(enemy.HP > 0 && enemy.Attack > 0, "level " + (level.Level + 1) + " enemy " + road.EnemyID);
                UnityEngine.Object.Destroy(enemy.gameObject);
            }
        }
        // For soldiers 3001 to 3016, the last level row has NextLevelCost -1 and every earlier row
        // has a positive cost.
        for (int id = 3001; id <= 3016; id++)
        {
            var rows = ConstData.GetNewSoldier(id).LevelDatas;
            Assert.Equal(-1, rows.Last().NextLevelCost);
            Assert.All(rows.Take(rows.Count - 1), r => Assert.True(r.NextLevelCost > 0));
        }
    }

    [Theory]
    [InlineData(2001, 9, 50, 128)]    // 200 * 0.8 * 200/250
    [InlineData(1002, 36, 750, 240)]  // 600 * 0.8 * 750/1500
    public void SellModeOffersThePriceByHPShareAndPaysIt(int id, int cell, int damage, int price)
    {
        Game();
        Deploy(id, cell);
        // Damage from a null source only lowers HP, so the offered price scales with the HP left.
        Unit<BuildingBase>(id).OnTakeDamage(null, damage);
        int gold = GM.PlayerGold;
        Run("click SellButton");
        TapCell(cell);
        Assert.Contains("回收价格:" + price + "\n", Run("show"));
        Run("click ConfirmButton");
        Assert.Equal(gold + price, GM.PlayerGold);
    }

    [Fact]
    public void RepairingTheLastBuildingKindReadsItsOwnRateOfTheMissingHP()
    {
        Game();
        GM.AddUnlockBuilding(2007);
        Deploy(2007, 20);
        BuildingBase stable = Unit<BuildingBase>(2007);
        stable.OnTakeDamage(null, 100);
        int gold = GM.PlayerGold;
        Run("click RepairButton");
        TapCell(20);
        // After the price is confirmed, the repair must take exactly that 66 and restore HP to
        // MaxHP.
        Assert.Contains("维修费用:66\n", Run("show"));  // SellBuildingPrice[6] 0.66 * 100 missing HP
        Run("click ConfirmButton");
        Assert.Equal(gold - 66, GM.PlayerGold);
        Assert.Equal(stable.MaxHP, stable.HP);
    }

    [Theory]
    [InlineData(4, 5)]
    [InlineData(60, 50)]
    public void WinsUnlockWhatTheReachedLevelAllows(int wins, int level)
    {
        Game();
        for (int i = 0; i < wins; i++)
        {
            // Each win raises GameLevel by one, so four wins reach 5, while sixty stop at the last
            // level, 50.
            GM.OnBattleWin();
        }
        // CheckAutounlock unlocks exactly the soldiers 3001 to 3017 and buildings 2001 to 2007
        // whose level condition has been reached.
        GM.CheckAutounlock();
        Assert.Equal(level, GM.GameLevel);
        for (int i = 0; i < 17; i++)
        {
            Assert.Equal(ConstData.SoldierUnlockCondition[i, 0] <= level, GM.CheckUnlockUnit(3001 + i));
        }
        for (int i = 0; i < 7; i++)
        {
            Assert.Equal(ConstData.BuildingUnlockConditions[i, 0] <= level, GM.CheckBuildings(2001 + i));
        }
    }

    [Fact]
    public void HousesRaiseThePopulationCapWhichHoldsAndSurvivesALeftBattle()
    {
        Game();
        GM.AddUnlockBuilding(2002);
        Deploy(2001, 9);
        Deploy(2002, 20);
        // The starting cap of 10 plus the two houses gives 20.
        Assert.Equal(20, GM.PlayerMaxPopulation);
        // Adding up to exactly the cap succeeds; one more is refused and leaves the count at 20.
        Assert.True(GM.OnAddPopulation(20));
        Assert.False(GM.OnAddPopulation(1));
        Assert.Equal(20, GM.CurrentPopulation);
        GM.OnAddPopulation(-20);
        Deploy(3001, 2);
        // After the left battle reloads the units, the cap is still 20, so the houses' population
        // is not counted twice.
        Assert.Contains("PopulationText: 1/20", LeaveBattle());
        Assert.Equal(20, GM.PlayerMaxPopulation);
    }

    [Theory]
    [InlineData(2006, "AdditionAttack", 5)]
    [InlineData(2005, "AdditionDamageMinus", 3)]
    public void ABuildingsPropertyComesWithItOnceAndGoesWithIt(int id, string property, int value)
    {
        // The named GamingManager property is read by reflection, so one test covers both
        // buildings.
        Func<int> current = () => (int)typeof(GamingManager).GetProperty(property).GetValue(GM);
        Game();
        GM.AddUnlockBuilding(id);
        Deploy(id, 9);
        Assert.Equal(value, current());
        LeaveBattle();
        Assert.Equal(value, current());
        Run("click SellButton");
        TapCell(9);
        Run("click ConfirmButton");
        // Selling the building takes its bonus away entirely.
        Assert.Equal(0, current());
    }

    [Theory]
    [InlineData(false, 30, 73)]
    [InlineData(true, 30, 73)]
    [InlineData(false, 2, 99)]
    [InlineData(true, 2, 99)]
    public void ShieldWorkshopReducesTheDamageSoldiersTake(bool archer, int damage, int hp)
    {
        Game();
        GM.AddUnlockBuilding(2005);
        Deploy(2005, 9);
        Deploy(3001, 2);
        // The archer is a bare component that was never deployed, yet it gets the same reduction
        // as the placed melee soldier.
        SoldierBase soldier = archer ? new GameObject("Archer").AddComponent<ArcherSoldier>() : Unit<MeleeSoldier>(3001);
        soldier.HP = 100;
        soldier.OnTakeDamage(new GameObject("Foe"), damage);
        // 30 damage less the workshop's 3 is 27, so 100 → 73. For 2, less 3 would go below zero,
        // yet one point is still taken: 100 → 99.
        Assert.Equal(hp, soldier.HP);
    }

    // A projectile as its shooter makes it: placed, then handed its target at once.
    static T Projectile<T>(Vector3 at) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name) { tag = "Arrow" };
        go.transform.position = at;
        return go.AddComponent<T>();
    }

    [Fact]
    public void ProjectilesHitWhereTheyLandAndGoWhenTheirTargetIsGone()
    {
        Game();
        Building home = Unit<Building>(2000);
        GameObject shooter = GM.MainArthur;
        NormalArrow arrow = Projectile<NormalArrow>(new Vector3(-3, 1.2f, -18));
        // The arrow deals 30 and the stone 40, both aimed at the home building with 2000 HP.
        arrow.SetTarget(shooter, home.transform, 30);
        SphereCollider sphere = Projectile<SphereCollider>(new Vector3(-4, 1, -18));
        sphere.isTrigger = true;
        sphere.enabled = false;
        sphere.gameObject.AddComponent<ThrowStone>().SetTarget(shooter, 40, home.transform.position + new Vector3(0.5f, 0, 0));
        Run("wait 2");
        // Unity's == reports destroyed objects as null, so both projectiles removed themselves on
        // landing, leaving 2000 - 70 = 1930.
        Assert.True(arrow == null && sphere == null);
        Assert.Equal(2000 - 30 - 40, home.HP);

        GameObject gone = new GameObject("Target");
        NormalArrow arc = Projectile<NormalArrow>(new Vector3(-5, 1.2f, -18));
        arc.SetTarget(shooter, gone.transform, 30);
        CrossbowArrow bolt = Projectile<CrossbowArrow>(new Vector3(-5, 1.2f, -18));
        bolt.SetTarget(shooter, gone.transform, 30);
        // The target is destroyed mid-flight, and the arrow and the bolt must both remove
        // themselves within half a second.
        UnityEngine.Object.Destroy(gone);
        Run("wait 0.5");
        Assert.True(arc == null && bolt == null);
    }

    [Fact]
    public void PPTimerCountsDown180SecondsThenStopsAtTheMaximum()
    {
        Game();
        // Spending one PP starts the 180-second timer. At 170 seconds at most ten remain, by 190
        // the point is back, and with PP full the timer is hidden and no more PP build up.
        GM.ConsumePP(1);
        Assert.Contains("PPTimer: 03:00", Run("show"));
        Assert.Contains("PPTimer: 00:1", Run("wait 170", "show"));
        Assert.Equal(149, GM.PlayerPP);
        Assert.DoesNotContain("PPTimer", Run("wait 20", "show"));
        Assert.Equal(150, GM.PlayerPP);
        Run("wait 200");
        Assert.Equal(150, GM.PlayerPP);
    }

    [Theory]
    [InlineData(100, 140, "PPTimer: 01:20")]
    [InlineData(36000, 150, "")]
    public void TimeAwayShorterThanTheTimerOnlyRunsItDownAndLongTimeAwayCapsPP(int away, int pp, string timer)
    {
        string dir = NewDataDir();
        Game(dir);
        GM.ConsumePP(10);
        GM.SaveGame();
        string save = Path.Combine(dir, "Save.data");
        long exit = DateTime.Now.AddSeconds(-away).ToBinary();
        // The save's ExitTime is moved back by the away seconds, as if the game had been closed
        // that long.
        File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "\"ExitTime\":-?\\d+", "\"ExitTime\":" + exit));
        Game(dir);
        string shown = Run("show");
        // 100 seconds away only runs the timer from 180 down to 80 (01:20), with PP still 140.
        // 36000 seconds would give 200 points, so PP is capped at 150 with no timer and the match
        // is empty.
        Assert.Contains("PPText: " + pp + "/150", shown);
        Assert.Equal(timer, Regex.Match(shown, "PPTimer: [^\n]*").Value);
    }

    [Fact]
    public void TheSaveBringsBackUpgradeLevelsUnlocksAndInstanceIds()
    {
        string dir = NewDataDir();
        Game(dir);
        GM.OnUpdateInfo(3001);
        GM.AddUnlockBuilding(2003);
        GM.AddUnlockFortress(1009);
        Deploy(3001, 2);
        GM.SaveGame();
        Game(dir);
        Assert.Equal(2, GM.GetUpateInfo(3001).Level);
        Assert.True(GM.CheckBuildings(2003) && GM.CheckFortress(1009));
        Deploy(3002, 3);
        // After the restart, 3001 was #200002 and the next soldier gets #200003, so the instance
        // counter continues from the save.
        Assert.Contains("unit 3002 #200003 ", Run("map"));
    }
}
