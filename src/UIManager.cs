/*
 * Keeps one instance per panel type, loaded from Resources at "UIPanel/" plus the type name and
 * placed under GameFacade's canvas on first request, and switches between panels with a stack.
 * PushPanel pauses the current top panel, enters the new one and pushes it; PopPanel exits the top
 * panel and resumes the one below. The cache and the stack hold the same panel objects, so finding
 * a destroyed cached panel clears the whole stack before the panel is reloaded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 面板管理：面板只实例化一次，放在画布下，用栈来切换
/// </summary>
public class UIManager
{
    private static UIManager instance;

    public static UIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIManager();
            }

            return instance;
        }
    }

    public Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();

    public Stack<BasePanel> panelStack = new Stack<BasePanel>();

    /// <summary>
    /// 获取面板，没有则从 Resources/UIPanel 加载并实例化到画布下
    /// </summary>
    public BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel;
        // The null check uses Unity's overloaded equality, so a destroyed panel counts as missing
        // and is reloaded.
        if (panelDict.TryGetValue(panelType, out panel) && panel != null)
        {
            return panel;
        }

        if (panelDict.ContainsKey(panelType))
        {
            // 旧场景的面板已被销毁（场景重建），栈里的也都失效了
            panelStack.Clear();
        }

        GameObject panelPrefab = Resources.Load<GameObject>("UIPanel/" + panelType.ToString());
        GameObject panelObj = GameObject.Instantiate(panelPrefab, GameFacade.Instance.canvas.transform) as GameObject;
        panel = panelObj.GetComponent<BasePanel>();
        panelDict[panelType] = panel;
        return panel;
    }

    /// <summary>
    /// 入栈：暂停栈顶面板，进入新面板
    /// </summary>
    public void PushPanel(UIPanelType panelType)
    {
        if (panelStack.Count > 0)
        {
            BasePanel topPanel = panelStack.Peek();
            topPanel.OnPause();
        }

        BasePanel panel = GetPanel(panelType);
        // OnEnter runs before the push, so while it runs the paused panel is still on top of the
        // stack.
        panel.OnEnter();
        panelStack.Push(panel);
    }

    /// <summary>
    /// 出栈：退出栈顶面板，恢复下面的面板
    /// </summary>
    public void PopPanel()
    {
        if (panelStack.Count <= 0)
        {
            return;
        }

        BasePanel topPanel = panelStack.Pop();
        topPanel.OnExit();

        // Popping the last panel leaves nothing to resume.
        if (panelStack.Count <= 0)
        {
            return;
        }

        BasePanel nextPanel = panelStack.Peek();
        nextPanel.OnResume();
    }
}
