/// <summary>
/// 攻击方式
/// </summary>
public enum AttackType
{
    Melee,
    Remote
}
