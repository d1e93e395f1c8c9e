/*
 * Plain data holders. The [Serializable] classes form the save snapshot that GamingManager writes
 * and reads with JsonUtility. The others hold what is built from the text tables (levels,
 * per-level soldier stats), plus small result and sort pairs.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 游戏保存信息
/// </summary>
[System.Serializable]
public class GameSaveInfo {
    public int PlayerMoneny;
    public int MaxPopulation;
    public int PlayerMaxPP;
    public int PlayerPP;
    public int Population;
    public int GameLevel;
    public int SoldierInstanceID;
    public int BuildingInstanceID;
    public int RemainingTime;
    /// <summary>
    /// DateTime.ToBinary value taken at save time; LoadGame subtracts it from now to grant offline
    /// PP.
    /// </summary>
    public long ExitTime;

    public List<MapUnitData> MapUnits;
    public List<WallUnitData> WallUnits;
    public List<UnitUpdateInfo> UpdateInfos;
    public List<int> UnlockUnits;
    public List<int> UnlockBuilding;
    public List<int> UnlockFortress;
}
/// <summary>
/// 单位保存信息
/// </summary>
[System.Serializable]
public class MapUnitData {
    /// <summary>
    /// Its range picks the prefab folder on load: 1001-1999 fortress, 2001-2999 building, above
    /// 3000 soldier.
    /// </summary>
    public int UnitID;  //单位模型ID
    public int InstanceID;  //单位ID
    public int UnitHP;  //HP
    public float PosX;  //位置
    public float PosZ;
    public int[] GridIDs;  //建筑所占格子ID
}
/// <summary>
/// 围墙建筑保存信息
/// </summary>
[System.Serializable]
public class WallUnitData {
    public int UnitID;  //围墙建筑模型ID
    public int InstanceID;  //围墙建筑ID
    public float PosX;
    public float PosY;
    public float PosZ;
    public int WallID; //所属围墙建筑ID  
    public int WallInstanceID;  //所属围墙建筑实例ID
}
/// <summary>
/// 战斗完成后的结果信息
/// </summary>
public class ResultData {
    public bool IsVictory;
    public int Reward;
}
/// <summary>
/// 更新信息
/// </summary>
[System.Serializable]
public class UnitUpdateInfo {
    public int UnitID;
    /// <summary>
    /// Starts at 1, and GamingManager.OnUpdateInfo raises it by one per upgrade.
    /// </summary>
    public int Level = 1;
}
public class LevelInfo { //某一关的情况
    public int Level;
    public int EnemyLevel;
    /// <summary>
    /// Read as the number of (count, enemy ID) pairs that follow on the level's data line.
    /// </summary>
    public int Count; //小怪数量
    public List<RoadEnemy> EnemyInfos = new List<RoadEnemy>();
}
/// <summary>
/// 关卡中的一组敌人（每个出兵点的数量和ID）
/// </summary>
public class RoadEnemy {
    public int Count;
    public int EnemyID;
}
/// <summary>
/// 士兵某一等级的数据
/// </summary>
public struct SoldierLevelData {
    public int HP;
    public int Attack;
    public int NextLevelCost;
}
public class SoldierData {
    public int ID;
    /// <summary>
    /// Holds one entry per data row in file order, so index 0 is the first row read for this ID.
    /// </summary>
    public List<SoldierLevelData> LevelDatas;
    public SoldierData(int id) {
        ID = id;
        LevelDatas = new List<SoldierLevelData>();
    }
}
/// <summary>
/// 排序士兵信息
/// </summary>
public struct SortSoldier {
    public int ID;
    public int Price;
    public SortSoldier(int id,int price) {
        ID = id;
        Price = price;
    }
}
