/*
 * Base location: a bounds box with agent and item lists, static null-safe containment checks, and
 * an empty Update that subclasses override using lastUpdateTime, updatePeriod and updateRightNow.
 */
using System.Collections.Generic;
using UnityEngine;	
	
	
namespace GalnoLor
{
	public class Location : DomainObject
	{
		public LocationTypes type;
		
		public Bounds bounds;

		public List<Agent> agents = new List<Agent>();
		public List<Item> items = new List<Item>();

		protected float lastUpdateTime = 0.0f;
		public float updatePeriod = 2.0f;
		public bool updateRightNow = false;


		// Constructors.
		public Location(uint _id, Vector3 _position, Bounds _bounds)
		{
			id = _id;
			position  = _position;
			bounds    = _bounds;
		}


		// Methods.
		public static bool InLoc(Location location, Vector3 position)
		{
			 return location != null && location.bounds.Contains(position);
		}
		
		
		public static bool AgentInLoc(Location location, Agent agent)
		{
			// Returns false when either argument is null, otherwise tests the agent's GetPosition
			// against the box.
			return location != null && agent != null && location.bounds.Contains(agent.GetPosition());
		}
		
		
		// Virtual
		public virtual void Update()
		{
		}
	}
}
