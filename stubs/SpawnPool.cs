// Stand-in for the outside object pool: instances of prefabs by name, made once and reused.
using System.Collections.Generic;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    /// <summary>
    /// The prefabs this pool can make, found by their names.
    /// </summary>
    public List<GameObject> prefabs;
    /// <summary>
    /// Every instance the pool made, live or despawned.
    /// </summary>
    public List<Transform> spawned;

    /// <summary>
    /// Reuses a despawned instance, or makes the prefab of that name, or a blank placeholder where
    /// none is registered (effects, bullets, coins: art).
    /// </summary>
    public Transform Spawn(string prefabName)
    {
        Transform tran = spawned.Find(t => t.gameObject.name == prefabName && !t.gameObject.activeSelf);
        if (tran == null)
        {
            GameObject prefab = prefabs.Find(p => p.name == prefabName);
            tran = (prefab != null ? Instantiate(prefab) : new GameObject(prefabName)).transform;
            tran.parent = this.transform;
            spawned.Add(tran);
        }
        tran.gameObject.SetActive(true);
        return tran;
    }

    public void Despawn(Transform tran)
    {
        tran.gameObject.SetActive(false);
        tran.parent = this.transform;
    }
}
