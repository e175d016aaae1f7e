/// <summary>
/// 试用计时器名称（同时是 PlayerPrefs 中试用状态的键）
/// </summary>
public enum TimerName
{
    ThemeTimer,
    BallTimer
}
