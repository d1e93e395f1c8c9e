/*
 * Central singleton for one player's progress: gold, PP with a 180-second refill, population,
 * combat bonuses, unlocked IDs, per-unit upgrade levels and the records of placed units. Init must
 * run first: it loads the level and soldier text tables and seeds starting values. LoadGame then
 * either restores the JSON save and rebuilds scene objects through LoadUnitsOnBattleForceEnd, or,
 * with no save file, deploys the first unit and writes one. Gold, PP and population changes are
 * pushed to UIManager. SaveGame writes the whole snapshot and is called on PP changes, unit
 * unlocks, upgrades and each refill tick.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class GamingManager : SingletonMono<GamingManager> {

    #region --- Public
    /// <summary>
    /// Scene object of unit 3016 or 3017. It is set on first-run deployment and whenever those IDs
    /// are rebuilt.
    /// </summary>
    public GameObject MainArthur;
    /// <summary>
    /// 玩家拥有的钱
    /// </summary>
    public int PlayerGold { get; private set; }
    /// <summary>
    /// Refilled toward PlayerMaxPP at one point per 180 seconds, both in Update and offline in
    /// LoadGame.
    /// </summary>
    public int PlayerPP { get; private set; }
    public int PlayerMaxPP { get; private set; }
    public int PlayerMaxPopulation { get; private set; }
    public int CurrentPopulation { get; private set; }
    /// <summary>
    /// 部队移动速度加成
    /// </summary>
    public float AdditionSpeed { get; private set; }
    /// <summary>
    /// 近战部队攻击力加成
    /// </summary>
    public int AdditionAttack { get; private set; }
    /// <summary>
    /// 远程部队攻击力加成
    /// </summary>
    public int AdditionRemoteAttack { get; private set; }
    /// <summary>
    /// 部队受到的伤害减免
    /// </summary>
    public int AdditionDamageMinus { get; private set; }
    /// <summary>
    /// 建筑和要塞的防御力加成
    /// </summary>
    public int AdditionBuildingDM { get; private set; }
    public int DamageMinus { get; private set; }
    public int GameLevel { get; private set; }
    public int BuildingInstanceID { get; private set; }
    public int SoldierInstanceID { get; private set; }

    public bool CanMoveCamera { get; private set; }
    /// <summary>
    /// 关卡信息
    /// </summary>
    public List<LevelInfo> LevelInfos { get; private set; }
    /// <summary>
    /// Records of placed fortresses, buildings and soldiers. SaveGame writes them, and
    /// LoadUnitsOnBattleForceEnd rebuilds scene objects from them.
    /// </summary>
    [SerializeField]
    public List<MapUnitData> UnitDatas;
    #endregion

    #region --- Private
    /// <summary>
    /// 当前地图中士兵单位
    /// </summary>
    public List<GameObject> MapUnits;
    /// <summary>
    /// 当前地图中围墙建筑
    /// </summary>
    public List<GameObject> WallObjs;
    /// <summary>
    /// 游戏存档信息
    /// </summary>
    GameSaveInfo SaveInfo;
    /// <summary>
    /// 当前地图中围墙建筑数据
    /// </summary>
    List<WallUnitData> WallUnits;
    /// <summary>
    /// Upgrade level per soldier ID 3001-3017, seeded in Init and replaced by the saved list on
    /// load.
    /// </summary>
    [SerializeField]
    List<UnitUpdateInfo> UpdateInfos;
    /// <summary>
    /// Unlocked soldier IDs. CheckAutounlock compares the list's size to the 17 unlock rows and
    /// skips scanning once all are in.
    /// </summary>
    [SerializeField]
    List<int> UnlockUnits;
    [SerializeField]
    List<int> UnlockBuildings;
    /// <summary>
    /// Fortress IDs beyond the starting ones are added only through AddUnlockFortress;
    /// CheckAutounlock does not touch them.
    /// </summary>
    List<int> UnlockFortress;

    /// <summary>
    /// 0 means no countdown is running, and ConsumePP uses that to decide whether to start one.
    /// </summary>
    int RemainingTime; //恢复剩余秒数
    /// <summary>
    /// Accumulates frame time in Update until a full second has passed.
    /// </summary>
    float TimerInterval;
    bool PPTiming;
    GameObject GridParentObj; //地图子节点
    GridParent gridParent; //地图子节点脚本
    #endregion
    /// <summary>
    /// Order matters here. LevelInfos must exist before LoadLevelInfo adds to it. AddGold comes
    /// last because it also pushes the total to UIManager.
    /// </summary>
    public override void Init() {
        base.Init();
        LevelInfos = new List<LevelInfo>();
        LoadLevelInfo();
        LoadSoldierInfo();
        LoadNewSoliderInfo();
        // Precondition: an active object named GridParent must be in the scene, or GetComponent on
        // the next line throws.
        GridParentObj = GameObject.Find("GridParent");
        gridParent = GridParentObj.GetComponent<GridParent>();
        CanMoveCamera = true;
        SaveInfo = new GameSaveInfo();
        MapUnits = new List<GameObject>();
        WallObjs = new List<GameObject>();
        UnitDatas = new List<MapUnitData>();
        WallUnits = new List<WallUnitData>();
        UpdateInfos = new List<UnitUpdateInfo>();
        UnlockUnits = new List<int>();
        UnlockBuildings = new List<int>();
        UnlockFortress = new List<int>();
        // Starting values for a new game. When a save exists, LoadGame replaces PP, level, gold,
        // counters and the lists with the saved ones.
        PlayerMaxPopulation = 10;  //玩家默认人员数量上限
        PlayerMaxPP = PlayerPP = 150; //钻石数
        GameLevel = 1; //当前游戏等级  第一关

        // Creates one record per soldier ID 3001-3017, all at level 1, matching the 17 rows of the
        // soldier tables.
        for (int i = 3001; i <= 3017; i++) {  //3001 - 3017   升级信息
            UnitUpdateInfo info = new UnitUpdateInfo();
            info.Level = 1;
            info.UnitID = i;
            UpdateInfos.Add(info);
        }
        // These five IDs are exactly the rows whose unlock threshold in SoldierUnlockCondition is
        // 0.
        UnlockUnits.AddRange(new int[] { 3001, 3002, 3005, 3010, 3016 });
        UnlockFortress.AddRange(new int[] { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008 });
        UnlockBuildings.Add(2001);

        // Counter bases. LoadGame increments before assigning, so a new game's first soldier gets
        // 200001.
        BuildingInstanceID = 100000;
        SoldierInstanceID = 200000;
        // Goes through AddGold so the UI shows the starting 1500.
        AddGold(1500);//初始获得钱1500
    }
    /// <summary>
    /// Each line is one level, with LevelInfo.Level set to its zero-based index. Fields are enemy
    /// level, pair count, then that many (count, enemy ID) pairs. For example, "2,2,5,7,3,9" gives
    /// EnemyLevel 2 and two entries, {5,7} and {3,9}. Every line needs at least 2 + 2 × Count
    /// numeric fields, or int.Parse throws.
    /// </summary>
    private void LoadLevelInfo() {
        string[] lines = Resources.Load<TextAsset>("Data/LevelData").text.Split('\n');
        // The text is already split into strings, so the loaded asset is no longer referenced.
        Resources.UnloadUnusedAssets();
        for (int i = 0; i < lines.Length; i++) {
            string[] strs = lines[i].Split(',');
            LevelInfo info = new LevelInfo();
            info.Level = i;
            info.EnemyLevel = int.Parse(strs[0]);  //0
            info.Count = int.Parse(strs[1]);  //0
            info.EnemyInfos = new List<RoadEnemy>();
            int column = 2;
            for (int j = 0; j < info.Count; j++) { //关卡配兵情况
                RoadEnemy road = new RoadEnemy();
                road.Count = int.Parse(strs[column]);
                column++;
                road.EnemyID = int.Parse(strs[column]);
                column++;
                info.EnemyInfos.Add(road);
            }
            LevelInfos.Add(info); //加入关卡数据
        }
    }
    /// <summary>
    /// Same row format and grouping as LoadSoldierInfo, but fills ConstData.NewSoldierDatas.
    /// </summary>
    private void LoadNewSoliderInfo() {
        string[] lines = Resources.Load<TextAsset>("Data/NewSoldierData").text.Split('\n');
        Resources.UnloadUnusedAssets();
        ConstData.NewSoldierDatas = new List<SoldierData>();
        int currentID = 0;
        int soldierIndex = -1;
        SoldierData soldierData = null;
        for (int i = 0; i < lines.Length; i++) {
            string[] strs = lines[i].Split(',');
            if (currentID != int.Parse(strs[0])) {
                currentID = int.Parse(strs[0]);
                soldierData = new SoldierData(currentID);
                ConstData.NewSoldierDatas.Add(soldierData);
                soldierIndex++;
                SoldierLevelData data = default(SoldierLevelData);
                data.HP = int.Parse(strs[2]);
                data.Attack = int.Parse(strs[3]);
                data.NextLevelCost = int.Parse(strs[4]);
                ConstData.NewSoldierDatas[soldierIndex].LevelDatas.Add(data);
            }
            else {
                SoldierLevelData data = default(SoldierLevelData);
                data.HP = int.Parse(strs[2]);
                data.Attack = int.Parse(strs[3]);
                data.NextLevelCost = int.Parse(strs[4]);
                ConstData.NewSoldierDatas[soldierIndex].LevelDatas.Add(data);
            }
        }
    }
    /// <summary>
    /// Rows are grouped by the ID in column 0. Column 1 is not read, and columns 2-4 give HP,
    /// attack and next-level cost. Rows "3001,…", "3001,…", "3002,…" yield two entries, the first
    /// with two levels.
    /// </summary>
    private void LoadSoldierInfo() {
        string[] lines = Resources.Load<TextAsset>("Data/SoldierData").text.Split('\n');
        Resources.UnloadUnusedAssets();
        ConstData.SoldierDatas = new List<SoldierData>();
        // Starting at 0 makes the first row open a new entry, as long as its ID is not 0.
        int currentID = 0;
        // Index of the entry being filled, always the list's last element.
        int soldierIndex = -1;
        SoldierData soldierData = null;
        for (int i = 0; i < lines.Length; i++) {
            string[] strs = lines[i].Split(',');
            // Rows for one ID must be consecutive. An ID that reappears after another starts a
            // second entry, and GetSoldier finds only the first.
            if (currentID != int.Parse(strs[0])) {
                currentID = int.Parse(strs[0]);
                soldierData = new SoldierData(currentID);
                ConstData.SoldierDatas.Add(soldierData);
                soldierIndex++;
                SoldierLevelData data = default(SoldierLevelData);
                data.HP = int.Parse(strs[2]);
                data.Attack = int.Parse(strs[3]);
                data.NextLevelCost = int.Parse(strs[4]);
                ConstData.SoldierDatas[soldierIndex].LevelDatas.Add(data);
            }
            else {
                SoldierLevelData data = default(SoldierLevelData);
                data.HP = int.Parse(strs[2]);
                data.Attack = int.Parse(strs[3]);
                data.NextLevelCost = int.Parse(strs[4]);
                ConstData.SoldierDatas[soldierIndex].LevelDatas.Add(data);
            }
        }
    }
    /// <summary>
    /// 添加钱
    /// </summary>
    /// <param name="count"></param>
    public void AddGold(int count) {
        // A negative count lowers the total. The new value goes to the UI, and saving is left to a
        // later SaveGame.
        PlayerGold += count;
        UIManager.Instance.UpgradeGoldInfo(PlayerGold.ToString());
    }
    /// <summary>
    /// 增加钻石
    /// </summary>
    /// <param name="pp"></param>
    public void AddPP(int pp) {
        PlayerPP += pp;
        // Clamps at the cap, so 148 of 150 plus 5 becomes 150. A full bar also clears the
        // countdown, so the next ConsumePP restarts it at 180.
        if (PlayerPP >= PlayerMaxPP) {
            PlayerPP = PlayerMaxPP;
            if (RemainingTime > 0) {
                RemainingTime = 0;
                UIManager.Instance.SetPPTimer(false);
                UIManager.Instance.SetPPTimerText("00:00");
            }
        }
        UIManager.Instance.SetPPInfo(PlayerPP + "/" + PlayerMaxPP);
        // Saved right away, unlike gold changes.
        SaveGame();
    }
    /// <summary>
    /// 增加攻击力
    /// </summary>
    /// <param name="attack"></param>
    public void AddAttack(int attack) {
        AdditionAttack += attack;
    }
    /// <summary>
    /// 增加远程攻击力
    /// </summary>
    /// <param name="attack"></param>
    public void AddRemoteAttack(int attack) {
        AdditionRemoteAttack += attack;
    }
    /// <summary>
    /// 增加速度
    /// </summary>
    /// <param name="speed"></param>
    public void AddSpeed(float speed) {
        AdditionSpeed += speed;
    }
    /// <summary>
    /// 增加伤害减免
    /// </summary>
    /// <param name="value"></param>
    public void AddDamageMinus(int value) {
        AdditionDamageMinus += value;
    }
    /// <summary>
    /// 增加人口上限
    /// </summary>
    /// <param name="value"></param>
    public void AddPopulation(int value) {
        PlayerMaxPopulation += value;
        UIManager.Instance.UpgradePopulationInfo(CurrentPopulation + "/" + PlayerMaxPopulation);
    }
    /// <summary>
    /// 增加建筑和要塞防御力
    /// </summary>
    /// <param name="value"></param>
    public void AddBuildingDM(int value) {
        AdditionBuildingDM += value;
    }
    /// <summary>
    /// 减钻石
    /// </summary>
    /// <param name="value"></param>
    public void ConsumePP(int value) {
        // The value is subtracted as given, so the caller must check the balance first. A
        // countdown already running is kept; only when none is active does a fresh 180-second one
        // start.
        PlayerPP -= value;
        if (RemainingTime <= 0) {
            // Clearing the partial second makes the first tick land a full second after the start.
            TimerInterval = 0;
            RemainingTime = 180;
            UIManager.Instance.SetPPTimerText(Utils.SecondsTimeToStandardStr(RemainingTime));
            UIManager.Instance.SetPPTimer(true);
        }
        UIManager.Instance.SetPPInfo(PlayerPP + "/" + PlayerMaxPP);
    }
    /// <summary>
    /// 更新建筑实例ID
    /// </summary>
    public void AddBuildingInstanceID() {
        BuildingInstanceID++;
    }
    public void AddSoldierInstanceID() {
        SoldierInstanceID++;
    }
    public void OnBattleWin() {
        // Level stops at 50 and stays in memory only until the next SaveGame.
        GameLevel++;
        if (GameLevel > 50) {
            GameLevel = 50;
        }
    }
    public void CheckAutounlock() {
        int id = 3001;
        // Length counts all cells, so Length / 2 is the row count of these two-column tables: 17
        // for soldiers and 7 for buildings.
        if (UnlockUnits.Count < ConstData.SoldierUnlockCondition.Length / 2) {
            for (int i = 0; i < ConstData.SoldierUnlockCondition.Length / 2; i++) {
                // Column 0 is the level at or above which row i unlocks. At GameLevel 10, row 2
                // (3003, threshold 10) unlocks and row 3 (threshold 15) does not. With OnBattleWin
                // capping the level at 50, the 999 row for 3017 never unlocks here.
                if (!CheckUnlockUnit(id)) {
                    if (ConstData.SoldierUnlockCondition[i, 0] <= GameLevel) {
                        AddUnlockUnit(id);
                    }
                }
                id++;
            }
        }

        id = 2001;
        if (UnlockBuildings.Count < ConstData.BuildingUnlockConditions.Length / 2) {
            for (int i = 0; i < ConstData.BuildingUnlockConditions.Length / 2; i++) {
                // Buildings use ID 2001 + i. AddUnlockBuilding does not save, unlike
                // AddUnlockUnit.
                if (!CheckBuildings(id)) {
                    if (ConstData.BuildingUnlockConditions[i, 0] <= GameLevel) {
                        AddUnlockBuilding(id);
                    }
                }
                id++;
            }
        }
    }
    /// <summary>
    /// 增加当前生成的部队人数
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    public bool OnAddPopulation(int p) {
        // Adds first and rolls back if over the cap. At 9/10, adding 2 gives 11, which is undone
        // and returns false. Only a success updates the UI.
        CurrentPopulation += p;
        if (CurrentPopulation <= PlayerMaxPopulation) {
            UIManager.Instance.UpgradePopulationInfo(CurrentPopulation + "/" + PlayerMaxPopulation);
            return true;
        }
        CurrentPopulation -= p;
        return false;
    }
    /// <summary>
    /// 设置摄像头位置
    /// </summary>
    /// <param name="value"></param>
    public void SetCameraMove(bool value) {
        CanMoveCamera = value;
    }
    /// <summary>
    /// 获取升级信息
    /// </summary>
    /// <param name="id">单位ID</param>
    /// <returns></returns>
    public UnitUpdateInfo GetUpateInfo(int id) {
        // Returns null for a missing or empty list or an unknown ID, so callers must check.
        if (UpdateInfos == null) {
            return null;
        }
        if (UpdateInfos.Count == 0) {
            return null;
        }
        for (int i = 0; i < UpdateInfos.Count; i++) {
            if (UpdateInfos[i].UnitID == id) {
                return UpdateInfos[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 兵种升级
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UnitUpdateInfo OnUpdateInfo(int id) {
        // Raises the level with no upper bound and saves. An unknown ID returns null without
        // saving.
        for (int i = 0; i < UpdateInfos.Count; i++) {
            if (UpdateInfos[i].UnitID == id) {
                UpdateInfos[i].Level++;
                SaveGame();
                return UpdateInfos[i];
            }
        }
        return null;
    }
    public bool CheckUnlockUnit(int unitID) {
        return UnlockUnits.Contains(unitID);
    }
    public bool CheckBuildings(int unitID) {
        return UnlockBuildings.Contains(unitID);
    }
    public bool CheckFortress(int unitID) {
        return UnlockFortress.Contains(unitID);
    }
    public void AddUnlockUnit(int unitID) {
        // Duplicates are ignored, and of the three unlock methods only this one saves immediately.
        if (UnlockUnits.Contains(unitID)) {
            return;
        }
        UnlockUnits.Add(unitID);
        SaveGame();
    }
    public void AddUnlockBuilding(int unitID) {
        if (UnlockBuildings.Contains(unitID)) {
            return;
        }
        UnlockBuildings.Add(unitID);
    }
    public void AddUnlockFortress(int unitID) {
        if (UnlockFortress.Contains(unitID)) {
            return;
        }
        UnlockFortress.Add(unitID);
    }
    /// <summary>
    /// 添加保存单位
    /// </summary>
    /// <param name="data"></param>
    public void AddMapUnit(MapUnitData data) {
        // Adds the record only; it reaches disk on the next SaveGame.
        UnitDatas.Add(data);
    }
    /// <summary>
    /// 添加围墙建筑
    /// </summary>
    /// <param name="data"></param>
    public void AddWallUnit(WallUnitData data) {
        WallUnits.Add(data);
    }
    /// <summary>
    /// 移除单位
    /// </summary>
    /// <param name="data"></param>
    public void RemoveUnit(MapUnitData data) {
        // MapUnitData does not override equality, so only the same object instance is removed.
        UnitDatas.Remove(data);
    }
    /// <summary>
    /// 移除单位数据
    /// </summary>
    /// <param name="id"></param>
    public bool RemoveUnit(int id) {
        // Scans from the end and removes a single match, the last record with this instance ID.
        // Returns whether one was removed.
        for (int i = UnitDatas.Count - 1; i >= 0; i--) {
            if (UnitDatas[i].InstanceID == id) {
                UnitDatas.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 移除围墙建筑数据
    /// </summary>
    /// <param name="id"></param>
    public bool RemoveWallUnit(int id) {
        // Same end-first single removal, for wall records.
        for (int i = WallUnits.Count - 1; i >= 0; i--) {
            if (WallUnits[i].InstanceID == id) {
                WallUnits.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    public void RemoveWallUnit(int instanceID, int unitID) {
        // Both IDs must match, and only the first such record is removed.
        for (int i = 0; i < WallUnits.Count; i++) {
            if (WallUnits[i].InstanceID == instanceID && WallUnits[i].UnitID == unitID) {
                WallUnits.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// 更新建筑数据
    /// </summary>
    /// <param name="data"></param>
    public void UpdateMapUnitInfo(MapUnitData data) {
        // Replaces the whole record matched by InstanceID. An unknown ID changes nothing and is
        // not added.
        for (int i = 0; i < UnitDatas.Count; i++) {
            if (UnitDatas[i].InstanceID == data.InstanceID) {
                UnitDatas[i] = data;
                break;
            }
        }
    }
    /// <summary>
    /// 更新围墙建筑
    /// </summary>
    /// <param name="data"></param>
    public void UpdateWallUnitInfo(WallUnitData data) {
        // Same replace-by-InstanceID rule, for wall records.
        for (int i = 0; i < WallUnits.Count; i++) {
            if (WallUnits[i].InstanceID == data.InstanceID) {
                WallUnits[i] = data;
                break;
            }
        }
    }

    /// <summary>
    /// Objects waiting for delayed deletion in LoadUnitsOnBattleForceEnd.
    /// </summary>
    private List<GameObject> oldUnitObjs = new List<GameObject>();
    /// <summary>
    /// 保存游戏进度
    /// </summary>
    public void SaveGame() {
        SaveInfo.PlayerMoneny = PlayerGold;
        SaveInfo.PlayerMaxPP = PlayerMaxPP;
        SaveInfo.PlayerPP = PlayerPP;
        SaveInfo.Population = CurrentPopulation;
        SaveInfo.BuildingInstanceID = BuildingInstanceID;
        SaveInfo.SoldierInstanceID = SoldierInstanceID;
        SaveInfo.RemainingTime = RemainingTime;
        // LoadGame subtracts this local-time stamp from now to count offline seconds.
        SaveInfo.ExitTime = System.DateTime.Now.ToBinary();
        SaveInfo.GameLevel = GameLevel;
        // The snapshot holds the live lists themselves, not copies, so the JSON reflects their
        // contents at this moment.
        SaveInfo.UpdateInfos = UpdateInfos;
        SaveInfo.MapUnits = UnitDatas;
        SaveInfo.WallUnits = WallUnits;

        SaveInfo.UnlockUnits = UnlockUnits;
        SaveInfo.UnlockFortress = UnlockFortress;
        SaveInfo.UnlockBuilding = UnlockBuildings;

        string json = JsonUtility.ToJson(SaveInfo);
        // Overwrites the whole file on each call.
        StreamWriter outStream = new StreamWriter(Application.persistentDataPath + "/Save.data");
        outStream.Write(json);
        outStream.Close();
    }
    /// <summary>
    /// 读取游戏进度（没有存档时为第一次进入游戏）
    /// </summary>
    public void LoadGame() {
        string path = Application.persistentDataPath + "/Save.data";
        if (File.Exists(path)) {
            // The loaded lists replace the live ones outright, which discards what Init seeded.
            SaveInfo = JsonUtility.FromJson<GameSaveInfo>(File.ReadAllText(path));
            PlayerGold = SaveInfo.PlayerMoneny;
            PlayerMaxPP = SaveInfo.PlayerMaxPP;
            PlayerPP = SaveInfo.PlayerPP;
            GameLevel = SaveInfo.GameLevel;
            BuildingInstanceID = SaveInfo.BuildingInstanceID;
            SoldierInstanceID = SaveInfo.SoldierInstanceID;
            RemainingTime = SaveInfo.RemainingTime;
            UpdateInfos = SaveInfo.UpdateInfos;
            UnitDatas = SaveInfo.MapUnits;
            WallUnits = SaveInfo.WallUnits;
            UnlockUnits = SaveInfo.UnlockUnits;
            UnlockBuildings = SaveInfo.UnlockBuilding;
            UnlockFortress = SaveInfo.UnlockFortress;
            //离线期间恢复体力  先走完剩余时间，之后每180秒恢复1点
            if (PlayerPP < PlayerMaxPP) {
                // With 60 seconds left and 500 away, 440 remain after the countdown. PP gains 1 +
                // 440 / 180 = 3, and the new countdown is 180 - 440 % 180 = 100.
                int seconds = (int)(System.DateTime.Now - System.DateTime.FromBinary(SaveInfo.ExitTime)).TotalSeconds;
                // A short absence only shortens the countdown: 60 left and 20 away leaves 40.
                if (seconds < RemainingTime) {
                    RemainingTime -= seconds;
                }
                else {
                    seconds -= RemainingTime;
                    PlayerPP += 1 + seconds / 180;
                    RemainingTime = 180 - seconds % 180;
                    // Reaching the cap clamps PP and clears the countdown, matching the
                    // stopped-timer state.
                    if (PlayerPP >= PlayerMaxPP) {
                        PlayerPP = PlayerMaxPP;
                        RemainingTime = 0;
                    }
                }
            }
            UIManager.Instance.SetPPTimerText(Utils.SecondsTimeToStandardStr(RemainingTime));
            // The timer display shows only while PP is below the cap.
            UIManager.Instance.SetPPTimer(PlayerPP < PlayerMaxPP);
            // Rebuilds scene objects from the records just loaded.
            LoadUnitsOnBattleForceEnd();
        }
        else {
            //第一次进入游戏  在固定的格子上部署亚瑟
            FieldGrid grid = UIManager.Instance.GetGridByIndex(0);
            // Unit 3016 is placed at grid 0's position, and the unit and grid are linked both ways
            // before deployment.
            GameObject go = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Soldiers/3016"), grid.GetPostion());
            SoldierBase soldier = go.GetComponent<SoldierBase>();
            soldier.SetGrid(grid);
            grid.SetUnitObj(go);
            // Increment first, then assign, so this first soldier gets 200001.
            AddSoldierInstanceID();
            soldier.InstanceID = SoldierInstanceID;
            soldier.OnDeploy();
            MainArthur = go;
            MapUnits.Add(go);
            // Writing the save here means later launches take the restore branch.
            SaveGame();
        }
        // Both branches end by refreshing the gold, PP and population displays.
        UIManager.Instance.UpgradeGoldInfo(PlayerGold.ToString());
        UIManager.Instance.SetPPInfo(PlayerPP + "/" + PlayerMaxPP);
        UIManager.Instance.UpgradePopulationInfo(CurrentPopulation + "/" + PlayerMaxPopulation);
    }
    /// <summary>
    /// 强制结束战斗  重新加载建筑
    /// </summary>
    public void LoadUnitsOnBattleForceEnd() {
        // Old objects are queued and handed to DeleteAll after a 0.02-second delay. The lists are
        // emptied now, so the rebuild below starts from nothing.
        oldUnitObjs.AddRange(MapUnits);
        oldUnitObjs.AddRange(WallObjs);
        StartCoroutineDelay(0.02f, () => {
            oldUnitObjs.DeleteAll();
        });
        MapUnits.Clear();
        WallObjs.Clear();
        // Population, its cap and all five bonuses return to base values before rebuilding.
        CurrentPopulation = 0;
        PlayerMaxPopulation = 10;
        AdditionSpeed = AdditionAttack = AdditionRemoteAttack = AdditionDamageMinus = AdditionBuildingDM = 0;
        for (int i = 0; i < UnitDatas.Count; i++) {
            MapUnitData unit = UnitDatas[i];
            // Records with IDs of 1000, 2000, 3000 or anything below 1001 match no branch and are
            // skipped.
            if (unit.UnitID > 1000 && unit.UnitID < 2000) {
                // Placed at y 0 using the saved X and Z.
                GameObject go = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Fortress/" + unit.UnitID), new Vector3(unit.PosX, 0, unit.PosZ));
                BuildingBase building = go.GetComponent<BuildingBase>();
                building.OnLoadUnit(unit);
                MapUnits.Add(go);
            }
            else if (unit.UnitID > 2000 && unit.UnitID < 3000) {
                GameObject go = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Buildings/" + unit.UnitID), new Vector3(unit.PosX, 0, unit.PosZ));
                BuildingBase building = go.GetComponent<BuildingBase>();
                building.OnLoadUnit(unit);
                MapUnits.Add(go);
            }
            else if (unit.UnitID > 3000) {
                GameObject go = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Soldiers/" + unit.UnitID), new Vector3(unit.PosX, 0, unit.PosZ));
                SoldierBase soldier = go.GetComponent<SoldierBase>();
                soldier.OnLoadUnit(unit);
                MapUnits.Add(go);
                // Every soldier counts one population except 3016 and 3017, which are added and
                // then taken back out and become MainArthur.
                CurrentPopulation++;
                if(unit.UnitID == 3016 || unit.UnitID == 3017) {
                    MainArthur = go;
                    CurrentPopulation--;
                }
            }
        }
        for (int i = 0; i < WallUnits.Count; i++) {
            WallUnitData unit = WallUnits[i];
            // Wall records load soldier prefabs at their saved height, and each counts toward
            // population.
            GameObject go = Utils.CreateGameObject(Resources.Load<GameObject>("Prefabs/Units/Soldiers/" + unit.UnitID), new Vector3(unit.PosX, unit.PosY, unit.PosZ));
            MeleeSoldier soldier = go.GetComponent<MeleeSoldier>();
            soldier.OnLoadUnit(unit);
            WallObjs.Add(go);
            CurrentPopulation++;
        }
        UIManager.Instance.UpgradePopulationInfo(CurrentPopulation + "/" + PlayerMaxPopulation);
    }
    void Update() {
        // Refill runs only below the cap. Frame time accumulates until a second has passed, then
        // resets to 0, dropping any excess over the second.
        if (PlayerPP < PlayerMaxPP) {
            TimerInterval += Time.deltaTime;
            if (TimerInterval >= 1) {
                TimerInterval = 0;
                RemainingTime--;
                UIManager.Instance.SetPPTimerText(Utils.SecondsTimeToStandardStr(RemainingTime));
                // Each countdown end grants one point. Below the cap a new 180-second countdown
                // starts; otherwise the timer is hidden and RemainingTime stays 0.
                if (RemainingTime == 0) {
                    PlayerPP += 1;
                    if (PlayerPP < PlayerMaxPP) {
                        RemainingTime = 180;
                    }
                    else {
                        UIManager.Instance.SetPPTimer(false);
                    }
                }
                UIManager.Instance.SetPPInfo(PlayerPP + "/" + PlayerMaxPP);
                // Saves once per ticked second while refilling.
                SaveGame();
            }
        }
    }
}
