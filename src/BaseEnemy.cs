/*
 * Drives a pooled enemy from spawn to recycling. Init resets the transform and animator, hides the
 * children and starts the delayed-show and bounds-check coroutines. SetValue then loads the stats
 * for id from EnemyValueData and builds one EnemyBulletBaseLaunch per bullet id. Touching the
 * player deals contact damage, entering the view collider arms a 1.7-second delay before the
 * auto-firing loop, and energy spheres deal 1000 damage through BeAttack. BeAttack lowers hp, may
 * schedule the boss gift panel, and at zero or below drops props and calls Dead, which awards
 * score and coins before handing the enemy back to CreateEnemyManager. The timed coroutines wait
 * while GameData reports a pause, and the animator speed follows the pause event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 敌人父类
/// </summary>
public class BaseEnemy : BaseItem
{
    //基础值
    // 敌机类型
    public EnemyType type;
    /// <summary>
    /// 延迟出现时间
    /// </summary>
    public float delayShowTime;
    /// <summary>
    /// 当前血量
    /// </summary>
    public float hp;
    /// <summary>
    /// 最大血量
    /// </summary>
    public float maxHP;
    /// <summary>
    /// 攻击力
    /// </summary>
    public float damage;
    /// <summary>
    /// 加分
    /// </summary>
    public int addScore;
    /// <summary>
    /// 加现金
    /// </summary>
    public int addCoin;
    /// <summary>
    /// 掉落数量
    /// </summary>
    public int dropCount;
    /// <summary>
    /// 掉落类型
    /// </summary>
    public string dropType;
    /// <summary>
    /// 是否需要显示HP 
    /// </summary>
    private bool isShowHp = false;
    /// <summary>
    /// 是否在进入视野后攻击
    /// </summary>
    public bool isAttackEnterView = false;
    /// <summary>
    /// 进入路径动画名字
    /// </summary>
    public string movePathAnima = string.Empty;
    /// <summary>
    /// 停止动画
    /// </summary>
    public string stayAnima = string.Empty;
    // 自动开始攻击
    public bool isAutoAttack = true;
    /// <summary>
    /// 发射的子弹列表
    /// </summary>
    public List<BaseBulletLaunch> bulletLaunchList;
    /// <summary>
    /// 掉落物
    /// </summary>
    public string dropProp = string.Empty;
    // 动画组件
    public Animator animator;
    public EnemyAnimManager animManager;
    public ProgressBarNoMask hpProgress;
    public GameObject goHpContent;
    /// <summary>
    /// 检查的计数
    /// </summary>
    protected int checkCount = 0;
    /// <summary>
    /// 延迟计数
    /// </summary>
    protected float delayCounter = 0;
    //是否进入视野
    [HideInInspector]
    public bool isEnterView = false;
    /// <summary>
    /// 是否已播放停留动画
    /// </summary>
    protected bool hasPlayStayAnimate = false;
    /// <summary>
    /// 最大等待时间
    /// </summary>
    protected float maxDelayEnterTime = 4f;
    // 是否为导弹敌机
    [HideInInspector]
    public bool isMissileEnemy = false;
    // 等待出动画延迟是否结束
    public bool isStartPlayEnterAnim = false;
    // 是否显示BOSS礼包
    private bool isShowBossGift = false;
    /// <summary>
    /// 碰撞检测
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other)
    {
        // Contact with the player deals this enemy's damage once per trigger entry, unless the
        // player is shielded, invincible or in the ultimate state.
        if (other.tag.CompareTo("Player") == 0)
        {
            if (PlayerController.Instance.HasShielding)
            {
                return;
            }
            if (PlayerController.Instance.isInvincible)
            {
                return;
            }
            if (PlayerController.Instance.UltimateState)
            {
                return;
            }
            //扣血
            GameData.Instance.HP -= this.damage;

            //通知界面UIController
            GamePlayerUIControllor.Instance.ShowGetInjuredEffect();
            // A missile enemy is used up by the hit: it plays a hit effect and is recycled at once
            // without going through Dead, so this path awards no score, coins or kill count.
            if (isMissileEnemy)
            {
                SceneParticleController.Instance.PlayParticle("FX_shouji03", this.transform.position);
                CreateEnemyManager.Instance.RecycleEnemy(this);
                return;
            }
        }
        else if (!isEnterView && other.tag.CompareTo("ViewCollider") == 0)
        {
            isEnterView = true;
            // Re-entering the view restarts the delay and the firing loop instead of adding another.
            StopCoroutine("IEDelayLaunch");
            StopCoroutine("StartLaunch");
            StartCoroutine("IEDelayLaunch");
        }
        // This test runs regardless of the branches above, but BeAttack ignores the 1000 damage
        // unless the enemy is already in view.
        if (other.tag.CompareTo("EnergySphere") == 0)
        {
            // Subtracting this vector lowers y by a random 0.1 to 0.6 and raises z by 3, because
            // the z term is -3.
            Vector3 pos = this.transform.position - new Vector3(0f, 0.1f + Random.value * 0.5f, -3f);
            SceneParticleController.Instance.PlayDicParticle(Random.value < 0.5f ? "FX_shouji01" : "FX_shouji02", pos, this.transform, this.transform);
            BeAttack(1000f);
        }
    }

    /// <summary>
    /// Waits 1.7 seconds of unpaused time after entering the view, then starts the firing loop only
    /// for enemies that auto-attack, attack on entering view and are not missiles.
    /// </summary>
    IEnumerator IEDelayLaunch()
    {
        float timeCal = 0f;
        while (timeCal < 1.7f)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            timeCal += Time.deltaTime;
            yield return null;
        }

        if (this.isAutoAttack && isAttackEnterView && !isMissileEnemy)
        {
            StartCoroutine("StartLaunch");
        }
    }
    // 碰撞检测
    void OnTriggerExit(Collider other)
    {
        // Leaving the view only clears the flag; it does not stop a firing loop that is already
        // running.
        if (other.tag.CompareTo("ViewCollider") == 0)
        {
            isEnterView = false;
        }
    }

    /// <summary>
    /// Resets per-life state so a reused instance starts fresh: the stay flag, the view flag, the
    /// 4-second enter timeout and the transform, before SetValue reloads the stats.
    /// </summary>
    public override void Init()
    {
        base.Init();
        hasPlayStayAnimate = false;
        isEnterView = false;
        maxDelayEnterTime = 4f;
        isStartPlayEnterAnim = false;
        //动画组建
        animator = GetComponent<Animator>();
        animator.applyRootMotion = true;
        animator.speed = 1f;

        //设置值
        selfTransform.localPosition = Vector3.zero;
        selfTransform.localEulerAngles = Vector3.zero;
        selfTransform.localScale = Vector3.one;
        if (animManager != null)
        {
            animManager.Init();
        }
        // Children stay hidden until IEDelayShow finishes waiting for delayShowTime.
        for (int i = 0; i < selfTransform.childCount; ++i)
        {
            selfTransform.GetChild(i).gameObject.SetActive(false);
        }

        delayCounter = 0;
        // Stopping by name first keeps a repeated Init from running two copies of each coroutine.
        StopCoroutine("IEDelayShow");
        StartCoroutine("IEDelayShow");

        StopCoroutine("IECheck");
        StartCoroutine("IECheck");

        SetValue();
    }

    /// <summary>
    /// 延迟出现
    /// </summary>
    protected virtual IEnumerator IEDelayShow()
    {
        // Counts only unpaused frames, so a delayShowTime of 2 means two seconds of play time.
        while (delayCounter < delayShowTime)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            delayCounter += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < selfTransform.childCount; ++i)
        {
            selfTransform.GetChild(i).gameObject.SetActive(true);
        }
        isStartPlayEnterAnim = true;
        // With a path animation, root motion is turned off so the clip drives movement; without
        // one, root motion stays on.
        if (!string.IsNullOrEmpty(this.movePathAnima))
        {
            animator.applyRootMotion = false;
            animator.Play(movePathAnima);
            if (animManager != null)
            {
                animManager.Enter();
            }
        }
        else
        {
            animator.applyRootMotion = true;
        }
        yield return null;
    }

    // 视线之中则开始播放停留动画
    public void PlayStayAnima()
    {
        // An enemy that reaches its stay point outside the view goes through Dead instead of
        // staying.
        if (isEnterView == false)
        {
            Dead();
            return;
        }
        PlayStay();
    }

    // 播放停留动画
    public virtual void PlayStay()
    {
        // hasPlayStayAnimate makes the stay sequence run once per life; Init clears it.
        if (hasPlayStayAnimate)
        {
            return;
        }
        hasPlayStayAnimate = true;
        StartCoroutine(this.IEPlayStay());
    }

    protected IEnumerator IEPlayStay()
    {
        if (!string.IsNullOrEmpty(this.stayAnima))
        {
            animator.applyRootMotion = true;
            yield return null;
            // Detaching to the anchor's parent, moving the anchor to the enemy's world position
            // and reattaching keeps the enemy where it is while the anchor takes over that
            // location, so the stay clip starts from where the path ended.
            selfTransform.parent = this.parentAnchor.parent;
            this.parentAnchor.position = selfTransform.position;
            selfTransform.parent = this.parentAnchor;
            yield return null;
            animator.applyRootMotion = false;
            animator.Play(stayAnima);
            if (animManager != null)
            {
                animManager.EnterToIdle();
            }
            yield return null;
            yield return null;
        }
        else
        {
            animator.applyRootMotion = true;
        }

    }
    /// <summary>
    /// 初始化值
    /// </summary>
    public virtual void SetValue()
    {
        // An id of 0 skips the table lookup and leaves the serialized values and any existing
        // launchers unchanged.
        if (id == 0)
        {
            return;
        }
        maxHP = EnemyValueData.Instance.GetHP(id);
        hp = EnemyValueData.Instance.GetHP(id);
        damage = EnemyValueData.Instance.GetDamage(id);
        addScore = EnemyValueData.Instance.GetAddScore(id);
        addCoin = EnemyValueData.Instance.GetAddCoin(id);
        isAttackEnterView = EnemyValueData.Instance.GetIsEnterViewAttack(id);
        dropCount = EnemyValueData.Instance.GetDropCount(id);
        dropType = EnemyValueData.Instance.GetDropType(id);
        isShowHp = EnemyValueData.Instance.GetIsShowHp(id) > 0;
        isShowBossGift = false;

        //处理子弹
        EnemyBulletBaseLaunch[] oldLaunchList = GetComponents<EnemyBulletBaseLaunch>();
        for (int i = 0; i < oldLaunchList.Length; ++i)
        {
            Destroy(oldLaunchList[i]);
        }

        List<int> bulletIdList = EnemyValueData.Instance.GetBulletIDList(id);

        List<float> coolTimeList = EnemyValueData.Instance.GetCoolTime(id);

        bulletLaunchList.Clear();
        // coolTimeList must have at least as many entries as bulletIdList, or indexing throws. Each
        // launcher's delay is set to 0 here; the table's bullet delays are not applied to it.
        for (int i = 0; i < bulletIdList.Count; i++)
        {
            EnemyBulletBaseLaunch launch = this.gameObject.AddComponent<EnemyBulletBaseLaunch>();
            launch.coolTime = coolTimeList[i];
            launch.delay = 0f;
            // Each launcher takes the enemy's damage value for its bullets.
            launch.bulletDamage = this.damage;
            launch.id = bulletIdList[i];// 子弹的ID
            bulletLaunchList.Add(launch);
            launch.Init();
        }

        if (isShowHp)
        {
            SetHPProgress();
        }
        else
        {
            hpProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    /// <param name="actionId"></param>
    public virtual void PlayAttackAnimate(int actionId = 0)
    {
        if (animManager != null)
        {
            animManager.Attack1();
        }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public virtual void Attack()
    {
        // Manual firing applies only when isAutoAttack is off, and it fires every launcher at
        // once; auto-attackers fire from StartLaunch instead.
        if (isAutoAttack)
        {
            return;
        }
        Debug.Log("Attack");
        for (int i = 0; i < bulletLaunchList.Count; i++)
        {
            bulletLaunchList[i].Launch();
        }
    }
    /// <summary>
    /// 受到攻击
    /// </summary>
    public virtual void BeAttack(float damage)
    {
        // Damage is ignored until the enemy is inside the view collider.
        if (!isEnterView)
        {
            return;
        }
        hp -= damage;
        // The boss gift is offered at most once per life, the first time a non-normal enemy falls
        // below half its max hp while every platform, purchase, mode, level and boss-wave
        // condition holds. For maxHP 1000, that is the first hit that leaves hp under 500.
        // Selected level 1 reads index 0 of the level array.
        if (type != EnemyType.Normal
            && hp < maxHP * 0.5f
            && isShowBossGift == false
            && PlatformSetting.Instance.IsOpenBossGiftType
            && PlatformSetting.Instance.PayVersionType != PayVersionItemType.ShenHe
            && SingletonBase<PlayerData>.Instance.GetBossGiftIsBuy() == false
            && !SingletonBase<PlayerData>.Instance.IsWuJinGameMode()
            && PlatformSetting.Instance.showBossGiftLevelArr[SingletonBase<PlayerData>.Instance.GetSelectedLevel() - 1] == 1
            && CreateEnemyManager.Instance.isBossWave)
        {
            isShowBossGift = true;
            GameData.Instance.isShowBossGift = true;
            this.StartCoroutine("DelayShowBossGift");
        }
        if (isShowHp)
        {
            SetHPProgress();
        }
        // DropProp empties dropProp after spawning, so a later call on this instance spawns
        // nothing.
        if (hp <= 0)
        {
            DropProp();
            Dead();
        }
    }

    /// <summary>
    /// 延迟显示BOSS礼包
    /// </summary>
    IEnumerator DelayShowBossGift()
    {
        // The effect starts at once and is stored on BossGift, and the panel opens after 0.5
        // seconds of unpaused time; GameData.isShowBossGift stays true during that wait.
        BossGift.Instance.tranPs = SceneParticleController.Instance.PlayParticleWithReturn("predazhao", Vector3.zero, null);
        float time = 0.5f;
        while (time > 0f)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            time -= Time.deltaTime;
            yield return null;
        }
        GameUIManager.Instance.ShowModule(UISceneModuleType.BossGift);
        GameData.Instance.isShowBossGift = false;
    }

    /// <summary>
    /// dropProp holds entries separated by '/', each written as 'propId*count'; for example
    /// "3*2/5*1" spawns two of prop 3's prefab and one of prop 5's, all from enemyPool. A single
    /// space counts as empty.
    /// </summary>
    protected void DropProp()
    {
        if (string.IsNullOrEmpty(dropProp) || dropProp == " ")
        {
            return;
        }
        string[] propArr = ConvertTool.StringToAnyTypeArray<string>(dropProp, '/');
        for (int i = 0; i < propArr.Length; ++i)
        {
            int[] oneProp = ConvertTool.StringToAnyTypeArray<int>(propArr[i], '*');
            string prefabName = PropConfigData.Instance.GetPrefableName(oneProp[0]);
            for (int j = 0, max = oneProp[1]; j < max; ++j)
            {
                Transform tran = enemyPool.Spawn(prefabName);
                tran.parent = CreateEnemyManager.Instance.transform;
                tran.position = SetDropPropPos();
                tran.GetComponentInChildren<BaseProp>().Init();
            }
        }
        dropProp = string.Empty;
    }

    /// <summary>
    /// Clamps only x to the range -2.8 to 2.8 and keeps y and z; an enemy at x 4 drops its props at
    /// x 2.8.
    /// </summary>
    private Vector3 SetDropPropPos()
    {
        if (selfTransform.position.x > 2.8f)
        {
            return new Vector3(2.8f, selfTransform.position.y, selfTransform.position.z);
        }
        if (selfTransform.position.x < -2.8f)
        {
            return new Vector3(-2.8f, selfTransform.position.y, selfTransform.position.z);
        }
        return selfTransform.position;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public virtual void Dead()
    {
        // Stopping every coroutine halts the firing loop, the bounds check and any pending
        // boss-gift delay before the score is added.
        StopAllCoroutines();
        animator.speed = 0;
        GameData.Instance.score += addScore;
        GameData.Instance.curCoin += addCoin;
        // Missile enemies add score and the kill streak but not the kill count.
        if (isMissileEnemy == false)
        {
            GameData.Instance.KillEnemyCount++;
        }
        GameData.Instance.AddContinueKillCount();
        // Normal enemies clear their bullets only when the player is in State.Three; every other
        // type always clears them and shakes the camera.
        if (type == EnemyType.Normal)
        {
            if (PlayerController.Instance.CurState == PlayerController.State.Three)
            {
                for (int i = 0; i < bulletLaunchList.Count; ++i)
                {
                    bulletLaunchList[i].RecycleAllBullet(true);
                }
            }
            SceneParticleController.Instance.PlayParticle("FX_siwang01", this.transform.position);
            // 死亡音效
            AudioManger.Instance.PlaySound(AudioManger.SoundName.DeadSmallStrange);
        }
        else
        {
            CameraController.Instance.ActiveShake(1f, 0.05f);
            for (int i = 0; i < bulletLaunchList.Count; ++i)
            {
                bulletLaunchList[i].RecycleAllBullet(true);
            }
            GameData.Instance.killBossCount++;
            SceneParticleController.Instance.PlayParticle("FX_siwang02", this.transform.position);

            // 死亡音效
            if (type == EnemyType.BossJingGang || type == EnemyType.BossMoJun)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.DeadHaMa);
            }
            else if (type == EnemyType.BossHuanYing || type == EnemyType.BossEMo)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.DeadHeMa);
            }
            else if (type == EnemyType.BossMoWang)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.DeadMoWang);
            }
            else if (type == EnemyType.BossSYJR)
            {
                AudioManger.Instance.PlaySound(AudioManger.SoundName.DeadSYJR);
            }
            // In the mode checked here, the music switches back to the game background after a
            // boss dies.
            if (SingletonBase<PlayerData>.Instance.IsWuJinGameMode())
            {
                AudioManger.Instance.StopMusic();
                AudioManger.Instance.PlayMusic(AudioManger.MusicName.GameBackground);
            }
        }
        CreateEnemyManager.Instance.RecycleEnemy(this);
        DropSceneItemManager.Instance.DropCoin(this.type, selfTransform.position, dropType, dropCount);
    }

    /// <summary>
    /// 检查是否出界
    /// </summary>
    public void CheckOutBounds()
    {
        // Recycles once x leaves the range -10 to 10 or y drops below -8.5, without going through
        // Dead, so no score or coins are awarded.
        Vector3 vPos = selfTransform.position;
        if (Mathf.Abs(vPos.x) > 10f || vPos.y < -8.5f)
        {
            CreateEnemyManager.Instance.RecycleEnemy(this);
        }
    }

    /// <summary>
    /// Runs for the enemy's whole life. On every sixth unpaused frame it checks bounds, and once
    /// the enter animation has started it counts down maxDelayEnterTime.
    /// </summary>
    protected IEnumerator IECheck()
    {
        while (true)
        {
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            checkCount++;
            yield return null;
            if (checkCount > 5)
            {
                CheckOutBounds();
                checkCount = 0;
            }
            // 等待出场动画
            if (this.isStartPlayEnterAnim)
            {
                // After the 4-second window runs out, an enemy that is still outside the view or
                // has an x scale below 0.5 is recycled.
                if ((this.maxDelayEnterTime <= 0f && this.isEnterView == false) || (this.maxDelayEnterTime <= 0f && this.transform.localScale.x < 0.5f))
                {
                    CreateEnemyManager.Instance.RecycleEnemy(this);
                }
                else
                {
                    this.maxDelayEnterTime -= Time.deltaTime;
                }
            }
        }
    }

    protected void OnEnable()
    {
        if (GameData.Instance == null)
        {
            return;
        }
        // Subscribing on enable and unsubscribing on disable means disabled enemies stop reacting
        // to pause changes; a null GameData skips both.
        GameData.Instance.IsPauseChangeEvent += this.PauseControl;
    }

    protected void OnDisable()
    {
        if (GameData.Instance == null)
        {
            return;
        }
        GameData.Instance.IsPauseChangeEvent -= this.PauseControl;
    }

    protected void PauseControl(bool isPause)
    {
        if (isPause)
        {
            this.animator.speed = 0f;
        }
        else
        {
            this.animator.speed = 1f;
        }
    }

    protected void SetHPProgress()
    {
        if (hpProgress == null)
        {
            return;
        }
        // An hp above maxHP hides the bar instead of showing a ratio above 1; hp 250 of 1000 sets
        // the bar to 0.25.
        if (hp <= maxHP)
        {
            hpProgress.SetProgress(hp / maxHP);
        }
        else
        {
            hpProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps a next-fire time for each launcher, all starting at 0. On each unpaused frame, every
    /// launcher whose time has come is due. Of those, only the ones with the largest cool time
    /// fire, yet every due launcher moves its next time forward by its own cool time. With cool
    /// times 1 and 2: at time 0 only the 2-second one fires, at 1 the first fires, and at 2 only
    /// the second fires again.
    /// </summary>
    protected IEnumerator StartLaunch()
    {
        List<float> coolTimeList = EnemyValueData.Instance.GetCoolTime(id);
        List<float> timeStand = new List<float>();
        List<bool> isCanLaunch = new List<bool>();
        for (int i = 0; i < coolTimeList.Count; i++)
        {
            timeStand.Add(0f);
            isCanLaunch.Add(false);
        }
        float timeCal = 0f;
        while (true)
        {
            bool hasTimeUp = false;
            for (int i = 0; i < timeStand.Count; i++)
            {
                if (timeCal >= timeStand[i])
                {
                    isCanLaunch[i] = true;
                    hasTimeUp = true;
                }
                else
                {
                    isCanLaunch[i] = false;
                }
            }
            if (hasTimeUp)
            {
                float maxCool = float.MinValue;
                for (int i = 0; i < isCanLaunch.Count; i++)
                {
                    if (isCanLaunch[i] && maxCool < coolTimeList[i])
                    {
                        maxCool = coolTimeList[i];
                    }
                }
                for (int i = 0; i < isCanLaunch.Count; i++)
                {
                    if (isCanLaunch[i] && coolTimeList[i] == maxCool)
                    {
                        bulletLaunchList[i].Launch();
                    }
                    if (isCanLaunch[i])
                    {
                        timeStand[i] += coolTimeList[i];
                    }
                }
            }
            while (GameData.Instance.IsPause)
            {
                yield return null;
            }
            timeCal += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// 敌机类型
    /// </summary>
    public enum EnemyType
    {
        /// <summary>
        /// BeAttack and Dead treat every value other than Normal as a boss.
        /// </summary>
        Normal = 0,     // 普通小怪
        BossHuanYing,   // 幻影怪
        BossJingGang,   // 金刚怪
        BossMoJun,      // 魔军怪
        BossMoWang,     // 魔王
        BossEMo,        // 恶魔
        BossSYJR,       // 死亡军团
    }
}
