using UnityEngine;

/// <summary>
/// 场景特效
/// </summary>
public class SceneParticleController : MonoBehaviour
{
    public static SceneParticleController Instance;
    public SpawnPool particlePool;

    void Awake()
    {
        Instance = this;
    }

    public void PlayParticle(string name, Vector3 pos)
    {
        PlayParticleWithReturn(name, pos, null);
    }

    /// <summary>
    /// The effect hangs under parent.
    /// </summary>
    public void PlayDicParticle(string name, Vector3 pos, Transform parent, Transform owner)
    {
        PlayParticleWithReturn(name, pos, parent);
    }

    public Transform PlayParticleWithReturn(string name, Vector3 pos, Transform parent)
    {
        Transform tran = particlePool.Spawn(name);
        if (parent != null)
        {
            tran.parent = parent;
        }
        tran.position = pos;
        return tran;
    }
}
