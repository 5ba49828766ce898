using System;
using UnityEngine;

/// <summary>
/// 游戏数据
/// </summary>
public class GameData : MonoBehaviour
{
    public static GameData Instance;
    public float HP;
    public int score;
    public int curCoin;
    public int KillEnemyCount;
    public int killBossCount;
    /// <summary>
    /// 连续击杀数
    /// </summary>
    public int continueKillCount;
    public bool isShowBossGift;
    public event Action<bool> IsPauseChangeEvent;
    private bool isPause;

    public bool IsPause
    {
        get
        {
            return isPause;
        }
        set
        {
            if (isPause != value)
            {
                isPause = value;
                IsPauseChangeEvent?.Invoke(value);
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void AddContinueKillCount()
    {
        continueKillCount++;
    }
}
