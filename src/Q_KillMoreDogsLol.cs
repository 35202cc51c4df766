/*
 * On start, queues six sound orders around the player. On each Update it then announces the
 * objective once after 2 s and spawns agents one at a time until numDogs exist.
 */
using UnityEngine;
using GalnoLor;
using LeopotamGroup.Common;

/// <summary>
/// Starts only after the given quest is done, spawns numDogs agents across the map and finishes
/// after num kills of types 2 to 4.
/// </summary>
public sealed class Q_KillMoreDogsLol : GalnoLor.QuestsLogic.Quest {
	int numDogs;
	/// <summary>
	/// Minimum seconds between spawns, so 0.2 allows at most five per second.
	/// </summary>
	float spawnSpeed = 0.2f;
	int numSpawned;
	float lastSpawnTime;
	float startTime;
	bool announcePending = true;
	public Q_KillMoreDogsLol(int num, GalnoLor.QuestsLogic.Quest doneQuest)
		: base("Now, kill " + num + " dogs!")
	{
		// The same num sets both spawns and required kills, and QuestManager passes 2014.
		numDogs = num;
		startConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_PlayerAlive(),
		new QP_QuestDone(doneQuest)
		};
		
		doneConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_NumAgentsDead(new ushort[] {2,3,4}, num)
		};
		
		failureConditions = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_PlayerDead()
		};
		
		effects = new GalnoLor.QuestsLogic.QuestPredicate[] {
		new QP_NumMoneyAdded(uint.MaxValue, num*10) // игрок!
		};
	}

	public override void Started() {
		Vector3 playerPos = PlayerManager.Instance.CachedTransform.position;
		float soundStartTime = Time.realtimeSinceStartup;
		// Each order shares one start time and uses a random spot up to 10 units from the player
		// on x and z.
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		SoundManager.Instance.soundsOrders.Add(new AudioOrder(13, soundStartTime, 2, playerPos+new Vector3(Random.Range(-10f,10f), 0, Random.Range(-10f,10f))));
		// Set here so Update's 2 s announcement delay counts from the quest's start.
		startTime = Time.realtimeSinceStartup;
		base.Started();
	}

	public override void Update() {
		if (announcePending && Time.realtimeSinceStartup - startTime >= 2) {
			SoundManager.Instance.soundsOrders.Add(new AudioOrder("PDA_objective", Time.realtimeSinceStartup, 2, Camera.main.transform.position));
			Debug.Log("=)");
			announcePending = false;
		}
		// lastSpawnTime starts at 0, so the first spawn needs only 0.2 s of real time since
		// startup. QuestManager calls Update at most once per pass.
		if (numSpawned < numDogs && Time.realtimeSinceStartup - lastSpawnTime >= spawnSpeed) {
			// Integer Random.Range excludes its upper bound, so types are 2 to 4, matching the
			// done condition. GetPoint places the random x, z spot on the heightmap.
			Data.Instance.CreateNewAgent((GalnoLor.AgentTypes) Random.Range(2, 5),
				HeightMapManager.Instance.GetPoint(new Vector3(Random.Range (0f, 690f), 0, Random.Range (0f, 1400f))), null);
			++numSpawned;
			lastSpawnTime = Time.realtimeSinceStartup;
		}
	}
}
