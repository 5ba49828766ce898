/*
 * Runs the enemy life cycle end to end. Each test builds a fresh scene, spawns enemies through
 * CreateEnemyManager, moves the clock forward with Scene.Run, delivers trigger messages with
 * Scene.Send, and then reads enemy fields, pool contents and GameData. The Spawn, InView and Live
 * helpers all share the manager's pool, so live counts build up within a test as objects are
 * spawned and recycled. Every timing checked is a sum of Run steps counted from the spawn or
 * trigger call. Reordering or merging Run calls moves a check to the other side of a threshold.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, as the engine's is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene, spawns through CreateEnemyManager and plays the host's part.
/// </summary>
public class EnemyTests : IDisposable
{
    /// <summary>
    /// Root returned by Scene.Build; Dispose only deactivates it, and the next test's constructor
    /// builds a new one.
    /// </summary>
    private readonly GameObject scene;
    private readonly GameData data;

    /// <summary>
    /// xUnit creates a new instance for every test, so this runs before each one. PlayerPrefs are
    /// wiped first so that flags such as IsWuJinGameMode or BossGiftIsBuy set by one test cannot
    /// reach the next.
    /// </summary>
    public EnemyTests()
    {
        PlayerPrefs.DeleteAll();
        scene = Scene.Build();
        data = GameData.Instance;
    }

    public void Dispose()
    {
        scene.SetActive(false);
    }

    /// <summary>
    /// Every spawn uses the point (0, 4, 0). The drop checks depend on it: coins land at (0, 4, 0),
    /// and props keep y = 4.
    /// </summary>
    private static BaseEnemy Spawn(string name) => CreateEnemyManager.Instance.CreateEnemy(name, new Vector3(0f, 4f, 0f));

    /// <summary>
    /// Waits 0.625 s so the children are already shown, then sends a ViewCollider enter. Auto-fire
    /// timing in later tests is measured from this point.
    /// </summary>
    private static BaseEnemy InView(string name)
    {
        BaseEnemy enemy = Spawn(name);
        Scene.Run(0.625f);
        Scene.Send(enemy, "OnTriggerEnter", "ViewCollider");
        return enemy;
    }

    /// <summary>
    /// Counts only active pooled objects whose name matches exactly, so recycled objects drop out
    /// of the count. Tests that need a name prefix filter the pool with StartsWith instead.
    /// </summary>
    private static Transform[] Live(string name) => CreateEnemyManager.Instance.enemyPool.spawned.Where(t => t.gameObject.name == name && t.gameObject.activeSelf).ToArray();

    [Fact]
    public void Spawn_TakesTableValues_ShowsChildrenAfterDelay_ThenPlaysPath()
    {
        BaseEnemy enemy = Spawn("Enemy02");
        Assert.Equal((100f, 20f, 200, 10, 3, "Coin"), (enemy.hp, enemy.damage, enemy.addScore, enemy.addCoin, enemy.dropCount, enemy.dropType));
        // Launchers are compared in list order as (id, coolTime): launcher 1 has 2 s and launcher
        // 2 has 1 s. The firing test depends on this.
        Assert.Equal(new[] { (1, 2f), (2, 1f) }, enemy.bulletLaunchList.Cast<EnemyBulletBaseLaunch>().Select(l => (l.id, l.coolTime)));
        // Children are still hidden at 0.375 s and shown by 0.625 s, when the path clip and the
        // model's Enter clip are both playing.
        Scene.Run(0.375f);
        Assert.False(enemy.animManager.gameObject.activeSelf);
        Scene.Run(0.25f);
        Assert.True(enemy.animManager.gameObject.activeSelf);
        Assert.Equal(("Enemy02_path", "Enter"), (enemy.animator.playing, enemy.animManager.GetComponent<Animator>().playing));
        Assert.True(enemy.hpProgress.gameObject.activeInHierarchy);
        // Checked right at spawn: Enemy01's hp bar object is not active, unlike Enemy02's.
        Assert.False(Spawn("Enemy01").hpProgress.gameObject.activeSelf);
    }

    [Fact]
    public void View_StartsAutoFireAfter1_7Seconds_ExitClearsIt_ReentryRestartsIt()
    {
        BaseEnemy enemy = InView("Enemy01");
        Assert.True(enemy.isEnterView);
        // The first shot comes between 1.5 s and 1.875 s after entering view. After an exit and
        // re-entry, the same window applies again, so the timer restarts instead of resuming.
        Scene.Run(1.5f);
        Assert.Empty(Live("EnemyBullet1"));
        Scene.Run(0.375f);
        Assert.Single(Live("EnemyBullet1"));
        Scene.Send(enemy, "OnTriggerExit", "ViewCollider");
        Assert.False(enemy.isEnterView);
        Scene.Send(enemy, "OnTriggerEnter", "ViewCollider");
        Scene.Run(1.5f);
        Assert.Single(Live("EnemyBullet1"));
        Scene.Run(0.375f);
        Assert.Equal(2, Live("EnemyBullet1").Length);
    }

    [Fact]
    public void Firing_DueLauncherWithLargestCooldownFires_AttackFiresAllOfManualEnemy()
    {
        BaseEnemy enemy = InView("Enemy02");
        // At 1.875 s only launcher 1 (coolTime 2) has fired. Launcher 2 (coolTime 1) fires one
        // second later.
        Scene.Run(1.875f);
        Assert.Equal((1, 0), (Live("EnemyBullet1").Length, Live("EnemyBullet2").Length));
        Scene.Run(1f);
        Assert.Equal((1, 1), (Live("EnemyBullet1").Length, Live("EnemyBullet2").Length));
        // While isAutoAttack is set, Attack adds nothing. Once it is cleared, one call fires every
        // launcher, adding one bullet of each kind.
        enemy.Attack();
        Assert.Equal((1, 1), (Live("EnemyBullet1").Length, Live("EnemyBullet2").Length));
        enemy.isAutoAttack = false;
        enemy.Attack();
        Assert.Equal((2, 2), (Live("EnemyBullet1").Length, Live("EnemyBullet2").Length));
    }

    [Fact]
    public void PathEnd_OutOfViewDies_InViewReanchorsWhereItStandsAndStays()
    {
        BaseEnemy lost = Spawn("Enemy01");
        // The enemy never entered view, so reaching the stay step deactivates it, and score
        // becomes 100.
        lost.gameObject.SendMessage("PlayStayAnima");
        Assert.Equal((false, 100), (lost.gameObject.activeSelf, data.score));
        BaseEnemy enemy = InView("Enemy02");
        // With the parent at (0, 4, 0), local (2, -1, 0) is world (2, 3, 0). After 0.125 s the
        // anchor sits there and the local offset is zero.
        enemy.transform.localPosition = new Vector3(2f, -1f, 0f);
        enemy.gameObject.SendMessage("PlayStayAnima");
        Scene.Run(0.125f);
        Assert.Equal((new Vector3(2f, 3f, 0f), Vector3.zero), (enemy.parentAnchor.position, enemy.transform.localPosition));
        Assert.Equal(("Enemy02_stay", "EnterToIdle"), (enemy.animator.playing, enemy.animManager.GetComponent<Animator>().playing));
    }

    [Fact]
    public void BossActions_FireAtOnceFromStartPoint_LoadNextActionHalfway()
    {
        BossEnemy boss = (BossEnemy)InView("Boss01");
        boss.gameObject.SendMessage("PlayStayAnima");
        // Entering stay loads action 0 with a 0.2 s delay. Nothing has fired at 0.1875 s, and one
        // bullet leaves bulletStartPos[0] at (-1, 3, 0) by 0.25 s.
        Assert.Equal((boss.bulletStartPos[0], 0.2f), (boss.curBulletStartPos, boss.curBulletDalayTime));
        Scene.Run(0.1875f);
        Assert.Empty(Live("EnemyBullet3"));
        Scene.Run(0.0625f);
        Assert.Equal(new Vector3(-1f, 3f, 0f), Live("EnemyBullet3").Single().position);
        // At 1.25 s action 1 (0.4 s delay) is loaded while the model still plays EnterToIdle. By
        // 2.25 s the model has switched to Attack1.
        Scene.Run(1f);
        Assert.Equal((boss.bulletStartPos[1], 0.4f), (boss.curBulletStartPos, boss.curBulletDalayTime));
        Animator model = boss.animManager.GetComponent<Animator>();
        Assert.Equal("EnterToIdle", model.playing);
        Scene.Run(1f);
        Assert.Equal("Attack1", model.playing);
    }

    [Fact]
    public void Bounds_OutOfBoundsOrStillOutOfViewAfter4Seconds_RecycledWithoutReward()
    {
        BaseEnemy enemy = InView("Enemy01");
        // At x = 11 the enemy is out of bounds and is recycled within 0.5 s.
        enemy.transform.localPosition = new Vector3(11f, 0f, 0f);
        Scene.Run(0.5f);
        Assert.False(enemy.gameObject.activeSelf);
        BaseEnemy lost = Spawn("Enemy01");
        // An enemy that never enters view is still active at 4 s and gone by 5 s. Neither removal
        // gives score or coins.
        Scene.Run(4f);
        Assert.True(lost.gameObject.activeSelf);
        Scene.Run(1f);
        Assert.False(lost.gameObject.activeSelf);
        Assert.Equal((0, 0), (data.score, Live("Coin").Length));
    }

    [Fact]
    public void Pause_StopsAnimatorAndHoldsDelayFireAndCheck_UnpauseResumes()
    {
        BaseEnemy firing = InView("Enemy01");
        Scene.Run(1.875f);
        BaseEnemy waiting = Spawn("Enemy02");
        // Pause begins after one shot has already fired. The enemy is then moved out of bounds,
        // and Enemy02's 0.625 s show delay has just started.
        data.IsPause = true;
        firing.transform.localPosition = new Vector3(11f, 0f, 0f);
        Scene.Run(2f);
        // After 2 paused seconds: the animator speed is 0, there is no new shot, the out-of-bounds
        // enemy is still active, and the other enemy's children are still hidden. One unpaused
        // second then resumes all three.
        Assert.Equal((0f, 1, true), (firing.animator.speed, Live("EnemyBullet1").Length, firing.gameObject.activeSelf));
        Assert.False(waiting.animManager.gameObject.activeSelf);
        data.IsPause = false;
        Scene.Run(1f);
        Assert.Equal((1f, false), (firing.animator.speed, firing.gameObject.activeSelf));
        Assert.True(waiting.animManager.gameObject.activeSelf);
    }

    [Fact]
    public void PlayerContact_HurtsUnlessProtected_MissileIsSpentWithoutReward()
    {
        BaseEnemy enemy = InView("Enemy02");
        PlayerController player = PlayerController.Instance;
        // Each protection flag is switched on alone for one contact and switched off again before
        // the next. Any one of them blocks the damage and the injured effect.
        foreach (Action<bool> protect in new Action<bool>[] { on => player.HasShielding = on, on => player.isInvincible = on, on => player.UltimateState = on })
        {
            protect(true);
            Scene.Send(enemy, "OnTriggerEnter", "Player");
            protect(false);
        }
        Assert.Equal((100f, false), (data.HP, GamePlayerUIControllor.Instance.injuredEffect.activeSelf));
        Scene.Send(enemy, "OnTriggerEnter", "Player");
        // Enemy02's damage of 20 takes HP from 100 to 80.
        Assert.Equal((80f, true), (data.HP, GamePlayerUIControllor.Instance.injuredEffect.activeSelf));
        enemy.isMissileEnemy = true;
        // A missile enemy also deals 20. It is deactivated, leaves one FX_shouji03, and gives no
        // score, coins or kill count.
        Scene.Send(enemy, "OnTriggerEnter", "Player");
        Assert.Equal((60f, false, 1), (data.HP, enemy.gameObject.activeSelf, Live("FX_shouji03").Length));
        Assert.Equal((0, 0, 0), (data.score, data.curCoin, data.KillEnemyCount));
    }

    [Fact]
    public void Hits_IgnoredOutOfView_LowerHpAndBar_EnergySphereDeals1000()
    {
        BaseEnemy enemy = Spawn("Enemy02");
        // Hits before a ViewCollider enter leave hp unchanged.
        enemy.BeAttack(30f);
        Assert.Equal(100f, enemy.hp);
        Scene.Send(enemy, "OnTriggerEnter", "ViewCollider");
        enemy.BeAttack(30f);
        // After the enemy is in view, 30 damage gives hp 70, and the bar's x scale becomes 70 /
        // 100 = 0.7.
        Assert.Equal((70f, 0.7f), (enemy.hp, enemy.hpProgress.fill.localScale.x));
        Scene.Send(enemy, "OnTriggerEnter", "EnergySphere");
        // An EnergySphere contact subtracts 1000 from hp, so 70 becomes -930. The hit effect is
        // parented to the enemy's transform.
        Assert.Equal(-930f, enemy.hp);
        Assert.Same(enemy.transform, CreateEnemyManager.Instance.enemyPool.spawned.Single(t => t.gameObject.name.StartsWith("FX_shouji0")).parent);
    }

    [Fact]
    public void Death_OfNormalEnemy_RewardsRecyclesDropsCoins_ClearsBulletsOnlyInStateThree()
    {
        // State Three runs first. Its cleared bullet does not reach the State One iteration, which
        // therefore counts exactly its own one bullet.
        foreach (PlayerController.State state in new[] { PlayerController.State.Three, PlayerController.State.One })
        {
            PlayerController.Instance.CurState = state;
            BaseEnemy enemy = InView("Enemy01");
            enemy.isAutoAttack = false;
            enemy.Attack();
            enemy.BeAttack(30f);
            Assert.False(enemy.gameObject.activeSelf);
            Assert.Equal(state == PlayerController.State.Three ? 0 : 1, Live("EnemyBullet1").Length);
        }
        // Two kills give 100 score, 5 coins, one FX_siwang01 and two coins at the spawn point for
        // each kill.
        Assert.Equal((200, 10, 2, 2, 2), (data.score, data.curCoin, data.KillEnemyCount, data.continueKillCount, Live("FX_siwang01").Length));
        Assert.Equal("Sound/DeadSmallStrange", AudioManger.Instance.soundSource.clip.name);
        Assert.Equal(Enumerable.Repeat(new Vector3(0f, 4f, 0f), 4), Live("Coin").Select(c => c.position));
    }

    [Fact]
    public void Death_OfBoss_ShakesCameraClearsBulletsPlaysItsSound_RestoresMusicInEndlessMode()
    {
        // Set before the spawn; with this flag on, the boss's death restores the background music.
        PlayerPrefs.SetInt("IsWuJinGameMode", 1);
        BaseEnemy boss = InView("Boss01");
        boss.gameObject.SendMessage("PlayStayAnima");
        Scene.Run(0.25f);
        Assert.Single(Live("EnemyBullet3"));
        // 1000 damage kills the boss. Its live bullet is cleared, the boss kill count and death
        // effect are recorded, and its death sound and the background music play.
        boss.BeAttack(1000f);
        Assert.Equal((0, 1, 1), (Live("EnemyBullet3").Length, data.killBossCount, Live("FX_siwang02").Length));
        Assert.Equal(("Sound/DeadHaMa", "Music/GameBackground", true), (AudioManger.Instance.soundSource.clip.name, AudioManger.Instance.musicSource.clip.name, AudioManger.Instance.musicSource.isPlaying));
        Transform camera = CameraController.Instance.transform;
        // The camera is still offset at 0.5 s and back at zero by 1.125 s.
        Scene.Run(0.5f);
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        Scene.Run(0.625f);
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    [Fact]
    public void PropDrop_SpawnsEachPropCountTimesInsideTheScreen_Once()
    {
        BaseEnemy enemy = InView("Enemy01");
        // The first enemy dies at x = 4 and drops two Power props and one Shield prop at (2.8, 4,
        // 0), pulled in from x = 4. The second kill adds no props.
        enemy.transform.localPosition = new Vector3(4f, 0f, 0f);
        enemy.BeAttack(30f);
        InView("Enemy01").BeAttack(30f);
        Transform[] props = CreateEnemyManager.Instance.enemyPool.spawned.Where(t => t.gameObject.name.StartsWith("Prop_")).ToArray();
        Assert.Equal(new[] { "Prop_Power", "Prop_Power", "Prop_Shield" }, props.Select(t => t.gameObject.name));
        Assert.All(props, p => Assert.Equal((new Vector3(2.8f, 4f, 0f), p), (p.position, p.GetComponent<BaseProp>().selfTransform)));
    }

    [Fact]
    public void BossGift_OfferedOnceWhenBossFirstDropsBelowHalf()
    {
        BaseEnemy boss = InView("Boss01");
        // 400 damage does not cross the gift threshold. A further 200 damage does, and the
        // predazhao effect starts with isShowBossGift set.
        boss.BeAttack(400f);
        Assert.Null(BossGift.Instance.tranPs);
        boss.BeAttack(200f);
        Assert.Equal(("predazhao", true), (BossGift.Instance.tranPs.gameObject.name, data.isShowBossGift));
        // The gift panel is still hidden at 0.4375 s and shown by 0.5625 s, when the flag is
        // cleared.
        Scene.Run(0.4375f);
        Assert.False(BossGift.Instance.gameObject.activeSelf);
        Scene.Run(0.125f);
        Assert.Equal((true, false), (BossGift.Instance.gameObject.activeSelf, data.isShowBossGift));
        BossGift.Instance.gameObject.SetActive(false);
        // After the panel is closed, more damage and time do not bring it back.
        boss.BeAttack(100f);
        Scene.Run(1f);
        Assert.False(BossGift.Instance.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("gift switched off")]
    [InlineData("review version")]
    [InlineData("bought")]
    [InlineData("endless mode")]
    [InlineData("level without gift")]
    [InlineData("normal enemy")]
    [InlineData("no boss wave")]
    public void BossGift_NotOfferedWhenAConditionFails(string condition)
    {
        // Each case breaks exactly one condition. The baseline is a boss wave, the gift switched
        // on, the Normal pay version, not bought, not endless mode, and SelectedLevel 2 whose slot
        // showBossGiftLevelArr[1] is 1.
        PlatformSetting setting = PlatformSetting.Instance;
        BaseEnemy enemy = InView(condition == "normal enemy" ? "Enemy02" : "Boss01");
        CreateEnemyManager.Instance.isBossWave = condition != "no boss wave";
        setting.IsOpenBossGiftType = condition != "gift switched off";
        setting.PayVersionType = condition == "review version" ? PayVersionItemType.ShenHe : PayVersionItemType.Normal;
        PlayerPrefs.SetInt("BossGiftIsBuy", condition == "bought" ? 1 : 0);
        PlayerPrefs.SetInt("IsWuJinGameMode", condition == "endless mode" ? 1 : 0);
        PlayerPrefs.SetInt("SelectedLevel", 2);
        setting.showBossGiftLevelArr[1] = condition == "level without gift" ? 0 : 1;
        // The settings are written after the spawn, so they take effect when the hit happens. 60%
        // of maxHP crosses the threshold at once, so any gift would appear within the following
        // second.
        enemy.BeAttack(enemy.maxHP * 0.6f);
        Scene.Run(1f);
        Assert.Equal((null, false), (BossGift.Instance.tranPs, BossGift.Instance.gameObject.activeSelf));
    }
}
