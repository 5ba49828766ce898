/*
 * Extends the base enemy with a looping action sequence. SetValue loads the animation list and
 * per-action bullet delays for id, and the first PlayStay starts IELoopAnimation alongside the
 * base stay animation. The loop plays each action's animation and, halfway through its lastTime,
 * advances to the next action, updating curBulletStartPos and curBulletDalayTime.
 * PlayAttackAnimate maps action ids to idle, Attack1 or Attack2.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


/// <summary>
/// BOSS类型敌人BOSS的基类
/// </summary>
public class BossEnemy : BaseEnemy
{
    protected List<EnemyValueData.AnimateStrut> animateList;
    private List<float> delayTimeList;
    // 子弹在Boss上发射的位置
    public Transform[] bulletStartPos;
    // 动作序列 BOSS 动作索引
    private int actionIndex = 0;

    // 当前子弹生成的坐标
    public Transform curBulletStartPos;

    // 当前子弹的延迟时间
    public float curBulletDalayTime;


    public override void SetValue()
    {
        base.SetValue();
        // The animation list must not be empty; IELoopAnimation indexes it and takes a modulo by
        // its count.
        this.animateList = EnemyValueData.Instance.GetAnimateList(this.id);
        this.delayTimeList = EnemyValueData.Instance.GetBulletDelay(this.id);
        // 重置动作序列的索引 默认设置为 0 ，这样每次都从起始点开始播放序列动作
        this.actionIndex = 0;

    }

    public override void PlayStay()
    {
        // Checked here as well as in the base method so that a second call does not start another
        // loop coroutine.
        if (this.hasPlayStayAnimate)
        {
            return;
        }
        base.PlayStay();
        this.StartCoroutine("IELoopAnimation");
    }


    /// <summary>
    /// 开启协程 循环动画 播放BOSS动作序列
    /// </summary>
    /// <returns></returns>
    private IEnumerator IELoopAnimation()
    {
        // anim.id selects the bullet start position, when bulletStartPos has that index, and the
        // animation played by PlayAttackAnimate; an out-of-range id keeps the previous start
        // position.
        EnemyValueData.AnimateStrut anim = this.animateList[this.actionIndex];
        // 子弹发射的坐标
        if (this.bulletStartPos.Length > anim.id)
        {
            this.curBulletStartPos = this.bulletStartPos[anim.id];
        }
        // 延迟时间
        if (this.delayTimeList.Count > this.actionIndex)
        {
            this.curBulletDalayTime = this.delayTimeList[this.actionIndex];
        }
        // Boss 不在进入视野后攻击时，立即开始攻击
        if (!this.isAttackEnterView)
        {
            // Started from the method rather than by name, so Unity's StopCoroutine calls by name
            // in the view trigger do not stop this loop.
            StartCoroutine(StartLaunch());
        }
        while (true)
        {
            this.PlayAttackAnimate(anim.id);
            float waitTime = anim.lastTime;//等待时间
            float cal = 0f;
            bool isCheck = false;
            // Waits the full lastTime but switches to the next action after half of it; with
            // lastTime 2, the next action is chosen at about 1 second and its animation starts at
            // 2 seconds. A lastTime of 0 still runs for a couple of frames until the switch
            // happens.
            while (cal < waitTime || !isCheck)
            {
                while (GameData.Instance.IsPause)
                {
                    yield return null;
                }
                if (cal > waitTime / 2 && isCheck == false)
                {
                    isCheck = true;
                    //索引++
                    this.actionIndex = (this.actionIndex + 1) % this.animateList.Count;
                    anim = this.animateList[this.actionIndex];
                    if (this.bulletStartPos.Length > anim.id)
                    {
                        this.curBulletStartPos = this.bulletStartPos[anim.id];
                    }
                    if (this.delayTimeList.Count > this.actionIndex)
                    {
                        this.curBulletDalayTime = this.delayTimeList[this.actionIndex];
                    }
                }
                cal += Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    /// <param name="actionId">动作ID</param>
    public override void PlayAttackAnimate(int actionId)
    {
        if (animManager == null)
        {
            return;
        }

        // Id 0, and any id other than 1 or 2, plays the idle transition.
        switch (actionId)
        {
            case 0:
                animManager.EnterToIdle();
                break;
            case 1:
                animManager.Attack1();
                break;
            case 2:
                animManager.Attack2();
                break;
            default:
                animManager.EnterToIdle();
                break;
        }
    }
}
