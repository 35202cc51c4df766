/*
 * Quest that starts while the player lives, fails on death, and is done after num counted kills of
 * agent types 2, 3 or 4. Its reward predicate holds num×1000, so 5 gives 5000.
 */
using UnityEngine;

[System.Serializable]
public sealed class Q_KillDogs : GalnoLor.QuestsLogic.Quest {
	public Q_KillDogs(int num) : base("Kill " + num + " dogs") {

		startConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
			new QP_PlayerAlive()
		};

		doneConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
			new QP_NumAgentsDead(new ushort[] {2,3,4}, num)
		};

		failureConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
			new QP_PlayerDead()
		};

		effects = new GalnoLor.QuestsLogic.QuestPredicate[] {
			new QP_NumMoneyAdded(uint.MaxValue, num*1000) // игрок!
		};
	}
}
