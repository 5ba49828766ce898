/*
 * Holds a static instance and a list of module screens, and shows a module by activating the list
 * entry at that enum value's index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理
/// </summary>
public class GameUIManager : MonoBehaviour
{
    public static GameUIManager Instance;
    /// <summary>
    /// 每个模块的界面, 按 UISceneModuleType 排序
    /// </summary>
    public List<GameObject> modules;

    void Awake()
    {
        Instance = this;
    }

    public void ShowModule(UISceneModuleType type)
    {
        // BossGift is 0, so it shows modules[0].
        modules[(int)type].SetActive(true);
    }
}

public enum UISceneModuleType
{
    BossGift,
}
