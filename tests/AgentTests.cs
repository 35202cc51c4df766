// Dog agents: life on MobAnimator's worker thread, LOD and view sector, hits and death.
using System;
using System.Collections.Generic;
using GalnoLor;
using UnityEngine;
using Xunit;

// Helpers of the dog tests; the MobAnimator queues are static, so they are emptied around each test.
public abstract class DogTest : SceneTest, IDisposable
{
	/// <summary>
	/// Height the Kordon tests give the player, and the y at which MobTests expects a near dog's
	/// model to stand, so it has to match the loaded kordon height map at the points used.
	/// </summary>
	protected const float Ground = -17.06697f;

	// Data.time is static and outlives the scene: a stale value would stall the first agent ticks.
	protected DogTest()
	{
		Drain();
		Data.time = 0f;
		// Runs after the base constructor has reset the scene, so G and CreateNewAgent get ground
		// points from the kordon map.
		HeightMap();
	}

	/// <summary>
	/// Because DogTest lists IDisposable again, the interface maps to this method and not to the
	/// hidden SceneTest.Dispose; base.Dispose resets the scene first, then the static queues and
	/// clock are cleared.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		Drain();
		Data.time = 0f;
	}

	protected static void Drain()
	{
		while (MobAnimator.needToDelete.Count > 0) MobAnimator.needToDelete.Dequeue();
		while (MobAnimator.needToInstant.Count > 0) MobAnimator.needToInstant.Dequeue();
		while (MobAnimator.animate.Count > 0) MobAnimator.animate.Dequeue();
	}

	// Dice that always give v, within the asked range.
	protected class Draw : System.Random
	{
		public int v;
		public Draw(int v) { this.v = v; }
		/// <summary>
		/// Never returns more than max - 1, so Draw(99).Next(60) gives 59 and Draw(60).Next(100)
		/// gives 60.
		/// </summary>
		public override int Next(int max) { return Math.Min(v, max - 1); }
		/// <summary>
		/// Clamps v into [min, max - 1]: Draw(60).Next(70, 100) gives 70, Draw(60).Next(0, 50)
		/// gives 49.
		/// </summary>
		public override int Next(int min, int max) { return Math.Max(min, Math.Min(v, max - 1)); }
	}

	/// <summary>
	/// Projects (x, 0, z) onto the loaded height map, so agents and expected targets sit on the
	/// ground.
	/// </summary>
	protected static Vector3 G(float x, float z) { return HeightMapManager.Instance.GetPoint(new Vector3(x, 0f, z)); }

	protected static Agent New(AgentTypes type, float x = 100f, float z = 100f)
	{
		return Data.Instance.CreateNewAgent(type, G(x, z), null);
	}

	protected static void Near(Vector3 e, Vector3 a, float tol = 0.001f)
	{
		Assert.True(Vector3.Distance(e, a) <= tol, e + " vs " + a);
	}

	// Runs frames until done (then one more, so the worker's writes settle), false on timeout.
	protected static bool Until(Func<bool> done, float seconds)
	{
		// The deadline is wall-clock time, not Data.time, so slow frames leave fewer frames before
		// the timeout; a condition already true still gets the settling frame.
		float end = Time.realtimeSinceStartup + seconds;
		while (!done())
		{
			if (Time.realtimeSinceStartup >= end) return false;
			Application.RunFrame();
		}
		Application.RunFrame();
		return true;
	}

	protected static bool Playing(string clip)
	{
		// Scans the sources named Sound_0 up to maxSourcesNum - 1 and answers true at the first
		// playing one whose clip has that name.
		for (int i = 0; i < SoundManager.maxSourcesNum; i++)
		{
			AudioSource s = GameObject.Find("Sound_" + i).GetComponent<AudioSource>();
			if (s.isPlaying && s.clip.name == clip) return true;
		}
		return false;
	}

	// "KordonOriginal" with n cubes of size (2, 4, 6).
	protected static Transform Cubes(int n)
	{
		Transform k = new GameObject("KordonOriginal").transform;
		for (int i = 0; i < n; i++)
		{
			var c = new GameObject("Loc" + i);
			c.AddComponent<MeshRenderer>();
			c.transform.position = new Vector3(300f + 30f * i, 0f, 700f);
			c.transform.localScale = new Vector3(2f, 4f, 6f);
			c.transform.parent = k;
		}
		return k;
	}

	// A kordon-like scene without lairs: player, sounds, height map, locations, Data, Animations, MobAnimator.
	protected static MobAnimator Kordon(Vector3 player)
	{
		Player(player);
		// Seeds the static positions with the player's spot, so the first agent checks already see
		// it.
		MobAnimator.playerPosition = player;
		MobAnimator.camPos = player;
		Sounds();
		Cubes(3);
		Add<Data>("Data", d => d.maxDogLocations = 0);
		var clips = new AnimationClip[10];
		// Ten looping one-second clips a0 to a9; a model plays clip "a" + anim.
		for (int i = 0; i < 10; i++) clips[i] = new AnimationClip { name = "a" + i, length = 1f, wrapMode = WrapMode.Loop };
		Add<Animations>("Animations", a => {
			a.anims = clips;
			// Eighty entries, eight per clip index, each a single frame on its own 1/80 strip of
			// the texture, so animationInt 8 * anim + sector indexes this table and a quad's uv.x
			// times 80 gives the entry back.
			a.animations = new Animations.AgentAnimation[80];
			for (int i = 0; i < 80; i++)
				a.animations[i] = new Animations.AgentAnimation { fps = 12f, wid = 256f,
					frames = new[] { new Animations.Frame { xMin = i / 80f, xMax = (i + 1) / 80f, yMin = 0f, yMax = 1f } } };
		});
		var prefabs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			var go = new GameObject("Dog" + i);
			var model = go.AddComponent<AgentModel>();
			var anim = go.AddComponent<Animation>();
			foreach (AnimationClip c in clips) anim.AddClip(c, c.name);
			new GameObject("Body").AddComponent<MeshRenderer>().transform.parent = go.transform;
			// Head and spine colliders are tagged Agent; MobTests checks that the clone renames
			// them after the agent id.
			model.headCollider = Part("Head", go);
			model.spineCollider = Part("Spine", go);
			go.MakePrefab();
			prefabs[i] = go;
		}
		// MobAnimator gets its mesh filter, renderer and prefabs before its Awake runs.
		return Add<MobAnimator>("Mobs", m => {
			m.gameObject.AddComponent<MeshFilter>();
			m.gameObject.AddComponent<MeshRenderer>();
			m.mobPrefabs = prefabs;
		});
	}

	static Collider Part(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.tag = "Agent";
		go.transform.parent = parent.transform;
		return go.AddComponent<BoxCollider>();
	}
}

