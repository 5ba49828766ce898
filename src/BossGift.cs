using UnityEngine;

/// <summary>
/// BOSS礼包界面
/// </summary>
public class BossGift : MonoBehaviour
{
    public static BossGift Instance;
    /// <summary>
    /// 礼包特效
    /// </summary>
    public Transform tranPs;

    void Awake()
    {
        Instance = this;
    }
}
