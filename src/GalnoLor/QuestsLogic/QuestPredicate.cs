/*
 * Base condition made of a type tag, a positive flag and an objects array of arguments. Subclasses
 * override IsTrue, and those that subscribe to Messenger unsubscribe in Dispose.
 */
using UnityEngine;
using System;

namespace GalnoLor.QuestsLogic {
	public class QuestPredicate : IDisposable {
		public QuestPredicateTypes name;
		public bool positive;
		
		public object[] objects;
		
		public QuestPredicate (QuestPredicateTypes name, bool positive) {
			this.name = name;
			this.positive = positive;
			this.objects = null;
		}
		
		public QuestPredicate (QuestPredicateTypes name, bool positive, object[] objects) {
			this.name = name;
			this.positive = positive;
			this.objects = objects;
		}
		
		public virtual bool IsTrue() {return false;}
		public virtual void Dispose() {}
	} // QuestPredicate
} // GalnoLor.QuestsLogic
