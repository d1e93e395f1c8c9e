/// <summary>
/// 单位类型
/// </summary>
public enum UnitType
{
    Soldier,
    Building,
    Fortress
}