public class AgentTests : DogTest
{
	[Fact]
	public void Dog_WandersWalkingThenRunning_GrowlsFromAfar_RushesPlayerWhenNear()
	{
		// The player starts far beyond the 283-unit band of the CheckLod test, so the dog only
		// wanders.
		Kordon(new Vector3(600f, Ground, 1300f));
		Transform player = PlayerManager.Instance.transform;
		// Every draw is 60, or max - 1 when that is smaller, which makes the first leg a walk to
		// (60, 60).
		var dice = new Draw(60);
		Data.random = dice;
		Vector3 start = G(55f, 60f), a = G(60f, 60f), b = G(99f, 99f);
		Agent d = Data.Instance.CreateNewAgent(AgentTypes.DogNormal, start, null);
		Assert.True(Until(() => d.moving, 3f));
		Assert.Equal(2, d.anim);
		Assert.Equal(1.45f, d.curSpeed);
		Near(a, d.targetPoint);
		// moveTime is distance over speed: the leg from start to a at 1.45 units per second.
		Assert.Equal(Vector3.Distance(start, a) / 1.45f, d.moveTime, 3);
		Assert.True(d.morale > 1f && d.satiety < 1f && d.radiation < 1f && d.psyHealth == 1f);
		float arrival = d.startMoveTime + d.moveTime;
		// From here every draw is 99, giving the next leg: a run at 6.3 to (99, 99), begun within
		// 1.5 s of reaching a.
		dice.v = 99;
		Assert.True(Until(() => d.anim == 1, 8f));
		Assert.InRange(d.startMoveTime, arrival, arrival + 1.5f);
		Assert.Equal(6.3f, d.curSpeed);
		Near(b, d.targetPoint);
		Assert.Equal(Vector3.Distance(a, b) / 6.3f, d.moveTime, 3);
		// About 103 units from the dog at (99, 99), inside band 3 of the CheckLod test.
		player.position = G(200f, 80f);
		Assert.True(Until(() => Playing("bdog_distant"), 3f));
		Assert.Equal(3, d.lod);
		// Eight units away puts the dog in band 2, where it runs at the player's current position.
		player.position = d.GetPosition() + new Vector3(8f, 0f, 0f);
		Assert.True(Until(() => Playing("bdog_attack"), 3f));
		Assert.Equal(2, d.lod);
		Near(player.position, d.targetPoint);
		Assert.True(d.moving);
	}

