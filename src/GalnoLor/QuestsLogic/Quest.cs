/*
 * Holds one quest's three predicate lists and its state. Each Check method passes only when every
 * predicate in its list is true. On a pass it sets state and calls the matching virtual hook,
 * which subclasses override for side effects.
 */
using UnityEngine;
using System;
using LeopotamGroup.Common;

namespace GalnoLor.QuestsLogic {
	[Serializable]
	public class Quest {
		public string name;
		public QuestPredicate[] startConditions, doneConditions, failureConditions;
		public QuestPredicate[] effects;
		public QuestState state;
		
		public Quest (string name) {
			this.name = name;
		}
		
		public virtual bool IsApplicable() {
			return false;
		}
		
		/// <summary>
		/// An empty list counts as all true, so the quest moves to Started on the first check. A
		/// null list throws.
		/// </summary>
		public bool CheckStartConditions() {
			for (byte i = 0; i < startConditions.Length; ++i)
				if (!startConditions[i].IsTrue())
					return false;
			state = QuestState.Started;
			Started();
			return true;
		}

		public bool CheckDoneConditions() {
			for (byte i = 0; i < doneConditions.Length; ++i)
				if (!doneConditions[i].IsTrue())
					return false;
			state = QuestState.Done;
			Done();
			return true;
		}
		
		public bool CheckFailureConditions() {
			for (byte i = 0; i < failureConditions.Length; ++i)
				if (!failureConditions[i].IsTrue())
					return false;
			state = QuestState.Fail;
			Fail();
			return true;
		}

		public virtual void Started() {
			Debug.Log("Quest: "+ name +" started!");
		}
		
		/// <summary>
		/// Done and Fail queue the same PDA_news sound order at the main camera's position.
		/// </summary>
		public virtual void Done() {
			SoundManager.Instance.soundsOrders.Add(new AudioOrder("PDA_news", Time.realtimeSinceStartup, 2, Camera.main.transform.position));
		}
		
		public virtual void Fail() {
			SoundManager.Instance.soundsOrders.Add(new AudioOrder("PDA_news", Time.realtimeSinceStartup, 2, Camera.main.transform.position));
		}
		
		public virtual void Update() {}
	} // Quest
} // GalnoLor.QuestsLogic
