/*
 * Plays positional sound effects from a queue of timed requests using a fixed pool of AudioSource
 * objects. Callers add AudioOrder values, each choosing an EventSound entry by index or name, to
 * soundsOrders; a coroutine started in Awake takes the oldest order, drops it if it waited too
 * long, and otherwise gives it to the first idle pool source. The same coroutine adds an ambient
 * order at random intervals, and Awake also starts a looping main theme on the manager's own
 * source. Only the instance that Instance returns owns the pool and order list.
 */
using System.Collections.Generic ;
using UnityEngine ;
using LeopotamGroup.Common;
using System.Collections;

[System.Serializable]
public class EventSound {
	public string name;
	public AudioClip[] clips;
	public float weight;
	public AudioRolloffMode mode = AudioRolloffMode.Linear;
	/// <summary>
	/// With several clips it picks one at random; integer Random.Range excludes the upper bound, so
	/// every index 0 to Length-1 can come up. An empty array throws.
	/// </summary>
	public AudioClip GetClip() {
		if ( clips.Length > 1 )
			return clips[Random.Range(0, clips.Length)];
		return clips[0];
	}
}

/// <summary>
/// Each member locks on its own, so reading [0] and then calling RemoveAt(0) is not one atomic
/// step.
/// </summary>
public sealed class ThreadSafeList<T > {
  List<T> m_list = new List<T>();
  object m_lock = new System . Object();

  public void Add( T value ) {
    lock ( m_lock ) {
      m_list . Add( value );
    }
  }
   
  public void Remove( T value ) {
    lock ( m_lock ) {
      m_list . Remove( value );
    }
  }

  public void RemoveAt(int index) { 
    lock ( m_lock ) { 
      m_list.RemoveAt( index ); 
    } 
  } 
  
  public bool Contains( T value ) {
    lock ( m_lock ) { 
      return m_list . Contains( value ); 
    }
  }

  public void Clear() {
    lock ( m_lock ) {
      m_list . Clear();
    }
  }
 
  public int Count {
    get {
      lock ( m_lock ) {
        return m_list . Count;
      }
    }
  }

  public T this[int index] {
    get {
      lock ( m_lock ) {
        return m_list[index];
      }
    }
    set {
      lock ( m_lock ) {
        m_list[index] = value;
      }
    }
  }
}

public struct AudioOrder {
	public int type;
	public float orderTime, maxTimeFromOrder;
	public Vector3 position;
	public float volume;
	public AudioOrder( int type,  float orderTime, float maxTimeFromOrder, Vector3 position ) {
		this.type = type;
		this.orderTime = orderTime;
		this.maxTimeFromOrder = maxTimeFromOrder;
		this.position = position;
		this.volume = 1f;
	}
	
	public AudioOrder( int type,  float volume,  float orderTime, float maxTimeFromOrder, Vector3 position ) {
		this.type = type;
		this.orderTime = orderTime;
		this.maxTimeFromOrder = maxTimeFromOrder;
		this.position = position;
		this.volume = volume;
	}
	
	/// <summary>
	/// Takes the first EventSound whose name matches exactly, falling back to type 0 when none
	/// does. A struct constructor must assign every field before returning, hence the full set in
	/// both branches.
	/// </summary>
	public AudioOrder( string name,  float orderTime, float maxTimeFromOrder, Vector3 position ) {
		for(int i = 0; i < SoundManager.Instance.soundClips.Length; i++)
			if(SoundManager.Instance.soundClips[i].name.Equals(name) ) {
				this.type = i;
				this.orderTime = orderTime;
				this.maxTimeFromOrder = maxTimeFromOrder;
				this.position = position;
				this.volume = 1f;
				return;
			}
		this.type = 0;
		this.orderTime = orderTime;
		this.maxTimeFromOrder = maxTimeFromOrder;
		this.position = position;
		this.volume = 1f;
	}
	
	public AudioOrder( string name, float volume, float orderTime, float maxTimeFromOrder, Vector3 position ) {
		for(int i = 0; i < SoundManager.Instance.soundClips.Length; i++)
			if(SoundManager.Instance.soundClips[i].name.Equals(name)) {
				this.type = i;
				this.orderTime = orderTime;
				this.maxTimeFromOrder = maxTimeFromOrder;
				this.position = position;
				this.volume = volume;
				return;
			}
		this.type = 0;
		this.orderTime = orderTime;
		this.maxTimeFromOrder = maxTimeFromOrder;
		this.position = position;
		this.volume = volume;
	}
}

