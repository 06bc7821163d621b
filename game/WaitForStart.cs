using UnityEngine;

public class WaitForStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	void OnGUI()
	{
		// A fixed 300 by 300 pixel button at (100,100) that loads the Start scene.
		if(GUI.Button(new Rect(100,100,300,300), "Start"))
		{
			Application.LoadLevel("Start");
		}
	}
}
