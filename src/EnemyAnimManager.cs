using UnityEngine;

/// <summary>
/// 敌人模型动画
/// </summary>
public class EnemyAnimManager : MonoBehaviour
{
    public void Init()
    {
        Play("Init");
    }

    public void Enter()
    {
        Play("Enter");
    }

    public void EnterToIdle()
    {
        Play("EnterToIdle");
    }

    public void Attack1()
    {
        Play("Attack1");
    }

    public void Attack2()
    {
        Play("Attack2");
    }

    private void Play(string state)
    {
        GetComponent<Animator>().Play(state);
    }
}
