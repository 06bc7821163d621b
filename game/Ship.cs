/*
 * Forwards trigger hits to a callback set through SetCollisionCallBack, passing its own GameObject
 * and the other one. It also fades a wormhole effect sprite in or out over about 0.5 s, removes
 * its cover on a rock hit, and can hide decorative children when the ship is only displayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ship : MonoBehaviour {
	private OnCollisionCallBack collisionCallBack;
	public int hitRockCnt;
	public GameObject coverObject;
	public GameObject inWormHoleEfftct;

	// Use this for initialization
	void Start ()
	{
		hitRockCnt = 0;

		// The hide coroutine starts the effect at full alpha, fades it out and then deactivates
		// it.
		HideInWormHoleEffect ();
	}
	

	void OnTriggerEnter(Collider other)
	{
		// With no callback set, triggers are ignored.
		if (collisionCallBack != null) {
			collisionCallBack (this.gameObject, other.gameObject);
		}
	}

	public void SetCollisionCallBack(OnCollisionCallBack cb)
	{
		collisionCallBack = cb;
	}

	public void OnHitRock()
	{
		//Destroy Cover
		if (coverObject != null) {
			DestroyObject(coverObject);
			// Nulling the reference makes later rock hits skip the destroy.
			coverObject = null;
		}

		inWormHoleEfftct.SetActive (false);
	}

	public void ShowInWormHoleEffect()
	{
		StartCoroutine (ShowInWormHoleEffectProcess ());
	}
	
	IEnumerator ShowInWormHoleEffectProcess()
	{
		inWormHoleEfftct.SetActive (true);
		SpriteRenderer sprRenderer = inWormHoleEfftct.GetComponent<SpriteRenderer> ();
		Color tmpColor = new Color (1.0f, 1.0f, 1.0f, 0.0f);
		sprRenderer.color = tmpColor;
		while (tmpColor.a < 1.0f) {
			tmpColor.a += 2.0f * Time.deltaTime;
			if(tmpColor.a > 1.0f)
			{
				tmpColor.a = 1.0f;
			}
			sprRenderer.color = tmpColor;
			yield return null;
		}
	}
	
	public void HideInWormHoleEffect()
	{
		StartCoroutine (HideInWormHoleEffectProcess ());
	}
	
	IEnumerator HideInWormHoleEffectProcess()
	{
		SpriteRenderer sprRenderer = inWormHoleEfftct.GetComponent<SpriteRenderer> ();
		Color tmpColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		sprRenderer.color = tmpColor;
		while (tmpColor.a > 0.0f) {
			tmpColor.a -= 2.0f * Time.deltaTime;
			if(tmpColor.a < 0.0f)
			{
				tmpColor.a = 0.0f;
			}
			sprRenderer.color = tmpColor;
			yield return null;
		}
		inWormHoleEfftct.SetActive (false);
	}

	public void HideFlare()
	{
		// Only direct children are checked; names containing "Flare", "Particle" or "Cover" are
		// deactivated, not destroyed.
		for (int i = 0; i < this.transform.childCount; i ++) {
			GameObject child = this.transform.GetChild (i).gameObject;
			if(child.name.Contains("Flare") ||
			   child.name.Contains("Particle") ||
			   child.name.Contains("Cover"))
			{
				child.SetActive (false);
			}
		}
	}
}
