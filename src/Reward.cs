/// <summary>
/// 兑换奖励类型
/// </summary>
public static class Reward
{
    //金币
    public const int coin = 1;
    //提示
    public const int Ticket = 2;
}
