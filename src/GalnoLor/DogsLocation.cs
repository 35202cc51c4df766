/*
 * A location that, on a timed Update, spawns normal dogs into its own list until it holds
 * maxDogsToSpawn.
 */
using System.Collections.Generic;
using LeopotamGroup.Common;
using UnityEngine;


namespace GalnoLor
{
	public sealed class DogsLocation : Location
	{
		public int rank = 0;
		
		public List<Dog> bitches = new List<Dog>();
		public bool canSpawn = true;
		public int maxDogsToSpawn = 5;
		
		
		public DogsLocation(uint _id, Vector3 _position, Bounds _bounds) : base(_id, _position, _bounds)
		{
			type = LocationTypes.DogsLocation;
		}

		public override void Update()
		{
			if(updateRightNow || Data.time - lastUpdateTime >= updatePeriod)
			{
				updateRightNow = false;
				// A fuller list spawns less often: if Next(5) draws 0 to 4, an empty list always
				// spawns, two dogs spawn only on draws 0-2, and five never do.
				if(canSpawn && bitches.Count + Data.random.Next(maxDogsToSpawn) < maxDogsToSpawn)
				{
					Dog bitch = UnitySingleton<Data>.Instance.CreateNewAgent(AgentTypes.DogNormal, GetPosition(), this) as Dog;
					if(bitch != null)
						bitches.Add(bitch);
				}
				// Only an exact full count slows polling to 10; any other count polls every 2.
				if(bitches.Count == maxDogsToSpawn) updatePeriod = 10.0f;
				else updatePeriod = 2.0f;
				
				lastUpdateTime = Data.time;
			}
		}
	}
}
