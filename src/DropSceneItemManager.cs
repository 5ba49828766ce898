using UnityEngine;

/// <summary>
/// 场景掉落
/// </summary>
public class DropSceneItemManager : MonoBehaviour
{
    public static DropSceneItemManager Instance;
    public SpawnPool itemPool;

    void Awake()
    {
        Instance = this;
    }

    public void DropCoin(BaseEnemy.EnemyType type, Vector3 pos, string dropType, int dropCount)
    {
        for (int i = 0; i < dropCount; i++)
        {
            itemPool.Spawn(dropType).position = pos;
        }
    }
}
