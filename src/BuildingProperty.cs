/// <summary>
/// 建筑提供的加成属性
/// </summary>
public enum BuildingProperty
{
    Attack,
    DamageMinus,
    Speed,
    Population,
    RemoteAttack,
    BuildingDM
}
