/*
 * Fills the four stand-attack slots inherited from AttackParams; slot 0 uses 0.35 and 30 where
 * slots 1-3 share 0.45 and 50, and every slot uses 0.15, the same Vector3, Vector4 and 1.8.
 */
using UnityEngine;


namespace GalnoLor
{
	// Sequence attack normal dog attack param.
	public sealed class DogAttackParamsNormal: AttackParams
	{
		public DogAttackParamsNormal()
		{
			standAttack0 = new AttackParamsStruct(0.35f, 0.15f, 30.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack1 = new AttackParamsStruct(0.45f, 0.15f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack2 = new AttackParamsStruct(0.45f, 0.15f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack3 = new AttackParamsStruct(0.45f, 0.15f, 50.0f, new Vector3(1.0f, 0.1f, 0.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
		}
	}     
}
