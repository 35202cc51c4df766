/*
 * Simulates each agent in plain data, without a scene object of its own. Update runs on a timer
 * and does three things: it drifts the agent's stats, reacts to LOD changes, and drives a wander
 * cycle of picking a random target, walking or running straight to it, and repeating. GetPosition
 * interpolates along the current leg and projects the result onto the height map. CheckLod is
 * throttled per LOD level. It turns vert1/vert2 toward the player, picks a directional animation
 * index, and moves the agent between LOD 0 and 4 by squared camera distance. It queues
 * scene-object work on MobAnimator, and Update picks up the change through lastLod. OnHit applies
 * damage and, on death, sets dieing, which stops Update's simulation.
 */
using UnityEngine;
using System.Collections.Generic;
namespace GalnoLor
{
	public class Agent : DomainObject
	{
		public bool isHuman;
		public short maxHealth;
		public short health;
		public float deadTime;

		public float morale = 1.0f;
		public float satiety = 1.0f;
		public float radiation = 1.0f;
		public float psyHealth = 1.0f;
		public List<Agent> enemies = new List <Agent>();
		public float curSpeed = 1.0f;
		public AgentTypes type;
		
		public AgentParameters parameters;
		
		public Vector3 moveDir = new Vector3(1f, 0f, 0f);
		public bool moving;
		public byte currentEnemy;
		public bool haveTarget;
		public Vector3 targetPoint;
		public float updatePeriod = 0.5f;
		public float startMoveTime;
		public float moveTime;
		public Location location;
		public float lastUpdateTime;
		public bool updateRightNow;

		/// <summary>
		/// Level 4 is the farthest level; lastLod starts equal to lod so that no transition fires
		/// on the first Update.
		/// </summary>
		public byte lod = 4;
		public byte lastLod = 4;
		
		public bool animating;
		public int animationInt;
		public bool updateAnim;
		public float animStartTime;
		public float fps = 0.16f;
		public float animRand;
		public byte anim;
		public byte curFrame;
		public bool run;
		public bool dieing;

		public GameObject obj;
		public Renderer render;		
		public Vector3 vert1;
		public Vector3 vert2;
		int len;

		//variables for optimizing
		public Vector3 forward;
		public Vector3 tempCamVec;
		float dirT;
		float side;
		float lastLodCheckTime;
		
		public static int lod4Dist = 80000;
		public static int lod3Dist = 500;
		public static int lod2Dist = 0;
		public static int lod1Dist = 0;
		
		/// <summary>
		/// Indexed by lod in CheckLod, so it needs one entry per level 0 to 4; for example, LOD 4
		/// rechecks every 0.5 s and LOD 0 every 0.04 s.
		/// </summary>
		public static float[] lodUpdateTimes = {0.04f, 0.05f, 0.06f, 0.1f, 0.5f};

		public Agent(uint id, Vector3 position, Location location)
		{
			this.id = id;
			this.position = position;
			this.location = location;

			forward = new Vector3(1f, 0f, 0f);
			vert1 = new Vector3(0f, 0f, -0.5f);
			vert2 = new Vector3(0f, 0f, 0.5f);
			anim = 0;

			curFrame = 0;
			updateAnim = true;
		}
		
		public virtual void Update()
		{
			
			// updateRightNow bypasses the timer once, so a death from OnHit is processed on the
			// next call instead of waiting out updatePeriod.
			if (updateRightNow || Data.time - lastUpdateTime >= updatePeriod)
			{
				updateRightNow = false;
				if (!dieing)
				{

					// Each step uses the fixed updatePeriod rather than the real elapsed time; for
					// a dog with updatePeriod 0.5, morale rises 0.01 × 0.5 = 0.005 and is not
					// clamped, while radiation is floored at 0 and psyHealth is capped at 1.
					this.morale += this.parameters.moraleCoeff * this.updatePeriod;
					this.satiety -= this.parameters.hungerCoeff * this.updatePeriod;
					this.radiation = Mathf.Max(0.0f, this.radiation - this.parameters.radiationCoeff * this.updatePeriod);
					this.psyHealth = Mathf.Min(1.0f, this.psyHealth + this.parameters.psyHealthCoeff * this.updatePeriod);

					// Animation 4 freezes the agent where it stands and returns it to animation 0
					// after 0.18 s; StartMove is blocked while it lasts.
					if (anim == 4)
					{
						if (moving)
						{
							position = GetPosition();
							moving = false;
						}
					
						if (Data.time - animStartTime >= 0.18f)
						{
							anim = 0;
							updateAnim = true;
							animStartTime = Data.time;
						}
					}

					if (lastLod != lod)
					{
						// Only transitions out of the far levels (3 or 4) react here: dropping
						// below 3 fixes the interpolated position, may play the aggressive sound
						// and aims the agent at the player, while a move between 3 and 4 may play
						// the distant idle sound.
						if (lastLod >= 3)
						{
							if (lod < 3)
							{
								position = GetPosition();
								moving = false;

								// Next(100) gives 0 to 99, so values 51 to 99 pass, which is a 49
								// in 100 chance.
								if (Data.random.Next(100) > 50)
								{
									SoundManager.Instance.soundsOrders.Add(
									new AudioOrder(parameters.soundAggressive,
										Data.time,
										2.0f,
										GetPosition())
									);	
								}
							
								AddTarget(MobAnimator.playerPosition);
							}
							else
							{
								if (Data.random.Next(100) > 50)
								{
									SoundManager.Instance.soundsOrders.Add(
									new AudioOrder(parameters.soundDistantIdle, 
										0.15f,
										Data.time,
										2.0f,
										GetPosition())
									);
								}
							}
						}
						lastLod = lod;
					}
				
					// On arrival, snap to the exact target, because interpolation stopped at
					// whatever fraction the last call saw.
					if (moving && Data.time - startMoveTime >= moveTime)
					{
						position = targetPoint;
						moving = false;

						anim = 0;
						updateAnim = true;
					
						ResetTarget();
					}

					if (haveTarget && !moving && anim != 4)
					{
						StartMove();
					}

					// Choosing a target shortens the period to 0.1 s, so StartMove follows about
					// 0.1 s later; run is true for draws 71 to 99, a 29 in 100 chance.
					if (!moving && !haveTarget)
					{
						FindTarget();	
						updatePeriod = 0.1f;
						run = Data.random.Next(100) > 70;
					}
				}
				
				lastUpdateTime = Data.time;
			}
		}

