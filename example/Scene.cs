using UnityEngine;

/// <summary>
/// What the game's scene and prefabs would hold, built as the editor would: the managers, one pool with
/// the enemy and prop prefabs, the camera, the sounds and the UI modules. Run and Send play the host's
/// frames and physics triggers.
/// </summary>
public static class Scene
{
    /// <summary>
    /// 1/16 s, so that frame times add up exactly.
    /// </summary>
    public const float FrameTime = 0.0625f;

    public static GameObject Build()
    {
        GameObject root = new GameObject("Scene");
        SpawnPool pool = root.AddComponent<SpawnPool>();
        root.AddComponent<GameData>().HP = 100f;
        root.AddComponent<PlayerController>();
        root.AddComponent<PlatformSetting>();
        root.AddComponent<CreateEnemyManager>().enemyPool = pool;
        root.AddComponent<SceneParticleController>().particlePool = pool;
        root.AddComponent<DropSceneItemManager>().itemPool = pool;
        AudioManger audio = root.AddComponent<AudioManger>();
        audio.soundSource = root.AddComponent<AudioSource>();
        audio.musicSource = root.AddComponent<AudioSource>();
        Child(root.transform, "Camera").AddComponent<CameraController>();
        GameObject injured = Child(root.transform, "InjuredEffect");
        injured.SetActive(false);
        root.AddComponent<GamePlayerUIControllor>().injuredEffect = injured;
        // The module wakes before it is hidden, so BossGift.Instance is there before its screen shows.
        GameObject bossGift = Child(root.transform, "BossGiftModule");
        bossGift.AddComponent<BossGift>();
        bossGift.SetActive(false);
        root.AddComponent<GameUIManager>().modules.Add(bossGift);

        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        Enemy<BaseEnemy>(pool, prefabs, "Enemy01", 1, BaseEnemy.EnemyType.Normal);
        Enemy<BaseEnemy>(pool, prefabs, "Enemy02", 2, BaseEnemy.EnemyType.Normal);
        BossEnemy boss = Enemy<BossEnemy>(pool, prefabs, "Boss01", 3, BaseEnemy.EnemyType.BossJingGang);
        boss.bulletStartPos = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            boss.bulletStartPos[i] = Child(boss.transform, "BulletPos" + i).transform;
            boss.bulletStartPos[i].localPosition = new Vector3(i - 1f, -1f, 0f);
        }
        foreach (string name in new[] { "Prop_Power", "Prop_Shield", "Prop_Bomb" })
        {
            GameObject prop = Child(prefabs, name);
            prop.AddComponent<BaseProp>();
            pool.prefabs.Add(prop);
        }
        return root;
    }

    /// <summary>
    /// An enemy prefab: Animator, a model with its own Animator, an HP bar inside a content object.
    /// </summary>
    private static T Enemy<T>(SpawnPool pool, Transform prefabs, string name, int id, BaseEnemy.EnemyType type) where T : BaseEnemy, new()
    {
        GameObject go = Child(prefabs, name);
        go.AddComponent<Animator>();
        T enemy = go.AddComponent<T>();
        enemy.id = id;
        enemy.type = type;
        enemy.delayShowTime = 0.5f;
        enemy.movePathAnima = name + "_path";
        enemy.stayAnima = name + "_stay";
        enemy.dropProp = "1*2/2*1";
        GameObject model = Child(go.transform, "Model");
        model.AddComponent<Animator>();
        enemy.animManager = model.AddComponent<EnemyAnimManager>();
        enemy.goHpContent = Child(go.transform, "HpContent");
        GameObject bar = Child(enemy.goHpContent.transform, "HpBar");
        enemy.hpProgress = bar.AddComponent<ProgressBarNoMask>();
        enemy.hpProgress.fill = Child(bar.transform, "Fill").transform;
        pool.prefabs.Add(go);
        return enemy;
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// The host's frame loop for the given seconds of play.
    /// </summary>
    public static void Run(float seconds)
    {
        long frames = (long)System.Math.Round(seconds / FrameTime);
        for (long i = 0; i < frames; i++)
        {
            Time.Advance(FrameTime);
        }
    }

    /// <summary>
    /// The host's physics: target meets a collider tagged tag (message OnTriggerEnter or OnTriggerExit).
    /// </summary>
    public static void Send(Component target, string message, string tag)
    {
        GameObject other = new GameObject(tag) { tag = tag };
        target.gameObject.SendMessage(message, other.AddComponent<Collider>());
    }
}
