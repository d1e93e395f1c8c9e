/// <summary>
/// 格子状态
/// </summary>
public enum GridStatus
{
    Empty,
    Full
}
