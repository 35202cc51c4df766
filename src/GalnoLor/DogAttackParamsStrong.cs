/*
 * Same slot layout as the normal dog, but every slot's second argument is 0.2, the third is ten
 * times larger (300, then 500), and the Vector3 points along z instead of x.
 */
using UnityEngine;


namespace GalnoLor
{
	// Sequence attack strong dog attack param.
	public sealed class DogAttackParamsStrong: AttackParams
	{
		public DogAttackParamsStrong()
		{
			standAttack0 = new AttackParamsStruct(0.35f, 0.2f, 300.0f, new Vector3(0.0f, 0.1f, 1.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack1 = new AttackParamsStruct(0.45f, 0.2f, 500.0f, new Vector3(0.0f, 0.1f, 1.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack2 = new AttackParamsStruct(0.45f, 0.2f, 500.0f, new Vector3(0.0f, 0.1f, 1.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
			standAttack3 = new AttackParamsStruct(0.45f, 0.2f, 500.0f, new Vector3(0.0f, 0.1f, 1.0f), new Vector4(-0.5f, 0.5f, -1.0f, 1.0f), 1.8f);
		}
	}     
}
