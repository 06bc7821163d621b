using UnityEngine;

public class AutoDestroy : MonoBehaviour 
{
	public float time = 1.0f;

	// Use this for initialization
	void Start () 
	{
		// Destroys the whole GameObject, not just this component, time seconds after Start.
		Destroy(this.gameObject, time);
	}
}
