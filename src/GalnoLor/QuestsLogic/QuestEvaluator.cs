/*
 * Base for evaluators that can offer predicates and generate quests. The base Evaluate does
 * nothing and GenerateQuest returns null.
 */
using UnityEngine;
using System.Collections.Generic; // List

namespace GalnoLor.QuestsLogic {
	public class QuestEvaluator {
		protected float lastCommTime;
		public float commUpdateTime;
		
		public List<QuestPredicate> offering = new List<QuestPredicate>();
		
		/// <summary>
		/// Moves lastCommTime forward only once commUpdateTime has passed on QuestManager.time,
		/// then returns 0.
		/// </summary>
		public byte Communicate(QuestEvaluator[] buddies) {
			if (QuestManager.time - lastCommTime >= commUpdateTime) {
				lastCommTime = QuestManager.time;
			}
			return 0;
		}
		
		public virtual void Evaluate() {}
		
		public virtual Quest GenerateQuest(QuestEvaluator[] buddies) {
			return null;
		}
	} // QuestEvaluator
} // GalnoLor.QuestsLogic
