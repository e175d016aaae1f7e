/// <summary>
/// 面板类型，名字与 Resources/UIPanel 下的面板预制体同名
/// </summary>
public enum UIPanelType
{
    MainPanel,
    LevelsPanel,
    ChapterPanel,
    ShopPanel,
    PlayPanel,
    PassPanel,
    ChallengePanel,
    ChlgPlayPanel
}
