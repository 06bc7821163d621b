/*
 * Keeps a static map from event name to a list of handlers, so scripts can subscribe, unsubscribe
 * and broadcast a string by name without holding references to each other. All three static calls
 * go through the instance set in Awake and do nothing while there is none, so a handler added
 * before that Awake is dropped. Adding a handler twice under one name keeps one copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventMgr : MonoBehaviour 
{
	/// <summary>
	/// Set by the most recent Awake, so a second EventMgr replaces the first as the target of every
	/// static call.
	/// </summary>
	private static EventMgr mInstance = null;
	private Dictionary< string , ArrayList> eventMap = new Dictionary< string, ArrayList>();

	// Use this for initialization
	void Awake () 
	{
		mInstance = this;
	}

	public static void AddEventHandler( string eventName , EventCallBack handler )
	{
		if ( mInstance == null )
		{
			return;
		}
		if ( !mInstance.eventMap.ContainsKey( eventName ) )
		{
			mInstance.eventMap[eventName] = new ArrayList();
		}

		// The duplicate check uses delegate equality, so the same method on the same target is
		// stored only once.
		if ( !mInstance.eventMap[eventName].Contains( handler ) )
		{
			mInstance.eventMap[eventName].Add( handler );
		}

	}

	public static void RemoveEventHandler( string eventName , EventCallBack handler )
	{
		if ( mInstance == null )
		{
			return;
		}

		if ( mInstance.eventMap.ContainsKey( eventName ) )
		{
			ArrayList alist = mInstance.eventMap[eventName];
			if ( alist.Contains( handler ) )
			{
				alist.Remove( handler );
			}
			// A name whose last handler is removed is taken out of the map, so FireEvent finds no
			// key instead of an empty list.
			if ( alist.Count == 0 )
			{
				mInstance.eventMap.Remove( eventName );
			}
		}
	}

	public static void FireEvent( string eventName , string strParam )
	{
		if ( mInstance == null )
		{
			return;
		}

		if ( mInstance.eventMap.ContainsKey( eventName ) )
		{
			// The list is copied, so a handler that adds or removes handlers while the event fires
			// changes the next fire, not this one.
			ArrayList alist = new ArrayList( mInstance.eventMap[eventName] );
			for ( int i = 0 ; i < alist.Count ; i ++ )
			{
				// A null handler can be stored by AddEventHandler; it stays null after the cast
				// and is skipped.
				EventCallBack callback = alist[i] as EventCallBack;
				if ( callback != null )
				{
					callback( strParam );
				}
			}
		}
	}


}
