/*
 * Player predicates read PlayerManager.Instance.health: alive above 0 and dead at 0 or below, so
 * exactly one of the two is true.
 */
using UnityEngine;
using GalnoLor.QuestsLogic;

public class QP_PlayerAlive : QuestPredicate {
	public QP_PlayerAlive() : base(QuestPredicateTypes.PlayerDead, false) {}
	public override bool IsTrue() {
		return PlayerManager.Instance.health > 0;
	}
}

public class QP_PlayerDead : QuestPredicate {
	public QP_PlayerDead() : base(QuestPredicateTypes.PlayerDead, true) {}
	public override bool IsTrue() {
		return PlayerManager.Instance.health <= 0;
	}
} // QP_PlayerDead
