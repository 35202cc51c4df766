/*
 * Declares an empty QuestSchema and the Q_DrunkDogs quest, which is built like Q_KillDogs but
 * completed by drinks instead of kills.
 */
using UnityEngine;

namespace GalnoLor.QuestsLogic {
	public class QuestSchema {
	}
}

public sealed class Q_DrunkDogs : GalnoLor.QuestsLogic.Quest {
	public Q_DrunkDogs(int num) : base("Give " + num + " dogs a drink") {
		
		startConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_PlayerAlive()
		};
		
		doneConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_NumAgentsDrunk(new ushort[] {2,3,4}, num)
		};
		
		failureConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_PlayerDead()
		};
		
		// Reward predicate for agent id uint.MaxValue, so num 2 gives 2000.
		effects = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_NumMoneyAdded(uint.MaxValue, num*1000) // игрок!
		};
	}
}
