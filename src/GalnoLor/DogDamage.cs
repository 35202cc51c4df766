using UnityEngine;


namespace GalnoLor
{
	// Damage resists of normal dog parts.
	public sealed class DogDamage: AgentDamage
	{
		/// <summary>
		/// Each body part holds a two-component multiplier; the neck has the largest second
		/// component, 1.5, and the head the largest first, 2.0.
		/// </summary>
		public DogDamage()
		{
			def = new Vector2(0.5f, 0.2f);
			spine = new Vector2(1.0f, 0.5f);
			neck = new Vector2(1.0f, 1.5f);
			head = new Vector2(2.0f, 0.5f);
		}
	}
}
