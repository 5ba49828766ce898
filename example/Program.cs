using System;
using System.Linq;
using UnityEngine;

// Plays the engine's part: builds the scene, spawns a normal enemy and a boss through CreateEnemyManager,
// runs frames, sends the physics triggers and the path clip's end event, and hits them as the player's
// bullets would.
Scene.Build();
GameData data = GameData.Instance;

BaseEnemy enemy = CreateEnemyManager.Instance.CreateEnemy("Enemy02", new Vector3(1f, 4f, 0f));
Print("Enemy02 spawned", enemy);
Scene.Run(0.5f);
Scene.Send(enemy, "OnTriggerEnter", "ViewCollider");
Scene.Run(4f);
Print("Enemy02 in view, firing for 4 s", enemy);
Scene.Send(enemy, "OnTriggerEnter", "Player");
Console.WriteLine($"The player touched Enemy02: player HP {data.HP}");
enemy.transform.localPosition = new Vector3(3f, -2f, 0f);
enemy.gameObject.SendMessage("PlayStayAnima");
Scene.Run(0.25f);
Console.WriteLine($"Enemy02's path ended: anchored at {enemy.parentAnchor.position}, playing {enemy.animator.playing}");
enemy.BeAttack(60f);
Print("Enemy02 hit for 60", enemy);
enemy.BeAttack(60f);
Print("Enemy02 hit for 60", enemy);

BaseEnemy boss = CreateEnemyManager.Instance.CreateEnemy("Boss01", new Vector3(0f, 5f, 0f));
Print("Boss01 spawned", boss);
Scene.Run(0.5f);
Scene.Send(boss, "OnTriggerEnter", "ViewCollider");
boss.gameObject.SendMessage("PlayStayAnima");
Scene.Run(4f);
Print("Boss01 in its action loop for 4 s", boss);
boss.BeAttack(600f);
Scene.Run(0.5f);
Console.WriteLine($"Boss01 below half HP: boss gift shown {BossGift.Instance.gameObject.activeSelf}");
Scene.Send(boss, "OnTriggerEnter", "EnergySphere");
Print("Boss01 hit by an energy sphere", boss);
Console.WriteLine("The pool spawned: " + string.Join(", ", CreateEnemyManager.Instance.enemyPool.spawned.GroupBy(t => t.gameObject.name).Select(g => $"{g.Key} x{g.Count(t => t.gameObject.activeSelf)} live/{g.Count()}")));

static void Print(string what, BaseEnemy enemy)
{
    GameData data = GameData.Instance;
    AudioClip sound = AudioManger.Instance.soundSource.clip;
    Console.WriteLine($"{what}: HP {enemy.hp}/{enemy.maxHP}, active {enemy.gameObject.activeSelf}; score {data.score}, coin {data.curCoin}, kills {data.KillEnemyCount}, boss kills {data.killBossCount}, last sound {sound?.name ?? "none"}");
}
