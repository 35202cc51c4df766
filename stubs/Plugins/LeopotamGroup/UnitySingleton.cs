// Stand-in for the LeopotamGroup plug-in's UnitySingleton: one registered instance per type,
// else the one found in the scene, else a new GameObject made for it.
using UnityEngine;

namespace LeopotamGroup.Common {
	public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour {
		// Typed T so == is Unity's: a destroyed instance counts as null.
		static T _instance;

		public static T Instance {
			get {
				if (_instance == null) {
					_instance = Object.FindObjectOfType(typeof(T)) as T;
					// AddComponent runs Awake, which registers the new one itself.
					if (_instance == null)
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The first instance to wake is registered; later ones are left unregistered.
		/// </summary>
		protected virtual void Awake() {
			if (_instance == null)
				_instance = this as T;
		}

		protected virtual void OnDestroy() {
			if (object.ReferenceEquals(_instance, this))
				_instance = null;
		}
	}
}
