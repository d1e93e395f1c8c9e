/// <summary>
/// 音效索引（对应 Sounds 中的音效）
/// </summary>
public static class SoundIndex
{
    public const int ArrowTower_Death = 0;
    public const int Succed = 5;
    public const int Boom_M = 14;
}
