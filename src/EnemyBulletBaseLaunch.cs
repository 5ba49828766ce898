using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人子弹发射器
/// </summary>
public class EnemyBulletBaseLaunch : BaseBulletLaunch
{
    public float coolTime;
    public float delay;
    public float bulletDamage;
    /// <summary>
    /// 子弹的ID
    /// </summary>
    public int id;
    private BaseEnemy enemy;
    private List<Transform> bullets = new List<Transform>();

    public void Init()
    {
        enemy = GetComponent<BaseEnemy>();
    }

    public override void Launch()
    {
        StartCoroutine(IELaunch());
    }

    /// <summary>
    /// A boss's bullet leaves its current start point after its current delay; other enemies' leave
    /// their own position after this launcher's delay. Paused frames do not count.
    /// </summary>
    private IEnumerator IELaunch()
    {
        BossEnemy boss = enemy as BossEnemy;
        Transform startPos = boss != null && boss.curBulletStartPos != null ? boss.curBulletStartPos : enemy.transform;
        float time = boss != null ? boss.curBulletDalayTime : delay;
        while (time > 0f)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            time -= Time.deltaTime;
            yield return null;
        }
        Transform bullet = enemy.enemyPool.Spawn("EnemyBullet" + id);
        bullet.position = startPos.position;
        bullets.Add(bullet);
    }

    public override void RecycleAllBullet(bool isDead)
    {
        foreach (Transform bullet in bullets)
        {
            enemy.enemyPool.Despawn(bullet);
        }
        bullets.Clear();
    }
}
