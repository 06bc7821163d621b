/*
 * Picks a tip string on each enable: the last list entry when SocialMgr reports a share award is
 * available, otherwise a random earlier entry.
 */
using UnityEngine;

public class TipText : MonoBehaviour {
	public string[] tipTextList_cn;
	public string[] tipTextList_en;

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnEnable()
	{
		string txt = string.Empty;
		if (SocialMgr.mInstance.CanGiveShareAward ()) {
			if(GlobalData.sIsChinese)
			{
				txt = tipTextList_cn[tipTextList_cn.Length - 1];
			}
			else
			{
				txt = tipTextList_en[tipTextList_cn.Length - 1];
			}
		} else {
			// The int overload's upper bound is exclusive, so the last entry is never chosen here.
			int tipIndex = Random.Range(0, tipTextList_cn.Length - 1);
			if(GlobalData.sIsChinese)
			{
				txt = tipTextList_cn[tipIndex];
			}
			else
			{
				txt = tipTextList_en[tipIndex];
			}
		}
		GetComponent<UnityEngine.UI.Text> ().text = txt;
	}
}
