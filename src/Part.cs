/// <summary>
/// 障碍物被碰到的部位
/// </summary>
public enum Part
{
    head,
    body
}
