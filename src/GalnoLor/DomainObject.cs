/*
 * Base for located objects: a numeric id and an overridable position read.
 */
using UnityEngine;


namespace GalnoLor
{
	public class DomainObject  
	{
		public uint id;
		protected Vector3 position;

		
		public virtual Vector3 GetPosition()
		{
			return position;
		}
	}
}
