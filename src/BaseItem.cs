using UnityEngine;

/// <summary>
/// 场景物体父类
/// </summary>
public class BaseItem : MonoBehaviour
{
    public int id;
    public Transform selfTransform;
    /// <summary>
    /// 挂载的父节点
    /// </summary>
    public Transform parentAnchor;
    public SpawnPool enemyPool;

    public virtual void Init()
    {
        selfTransform = this.transform;
        parentAnchor = selfTransform.parent;
    }
}