public class SoundManager : UnitySingleton < SoundManager >{
	public ThreadSafeList < AudioOrder > soundsOrders;
	public static byte maxSourcesNum = 20;
	static List < AudioSource > sounds;
	public EventSound[] soundClips = null;
	public AudioClip main_theme = null;
	AudioSource source;
	
	protected override void OnDestroy() {
		// A duplicate that returned early in Awake holds no orders and leaves the shared pool alone.
		if (soundsOrders == null) {
			base.OnDestroy();
			return;
		}
		// The updater is stopped first because it reads both collections.
		StopAllCoroutines();
		soundsOrders.Clear();
		soundsOrders = null;
		sounds.Clear();
		sounds = null;
		base.OnDestroy();
	}
	
	protected override void Awake() {
		base.Awake();
		// Only the instance that Instance returns builds the pool and starts the updater.
		if(this != SoundManager.Instance)
			return;
		soundsOrders = new ThreadSafeList<AudioOrder>();
		sounds = new List<AudioSource>();
		UpdateSoundList();
		source = gameObject.AddComponent<AudioSource>();
		if ( main_theme != null ) {
			source.clip = main_theme;
			source.loop = true;
			source.Play();
		}
		// The first ambient sound comes min_time to max_time seconds after start.
		next_play = Random.Range(min_time, max_time);
		StartCoroutine("SoundManagerUpdater");
	}
	
	public float min_time = 1.0f, max_time = 2.0f;
	float next_play = 0f, lastAmbientTime = 0f;
	AudioOrder curOrder = new AudioOrder ();
	
	public System.Collections.IEnumerator SoundManagerUpdater () {
		bool found = false;
		// With no clips there is nothing to play, so the updater ends for good.
		if ( SoundManager.Instance.soundClips == null || SoundManager.Instance.soundClips.Length == 0)
			yield break;
		while ( true ) {
			if (Time.realtimeSinceStartup - lastAmbientTime >= next_play) {
				// Ambient request: type 3 at volume 0.3, expiring after 5 s, 10 units above the
				// player with x and z offsets from -10 to 9.
				soundsOrders.Add(new AudioOrder( 3, 0.3f, Time.realtimeSinceStartup, 5f, PlayerManager.Instance . CachedTransform.position + new Vector3(Random.Range(-10, 10), 10f, Random.Range(-10, 10))));
				lastAmbientTime = Time.realtimeSinceStartup;
				next_play = Random.Range(min_time, max_time);
			}
			while ( soundsOrders.Count != 0 ) {
				found = false;
				curOrder = soundsOrders[0];
				// Expired orders are discarded; e.g. an order made at 2.0 s with a 5 s limit is
				// dropped once 7.0 s is reached.
				if ( Time.realtimeSinceStartup - curOrder.orderTime >= curOrder.maxTimeFromOrder ) {
					soundsOrders.RemoveAt(0);
					continue;
				}
				// Takes the first idle source; its rolloff mode comes from the sound's EventSound
				// entry.
				for (byte i = 0; i < sounds.Count; i++) {
					if (!sounds[i].isPlaying) {
						sounds[i].clip = soundClips[ curOrder.type ].GetClip();
						sounds[i].transform.position = curOrder.position;
						sounds[i].volume = curOrder.volume;
						sounds[i].rolloffMode = soundClips[curOrder.type].mode;
						sounds[i].Play();
						soundsOrders.RemoveAt(0);
						found = true;
						break;
					}
				}
				// With every source busy it waits a frame and retries the same order, so later
				// orders wait behind it.
				if ( !found )
					yield return 0;
			}
			// Once the queue is empty, waits for the next fixed-update step.
			yield return new WaitForFixedUpdate();
		}
	}
	
	public void UpdateSoundList () {
		// Uses <=, so the pool grows to maxSourcesNum + 1 sources and the last one is destroyed
		// with its object, leaving 20 by default.
		while ( sounds.Count <= maxSourcesNum ) {
			GameObject go = new GameObject ("Sound_" + sounds.Count);
			sounds.Add( go.AddComponent<AudioSource>() );
		}
		// Also trims the pool if maxSourcesNum was lowered before a later call.
		while ( sounds.Count > maxSourcesNum ) {
			Destroy( sounds[sounds.Count-1].gameObject );
			sounds.RemoveAt(sounds.Count-1);
		}
	}
}
