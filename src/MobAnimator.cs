/*
 * Draws distant mobs as quads in one shared mesh and hands near mobs to full animated models. Once
 * agent data and a loaded height map exist, Start sizes the mesh at one quad per agent and starts
 * a worker thread. The worker repeatedly updates agents, writes their quads into the shared
 * vertex, colour and UV arrays, and queues near agents for animation. Update on the main thread
 * uploads those arrays when flagged, destroys and spawns queued objects, and moves and cross-fades
 * queued models within a time budget. The static queues carry agents and objects from other code
 * to the main thread, where Unity objects are created and changed.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using GalnoLor ;
using UnityEngine;
using LeopotamGroup.Common;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wraps Queue&lt;T&gt; so each call takes the same lock; Dequeue on an empty queue throws, and
/// Count followed by Dequeue are two separate locked calls.
/// </summary>
public sealed class ThreadSafeQueue<T > {
	Queue<T> m_list = new Queue<T>();
	object m_lock = new System . Object();
	
	public void Enqueue( T value ) {
		lock ( m_lock ) {
			m_list.Enqueue( value );
		}
	}
	
	public T Dequeue() {
		lock ( m_lock ) {
			return m_list.Dequeue();
		}
	}

	public void Clear() {
		lock ( m_lock ) {
			m_list.Clear();
		}
	}
	
	public int Count {
		get {
			lock ( m_lock ) {
				return m_list.Count;
			}
		}
	}
}

public class MobAnimator : UnitySingleton < MobAnimator > {
	public bool inited = false;
	public Transform camera;
	/// <summary>
	/// Drained completely every frame by Update.
	/// </summary>
	public static ThreadSafeQueue<GameObject > needToDelete = new ThreadSafeQueue<GameObject >();
	public static ThreadSafeQueue < Agent > needToInstant = new ThreadSafeQueue < Agent >();
	/// <summary>
	/// Agents whose model needs moving and a cross-fade; an agent's animating flag keeps it from
	/// being queued twice.
	/// </summary>
	public static ThreadSafeQueue < Agent > animate = new ThreadSafeQueue < Agent >();
	public static Vector3 camPos;
	/// <summary>
	/// Agents with this id are never updated or drawn here.
	/// </summary>
	readonly uint playerId = uint.MaxValue;
	public string heightsFileName = "kordon";
	/// <summary>
	/// Only size.y is read, as quad height before the per-animation sizeY scale.
	/// </summary>
	public Vector2 size = new Vector2(1f, 2f);
	public Vector2 zero = Vector2.one / 2f;
	public Rect textureCoords = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
	Mesh mobsMesh;
	public MeshFilter filter;
	public MeshRenderer rend;
	Animations animator;
	/// <summary>
	/// Written by the worker through setQuad and uploaded by Update; quad n uses slots 4n to 4n+3
	/// in vertices, colors and uvs.
	/// </summary>
	Vector3[] vertices;
	int[] tris;
	Vector2[] uvs;
	Color[] colors;
	public GameObject[] mobPrefabs;
	
	protected override void Awake() {
		base.Awake();
		inited = false;
		mobsMesh = new Mesh();
	}

	Thread agProcessor = null;

	/// <summary>
	/// Polls once per frame until the data and a loaded height map exist, since mesh size and quad
	/// positions come from them.
	/// </summary>
	IEnumerator Start() {
		while ( Data.Instance == null || HeightMapManager.Instance == null || !HeightMapManager.Instance.IsLoaded )
			yield return 0;
		camera = Camera.main.transform;
		animator = FindObjectOfType(typeof(Animations)) as Animations;
		filter = gameObject.GetComponent<MeshFilter>();
		rend = gameObject.GetComponent < MeshRenderer > (); 
		// One quad per agent, so agent index n always owns quad n; the agent array is expected not
		// to grow afterwards.
		GenerateNewMesh(Data.Instance.agents.Length);
		if (Data.Instance)
			inited = true;

		// Started last, after the arrays it writes into exist.
		agProcessor = new Thread(AgentsProcessing);
		agProcessor.Start();
	}
	
	protected override void OnDestroy() {
		if ( agProcessor != null ) {
			// AgentsProcessing never leaves its loop on its own, so the thread is aborted here to
			// end it with the object.
			agProcessor.Abort();
			agProcessor = null;
		}
		base.OnDestroy();
	}
	
	/// <summary>
	/// Runs forever on the worker thread: one pass over all agents, then a 10 ms sleep. An agent is
	/// handled only if it is non-null, CheckLod returns true, it is alive or dying, and it is not
	/// the player. Below lod 3 it is queued for the model path and its quad is parked at (-100, -5,
	/// -100); at lod 3 or more its quad is redrawn only when it moved or its animation changed.
	/// </summary>
	void AgentsProcessing() {
		int n = 0;
		while ( true ) {
			n = 0; 
			while ( n < Data.Instance.agents.Length ) {
				Agent agent = Data.Instance.agents[n];
				if ( agent != null && agent.CheckLod() ) {
					if ( agent.health > 0 || agent.dieing ) {
						if ( agent.id != playerId ) {
							agent.Update();
							if ( agent.lod < 3 ) {
								if ( !agent.animating ) {
									agent.animating = true;
									animate.Enqueue(agent);
								} 
								setQuad(n, new Vector3(-100f, -5f, -100f), null, false);
								updateAgentsMesh = true;
							}
							else if ( agent.moving || agent.updateAnim ) {
								// Animations 3 and above are not drawn as quads, so the quad is
								// parked like a near agent's.
								if ( agent.anim < 3 )
									setQuad(n, HeightMapManager.Instance.GetPoint(agent.GetPosition()), agent, true); 
								else
									setQuad(n, new Vector3(-100f, -5f, -100f), null, false);
								updateAgentsMesh = true;
							}
						}
					}
				}
				n++;
			}
			Thread.Sleep(10);
		}
	}
	
	bool updateAgentsMesh = false, needUpdateUv = false;
	public static Vector3 playerPosition;
	bool meshCreating = false;
	Agent updateMeshAgent;
	int updateMeshquadNum;
	void UpdateMesh() {
		if ( !meshCreating ) {
			for ( updateMeshquadNum = 0; updateMeshquadNum < Data.Instance.agents.Length; updateMeshquadNum++ ) {
				updateMeshAgent = Data.Instance.agents[updateMeshquadNum];
				if ( (updateMeshAgent.health > 0 || updateMeshAgent.dieing) && updateMeshAgent.lod >= 3) {
					if ( updateMeshAgent.moving || updateMeshAgent.updateAnim ) {
						setQuad(updateMeshquadNum, updateMeshAgent.GetPosition(), updateMeshAgent, true);
						updateAgentsMesh = true;
					}
				}
				else {
					setQuad(updateMeshquadNum, new Vector3(-100000f, -5f, -100000f), null, false);
					updateAgentsMesh = true;
				}
			}
		}
	}

	Agent tmpAgent;
	float lastAnimTime = 0f;
	Vector3 tmpPos;
	/// <summary>
	/// The same pass as AgentsProcessing, run as a coroutine on the main thread and yielding one
	/// frame per pass instead of sleeping.
	/// </summary>
	public IEnumerator AnimateFarAgents() {
		int n = 0;
		while ( true ) {
			n = 0;
			while ( n < Data.Instance.agents.Length ) {
				Agent agent = Data.Instance.agents[n];
				if ( agent != null && agent.CheckLod() ) {
					if ( agent.health > 0 || agent.dieing ) {
						if ( agent.id != playerId ) {
							agent.Update();
							if ( agent.lod < 3 ) {
								if ( !agent.animating ) {
									agent.animating = true;
									animate.Enqueue(agent);
								} 
								setQuad(n, new Vector3(-100f, -5f, -100f), null, false);
								updateAgentsMesh = true;
							}
							else if ( agent.moving || agent.updateAnim ) {
								if ( agent.anim < 3 )
									setQuad(n, HeightMapManager.Instance.GetPoint(agent.GetPosition()), agent, true); 
								else
									setQuad(n, new Vector3(-100f, -5f, -100f), null, false);
								updateAgentsMesh = true;
							}
						}
					}
				}
				n++;
			}
			yield return 0;
		}
	}
	
	public Vector3[] mobPositions;
	byte tmpLod;
	void Update() {
		if ( !inited )
			return;
		// Restarts the worker whenever it is no longer running, so agent processing resumes.
		if ( agProcessor.ThreadState == ThreadState.Aborted || agProcessor.ThreadState == ThreadState.Stopped ) {
			agProcessor = new Thread(AgentsProcessing);
			agProcessor.Start();
		}
		// Cached as statics once a frame so other code can read these positions without a
		// Transform.
		camPos = camera.position;
		playerPosition = PlayerManager.Instance . CachedTransform.position;
		if ( updateAgentsMesh ) {
			// Flags are cleared before the upload, so a change the worker makes meanwhile is
			// uploaded next frame.
			updateAgentsMesh = false;
			mobsMesh.vertices = vertices;
			// UVs and colours are uploaded only when some quad's animation changed, not on every
			// position change.
			if ( needUpdateUv ) {
				needUpdateUv = false;
				mobsMesh.uv = uvs;
				mobsMesh.colors = colors;
			}
			filter.sharedMesh = mobsMesh;
		}
		// Destroy must run on the main thread, so destruction requests are queued and carried out
		// here.
		while ( needToDelete.Count != 0 )
			Destroy(needToDelete.Dequeue());
		while ( needToInstant.Count != 0 ) {
			tmpAgent = needToInstant.Dequeue();
			tmpLod = tmpAgent.lod;
			// The prefab index is the lod, so mobPrefabs needs at least three entries; agents at
			// lod 3 or more are dequeued without a model.
			if ( tmpLod < 3 ) {
				tmpAgent.obj = Instantiate(mobPrefabs[tmpLod], tmpAgent.GetPosition(), Quaternion.LookRotation(new Vector3(tmpAgent.moveDir.x, 0f, tmpAgent.moveDir.z))) as GameObject;
				tmpAgent.render = tmpAgent.obj.GetComponentInChildren<Renderer>();
				tmpAgent.obj.GetComponent<AgentModel>().NameColliders(tmpAgent.id);
				tmpAgent.obj.animation.Play(Animations.instance.anims[tmpAgent.anim].name);
			}
		}
		lastAnimTime = Time.realtimeSinceStartup;
		// Animation work is capped at 0.06 s per frame; anything still queued waits for the next
		// frame.
		while (animate.Count != 0 && Time.realtimeSinceStartup - lastAnimTime < 0.06f ) {
			tmpAgent = animate.Dequeue();
			if ( tmpAgent.obj ) {
				if ( tmpAgent.haveTarget )
					tmpAgent.obj.transform.rotation = Quaternion.LookRotation(new Vector3(tmpAgent.moveDir.x, 0f, tmpAgent.moveDir.z));
				tmpPos = tmpAgent.GetPosition();
				// Snaps the model to the height-map point under the agent's position.
				tmpAgent.obj.transform.position = HeightMapManager.Instance.GetPoint(tmpPos);
				// Only visible models get a new clip and cross-fade; hidden ones are just moved.
				if ( tmpAgent.render.isVisible ) {
					tmpAgent.obj.animation.clip = Animations.instance.anims[tmpAgent.anim];
					tmpAgent.obj.animation.CrossFade(Animations.instance.anims[tmpAgent.anim].name);
				}
				tmpAgent.animating = false;
			}
		}
	}
	
	/// <summary>
	/// Builds num quads of two triangles each, (0,1,2) and (0,2,3) relative to the quad's first
	/// vertex; for quad 2 that gives 8, 9, 10, 8, 10, 11. Vertices, UVs and colours start zeroed.
	/// </summary>
	void GenerateNewMesh(int num) {
		mobsMesh.Clear();
		quadCount = num;
		vertices = new Vector3[ 4 * quadCount ];
		colors = new Color[vertices.Length];
		tris = new int[ 6 * quadCount ]; 
		uvs = new Vector2[ vertices.Length ];
		for(int i = 0; i < quadCount; i++) {
			tris[ i * 6 ] = 0 + i * 4;
			tris[ i * 6 + 1 ] = 1 + i * 4;
			tris[ i * 6 + 2 ] = 2 + i * 4;
			tris[ i * 6 + 3 ] = 0 + i * 4;
			tris[ i * 6 + 4 ] = 2 + i * 4;
			tris[ i * 6 + 5 ] = 3 + i * 4;
		}
		mobsMesh.vertices = vertices;
		mobsMesh.uv = uvs;
		mobsMesh.triangles = tris;
		mobsMesh.colors = colors;
		// A fixed box covering x 0 to 700, y 0 to 400 and z 0 to 1400, whatever the quads' current
		// positions.
		mobsMesh.bounds = new Bounds(new Vector3(350f, 200f, 700f), new Vector3(700f, 400f, 1400f));
		filter.sharedMesh = mobsMesh;
	}

	int quadCount;
	int quadNumNew;
	Color animColor;
	Animations.Frame frame;
	Animations.AgentAnimation agentAnimation;
	/// <summary>
	/// Writes the four corners of quad quadNum: with anim false all four go to pos, with anim true
	/// they form an upright quad at pos, and if the agent's animation changed its colours and UVs
	/// are rewritten and needUpdateUv is set. Agents that are dead and not dying are left
	/// untouched.
	/// </summary>
	void setQuad(int quadNum, Vector3 pos, Agent a, bool anim) {
		if ( a != null && a.health <= 0 && !a.dieing )
			return;
		quadNumNew = quadNum * 4;
		if ( anim ) {
			agentAnimation = animator.animations[a.animationInt];
			float szx = agentAnimation.sizeX;
			float szy = agentAnimation.sizeY;
			// Corners 0 and 3 lie on the ground, 1 and 2 at height size.y times sizeY; vert1 and
			// vert2 give the horizontal offsets, scaled by sizeX.
			vertices[quadNumNew] = new Vector3(a.vert1.x * szx, 0f, a.vert1.z * szx) + pos;
			vertices[quadNumNew + 1] = new Vector3(a.vert1.x * szx, size.y * szy, a.vert1.z * szx) + pos;
			vertices[quadNumNew + 2] = new Vector3(a.vert2.x * szx, size.y * szy, a.vert2.z * szx) + pos;
			vertices[quadNumNew + 3] = new Vector3(a.vert2.x * szx, 0f, a.vert2.z * szx) + pos;
			if ( a.updateAnim ) {
				// Packs animation values into the vertex colour, one per channel; e.g. fps 10
				// gives green 1.0 and curFrame 5 gives alpha 0.5. Clearing updateAnim keeps later
				// passes from rewriting them.
				animColor = new Color(a.animRand * 0.001f, agentAnimation.fps * 0.1f, agentAnimation.wid * 0.001f, a.curFrame * 0.1f);
				colors[quadNumNew] = animColor;
				colors[quadNumNew + 1] = animColor;
				colors[quadNumNew + 2] = animColor;
				colors[quadNumNew + 3] = animColor;
				a.updateAnim = false;
				// UVs always come from frame 0 with v flipped as 1 - y; for a frame spanning x 0
				// to 0.25 and y 0 to 0.5, ground corners get v 0.5 and top corners v 1.
				frame = agentAnimation.frames[0];
				// Swaps xMin and xMax, mirroring the image horizontally.
				if ( agentAnimation.invertFramesRect ) {
					uvs[quadNumNew] = new Vector2(frame.xMax, 1f - frame.yMax);
					uvs[quadNumNew + 1] = new Vector2(frame.xMax, 1f - frame.yMin);
					uvs[quadNumNew + 2] = new Vector2(frame.xMin, 1f - frame.yMin);
					uvs[quadNumNew + 3] = new Vector2(frame.xMin, 1f - frame.yMax);
				}
				else {
					uvs[quadNumNew] = new Vector2(frame.xMin, 1f - frame.yMax);
					uvs[quadNumNew + 1] = new Vector2(frame.xMin, 1f - frame.yMin);
					uvs[quadNumNew + 2] = new Vector2(frame.xMax, 1f - frame.yMin);
					uvs[quadNumNew + 3] = new Vector2(frame.xMax, 1f - frame.yMax);
				}
				needUpdateUv = true;
			}			
		}
		else {
			// All four corners on one point make two zero-area triangles, so nothing is drawn.
			vertices[quadNumNew] = pos;
			vertices[quadNumNew + 1] = pos;
			vertices[quadNumNew + 2] = pos;
			vertices[quadNumNew + 3] = pos;
		}
	}
	
	public void OnDrawGizmosSelected() {
		foreach ( Agent agent in Data.Instance.agents ) {
			if ( agent != null ) {
				Gizmos.color = (Color.white);
				// Draws one cube per lod level stacked upward, so lod 3 shows cubes at heights 0,
				// 1 and 2 above the agent.
				for ( byte lod = 0; lod < agent.lod; lod++ ) {
					Gizmos.DrawWireCube(agent.GetPosition() + Vector3.up * lod, Vector3.one * 0.5f);
				}
			}
		}
	}
}
