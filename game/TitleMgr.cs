/*
 * Maps a score to a title sprite and to the progress toward the next title, with titleData read in
 * ascending needScore order.
 */
using UnityEngine;

[System.Serializable]
public class TitleData
{
	public int needScore;
	public Sprite titleImg;
}

public class TitleMgr : MonoBehaviour {
	public static TitleMgr mInstance = null;
	public TitleData[] titleData;

	void Awake()
	{
		mInstance = this;
	}

	public Sprite GetTitleImg(int score)
	{
		int curTitleIndex = -1;

		for (int i = 0; i < titleData.Length; i ++) {
			// Keeps the last entry whose needScore is strictly below score. With thresholds 0, 100
			// and 300, score 150 gives index 1, while score 0 matches none and falls back to entry
			// 0.
			if(score > titleData[i].needScore)
			{
				curTitleIndex = i;
			}
			else
			{
				break;
			}
		}

		if (curTitleIndex >= 0 && curTitleIndex < titleData.Length) {
			return titleData[curTitleIndex].titleImg;
		} else {
			return titleData[0].titleImg;
		}
	}

	public float CalculatePercent(int score)
	{
		float percent = 0.0f;
		
		float curNeedScore = 0.0f;
		float nextNeedScore = 1.0f;
		for (int i = 0; i < titleData.Length; i ++) {
			if(score < titleData[i].needScore)
			{
				nextNeedScore = titleData[i].needScore;
				break;	
			}
			curNeedScore = titleData[i].needScore;
		}

		if (score >= titleData [titleData.Length - 1].needScore) {
			percent = 1.0f;
		} else {
			// With thresholds 0, 100 and 300 and a score of 150, cur is 100 and next is 300,
			// giving 0.25.
			percent = (score - curNeedScore) / (nextNeedScore - curNeedScore);
		}
		
		return percent;
	}
}
