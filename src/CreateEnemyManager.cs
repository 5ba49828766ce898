using UnityEngine;

/// <summary>
/// 敌人生成
/// </summary>
public class CreateEnemyManager : MonoBehaviour
{
    public static CreateEnemyManager Instance;
    public SpawnPool enemyPool;
    public bool isBossWave;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Spawns the enemy prefab under a spawn anchor of its own at pos; the enemy's path and stay
    /// animations move it relative to that anchor.
    /// </summary>
    public BaseEnemy CreateEnemy(string prefabName, Vector3 pos)
    {
        Transform anchor = enemyPool.Spawn("EnemyAnchor");
        anchor.parent = this.transform;
        anchor.position = pos;
        Transform tran = enemyPool.Spawn(prefabName);
        tran.parent = anchor;
        BaseEnemy enemy = tran.GetComponent<BaseEnemy>();
        enemy.enemyPool = enemyPool;
        if (enemy.type != BaseEnemy.EnemyType.Normal)
        {
            isBossWave = true;
        }
        enemy.Init();
        return enemy;
    }

    public void RecycleEnemy(BaseEnemy enemy)
    {
        enemyPool.Despawn(enemy.transform);
        enemyPool.Despawn(enemy.parentAnchor);
    }
}
