using UnityEngine;

/// <summary>
/// 玩家
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;
    public bool HasShielding;
    public bool isInvincible;
    public bool UltimateState;
    public State CurState;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 飞机等级
    /// </summary>
    public enum State
    {
        One,
        Two,
        Three,
    }
}
