using UnityEngine;

/// <summary>
/// 所有面板的基类，由 UIManager 的面板栈调用
/// </summary>
public class BasePanel : MonoBehaviour
{
    /// <summary>
    /// 面板进入（入栈）
    /// </summary>
    public virtual void OnEnter()
    {

    }

    /// <summary>
    /// 面板暂停（其它面板压在上面）
    /// </summary>
    public virtual void OnPause()
    {

    }

    /// <summary>
    /// 面板恢复（上面的面板出栈）
    /// </summary>
    public virtual void OnResume()
    {

    }

    /// <summary>
    /// 面板退出（出栈）
    /// </summary>
    public virtual void OnExit()
    {

    }
}
