/*
 * Fills every AgentParameters field with dog defaults; the variant parameter classes call this
 * constructor and then override a few values. Agent reads some of these fields directly: the x
 * component of the run and walk forward velocities, the stat drift coefficients, moraleHitQuant,
 * immunities and several sound names. DogAttackParams supplies four stand attacks, and each
 * variant replaces it with its own set.
 */
using System;
using UnityEngine;
namespace GalnoLor
{
	[Serializable]
	public class DogParameters : AgentParameters
	{
		public DogParameters() : base()
		{
			minSpeed = 1.0f;
			maxSpeed = 1.5f;
			searchSpeed = 0.5f;
			locationChooseInterval = 900.0f;
			
			spawnItems = new SpawnInventoryItem[]
			{
				new SpawnInventoryItem(InventoryItemName.mutant_dog_tail, 0.2f)
			};
			
			weaponType = 2;
			detectorType = 1;
			
			panicThreshold = 0.1f;
			
			crashSpeedMin = 10f;
			crashSpeedMax = 30f;
			collisionDamageFactor = 0.1f;
			
			mass = 40f;
			
			// StartMove uses only x as the speed: walking covers 29 units in 20 s.
			velocityWalkFwdNormal = new Vector4(1.45f, 3.0f, 0.20f, 1.5f);
			velocityWalkFwdDamaged = new Vector4(1.3f, 1.0f, 0.2f, 1.0f);
			
			// Running uses x = 6.3, so the same 29 units take about 4.6 s.
			velocityRunFwdNormal  = new Vector4(6.3f, 2.6f, 0.21f, 1.0f);
			velocityRunFwdDamaged = new Vector4(4.5f, 1.0f, 0.18f, 1.0f);
			
			velocityWalkBwdNormal = new Vector4(1.45f, 3.0f, 0.20f, 1.5f);
			velocityWalkBwdDamaged = new Vector4(1.3f, 1.0f, 0.2f, 1.0f);
			
			velocityRunBwdNormal  = new Vector4(6.3f, 2.6f, 0.21f, 1.0f);
			velocityRunBwdDamaged = new Vector4(4.5f, 1.0f, 0.18f, 1.0f);

			accelCalm = 2.5f;
			accelAggressive = 14.5f;

			minAttackDist = 1.9f;
			maxAttackDist = 2.4f;

			hitType = HitType.Wound;
			
			//Star Attack Start
			asMinDist = 1.2f;
			asStep = 0.4f;
			
			//Jump Down Start
			jumpFactor = 1.7f;
			jumpDelay = 4000.0f;
			jumpMinDist = 4.5f;
			jumpMaxDist = 3.0f;
			jumpMaxAngle = 0.5f;
			jumpTraceDist = 1.0f;
			
			// Update subtracts hungerCoeff × updatePeriod; at 0.5 s that is 0.00005 per step, so
			// satiety falls from 1.0 to 0.5 in 10000 steps.
			hungerCoeff = 0.0001f;
			
			// Removes 0.000005 per 0.5 s step, and Update never lets radiation go below 0.
			radiationCoeff = 0.00001f;
			
			satietyPowerCoeff = 0.005f;
			
			satietyHealthCoeff = 0.005f;
			
			satietyCriticalLvl = -1.0f;
			

			radiationHealthCoef = 0.01f;
			
			// Adds 0.005 per 0.5 s step, with no upper limit in Update.
			moraleCoeff = 0.01f;
			
			healthHitPart = 1.0f;
			
			powerHitPart = 1.0f;
			
			// Adds 0.05 per 0.5 s step, capped at 1.0 by Update.
			psyHealthCoeff = 0.1f;
			
			// OnHit multiplies wound damage by this object's wound_immunity; each variant replaces
			// the object.
			immunities = new DogImmunitiesNormal();
			
			bleedingCoeff = 0.04f;
			
			woundIncarnationCoeff = 0.05f;
			
			minWoundSize = 0.01f;
			
			sleepHealth = 1.0f;
			
			sleepPower = 1.0f; 
			
			sleepSatiety = 1.0f;
            
			sleepRadiation = 1.0f;
			
			sleepPsyHealth = 1.0f;
			
			eatFreq = 5.0f;
			
			eatSlice = 0.01f;
			
			eatSliceWeight = 10.0f;
			
			satietyThreshold = 0.5f;
			
			// OnHit lowers morale by this amount per point of health lost; for example, 10 damage
			// costs 2.0 morale.
			moraleHitQuant = 0.2f; 
			
			moraleAttackSuccessQuant = 0.10f;
			
			moraleTakeHeartSpeed = 0.1f;
			
			moraleDespondentSpeed = 0.10f;
			
			moraleStableSpeed = 0.01f;
			
			moraleDespondentThreashold = 0.4f;
			
			soundIdle = "bdog_idle";
			
			soundEat = "bdog_eat";
			
			// Played by Agent, with a 49 in 100 chance, when the agent moves from a far LOD into a
			// near one.
			soundAggressive = "bdog_attack";
			
			soundAttack_hit = "attack_hit";
			
			// Queued on a non-lethal hit, and only at LOD levels below 3.
			soundTakeDamage = "bdog_hurt";
			
			// Queued on the killing hit, and only at LOD levels below 3.
			soundDie = "bdog_die";
			
			soundBkgnd = "def";
			
			soundThreaten = "bdog_groan";
			
			soundLanding = "def";
			
			soundSteal = "def";
			
			soundPanic = "bdog_panic";
			
			soundGrowling = "def";
			
			soundDieInAnomaly = "bdog_die";
			
			// Played by Agent, with a 49 in 100 chance, when the agent moves between LOD 3 and LOD
			// 4.
			soundDistantIdle = "bdog_distant";


			idleSoundDelay = 80000f;
			
			eatSoundDelay = 2000f;
			
			attackSoundDelay = 5000f;
			
			distantIdleSoundDelay = 80000f;
			distantIdleSoundRange = 30f;
			
			soundThreshold = 0.04f;
			
			maxHearDist = 60.0f;
			
			eyeFov = 110.0f;
			
			eyeRange = 30.0f;
			
			minViewDistance = 0.7f;
			
			maxViewDistance = 1.0f;
			
			visibilityThreshold = 100.0f; 
			
			alwaysVisibleDistance = 0.4f;
			
			timeQuant = 0.001f;
			
			decreaseValue = 0.01f;
			
			velocityFactor = 0.5f;
			
			luminocityFactor = 0.5f;
			
			transparencyThreshold = 0.25f;
			
			damagedThreshold = 0.2f;
			
			damage = 1.0f;
			
			criticalWoundThreshold = 0.4f;
			
			criticalWoundDecreaseQuant = 0.0f;
			
			criticalWoundAnimHead = "critical_hit_head_0";
			
			criticalWoundBonesHead = "dog_critical_wound_bones_head";
			
			criticalWoundAnimTorso = "critical_hit_torso_0";
			
			criticalWoundBonesTorso = "dog_critical_wound_bones_torso";
			
			criticalWoundAnimLegs = "critical_hit_torso_0";
			
			criticalWoundBonesLegs = "dog_critical_wound_bones_legs";
			
			dayTimeBegin = 0;
			
			dayTimeEnd = 21;
			
			minSatiety = 0.5f;
			
			maxSatiety = 1.0f;
			
			locationType = LocationTypes.DogsLocation;
			
			squadAttackAlgorithm = 1;
			
			// Every variant parameters class replaces this default set after this constructor
			// returns.
			attackParams = new DogAttackParams();
		}
	}

	public sealed class DogAttackParams : AttackParams
	{
		public DogAttackParams()
		{
			// The first attack is quicker and weaker than the other three (time 0.35 against 0.45,
			// hitPower 0.2 against 0.25, impulse 30 against 50); attacks 1 to 3 are identical.
			standAttack0 = new AttackParamsStruct(0.35f, 0.2f, 30f, new Vector3(0.0f, 1.0f, 0.0f), new Vector4(-1.6f, 1.6f, -1.6f, 1.6f), 3.5f);
			standAttack1 = new AttackParamsStruct(0.45f, 0.25f, 50f, new Vector3(0.0f, 1.0f, 0.0f), new Vector4(-1.6f, 1.6f, -1.6f, 1.6f), 3.5f);
			standAttack2 = new AttackParamsStruct(0.45f, 0.25f, 50f, new Vector3(0.0f, 1.0f, 0.0f), new Vector4(-1.6f, 1.6f, -1.6f, 1.6f), 3.5f);
			standAttack3 = new AttackParamsStruct(0.45f, 0.25f, 50f, new Vector3(0.0f, 1.0f, 0.0f), new Vector4(-1.6f, 1.6f, -1.6f, 1.6f), 3.5f);
		}
	}
}