		/// <summary>
		/// Derives the travel time from distance over the x component of the chosen velocity
		/// vector. For example, 29 units at the dog's walk speed of 1.45 takes 20 s, and at its run
		/// speed of 6.3 about 4.6 s. Update compares this time against startMoveTime to detect
		/// arrival.
		/// </summary>
		private void StartMove()
		{
			if (haveTarget)
			{
				// Integers 0 to 499 scaled by 0.01 give 0.00 to 4.99.
				animRand = Data.random.Next(0, 500) * 0.01f;
				
				startMoveTime = Data.time;
				
				moveDir = (targetPoint - position).normalized;
				if (run)
				{
					anim = 1;
					curSpeed = parameters.velocityRunFwdNormal[0];
				}
				else
				{
					anim = 2;
					curSpeed = parameters.velocityWalkFwdNormal[0];
				}
				
				curFrame = 7;

				moveTime = Vector3.Distance(position, targetPoint) / curSpeed;
				
				// A longer period while moving, because arrival is timed by moveTime rather than
				// by polling.
				updatePeriod = 0.5f;
			
				moving = true;

				updateAnim = true;
			}
		}

		/// <summary>
		/// Damage is taken only while health is above zero, and only hit type 0 does damage; any
		/// other type leaves health_hit at 0. The subtraction is truncated to short; for example,
		/// 100 − 15.5 = 84.5 becomes 84. Morale drops by moraleHitQuant per point of damage.
		/// </summary>
		public void OnHit(float power, HitType type, uint who)
		{
			if (health > 0)
			{
				float health_hit = 0.0f;
				
				switch ((byte)type)
				{
					case 0:
						health_hit = power * parameters.immunities.wound_immunity;
						break;
				}
				
				health = (short)(health - health_hit);
				morale -= parameters.moraleHitQuant * health_hit;
			
				if (health <= 0)
				{
					// Broadcast before the state changes, with the killer id in who.
					Messenger.Broadcast("AgentKilledBy", this, who);
					
					dieing = true;
					deadTime = Data.time;
					anim = 9;
					curFrame = 0;
					// The moving position is fixed before moving is cleared; otherwise GetPosition
					// would jump back to the leg's start point.
					position = GetPosition();
					ResetTarget();
					moving = false;

					updateAnim = true;

					// Sounds are queued only at the near LOD levels 0 to 2.
					if (lod < 3)
					{
						SoundManager.Instance.soundsOrders.Add(
							new AudioOrder(parameters.soundDie, 
								Data.time,
								2.0f,
								GetPosition())
						);
					}
				
					updateRightNow = true;
				}
				else
				{
					if (lod < 3)
					{
						SoundManager.Instance.soundsOrders.Add(
							new AudioOrder(parameters.soundTakeDamage, 
								Data.time,
								2.0f,
								GetPosition())
						);
					}
				}
			}
		}
		
		public void AddTarget(Vector3 pos)
		{
			targetPoint = pos;
			haveTarget = true;					
		}

		public void ResetTarget()
		{
			haveTarget = false;
		}

		void FindTarget()
		{
			// Picks integer coordinates x in 0 to 689 and z in 0 to 1399, then lets the height map
			// supply the ground point.
			AddTarget(HeightMapManager.Instance.GetPoint(new Vector3(Data.random.Next(0, 690), 0, Data.random.Next(0, 1400))));
		}
		
		public override Vector3 GetPosition()
		{
			if (!moving)
			{
				return HeightMapManager.Instance.GetPoint(position);
			}
			else
			{
				// The fraction is elapsed time over moveTime; Vector3.Lerp clamps it to 0 to 1, so
				// after moveTime this returns the target point.
				return HeightMapManager.Instance.GetPoint(Vector3.Lerp(position,targetPoint,(Data.time-startMoveTime) / moveTime));
			}
		}
		
