/*
 * Matches the normal dog's four slots value for value except the second argument, which drops from
 * 0.15 to 0.1; slot 0 still differs from slots 1-3 in its first and third values.
 */
using UnityEngine;


namespace GalnoLor
{
	// Sequence attack weak dog attack param.
	public sealed class DogAttackParamsWeak: AttackParams
	{
		public DogAttackParamsWeak()
		{
			standAttack0 = new AttackParamsStruct(0.35f, 0.1f, 30.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack1 = new AttackParamsStruct(0.45f, 0.1f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack2 = new AttackParamsStruct(0.45f, 0.1f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack3 = new AttackParamsStruct(0.45f, 0.1f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
		}
	}    
}
