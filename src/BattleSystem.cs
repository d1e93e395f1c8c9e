/*
 * Runs one battle. It spawns the level's enemies across three lanes, tracks the player's soldiers
 * and buildings, counts enemies and reward gold as units are removed, and decides victory or
 * defeat. Init must run first: it finds the scene points and creates the lists. OnBattleBegin then
 * starts a battle, and the Remove methods end it through OnBattleEnd once the enemies or the key
 * soldiers are gone. OnConfirmResult later restores or unlocks units through GamingManager.
 * OnBattleForceEnd tears a battle down without showing a result.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleSystem : SingletonMono<BattleSystem>
{
    #region Variable.

    public bool IsBattling { get; private set; }

    /// <summary>
    /// 适用于战斗时期。
    /// </summary>
    private Transform[] EnemyPoints;

    /// <summary>
    /// One target point per lane. An enemy spawned at EnemyPoints[j] is given AttackPoints[j], so
    /// the three arrays must keep the same length and order.
    /// </summary>
    private Transform[] AttackPoints;
    /// <summary>
    /// Hidden in Init and at each battle end, and shown only from OnBattleBegin onward.
    /// </summary>
    private GameObject[] AttackSwitchers;
    private Building MainBase;

    /// <summary>
    /// 适用于战斗时期。
    /// </summary>
    private List<UnitBase> Enemys;

    [SerializeField] private List<SoldierBase> Soldiers;

    private List<BuildingBase> Buildings;

    /// <summary>
    /// 默认情况下的朝向。
    /// </summary>
    private Vector3 OriginAngle;

    /// <summary>
    /// 死掉的单位。战斗胜利时需要移除。
    /// </summary>
    private List<int> DeathUnitID;


    /// <summary>
    /// Enemy total taken right after spawning, used as the denominator of the enemy counter in the
    /// UI.
    /// </summary>
    private int MaxEnemyCount;
    /// <summary>
    /// Sum of the Reward of each removed enemy. It is reset per battle, shown in full on victory
    /// and halved on defeat.
    /// </summary>
    private int RewardGold;

    /// <summary>
    /// 战斗结果 胜 败。
    /// </summary>
    private bool ResultVictory;

    #endregion Variable.

    #region Basic Functions.

    public override void Init()
    {
        base.Init();

        // The scene needs objects with these exact names, otherwise the transform or component
        // access fails here.
        EnemyPoints = new Transform[3];
        AttackPoints = new Transform[3];
        AttackSwitchers = new GameObject[3];
        EnemyPoints[0] = GameObject.Find("EnemyPoint1").transform;
        EnemyPoints[1] = GameObject.Find("EnemyPoint2").transform;
        EnemyPoints[2] = GameObject.Find("EnemyPoint3").transform;

        AttackPoints[0] = GameObject.Find("AttackPoint1").transform;
        AttackPoints[1] = GameObject.Find("AttackPoint2").transform;
        AttackPoints[2] = GameObject.Find("AttackPoint3").transform;

        AttackSwitchers[0] = GameObject.Find("AttackSwitcher1");
        AttackSwitchers[1] = GameObject.Find("AttackSwitcher2");
        AttackSwitchers[2] = GameObject.Find("AttackSwitcher3");

        MainBase = GameObject.Find("MainBase").GetComponent<Building>();

        Enemys = new List<UnitBase>();
        Soldiers = new List<SoldierBase>();
        Buildings = new List<BuildingBase>();
        OriginAngle = new Vector3(0, 45, 0);

        DeathUnitID = new List<int>();

        // Switchers stay hidden until OnBattleBegin shows them.
        foreach (var item in AttackSwitchers)
        {
            item.Hide();
        }
    }

    /// <summary>
    /// 当发起战斗时会调用。
    /// </summary>
    public void OnBattleBegin() //我方部队在战斗开始时首先会加载该回合的敌人信息。
    {
        LevelInfo info = GamingManager.Instance.LevelInfos[GamingManager.Instance.GameLevel - 1];
        // Each enemy type is spawned Count times at every one of the three lanes, so two types
        // with counts 4 and 2 give (4 + 2) × 3 = 18 enemies.
        for (int i = 0; i < info.Count; i++)
        {
            GameObject enemyPrefab = Resources.Load<GameObject>("Prefabs/Units/Enemies/" + info.EnemyInfos[i].EnemyID);
            for (int j = 0; j < EnemyPoints.Length; j++)
            {
                for (int k = 0; k < info.EnemyInfos[i].Count; k++)
                {
                    GameObject enemyObj = Utils.CreateGameObject(enemyPrefab, EnemyPoints[j].position);
                    EnemySoldier es = enemyObj.GetComponent<EnemySoldier>();
                    Enemys.Add(es);
                    // Units of one type line up along the lane's right axis, 0.35 apart, and each
                    // later type is shifted back 0.75 on both x and z. For example, type 1, unit k
                    // = 2 sits 0.7 along right and −0.75 on x and z from the point.
                    Vector3 spawnPos = EnemyPoints[j].position + EnemyPoints[j].right * 0.35f * k;
                    spawnPos.z -= i * 0.75f;
                    spawnPos.x -= i * 0.75f;
                    enemyObj.SetEulerAngle(OriginAngle);
                    es.SetInitPos(spawnPos);
                    es.SetAttackPoint(AttackPoints[j]);
                    es.LoadUnitInfo(info.EnemyLevel);
                }
            }
        }

        DeathUnitID.Clear();
        // Set after spawning, so the counter starts full, e.g. 18/18.
        MaxEnemyCount = Enemys.Count;
        UIManager.Instance.SetEnemyInfo(Enemys.Count, MaxEnemyCount);
        UIManager.Instance.SetBuildingInfo(Buildings.Count);
        UIManager.Instance.SetSoldierInfo(Soldiers.Count);
        foreach (var item in Soldiers)
        {
            item.OnBattleBegin();
        }

        foreach (var item in Buildings)
        {
            item.OnBattleBegin();
        }

        foreach (var item in AttackSwitchers)
        {
            item.Show();
        }

        // Resetting AutoAttack and AutoTimer restarts the 20-second countdown checked in Update.
        IsBattling = true;
        AutoAttack = false;
        RewardGold = 0;
        AutoTimer = 0;
    }

    /// <summary>
    /// Set once per battle, when Update hands the enemy list to the soldiers.
    /// </summary>
    private bool AutoAttack;
    private float AutoTimer;

    private void Update()
    {
        if(IsBattling && !AutoAttack)
        {
            AutoTimer += Time.deltaTime;
            // After 20 seconds of battle, every soldier is given the whole enemy list as targets,
            // once. AutoAttack then stops the timer for the rest of the battle.
            if (AutoTimer >= 20)
            {
                AutoAttack = true;
                AutoTimer = 0;
                foreach (var item in Soldiers)
                {
                    item.OnAddTarget(Enemys);
                }
            }
        }
    }

    public void RemoveEnemy(EnemySoldier e)
    {
        RewardGold += e.Reward;
        Enemys.Remove(e);
        UIManager.Instance.SetEnemyInfo(Enemys.Count, MaxEnemyCount);
        // IsBattling is cleared at once, so soldier losses during the 2.5-second delay before the
        // victory callback can no longer end the battle as a defeat in RemoveSoldier.
        if (Enemys.Count == 0)
        {
            IsBattling = false;
            StartCoroutineDelay(2.5f, () =>
            {
                OnBattleEnd(true);
            });

        }
    }

    public void RemoveSoldier(SoldierBase soldier)
    {
        Soldiers.Remove(soldier);
        UIManager.Instance.SetSoldierInfo(Soldiers.Count);

        // Losing a soldier with either of these two unit IDs ends the battle as a defeat at once.
        // Clearing IsBattling first keeps the all-dead check below from ending it a second time.
        if (IsBattling && (soldier.UnitID == 3017 || soldier.UnitID == 3016))
        {
            IsBattling = false;
            OnBattleEnd(false);
        }

        if (Soldiers.Count == 0 && IsBattling) //全灭 敌方胜利
        {
            IsBattling = false;
            OnBattleEnd(false);
        }
    }

    public void RemoveBuilding(BuildingBase building)
    {
        Buildings.Remove(building);
        UIManager.Instance.SetBuildingInfo(Buildings.Count);
    }

    /// <summary>
    /// Collects instance IDs of fallen units. OnBattleEnd passes them to GamingManager for removal
    /// only on a win, and they are cleared at each battle start.
    /// </summary>
    public void AddDeathUnit(UnitBase unit)
    {
        DeathUnitID.Add(unit.InstanceID);
    }

    public void AddBuilding(BuildingBase building)
    {
        Buildings.Add(building);
    }

    public void AddSoldier(SoldierBase soldier)
    {
        Soldiers.Add(soldier);
    }

    /// <summary>
    /// Linear search in which both the unit ID and the instance ID must match. Returns null if no
    /// building matches.
    /// </summary>
    public BuildingBase GetBuildingByID(int id,int instanceid)
    {
        for (int i = 0; i < Buildings.Count; i++)
        {
            if (Buildings[i].UnitID == id && Buildings[i].InstanceID == instanceid)
            {
                return Buildings[i];
            }
        }

        return null;
    }
    #endregion Basic Functions.

    #region Callback Functions.

    /// <summary>
    /// 当战斗强行退出时，由GamingManager调用，回复初始状态。
    /// </summary>
    public void OnBattleForceEnd()
    {
        foreach (var item in AttackSwitchers)
        {
            item.Hide();
        }
        Buildings.Clear();
        Soldiers.Clear();
        DeathUnitID.Clear();
        MainBase.OnBattleEnd();
        // Each enemy leaves the list before its object is destroyed, so the loop ends when the
        // list is empty.
        while (Enemys.Count > 0)
        {
            GameObject go = Enemys[0].gameObject;
            Enemys.RemoveAt(0);
            Destroy(go);
        }

        IsBattling = false;
        GamingManager.Instance.LoadUnitsOnBattleForceEnd();

        // Arrows still present are found by tag and deleted, so none outlive the battle.
        List<GameObject> ArrowCollection = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        ArrowCollection.DeleteAll();
    }

    /// <summary>
    /// 战斗结束时的回调，是否赢得战斗。
    /// </summary>
    public void OnBattleEnd(bool IsVictory)
    {
        List<GameObject> ArrowCollection = new List<GameObject>(GameObject.FindGameObjectsWithTag("Arrow"));
        ArrowCollection.DeleteAll();
        // Read later by OnConfirmResult to choose between reloading units and checking unlocks.
        ResultVictory = IsVictory;

        AudioManager.Instance.StopPlayBGM();

        foreach (var item in AttackSwitchers)
        {
            item.Hide();
        }
        if (IsVictory)
        {
            // A win costs 10 PP and a loss costs 5.
            GamingManager.Instance.ConsumePP(10);
            AudioManager.Instance.PlaySound(SoundIndex.Succed);
            // Iterates backwards so RemoveAt does not shift entries not yet visited. IDs that
            // RemoveUnit does not accept stay in the list and are tried as wall units by the
            // second loop.
            for (int i = DeathUnitID.Count - 1; i >= 0; i--)
            {
                if (GamingManager.Instance.RemoveUnit(DeathUnitID[i]))
                {
                    DeathUnitID.RemoveAt(i);
                }
            }

            for (int i = DeathUnitID.Count - 1; i >= 0; i--)
            {
                if (GamingManager.Instance.RemoveWallUnit(DeathUnitID[i]))
                {
                    DeathUnitID.RemoveAt(i);
                }
            }

            GamingManager.Instance.OnBattleWin();

            UIManager.Instance.ShowResult(true, RewardGold);

            DeathUnitID.Clear();
            IsBattling = false;
            foreach (var item in Soldiers)
            {
                item.OnBattleEnd();
            }

            foreach (var item in Buildings)
            {
                item.OnBattleEnd();
            }
        }
        else
        {
            GamingManager.Instance.ConsumePP(5);
            // Defeat shows half the reward by integer division, e.g. 25 gold becomes 12.
            UIManager.Instance.ShowResult(false, RewardGold/2);
            AudioManager.Instance.PlaySound(4);
            while (Enemys.Count > 0)
            {
                GameObject go = Enemys[0].gameObject;
                Enemys.RemoveAt(0);
                Destroy(go);
            }
            IsBattling = false;
        }

        // Both outcomes reset the main base and save the game.
        MainBase.OnBattleEnd();
        GamingManager.Instance.SaveGame();
    }

    /// <summary>
    /// 确认战斗结果。
    /// </summary>
    public void OnConfirmResult()
    {
        foreach (var item in Soldiers)
        {
            item.OnBattleTurnEnd();
        }

        // On defeat the battle lists are emptied and units are reloaded from GamingManager. On
        // victory only the auto-unlock check runs.
        if (!ResultVictory)
        {
            Buildings.Clear();
            Soldiers.Clear();
            GamingManager.Instance.LoadUnitsOnBattleForceEnd();
        }
        else
        {
            GamingManager.Instance.CheckAutounlock();
        }

        GamingManager.Instance.SaveGame();
    }
    #endregion Callback Functions.
}
