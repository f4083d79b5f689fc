using UnityEngine;

/// <summary>
/// Gives a behaviour a static Instance: the live one, set when it awakes and cleared when it is
/// destroyed.
/// </summary>
public class PartialSingleton<T> : MonoBehaviour where T : PartialSingleton<T> {
	public static T Instance { get; private set; }

	protected void Awake() {
		Instance = (T)this;
	}

	protected void OnDestroy() {
		if(Instance == this) {
			Instance = null;
		}
	}
}
