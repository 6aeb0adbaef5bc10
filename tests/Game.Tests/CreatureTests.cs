/*
 * Puts creatures on a rock floor near a player with health and checks the behaviour trees (wander,
 * hostile, fly), death with its rewards and loot, the spawner's limit, and FollowController with
 * EnemyAttack. Every test starts from World, which builds the player and the terrain. Creature and
 * Ai add a creature facing +z. Ai also picks the tree by library and name and sets attack damage
 * and experience to 10, the numbers the tests read back as 90 player health and 10 experience.
 * Movement is judged by distances and angles over simulated seconds.
 */
using System;
using System.Collections.Generic;
using Blocksters.MathLib;
using Blocksters.Terrain.chunk;
using UnityEngine;
using Xunit;

/// <summary>Creatures (jobs 26-29): behaviour trees, death, spawning, FollowController and EnemyAttack.</summary>
public class CreatureTests : IDisposable
{
	/// <summary>
	/// Set by World for the test body and its helpers.
	/// </summary>
	TerrainLoader terrain;
	PlayerHealth player;

	public CreatureTests() { EngineHost.Reset(); }
	public void Dispose() { EngineHost.Reset(); }

	/// <summary>The player at pos, on a started terrain with a rock floor at y 59 (x, z -8..8) far above its hills.</summary>
	void World(Vector3 pos)
	{
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		go.transform.position = pos;
		player = Scene.Health(go, Scene.Settings());
		terrain = Scene.Terrain(go.transform);
		Scene.Floor(terrain, 8);
	}

	/// <summary>A creature (Health 100 with its bar and labels, AICharacterMotor) facing +z at pos.</summary>
	static GameObject Creature(Vector3 pos)
	{
		GameObject go = Scene.Creature(pos, 100).gameObject;
		go.AddComponent<AICharacterMotor>().lookat = Quaternion.identity;
		return go;
	}

	static BehaviourController Ai(Vector3 pos, BehaviourController.LibraryType library, string tree)
	{
		BehaviourController ai = Creature(pos).AddComponent<BehaviourController>();
		ai.libraryType = library;
		ai.tree = tree;
		ai.attackDamage = 10;
		ai.experienceGain = 10;
		return ai;
	}

	[Fact]
	public void AWanderingCreatureWalksAndTurns()
	{
		World(new Vector3(0.5f, 60, -6));
		// Seed 2 makes the wander's random choices repeatable.
		UnityEngine.Random.seed = 2;
		BehaviourController ai = Ai(new Vector3(0.5f, 60, 0.5f), BehaviourController.LibraryType.Terrestrial, "Wander");
		// The first 0.1 s runs before the start position and facing are taken. The next second
		// must move the creature more than a unit across the ground and turn it more than a
		// degree.
		EngineHost.Run(0.1f);
		Vector3 start = ai.transform.position;
		Quaternion facing = ai.transform.rotation;
		EngineHost.Run(1);
		Assert.True(new Vector3(ai.transform.position.x - start.x, 0, ai.transform.position.z - start.z).magnitude > 1);
		Assert.True(Quaternion.Angle(facing, ai.transform.rotation) > 1);
	}

	[Fact]
	public void AHostileCreatureClosesInAttacksThePlayerAndEvadesWhenHurt()
	{
		World(new Vector3(6.5f, 60, 0.5f));
		BehaviourController ai = Ai(new Vector3(0.5f, 60, 0.5f), BehaviourController.LibraryType.Wild, "Hostile");
		// Turns faster, since the player is 6 units along +x, off the creature's +z facing.
		ai.GetComponent<AICharacterMotor>().rotationSpeed = 5;
		// Steps 0.05 s at a time for up to 5 s and stops at the first hit. That hit takes 10, the
		// attackDamage Ai set.
		for (int i = 0; i < 100 && player.curHealth == 100; i++)
			EngineHost.Step(0.05f);
		Assert.Equal(90, player.curHealth);
		Assert.True((player.transform.position - ai.transform.position).magnitude <= ai.attackRange);

		// At 20 of 100 health the creature evades. In the second after a 1.5 s wait, it opens the
		// gap by more than a unit.
		ai.GetComponent<Health>().curHealth = 20;
		EngineHost.Run(1.5f);
		float distance = (player.transform.position - ai.transform.position).magnitude;
		EngineHost.Run(1);
		Assert.True((player.transform.position - ai.transform.position).magnitude > distance + 1);
	}

	/// <summary>
	/// Placed on the Quests-tagged object, it records each name passed in a GetKilled message.
	/// </summary>
	public class KillLog : MonoBehaviour
	{
		public List<string> kills = new List<string>();
		void GetKilled(string name) { kills.Add(name); }
	}

