using UnityEngine;

/// <summary>
/// 玩家存档数据
/// </summary>
public class PlayerData : SingletonBase<PlayerData>
{
    public bool GetBossGiftIsBuy()
    {
        return PlayerPrefs.GetInt("BossGiftIsBuy") == 1;
    }

    /// <summary>
    /// 是否无尽模式
    /// </summary>
    public bool IsWuJinGameMode()
    {
        return PlayerPrefs.GetInt("IsWuJinGameMode") == 1;
    }

    public int GetSelectedLevel()
    {
        return PlayerPrefs.GetInt("SelectedLevel", 1);
    }
}
