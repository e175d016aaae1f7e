/// <summary>
/// 挑战关卡类型：坠落 / 顶球
/// </summary>
public enum ChallengeType
{
    FallDownALittle,
    HitHead
}
