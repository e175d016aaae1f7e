/// <summary>
/// 游戏模式：普通关卡 / 挑战关卡
/// </summary>
public enum GameModel
{
    normal,
    challenge
}
