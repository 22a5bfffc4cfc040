// The host's part, as Unity plays it: start the player, set up a pool in the scene, run frames.
using System;
using TORRIREX.Utils;
using UnityEngine;
using UnityStandIn;

PreEvent.PreStart += () => Console.WriteLine("PreEvent: PreStart");
Player.Start("Assets/Scenes/Main.unity", typeof(PrefabPool).Assembly);

var reference = ScriptableObject.CreateInstance<PrefabPoolReference>();
reference.name = "Bullets";
reference.Prefab = new GameObject("Bullet");
reference.StartSize = 2;
reference.SetAsChildMode = PrefabPoolReference.ChildMode.Always;

// As a scene would hold it: the fields are set before the pool's Awake.
var poolObject = new GameObject("BulletPool");
poolObject.SetActive(false);
var pool = poolObject.AddComponent<PrefabPool>();
pool.PoolReference = reference;
poolObject.SetActive(true);
Console.WriteLine("Pool of " + reference.getPrefabPool().PoolReference.name + " is up");

var bullets = new[] { pool.GetPrefab(), pool.GetPrefab(), pool.GetPrefab() };
foreach (var bullet in bullets)
    Console.WriteLine("Out: " + bullet.name + " #" + bullet.GetInstanceID() + ", active: " + bullet.activeSelf);

pool.Claim(bullets[0]);
pool.Claim(bullets[1], 0.5f);
Console.WriteLine("Claimed #" + bullets[0].GetInstanceID() + " at once, active: " + bullets[0].activeSelf);

for (int frame = 1; frame <= 6; frame++)
{
    Player.Frame(0.125f);
    Console.WriteLine("t=" + Player.time + "s: #" + bullets[1].GetInstanceID() + " active: " + bullets[1].activeSelf);
}

pool.ClaimAll();
GameObject again;
pool.TryGetPrefab(out again);
Console.WriteLine("All claimed; taken again: #" + again.GetInstanceID());
