using UnityEngine;

/// <summary>
/// 游戏界面
/// </summary>
public class GamePlayerUIControllor : MonoBehaviour
{
    public static GamePlayerUIControllor Instance;
    public GameObject injuredEffect;

    void Awake()
    {
        Instance = this;
    }

    public void ShowGetInjuredEffect()
    {
        injuredEffect.SetActive(true);
    }
}
