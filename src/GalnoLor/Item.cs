/*
 * An item whose position follows its holding agent while InHands; taking sets holder and InHands,
 * dropping sets Fly and clears the holder, so position falls back to the stored field.
 */
using UnityEngine;


namespace GalnoLor
{
	public class Item : DomainObject
	{
		public ItemType type = ItemType.None;
		
		public ItemState state = ItemState.None;
		
		public Agent subjectAgent = null;
		
		
		public override Vector3 GetPosition()
		{
			if(state == ItemState.InHands && subjectAgent != null)
				return subjectAgent.GetPosition();
			return position;
		}
		
		
		public void OnTakedBy(Agent agent)
		{
			state = ItemState.None;
			subjectAgent = agent;
			state = ItemState.InHands;
		}
		
		
		public void OnDroped()
		{
			state = ItemState.Fly;
			subjectAgent = null;
		}
	}
}
