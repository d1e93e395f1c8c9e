/// <summary>
/// 单位状态
/// </summary>
public enum UnitStatus
{
    Idle,
    FollowTarget,
    Attacking,
    AttackToPoint,
    Death
}
