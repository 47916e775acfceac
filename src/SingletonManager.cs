using UnityEngine;

public class SingletonManager<T> : MonoBehaviour where T : MonoBehaviour {
	// the instance
	protected static T instance;
	
	// the instance (creates one if it doesn't exist)
	public static T Instance {
		get {
			// Unity's overloaded null check also treats a destroyed object as missing, so a new
			// instance is found or created.
			if (instance == null) {
				// find the isntance if it exists
				instance = (T) FindObjectOfType(typeof(T));
				
				// if not, make a new one
				if (instance == null) {
					GameObject g = new GameObject("(Singleton)" + typeof(T).ToString());
					instance = g.AddComponent<T>();
				}
			}
			
			return instance;
		}
	}
	
	protected void Awake() {
		// A second copy removes only its component, not its GameObject, and keeps the first
		// instance.
		if (instance) {
			// kill off any duplicates
			Destroy(this);
			return;
		}
	}
	
	
	// on destroy, clear the instance
	protected virtual void OnDestroy() { 
		instance = null;	
	}
}
