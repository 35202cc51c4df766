/*
 * Singleton that owns the quest list and steps it from an endless coroutine. Waiting quests are
 * checked for start, running ones for failure, update and completion, and finished ones are
 * removed. The work is split across frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LeopotamGroup.Common;

namespace GalnoLor.QuestsLogic {
	public class QuestManager : UnitySingleton<QuestManager> {
		
		[SerializeField]
		public List<Quest> quests = new List<Quest>();
		
		public List<QuestEvaluator> evaluators = new List<QuestEvaluator>();
		
		private float lastTime;
		public static float time;

		protected override void Awake () {
			base.Awake();
			quests.Add(new Q_KillDogs(5));
			// Q_KillMoreDogsLol takes quests[0] as its prerequisite, so Q_KillDogs must be added
			// first.
			quests.Add(new Q_KillMoreDogsLol(2014, quests[0]));
			quests.Add(new Q_DrunkDogs(2));
		}
		
		protected override void OnDestroy() {
			quests.Clear();
			quests = null;
			evaluators.Clear();
			evaluators = null;
			base.OnDestroy();
		}
		
		IEnumerator Start() {
			while (true) {
				
				for (int i = 0; i < quests.Count;) {
					Quest curQuest = quests[i];
					
					if (curQuest.state == QuestState.WaitingForStart) {
						if (curQuest.CheckStartConditions()) {
							SoundManager.Instance.soundsOrders.Add(new AudioOrder("PDA_objective", Time.realtimeSinceStartup, 2, Camera.main.transform.position));
						}
					} else if (curQuest.state == QuestState.Done || curQuest.state == QuestState.Fail) {
						// The quest that moves into slot i is stepped in this same pass.
						quests.RemoveAt(i--);
					} else {
						// Failure is checked before done, so a quest whose failure and done
						// conditions both hold in the same pass fails.
						if (!curQuest.CheckFailureConditions()) {
							curQuest.Update();
							curQuest.CheckDoneConditions();
						}
					}
					++i;
					// After 0.1 s of real time since the last yield, the pass pauses for a frame
					// and resumes at the next quest.
					if (Time.realtimeSinceStartup - lastTime >= 0.1f) {
						yield return 0;
						lastTime = Time.realtimeSinceStartup;
					}
				}
				
				yield return new WaitForFixedUpdate();
			}
		}
		
		public void Update() {
			// The static time set here is what QuestEvaluator.Communicate reads.
			time = Time.realtimeSinceStartup;
		}
	}
} // namespace GalnoLor.QuestsLogic