	// Only a change from 3 or 4 to below 3 rushes the player; the sounds need a draw above 50.
	[Fact]
	public void LodChange_RushesOnlyWhenComingNear_SoundsOnlyOnHighDraw()
	{
		Add<Data>("Data");
		Sounds();
		Data.random = new Draw(50);
		Agent d = New(AgentTypes.DogNormal);
		var orders = SoundManager.Instance.soundsOrders;
		MobAnimator.playerPosition = new Vector3(110f, Ground, 100f);
		// lod is set by hand and Update is called directly, one second of Data.time per tick, so
		// no frame or worker runs.
		Data.time = 1f;
		d.lod = 3;
		d.Update();
		// Band 3 only wanders, to the draw's point (50, 50).
		Near(G(50f, 50f), d.targetPoint);
		Data.time = 2f;
		d.lod = 2;
		d.Update();
		// The rush starts at the tick's own time.
		Near(MobAnimator.playerPosition, d.targetPoint);
		Assert.True(d.moving);
		Assert.Equal(2f, d.startMoveTime);
		Data.random = new Draw(99);
		Data.time = 3f;
		d.lod = 3;
		// Going away, 2 to 3, keeps the old target and queues no sound even with a draw of 99.
		d.Update();
		Near(MobAnimator.playerPosition, d.targetPoint);
		Assert.Equal(0, orders.Count);
		Data.random = new Draw(51);
		MobAnimator.playerPosition = new Vector3(90f, Ground, 100f);
		Data.time = 4f;
		d.lod = 2;
		d.Update();
		Near(MobAnimator.playerPosition, d.targetPoint);
		Assert.Equal(1, orders.Count);
		// Type 1 is the index of bdog_attack in the clip groups Sounds builds.
		Assert.Equal(1, orders[0].type);
		// Orders expire maxTimeFromOrder (2 s) after their orderTime, the tick's time.
		Assert.Equal(4f, orders[0].orderTime);
		Assert.Equal(2f, orders[0].maxTimeFromOrder);
		Data.time = 5f;
		d.lod = 3;
		d.Update();
		// The 2-to-3 tick at time 5 queues nothing; the 3-to-4 tick at time 6 queues the second
		// order, at volume 0.15.
		Data.time = 6f;
		d.lod = 4;
		d.Update();
		Assert.Equal(2, orders.Count);
		Assert.Equal(0.15f, orders[1].volume);
		Assert.Equal(6f, orders[1].orderTime);
		Assert.Equal(2f, orders[1].maxTimeFromOrder);
	}

	[Fact]
	public void CheckLod_BandsBySquaredCameraDistance_QueuesModelSwaps()
	{
		Add<Data>("Data");
		Agent d = New(AgentTypes.DogNormal);
		Vector3 p = d.GetPosition();
		MobAnimator.playerPosition = p + new Vector3(5f, 0f, 0f);
		// Each probe moves the camera along x and advances Data.time by a second; without that
		// step CheckLod returns false, as the next call shows.
		Func<float, int> lod = x => {
			MobAnimator.camPos = p + new Vector3(x, 0f, 0f);
			Data.time += 1f;
			Assert.True(d.CheckLod());
			return d.lod;
		};
		// 283² = 80089 and 282.5² ≈ 79806 bound the 4/3 edge; 22.4² ≈ 501.8 and 22.3² ≈ 497.3
		// bound the 3/2 edge.
		Assert.Equal(4, lod(283f));
		Assert.False(d.CheckLod());
		Assert.Equal(3, lod(282.5f));
		Assert.Equal(3, lod(22.4f));
		Assert.Equal(0, MobAnimator.needToInstant.Count + MobAnimator.needToDelete.Count);
		Assert.Equal(2, lod(22.3f));
		// Entering band 2 queues the agent once for a model.
		Assert.Same(d, MobAnimator.needToInstant.Dequeue());
		Assert.Equal(2, lod(0f));
		Assert.Equal(3, lod(100f));
		Assert.Equal(4, lod(300f));
		// The three probes after that leave three entries in needToDelete and none in
		// needToInstant.
		Assert.Equal(3, MobAnimator.needToDelete.Count);
		Assert.Equal(0, MobAnimator.needToInstant.Count);
	}

