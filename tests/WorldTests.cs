// The world held by Data: locations, dog lairs, agent slots, per-type parameters, items.
using System;
using System.Collections.Generic;
using System.Linq;
using GalnoLor;
using UnityEngine;
using Xunit;

public class WorldTests : DogTest
{
	/// <summary>
	/// A Location that logs its id each time Update runs, which shows which location a frame
	/// updates.
	/// </summary>
	class Probe : Location
	{
		List<uint> log;
		public Probe(uint id, List<uint> log) : base(id, Vector3.zero, new Bounds()) { this.log = log; }
		public override void Update() { log.Add(id); }
	}

	class Crate : Item
	{
		/// <summary>
		/// A bare Item at a fixed position.
		/// </summary>
		public Crate(Vector3 p) { position = p; }
	}

	[Fact]
	public void Data_MakesLocationPerKordonChild_ThreeLairs_UpdatedOnePerStep()
	{
		Transform k = Cubes(5);
		Data d = Add<Data>("Data");
		Application.RunFor(1f);
		Assert.Equal(5u, d.numLocations);
		for (int i = 0; i < 5; i++)
		{
			Location l = d.locations[i];
			Vector3 p = k.GetChild(i).position;
			// Each child of the kordon root becomes the location whose id equals the child's
			// index.
			Assert.Equal((uint)i, l.id);
			Near(p, l.GetPosition());
			Near(p, l.bounds.center);
			Near(new Vector3(2f, 6f, 6f), l.bounds.size);
		}
		// Three of the five locations are dog lairs.
		Assert.Equal(3, d.locations.Count(l => l is DogsLocation));
		var log = new List<uint>();
		for (uint i = 0; i < 5; i++) d.locations[i] = new Probe(i, log);
		for (int i = 0; i < 12; i++) Application.RunFrame();
		Assert.Equal(12, log.Count);
		// One location updates per frame, cycling through ids 0 to 4 and wrapping, such as 3, 4,
		// 0, 1.
		for (int i = 1; i < 12; i++) Assert.Equal((log[i - 1] + 1) % 5, log[i]);
	}

	[Fact]
	public void Lairs_EachSpawnOneDogNormalAtTwoSeconds()
	{
		Cubes(3);
		Data d = Add<Data>("Data");
		Application.RunFor(1.9f);
		Assert.Equal(0u, d.numAgents);
		Application.RunFor(2f);
		// By 3.9 s each of the three lairs has spawned its first dog at the 2 s mark.
		Assert.Equal(3u, d.numAgents);
		foreach (DogsLocation l in d.locations)
		{
			Assert.IsType<DogNormal>(Assert.Single(l.bitches));
			Assert.Same(l, l.bitches[0].location);
			Assert.Equal(2f, l.updatePeriod);
		}
	}

	// Count + draw below 5 spawns; a full lair waits 10 s; a failed creation is not counted.
	[Fact]
	public void Lair_OneTryPerPeriod_RandomTerm_CapOfFive_FailedCreationSkipped()
	{
		Add<Data>("Data", x => x.maxAgents = 7);
		var dice = new Draw(0);
		// The shared random source is replaced with a fixed draw, whose value v is changed below,
		// so each spawn roll is known.
		Data.random = dice;
		var a = new DogsLocation(0, Vector3.zero, new Bounds());
		var b = new DogsLocation(1, Vector3.zero, new Bounds());
		// Sets the shared clock, runs one update of the lair and returns its dog count.
		Func<DogsLocation, float, int> at = (l, t) => { Data.time = t; l.Update(); return l.bitches.Count; };
		Assert.Equal(0, at(a, 1.9f));
		// With the draw at 0, one dog is added at each 2 s step, and nothing is added between
		// steps, as at 3.9.
		Assert.Equal(1, at(a, 2f));
		Assert.Equal(1, at(a, 3.9f));
		for (int i = 2; i <= 5; i++) Assert.Equal(i, at(a, 2f * i));
		Assert.Equal(10f, a.updatePeriod);
		// At 30 s the full lair adds nothing.
		Assert.Equal(5, at(a, 30f));
		dice.v = 4;
		// The draw is 4 and the lair has no dogs, and 0 + 4 is below 5, so lair b spawns. At 34
		// the sum is 1 + 4 = 5, so nothing spawns.
		Assert.Equal(1, at(b, 32f));
		Assert.Equal(1, at(b, 34f));
		dice.v = 3;
		// 1 + 3 = 4 spawns a second dog, which brings the world to its seven-agent cap.
		Assert.Equal(2, at(b, 36f));
		dice.v = 0;
		// A draw of 0 would allow a spawn, but creation fails at the cap. The count stays at 2 and
		// the period stays at 2 s.
		Assert.Equal(2, at(b, 38f));
		Assert.Equal(2f, b.updatePeriod);
	}