		/// <summary>
		/// Returns null when currentEnemy is not a valid index into enemies.
		/// </summary>
		public Agent GetEnemy()
		{
			if (enemies.Count > currentEnemy)
			{
				return enemies[currentEnemy];
			}
			else
			{
				return null;
			}
		}
		
		public bool CheckLod()
		{
			// Returns false without doing anything until the interval for the current lod has
			// passed, and true after a full check.
			if (Data.time - lastLodCheckTime >= lodUpdateTimes[lod])
			{
				tempCamVec = (MobAnimator.playerPosition - GetPosition()).normalized;
				tempCamVec.y = 0;

				float angle1 = Vector3.Angle(forward, tempCamVec);

				// The 10° dead zone avoids rotating vert1/vert2 for small changes in view
				// direction; the sign of the cross product's y picks the turn direction.
				if (angle1 > 10f)
				{
					angle1 *= Mathf.Sign(Vector3.Cross(forward, tempCamVec).y);
					vert1 = Quaternion.Euler(0f, angle1, 0f) * vert1;
					vert2 = Quaternion.Euler(0f, angle1, 0f) * vert2;
					forward = tempCamVec;
				}

				// For horizontal unit vectors, dirT = 2·sin(θ/2), where θ is the angle between
				// view and motion. The thresholds 0.5, 1.41, 1.7 and 1.92 split roughly 29°, 90°,
				// 116° and 148° into eight sectors; side picks the mirror index, as in 1/7, 2/6
				// and 3/5. For example, anim 1 at 60° gives dirT 1.0, so animationInt is 9 or 15.
				// updateAnim is set only when the index changes.
				dirT = (forward - moveDir).magnitude;
				side = Mathf.Sign(Vector3.Cross(forward, -moveDir).y);
				if (dirT < 0.5f)
				{
					if (animationInt != anim * 8)
					{
						animationInt = anim * 8;
						updateAnim = true;
					}
				}
				else
				{	
					if (dirT < 1.41f)
					{
						if (side < 0f)
						{
							if (animationInt != anim * 8 + 1)
							{
								animationInt = anim * 8 + 1;
								updateAnim = true;
							}
						}
						else
						{
							if (animationInt != anim * 8 + 7)
							{
								animationInt = anim * 8 + 7;
								updateAnim = true;
							}
						}
					}
					else
					{	
						if (dirT < 1.7f)
						{
							if (side < 0f)
							{
								if (animationInt != anim * 8 + 2)
								{
									animationInt = anim * 8 + 2;
									updateAnim = true;
								}
							}
							else
							{
								if (animationInt != anim * 8 + 6)
								{
									animationInt = anim * 8 + 6;
									updateAnim = true;
								}
							}
						}
						else
						{	
							if (dirT < 1.92f)
							{
								if (side < 0f)
								{
									if (animationInt != anim * 8 + 3)
									{
										animationInt = anim * 8 + 3;
										updateAnim = true;
									}
								}
								else
								{
									if (animationInt != anim * 8 + 5)
									{
										animationInt = anim * 8 + 5;
										updateAnim = true;
									}
								}
							}
							else
							{
								if (animationInt != anim * 8 + 4)
								{
									animationInt = anim * 8 + 4;
									updateAnim = true;
								}
							}
						}
					}
				}

				// Squared distance against squared thresholds: 80000 is about 283 units and 500
				// about 22.4. Because lod2Dist is 0, every closer agent lands at LOD 2, and the
				// LOD 1 and LOD 0 branches are reached only if these statics are raised.
				len = (int)(MobAnimator.camPos - GetPosition()).sqrMagnitude;
				if (len >= lod4Dist)
				{
					if (lod != 4)
					{
						MobAnimator.needToDelete.Enqueue(obj);
						lod = 4;
					}
				}
				else
				{
					if (len >= lod3Dist)
					{
						if (lod < 3)
						{
							MobAnimator.needToDelete.Enqueue(obj);
							lod = 3;
						}
						else if (lod > 3)
						{
							lod = 3;
						}
					}
					else
					{
						if (len >= lod2Dist)
						{
							if (lod != 2)
							{
								lod = 2;
								MobAnimator.needToDelete.Enqueue(obj);
								// Each near level deletes the current object and queues this agent
								// for a new one.
								MobAnimator.needToInstant.Enqueue(this);
							}
						}
						else
						{
							if (len >= lod1Dist)
							{
								if (lod != 1)
								{
									lod = 1;
									MobAnimator.needToDelete.Enqueue(obj);
									MobAnimator.needToInstant.Enqueue(this);
								}
							}
							else
							{
								if (lod != 0)
								{
									lod = 0;
									MobAnimator.needToDelete.Enqueue(obj);
									MobAnimator.needToInstant.Enqueue(this);
								}
							}
						}
					}
				}

				lastLodCheckTime = Data.time;
				return true;
			}
			else
				return false;
		}


	}

	public class Mode
	{
		public bool braindead;
		public bool friendly;
		public bool actorFriendly;
		public bool npcFriendly;
	}
}