	[Fact]
	public void AtZeroHealthItDiesGivesExperienceTellsTheQuestsAndDropsLoot()
	{
		World(new Vector3(0.5f, 60, -6));
		Experience experience = player.gameObject.AddComponent<Experience>();
		// Disabled, yet the kill still raises curExp, which is all this test reads.
		experience.enabled = false;
		experience.label = new GameObject("Level").AddComponent<UILabel>();
		experience.expBar = new GameObject("Bar");
		GameObject quests = new GameObject("Quests");
		quests.tag = "Quests";
		KillLog log = quests.AddComponent<KillLog>();
		GameObject loot = new GameObject("Loot");
		Loot lootItem = loot.AddComponent<Loot>();
		// Loot is disabled on the prefab, which is copied once per drop; the test counts Loot
		// instances, and the prefab itself does not count.
		lootItem.enabled = false;
		lootItem.countLabel = loot.AddComponent<UILabel>();
		EngineHost.MakePrefab(loot);
		BehaviourController ai = Ai(new Vector3(0.5f, 60, 0.5f), BehaviourController.LibraryType.Terrestrial, "Wander");
		Health.LootDrop[] drops = { new Health.LootDrop { prefab = loot, count = 1 } };
		ai.GetComponent<Health>().loot = drops;
		EngineHost.Run(0.2f);
		// Dropping health by 100 reaches zero. Within 0.3 s the creature is destroyed, which
		// Unity's overloaded == reports as null. The player gains 10 experience, the quests hear
		// "Wolf", and one loot copy appears.
		ai.GetComponent<Health>().AddjustCurrentHealth(-100);
		EngineHost.Run(0.3f);
		Assert.True(ai == null);
		Assert.Equal(10, experience.curExp);
		Assert.Equal(new[] { "Wolf" }, log.kills);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(Loot)));

		UnityEngine.Object.Destroy(quests);	// with no Quests object, as while the scene unloads, loot still drops
		Health wolf = Ai(new Vector3(0.5f, 60, 2.5f), BehaviourController.LibraryType.Terrestrial, "Wander").GetComponent<Health>();
		wolf.loot = drops;
		EngineHost.Run(0.2f);
		wolf.AddjustCurrentHealth(-100);
		EngineHost.Run(0.3f);
		// Two copies now: one from the first kill and one from this one.
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType(typeof(Loot)).Length);
	}

	[Fact]
	public void ABirdRestsFliesAndLands()
	{
		World(new Vector3(0.5f, 60, -6));
		// After 3.5 s at rest the bird is flying. It covers more than 3 units in the next second
		// and has landed within 4 more.
		BehaviourController bird = Ai(new Vector3(0.5f, 60, 0.5f), BehaviourController.LibraryType.Byrds, "Fly");
		AICharacterMotor motor = bird.GetComponent<AICharacterMotor>();
		EngineHost.Run(3.5f);
		Assert.True(motor.flying.flying);
		Vector3 start = bird.transform.position;
		EngineHost.Run(1);
		Assert.True(Vector3.Distance(start, bird.transform.position) > 3);
		EngineHost.Run(4);
		Assert.False(motor.flying.flying);
	}

	[Fact]
	public void ASpawnerKeepsToItsLimitOfLiveCreatures()
	{
		World(new Vector3(0.5f, 60, -6));
		GameObject mob = new GameObject("Mob");
		mob.AddComponent<AICharacterMotor>().lookat = Quaternion.identity;
		EngineHost.MakePrefab(mob);
		MOBManagement mobs = GameObject.FindGameObjectWithTag("MOBManager").AddComponent<MOBManagement>();
		mobs.mobs = new[] { mob };
		mobs.terrain = terrain;
		mobs.limit = 2;
		// Two spawner blocks on the floor, at (0, 59, 0) and (4, 59, 4).
		terrain.world[0, 59, 0] = terrain.world[4, 59, 4] = new Block(BlockTypes.MonsterSpawner);
		var spawner = new MOBManagement.SpawnParams { mobId = 0, spawnerPos = new Vector3i(0, 59, 0) };
		// Three tries from one spawner with a limit of 2 make only two children.
		for (int i = 0; i < 3; i++)
			mobs.SendMessage("TrySpawn", spawner);
		Assert.Equal(2, mobs.transform.childCount);
		// Destroy takes effect at the end of the frame, so the 0.02 s step must run before the
		// next try can see one live creature.
		UnityEngine.Object.Destroy(mobs.GetComponentInChildren<AICharacterMotor>().gameObject);
		EngineHost.Step(0.02f);
		// One more from the first spawner and one from the second make three, above the limit of
		// 2, so the limit holds per spawner position.
		mobs.SendMessage("TrySpawn", spawner);
		mobs.SendMessage("TrySpawn", new MOBManagement.SpawnParams { mobId = 0, spawnerPos = new Vector3i(4, 59, 4) });
		Assert.Equal(3, mobs.transform.childCount);
	}

	[Fact]
	public void FollowControllerChasesAndFleesAndEnemyAttackHitsOnItsCooldown()
	{
		// The player is 6 units along +z, straight ahead of the wolf.
		World(new Vector3(0.5f, 60, 6.5f));
		GameObject wolf = Creature(new Vector3(0.5f, 60, 0.5f));
		FollowController follow = wolf.AddComponent<FollowController>();
		follow.player = player.transform;
		EnemyAttack attack = wolf.AddComponent<EnemyAttack>();
		attack.target = player.gameObject;
		attack.attackDamage = 10;
		// A 5 s cooldown lets exactly one 10-point hit through in the first second.
		attack.coolDown = 5;
		EngineHost.Run(1);
		Assert.Equal(FollowController.EnemyState.Chasing, follow.state);
		Assert.Equal(90, player.curHealth);
		// At 10 health the wolf turns Scared and moves away, so its distance after the second
		// half-second exceeds its distance after the first.
		wolf.GetComponent<Health>().curHealth = 10;
		EngineHost.Run(0.5f);
		float near = Vector3.Distance(wolf.transform.position, player.transform.position);
		EngineHost.Run(0.5f);
		Assert.Equal(FollowController.EnemyState.Scared, follow.state);
		Assert.True(Vector3.Distance(wolf.transform.position, player.transform.position) > near);
	}
}
