/*
 * True once the given quest's state is Done, and false for a null quest, so it can gate another
 * quest's start.
 */
using UnityEngine;
using GalnoLor.QuestsLogic;

public class QP_QuestDone : QuestPredicate {
	public QP_QuestDone(Quest quest) : base(QuestPredicateTypes.QuestDone, false) {
		objects = new object[] { quest };
	}
	
	public override bool IsTrue(){
		Quest quest = objects[0] as Quest;
		if (quest != null && quest.state == QuestState.Done)
			return true;
		return false;
	}
} // QP_QuestDone