	[Fact]
	public void CreateNewAgent_IdsInOrder_FreedIdsReusedAfterDeathAndDeleteTime()
	{
		Data d = Add<Data>("Data", x => { x.maxAgents = 3; x.deleteTime = 1f; });
		// CreateNewAgent returns null for the Player type.
		Assert.Null(d.CreateNewAgent(AgentTypes.Player, Vector3.zero, null));
		Agent[] a = { New(AgentTypes.Dog), New(AgentTypes.DogWeak), New(AgentTypes.DogStrong) };
		Assert.IsType<Dog>(a[0]);
		Assert.IsType<DogWeak>(a[1]);
		Assert.IsType<DogStrong>(a[2]);
		for (uint i = 0; i < 3; i++)
		{
			Assert.Equal(i, a[i].id);
			Assert.Same(a[i], d.agents[i]);
		}
		Assert.Equal((ushort)AgentTypes.DogWeak, d.GetAgentType(1));
		// An unknown id reads as type 0.
		Assert.Equal(0, d.GetAgentType(uint.MaxValue));
		// All three slots are taken, so a fourth agent is refused.
		Assert.Null(New(AgentTypes.DogNormal));
		d.DeleteAgent(0);
		d.DeleteAgent(2);
		Application.RunFor(2f);
		// A deleted slot stays blocked until its agent dies and deleteTime has passed. At 0.9 s
		// after the deaths it is still blocked; at 1.1 s it is free.
		Assert.Null(New(AgentTypes.DogNormal));
		a[0].OnHit(1000f, HitType.Wound, uint.MaxValue);
		a[2].OnHit(1000f, HitType.Wound, uint.MaxValue);
		Application.RunFor(0.9f);
		Assert.Null(New(AgentTypes.DogNormal));
		Application.RunFor(0.2f);
		Agent b = New(AgentTypes.DogNormal), c = New(AgentTypes.Dog);
		// Freed ids are handed out lowest first, 0 and then 2.
		Assert.Equal(0u, b.id);
		Assert.Equal(2u, c.id);
		Assert.Same(b, d.agents[0]);
		Assert.Equal((ushort)AgentTypes.DogNormal, d.GetAgentType(0));
		// All three slots are full again.
		Assert.Null(New(AgentTypes.Dog));
	}

	[Fact]
	public void DogTypes_ShareOneParameterSetPerType_WithTheirImmunityAndRank()
	{
		Add<Data>("Data");
		Agent dog = New(AgentTypes.Dog), weak = New(AgentTypes.DogWeak), n1 = New(AgentTypes.DogNormal),
			n2 = New(AgentTypes.DogNormal), strong = New(AgentTypes.DogStrong);
		AgentParametersByType byType = AgentParametersByType.Instance;
		Assert.Same(n1.parameters, n2.parameters);
		Assert.Same(byType.GetParameters(AgentTypes.DogNormal), n1.parameters);
		Assert.Same(byType.GetParameters(AgentTypes.Dog), dog.parameters);
		Assert.IsType<DogParameters>(dog.parameters);
		Assert.IsType<DogWeakParameters>(weak.parameters);
		Assert.IsType<DogNormalParameters>(n1.parameters);
		Assert.IsType<DogStrongParameters>(strong.parameters);
		Agent[] all = { dog, weak, n1, strong };
		Assert.Equal(new[] { 0, 0, 401, 801 }, all.Select(x => x.parameters.rank));
		foreach (Agent x in all) x.OnHit(15f, HitType.Wound, 0);
		// The same 15-point wound leaves each type with different health, so the damage taken
		// depends on the type's parameters.
		Assert.Equal(new short[] { 92, 89, 92, 95 }, all.Select(x => x.health));
	}

	[Fact]
	public void Item_FollowsHolderUntilDropped_LocationsHoldPointsAndAgents()
	{
		Add<Data>("Data");
		Agent a = New(AgentTypes.DogNormal);
		var item = new Crate(new Vector3(1f, 2f, 3f));
		item.OnTakedBy(a);
		Assert.Equal(ItemState.InHands, item.state);
		a.AddTarget(G(120f, 100f));
		a.moving = true;
		a.moveTime = 2f;
		a.startMoveTime = 5f;
		Data.time = 6f;
		// Time 6 is halfway through the 2 s move that started at 5. The held item reports its
		// holder's position.
		Near(a.GetPosition(), item.GetPosition());
		Assert.InRange(item.GetPosition().x, 109f, 111f);
		var loc = new Location(0, Vector3.zero, new Bounds(new Vector3(110f, -17f, 100f), new Vector3(4f, 4f, 4f)));
		Assert.True(Location.AgentInLoc(loc, a));
		item.OnDroped();
		Assert.Equal(ItemState.Fly, item.state);
		Assert.Null(item.subjectAgent);
		// Dropping the item clears the holder, and the item reports its own stored position again.
		Near(new Vector3(1f, 2f, 3f), item.GetPosition());
		Data.time = 7f;
		// By time 7 the move is over and the agent has left the box.
		Assert.False(Location.AgentInLoc(loc, a));
		Assert.False(Location.AgentInLoc(null, a));
		Assert.False(Location.AgentInLoc(loc, null));
		// A point on the box edge counts as inside: 112 is exactly the centre plus half the size,
		// while 112.1 is outside.
		Assert.True(Location.InLoc(loc, new Vector3(112f, -15f, 98f)));
		Assert.False(Location.InLoc(loc, new Vector3(112.1f, -17f, 100f)));
		Assert.False(Location.InLoc(null, new Vector3(110f, -17f, 100f)));
	}
}
