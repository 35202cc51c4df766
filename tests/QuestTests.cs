/*
 * Checks the quest manager and its predicates by killing dogs, broadcasting drinks and money, and
 * setting the player's health. Quests builds a scene with the player at (100, 0, 100), sounds, the
 * height map, an empty KordonOriginal and Data before QuestManager, so the quests start against a
 * complete scene. Predicates are built on their own and read with IsTrue after each event.
 */
using System.Linq;
using GalnoLor;
using GalnoLor.QuestsLogic;
using UnityEngine;
using Xunit;

public class QuestTests : FxScene
{
	static QuestManager Quests()
	{
		Player(new Vector3(100, 0, 100));
		Sounds();
		HeightMap();
		new GameObject("KordonOriginal");
		Add<Data>("Data");
		return Add<QuestManager>("QuestManager");
	}

	static Agent Dog(AgentTypes t)
	{
		return Data.Instance.CreateNewAgent(t, Vector3.zero, null);
	}

	static void Kill(Agent a, uint who)
	{
		while (a.health > 0) a.OnHit(40f, HitType.Wound, who);
	}

	static void Drink(AgentTypes t)
	{
		// Creates a dog of that type and sends its id with the message.
		Messenger.Broadcast<uint>("Yargh!", Dog(t).id);
	}

	static void Health(short h)
	{
		// Sets the player's health through reflection, by property name, as a short.
		typeof(PlayerManager).GetProperty("health").SetValue(PlayerManager.Instance, h, null);
	}

	[Fact]
	public void FiveKills_StartKillMoreWithHowlsAndSpawns_TwoDrinksFinishDrunkDogs()
	{
		QuestManager m = Quests();
		Application.RunFor(0.1f);
		Quest[] q = m.quests.ToArray();
		// After 0.1 s quests 0 and 2 have started and 1 waits, with two objective sounds playing.
		Assert.Equal(new[] { QuestState.Started, QuestState.WaitingForStart, QuestState.Started }, q.Select(x => x.state).ToArray());
		Assert.Equal(2, Playing("PDA_objective").Count);
		// Five kills cycling through types 2, 3 and 4, then two drinks.
		for (int i = 0; i < 5; i++) Kill(Dog((AgentTypes)(2 + i % 3)), uint.MaxValue);
		Drink(AgentTypes.DogWeak);
		Drink(AgentTypes.DogStrong);
		Application.RunFor(0.5f);
		// Quests 0 and 2 are done and dropped from the list; quest 1 has started.
		Assert.Equal(new[] { QuestState.Done, QuestState.Started, QuestState.Done }, q.Select(x => x.state).ToArray());
		Assert.Equal(new[] { q[1] }, m.quests);
		Assert.Equal("Now, kill 2014 dogs!", q[1].name);
		Assert.Equal(2, Playing("PDA_news").Count);
		Assert.Equal(6, Playing("howl").Count);
		// Six howls play within 14.2 units of the player.
		foreach (AudioSource s in Playing("howl")) Assert.InRange((s.transform.position - new Vector3(100, 0, 100)).magnitude, 0f, 14.2f);
		Application.RunFor(2f);
		Assert.Single(Playing("PDA_objective"));
		Data d = Data.Instance;
		Assert.InRange(d.numAgents, 17u, 21u);
		// Indices 0 to 6 are the seven dogs this test made, so from 7 on only spawned dogs remain:
		// types 2 to 4, inside the x and z ranges checked.
		for (uint i = 7; i < d.numAgents; i++)
		{
			Assert.InRange((int)d.agents[i].type, 2, 4);
			Assert.InRange(d.agents[i].GetPosition().x, -1f, 690f);
			Assert.InRange(d.agents[i].GetPosition().z, -1f, 1400f);
		}
	}

	[Fact]
	public void PlayerDeath_FailsQuestsBeforeDoneAndDropsThem()
	{
		QuestManager m = Quests();
		Application.RunFor(0.1f);
		Quest[] q = m.quests.ToArray();
		Drink(AgentTypes.DogWeak);
		Drink(AgentTypes.DogNormal);
		Health(0);
		Application.RunFor(0.5f);
		// Death fails the started quests and drops them; the waiting one stays.
		Assert.Equal(new[] { QuestState.Fail, QuestState.WaitingForStart, QuestState.Fail }, q.Select(x => x.state).ToArray());
		Assert.Equal(new[] { q[1] }, m.quests);
		Assert.Equal(2, Playing("PDA_news").Count);
	}

	[Fact]
	public void Predicates_TrueAndFalseCases()
	{
		Player(Vector3.zero);
		Add<Data>("Data");
		Agent a = Dog(AgentTypes.DogNormal);
		var alive = new QP_AgentAlive(a);
		var dead = new QP_AgentDead(a);
		Assert.True(alive.IsTrue());
		Assert.False(dead.IsTrue());
		Assert.False(new QP_AgentAlive(null).IsTrue());
		Assert.False(new QP_AgentDead(null).IsTrue());
		var kills = new QP_NumAgentsDead(new ushort[] { 2, 3 }, 2);
		// The first kill is by killer 7; the later ones use uint.MaxValue.
		Kill(a, 7);
		Assert.False(alive.IsTrue());
		Assert.True(dead.IsTrue());
		Kill(Dog(AgentTypes.Dog), uint.MaxValue);
		Kill(Dog(AgentTypes.DogStrong), uint.MaxValue);
		Kill(Dog(AgentTypes.DogWeak), uint.MaxValue);
		Assert.False(kills.IsTrue());
		Kill(Dog(AgentTypes.DogNormal), uint.MaxValue);
		Assert.True(kills.IsTrue());
		var drunk = new QP_NumAgentsDrunk(new ushort[] { 2 }, 1);
		Drink(AgentTypes.DogNormal);
		// A DogNormal drink leaves the count false; the DogWeak drink makes it true.
		Assert.False(drunk.IsTrue());
		Drink(AgentTypes.DogWeak);
		Assert.True(drunk.IsTrue());
		var money = new QP_NumMoneyAdded(uint.MaxValue, 2000);
		Messenger.Broadcast<uint, int>("Money Added", 5u, 5000);
		Messenger.Broadcast<uint, int>("Money Added", uint.MaxValue, 1000);
		// Only money added for uint.MaxValue counts: 5000 for id 5 is ignored, and two adds of
		// 1000 reach 2000.
		Assert.False(money.IsTrue());
		Messenger.Broadcast<uint, int>("Money Added", uint.MaxValue, 1000);
		Assert.True(money.IsTrue());
		kills.Dispose();
		drunk.Dispose();
		money.Dispose();
		var quest = new Quest("q");
		var done = new QP_QuestDone(quest);
		Assert.False(done.IsTrue());
		quest.state = QuestState.Fail;
		// True only for a Done quest; a failed or null quest gives false.
		Assert.False(done.IsTrue());
		quest.state = QuestState.Done;
		Assert.True(done.IsTrue());
		Assert.False(new QP_QuestDone(null).IsTrue());
		Assert.True(new QP_PlayerAlive().IsTrue());
		Assert.False(new QP_PlayerDead().IsTrue());
		Health(0);
		Assert.False(new QP_PlayerAlive().IsTrue());
		Assert.True(new QP_PlayerDead().IsTrue());
	}
}
