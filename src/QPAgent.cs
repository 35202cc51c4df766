/*
 * Agent predicates. Two check one agent's health, and two count Messenger events for agents of
 * given types until a target number is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GalnoLor;
using GalnoLor.QuestsLogic;

public sealed class QP_AgentAlive : QuestPredicate {
	/// <summary>
	/// Tagged AgentDead with positive false, and true only while the agent is non-null with health
	/// above 0.
	/// </summary>
	public QP_AgentAlive(Agent agent) : base(QuestPredicateTypes.AgentDead, false) {
		objects = new DomainObject[] { agent };
	}
	
	public override bool IsTrue(){
		Agent agent = objects[0] as Agent;
		return agent != null && agent.health > 0;
	}
}

public sealed class QP_AgentDead : QuestPredicate {
	public QP_AgentDead(Agent agent) : base(QuestPredicateTypes.AgentDead, true) {
		objects = new DomainObject[] { agent };
	}
	
	public override bool IsTrue(){
		Agent agent = objects[0] as Agent;
		return agent != null && agent.health <= 0;
	}
}


public class QP_NumAgentsDead : QuestPredicate {
	List<ushort> types;
	int numTypes;
	public bool inited;
	public int curDead;
	
	public QP_NumAgentsDead(ushort[] type, int num) : base(QuestPredicateTypes.AgentDead, true) {
		numTypes = type.Length;
		// objects holds the boxed types followed by the boxed int target. Types {2,3,4} and num 5
		// give {2,3,4,5}, and the target is read back at objects[numTypes].
		objects = new object[numTypes+1];
		types = new List<ushort>(type);
		for (ushort i = 0; i < numTypes; ++i)
			objects[i] = type[i];
		objects[numTypes] = num;
		// Counting begins here at construction, not when the owning quest starts, and continues
		// until Dispose removes the listener.
		Messenger.AddListener<Agent,uint>("AgentKilledBy", AgentKilledByAgent);
	}
	
	public override bool IsTrue() {
		if (curDead >= (int)objects[numTypes])
			return true;
		return false;
	}
	
	public override void Dispose() {
		Messenger.RemoveListener<Agent,uint>("AgentKilledBy", AgentKilledByAgent);
		base.Dispose();
	}
	
	public void AgentKilledByAgent(Agent victim, uint killer) {
		// Only kills whose killer id is uint.MaxValue and whose victim type is in the list are
		// counted.
		if (killer == uint.MaxValue && victim != null && types.Contains((ushort)victim.type))
			++curDead;
	}
}

public class QP_NumAgentsDrunk : QuestPredicate {
	List<ushort> types;
	int numTypes;
	public bool inited;
	int curDrunk;
	
	public QP_NumAgentsDrunk(ushort[] type, int num) : base(QuestPredicateTypes.AgentDrunk,true) {
		numTypes = type.Length;
		objects = new object[numTypes+1];
		types = new List<ushort>(type);
		for (ushort i = 0; i < numTypes; ++i)
			objects[i] = type[i];
		objects[numTypes] = num;
		Messenger.AddListener<uint>("Yargh!", AgentDrunked);
	}
	
	public override bool IsTrue() {
		if (curDrunk >= (int)objects[numTypes])
			return true;
		return false;
	}
	
	public override void Dispose() {
		Messenger.RemoveListener<uint>("Yargh!", AgentDrunked);
		base.Dispose();
	}
	
	public void AgentDrunked(uint agent) {
		// Counts a drink when the agent's type, looked up by id, is in the list.
		if (types.Contains(Data.Instance.GetAgentType(agent)))
			++curDrunk;
	}
}
