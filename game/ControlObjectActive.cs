/*
 * Mirrors this component's enabled state onto each listed object: enabling it activates them all,
 * and disabling it deactivates them all.
 */
using UnityEngine;

public class ControlObjectActive : MonoBehaviour
{
	public GameObject[] objects;

	void OnEnable () 
	{
		for ( int i = 0 ; i < objects.Length ; i ++ )
		{
			objects[i].SetActive( true );
		}
	}
	
	void OnDisable () 
	{
		for ( int i = 0 ; i < objects.Length ; i ++ )
		{
			objects[i].SetActive( false );
		}
	}
}
