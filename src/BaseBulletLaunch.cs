using UnityEngine;

/// <summary>
/// 子弹发射器父类
/// </summary>
public abstract class BaseBulletLaunch : MonoBehaviour
{
    public abstract void Launch();

    /// <summary>
    /// 回收发射的全部子弹
    /// </summary>
    public abstract void RecycleAllBullet(bool isDead);
}
