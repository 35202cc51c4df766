/*
 * Owns the shared agent slots, the location list, the static clock and the random generator.
 * Update copies realtimeSinceStartup into time each frame, and every agent timer reads that value.
 * Awake allocates the slots and starts MakeDLocations. That coroutine builds one Location per
 * child of a scene object found by name, turns maxDogLocations distinct random ones into
 * DogsLocation, then updates one location per fixed step forever. CreateNewAgent issues sequential
 * ids up to maxAgents and after that reuses freed ids; DeleteAgent only queues an id, and the
 * Start loop frees it once the slot is empty or its agent has been dead for deleteTime.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GalnoLor;
using UnityEngine;
using LeopotamGroup.Common;
namespace GalnoLor
{
	public class Data : UnitySingleton<Data>
	{
		//config parameters
		public uint maxAgents = 1000;
		public float deleteTime = 30f;
		public int maxDogLocations = 3;

		//variables
		public uint numAgents;
		public Agent[] agents;
		Queue <uint> freeSlots;
		List <uint> preparedToDelete;
		public static System.Random random;
		
		//location stuff
		public Location[] locations;
		public uint numLocations;
		
		///TIME
		public static float time;
		
		protected override void Awake()
		{
			base.Awake();
			agents = new Agent[maxAgents];
			freeSlots = new Queue<uint>();
			preparedToDelete = new List<uint>();
			random = new System.Random();
			StartCoroutine("MakeDLocations");
		}
		
		private IEnumerator MakeDLocations()
		{
			// The scene search is put off to the next frame instead of running inside Awake.
			yield return 0;
			
			GameObject cordon = GameObject.Find("KordonOriginal");
			int n = cordon.transform.childCount;
			locations = new Location[n];
			Transform cordontransform = cordon.transform;

			for (int i = 0; i < n; ++i)
			{
				Transform cordonTChild = cordontransform.GetChild(i);
				Renderer cordonTChildRenderer = cordonTChild.GetComponent<Renderer>();
				// The bounds height is stretched by 1.5; for example, a renderer 4 units tall gets
				// bounds 6 units tall.
				locations[i] = new Location((uint)i,
					cordonTChild.position,
					new Bounds(cordonTChildRenderer.bounds.center, new Vector3(cordonTChildRenderer.bounds.size.x, cordonTChildRenderer.bounds.size.y * 1.5f, cordonTChildRenderer.bounds.size.z))
				);
			}
			
			numLocations = (uint)n;
			
			List <uint> templist = new List <uint>(); 
			
			// Draws until it has the required number of distinct indices, one draw per frame, so
			// maxDogLocations must not exceed numLocations or the loop never ends.
			while (templist.Count < maxDogLocations)
			{
				uint randomnum = (uint)UnityEngine.Random.Range(0, (int)numLocations);
				if (!templist.Contains(randomnum))
				{
					templist.Add(randomnum);
				}
				
				yield return 0;
			}
			
			foreach (uint i in templist)
			{
				// Each chosen slot is replaced in place, keeping its index, position and bounds.
				locations[i] = new DogsLocation(i, locations[i].GetPosition(), locations[i].bounds);
			}
			
			templist.Clear();
			
			while (true)
			{
				
				// Updates one location per fixed step, so with n locations each one is updated
				// once every n steps.
				for (uint i = 0; i < numLocations; ++i)
				{
					locations[i].Update();
					yield return new WaitForFixedUpdate();
				}
			}
			
		}
		
		public Agent CreateNewAgent(AgentTypes type, Vector3 position, Location location)
		{
			if ((ushort)type == 0) return null;
			Agent agent = null;
			
			// Until the cap is reached the id is simply the running count; after that only ids
			// released by Start can be issued, and null is returned when there are none.
			if (numAgents < maxAgents)
			{
				switch (type)
				{
					case AgentTypes.Dog:
					agent = new Dog(numAgents, position, location);
						break;
					case AgentTypes.DogNormal:
					agent = new DogNormal(numAgents, position, location);
						break;
					case AgentTypes.DogWeak:
					agent = new DogWeak(numAgents, position, location);
						break;
					case AgentTypes.DogStrong:
					agent = new DogStrong(numAgents, position, location);
						break;
				}
				++numAgents;
			}
			else
			{
				if (freeSlots.Count > 0)
				{
					uint id = freeSlots.Dequeue();
					switch (type)
					{
						case AgentTypes.Dog:
						agent = new Dog(id, position, location);
							break;
						case AgentTypes.DogNormal:
						agent = new DogNormal(id, position, location);
							break;
						case AgentTypes.DogWeak:
						agent = new DogWeak(id, position, location);
							break;
						case AgentTypes.DogStrong:
						agent = new DogStrong(id, position, location);
							break;
					}
				}
				else
				{
					return null;
				}
			}
			
			// The agent is stored at the index of its id, replacing the previous occupant of a
			// recycled slot.
			agents[agent.id] = agent;
			
			return agent;
		}

		public void DeleteAgent(uint id)
		{
			preparedToDelete.Add(id);
		}

		IEnumerator Start()
		{
			while (true)
			{
				for (int i = 0; i < preparedToDelete.Count; ++i)
				{
					Agent agent = agents[preparedToDelete[i]];
					// Both times come from realtimeSinceStartup; with deleteTime 30, an agent that
					// died at 100 s is freed on the first pass at or after 130 s.
					if ((agent == null)||((agent.health <= 0) && (Time.realtimeSinceStartup - agent.deadTime >= deleteTime)))
					{
						freeSlots.Enqueue(preparedToDelete[i]);
						preparedToDelete.RemoveAt(i);
					}
				}
				yield return new WaitForFixedUpdate();
			}
		}
		protected override void OnDestroy()
		{
			this.StopAllCoroutines();
			
			agents = null;
			locations = null;

			base.OnDestroy();
		}
		
		public void Update()
		{
			time = Time.realtimeSinceStartup;
		}
		public ushort GetAgentType(uint id)
		{
			// uint.MaxValue stands for no agent and maps to type 0.
			if (id == uint.MaxValue) return 0;
			return (ushort)agents[id].type;
		}
	}
}
