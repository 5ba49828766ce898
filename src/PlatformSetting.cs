using UnityEngine;

/// <summary>
/// 平台设置
/// </summary>
public class PlatformSetting : MonoBehaviour
{
    public static PlatformSetting Instance;
    public bool IsOpenBossGiftType = true;
    public PayVersionItemType PayVersionType = PayVersionItemType.Normal;
    /// <summary>
    /// 每关是否显示BOSS礼包 (1 显示)
    /// </summary>
    public int[] showBossGiftLevelArr = { 1, 1, 1, 1, 1 };

    void Awake()
    {
        Instance = this;
    }
}

/// <summary>
/// 版本类型, ShenHe 为审核版本
/// </summary>
public enum PayVersionItemType
{
    Normal,
    ShenHe,
}
