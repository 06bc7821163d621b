/*
 * Runs a full garbage collection every interval seconds, one by default, from a coroutine started
 * in Start that never ends on its own.
 */
using UnityEngine;
using System.Collections;
using System;

public class AutoCollect : MonoBehaviour 
{
	private float interval = 1.0f;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine( Collect() );
	}

	public IEnumerator Collect()
	{
		while(true)
		{
			yield return new WaitForSeconds( interval );
			GC.Collect();
		}
	}
}
