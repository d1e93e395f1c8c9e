/*
 * Holds shared constants and lookup tables: tag strings, message text, display names and
 * descriptions, prices, unlock thresholds and attributes. The two soldier lists start out null.
 * GamingManager's text loaders fill them, so GetSoldier and GetNewSoldier work only after loading.
 * CheckAutounlock reads the two unlock tables by row, with row i standing for ID 3001 + i or 2001
 * + i. NumToLevel turns a running level count into an "A - B" label with five B values for each A.
 */
using System.Collections.Generic;
using UnityEngine;
public static class ConstData {

    /// <summary>
    /// Tag names as plain strings; a Unity tag check with them succeeds only on an exact,
    /// case-sensitive match.
    /// </summary>
    public const string TAG_BUILDING = "Building";
    public const string TAG_SOLDIER = "Soldier";
    public const string TAG_GRID = "Grid";
    public const string TAG_TERRAIN = "Terrain";
    public const string TAG_FORTRESS = "Fortress";
    public const string TAG_ENEMY = "Enemy";
    public const string MSG_MONEY_NOT_ENOUGH = "金币不足!";
    public const string MSG_UNLOCK_SUCCESS = "成功解锁:";
    public const string MSG_UPGRADE_SUCCESS = "升级成功!";
    /// <summary>
    /// 老士兵表
    /// </summary>
    public static List<SoldierData> SoldierDatas;
    /// <summary>
    /// 新士兵表
    /// </summary>
    public static List<SoldierData> NewSoldierDatas;
    /// <summary>
    /// 获取老士兵数据
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public static SoldierData GetSoldier(int id) {
        // Linear scan that returns the first entry whose ID matches. It throws if SoldierDatas has
        // not been loaded yet.
        foreach (var i in SoldierDatas) {
            if (i.ID == id) {
                return i;
            }
        }
        // Null means the ID is absent from the loaded table, so callers must handle it.
        return null;
    }
    /// <summary>
    /// 获取新士兵数据
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns></returns>
    public static SoldierData GetNewSoldier(int id) {
        // Same first-match scan, over the list loaded from NewSoldierData.
        foreach (var i in NewSoldierDatas) {
            if (i.ID == id) {
                return i;
            }
        }
        return null;
    }
    /// <summary>
    /// 根据关卡数  获得对应的显示关卡
    /// eg： 26   6 - 1
    ///      50   10 - 5
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static string NumToLevel(int num) {
        // Counts below 6 map straight to group 1. Zero and negatives land here too, so 0 gives "1
        // - 0".
        if (num < 6) {
            return "1 - " + num;
        }
        int left = 0;
        int right = 0;
        // A remainder means the count is partway into group num / 5 + 1, so 7 gives "2 - 2". An
        // exact multiple is the last stage of group num / 5, so 15 gives "3 - 5".
        if (num % 5 != 0) {
            left = num / 5 + 1;
            right = num % 5;
        }
        else {
            left = num / 5;
            right = 5;
        }
        return left + " - " + right;
    }
    /// <summary>
    /// Half-transparent blue and red tints, with alpha 0.5.
    /// </summary>
    public static readonly Color GRID_EMPTY_COLOR = new Color(0, 0, 1, 0.5f);
    public static readonly Color GRID_FULL_COLOR = new Color(1, 0, 0, 0.5f);
    /// <summary>
    /// Default Euler rotations. The building one adds -90 on X to the same 225-degree Y turn.
    /// </summary>
    public static readonly Vector3 UnitDefaultAngle = new Vector3(0, 225, 0);
    public static readonly Vector3 BuilingDefaultAngle = new Vector3(-90, 225, 0);
    /// <summary>
    /// Parallel name and description arrays: element i pairs with element i of its partner. There
    /// are 17 soldier, 12 fortress and 7 building entries.
    /// </summary>
    public static readonly string[] SoldierNames = new string[] { "长矛兵", "战戟兵", "战斧兵", "近卫军", "农夫", "士兵", "剑士", "骑兵", "重骑兵", "弓箭手", "弩兵", "神射手", "铁锤兵", "骑士", "圣骑士", "亚瑟", "亚瑟骑士" };
    public static readonly string[] SoldierDescriptions = new string[] { "价格低廉的士兵", "受过训练的士兵", "擅长攻击建造", "瞬间可以破坏建筑的精英战士", "刚放下农具的农夫", "战场主战军", "有战斗经验的士兵", "高机动力的剑士", "使用骑士长枪突袭敌军阵地", "一般弓箭手", "普通盔甲也档不住他的攻击", "富有经验的弓箭手", "挥舞着铁锤，攻速慢但伤害极高", "攻防兼备，弓箭和弩对他们伤害不大", "勇不可挡的战士，不惧怕弓箭和弩的攻击", "手持圣剑保卫王国的勇士", "解锁亚瑟骑士状态，增加移动速度" };
    public static readonly string[] FortressNames = new string[] { "木栅栏", "木墙", "石墙", "木城墙", "石城墙", "木城门", "城门", "箭塔", "高箭塔", "投石塔", "投石高塔", "机关" };
    public static readonly string[] FortressDes = new string[] { "用于延缓敌军进攻", "木质墙", "石头城墙", "木质的城墙", "石头的大城墙", "木制的城门", "坚固的石头城门", "防御要塞的箭塔", "防御要塞的高级箭塔", "抛掷石块的圆形塔", "抛掷石块的圆形高塔", "可以重创触发机关的敌军" };
    public static readonly string[] BuildingNames = new string[] { "木屋", "民居", "教堂", "弓箭作坊", "盾牌作坊", "刀剑作坊", "马厩" };
    public static readonly string[] BuildingDes = new string[] { "增加4个人口容量", "增加6个人口容量", "增加建造和要塞的防御力", "增加远程部队的攻击力", "减少士兵受到的伤害", "增加近战部队的攻击力", "增加士兵的移动速度" };
    //关卡数 对应的敌兵数量
    public static readonly int[] LevelEnemyCount = new int[] { 21, 30 };
    //亚瑟骑士解锁条件
    public static readonly int[] ArthurKnightPrice = new int[] { 2000, -1 };
    //兵种训练价格  数值-1 时不能升级
    public static readonly int[,] SoldierPrice = new int[,] { //3001 - 3017
            {30, 24},{40, 32},{90, 72},{225, 180},{20, 16},{40, 32},{120, 96},{220, 170},{350, 280},{80, 64},{230, 184},{210, 168},{250, 100},{350, 280},{400, 320},{-1, -1},{-1, -1}
        };
    //训练兵种解锁条件
    public static readonly int[,] SoldierUnlockCondition = new int[,]{
            {0, 0},{0, 0},{10, 1000},{15, 6000},{0, 0},{5, 2000},{10, 3000},{20, 5000},{20, 6000},{0, 0},{10, 2000},{10, 1000},{10, 2000},{25, 7000},{30, 9000},{0, 0},{999, 2000}
    };
    //建筑建造价格属性
    public static readonly int[] BuildingAttrs = new int[] { 250, 400, 750, 750, 800, 800, 600 };
    //建筑价格
    public static readonly int[] BuildingPrice = new int[] { 200, 400, 600, 600, 640, 640, 500 };
    //建筑解锁条件
    public static readonly int[,] BuildingUnlockConditions = new int[,]{
            {0, 0},{4, 1000},{7, 1500},{5, 2000},{3, 1500},{2, 2500},{6, 2000}
    };
    //建筑出售价格
    public static readonly float[] SellBuildingPrice = new float[] { 0.64f, 0.7f, 0.64f, 0.64f, 0.8f, 0.8f, 0.66f };
    //要塞信息  生命,攻击,范围,价格
    public static readonly int[,] FortressAttrs = new int[,] {
            //木栅栏,木墙,石墙,木城墙,石城墙,木城门,城门,箭塔,高箭塔,投石塔,投石高塔 
            {120, 0, 0, 15}, {1500, 0, 0, 600}, {3000, 0, 0, 700}, {4000, 0, 0, 800}, {6000, 0, 0, 1000}, {7000, 0, 0, 1200}, {9000, 0, 0, 1500}, {1000, 88, 0, 700 },
            {1400, 100, 420, 1250 }, {2800, 120, 800, 1850 }, {3200, 145, 980, 2600 } ,
            //机关 1个
            { 1, 100, 0, 12}
        };
    //要塞出售价格
    public static readonly float[] SellFortressPrice = new float[] {
            0.1f, 0.08f, 0.08f, 0.08f, 0.08f, 0.072f, 0.08f, 0.68f, 0.74f, 0.27f, 0.3f
        };


}