	[Fact]
	public void CheckLod_PicksViewSectorFromAngleBetweenViewAndMove()
	{
		Add<Data>("Data");
		Agent d = New(AgentTypes.DogNormal);
		Vector3 p = d.GetPosition();
		MobAnimator.camPos = p + new Vector3(500f, 0f, 0f);
		MobAnimator.playerPosition = p + new Vector3(5f, 0f, 0f);
		d.anim = 2;
		// One move angle per sector, measured from +x in the xz plane; with anim 2 the entry is 8
		// * 2 + sector.
		int[] angles = { -25, -85, -112, -145, 150, 120, 95, 33 };
		for (int s = 0; s < 8; s++)
		{
			float r = angles[s] * Mathf.Deg2Rad;
			d.moveDir = new Vector3(Mathf.Cos(r), 0f, Mathf.Sin(r));
			// Cleared before each check, so the assertion shows this check set it.
			d.updateAnim = false;
			Data.time += 1f;
			d.CheckLod();
			Assert.Equal(16 + s, d.animationInt);
			Assert.True(d.updateAnim);
		}
		// With the player now on +z and the camera still on +x, a move along +z gives sector 0, so
		// the sector follows playerPosition and not camPos; the quad's corners sit 0.5 either side
		// along x, across the dog–player line.
		MobAnimator.playerPosition = p + new Vector3(0f, 0f, 5f);
		d.moveDir = new Vector3(0f, 0f, 1f);
		Data.time += 1f;
		d.CheckLod();
		Assert.Equal(16, d.animationInt);
		Near(new Vector3(0.5f, 0f, 0f), d.vert1);
		Near(new Vector3(-0.5f, 0f, 0f), d.vert2);
	}

	[Fact]
	public void OnHit_CutsHealthAndMorale_HurtSoundWhenNear_KillsOnceAtZero()
	{
		Add<Data>("Data");
		Sounds();
		Agent d = New(AgentTypes.DogNormal);
		var orders = SoundManager.Instance.soundsOrders;
		var kills = new List<string>();
		Callback<Agent, uint> onKill = (v, who) => kills.Add(v.id + ":" + who + ":" + v.dieing);
		Messenger.AddListener("AgentKilledBy", onKill);
		try
		{
			Data.time = 5f;
			// Before lod is set to 2, a hit queues no sound.
			d.OnHit(30f, HitType.Wound, 7);
			// A hit takes half its damage off health: 30 leaves 85, then 25.4 takes 12.7, and 72.3
			// is stored as 72.
			Assert.Equal(85, d.health);
			Assert.Equal(-2f, d.morale, 4);
			Assert.Equal(0, orders.Count);
			d.lod = 2;
			d.OnHit(25.4f, HitType.Wound, 7);
			Assert.Equal(72, d.health);
			// Morale falls by a tenth of the damage: -2 minus 2.54 is -4.54.
			Assert.Equal(-4.54f, d.morale, 3);
			// Type 2 is bdog_hurt and, below, type 4 is bdog_die in the clip groups Sounds builds.
			Assert.Equal(2, orders[0].type);
			// A 2-second move begun at time 5 is under way when the killing hit lands at time 6.
			d.AddTarget(G(120f, 100f));
			d.moving = true;
			d.moveTime = 2f;
			d.startMoveTime = 5f;
			Data.time = 6f;
			Vector3 p = d.GetPosition();
			d.OnHit(144f, HitType.Wound, 7);
			// Half of 144 is 72, which empties health; the message carries id 0, killer 7 and
			// dieing still false, so it goes out before the agent is marked dying.
			Assert.Equal(new[] { "0:7:False" }, kills);
			Assert.Equal(0, d.health);
			Assert.True(d.dieing && d.updateRightNow && !d.moving && !d.haveTarget);
			Assert.Equal(9, d.anim);
			Assert.Equal(6f, d.deadTime);
			Assert.Equal(4, orders[1].type);
			Data.time = 7f;
			// A second later the dog is still where it died, so death stopped the move.
			Near(p, d.GetPosition(), 0.1f);
			// A hit on a dead dog sends no second kill message, queues no sound and leaves health
			// at 0.
			d.OnHit(144f, HitType.Wound, 7);
			Assert.Single(kills);
			Assert.Equal(2, orders.Count);
			Assert.Equal(0, d.health);
		}
		finally
		{
			Messenger.RemoveListener("AgentKilledBy", onKill);
		}
	}
}
