/*
 * Holds one ship type's data as a Serializable record the Inspector can edit. Each piece of text
 * or name image comes in a Chinese and an English form, next to the prefabs, prices and function
 * settings.
 */
using UnityEngine;

// 飞船原型数据
[System.Serializable]
public class ShipProto
{
	public int mID;
	public GameObject mShipPrefab;
	public Sprite mIcon;
	public Sprite mNameImg_cn;
	public Sprite mNameImg_en;
	public string mName_cn;
	public string mName_en;
	public string mDesc_cn;
	public string mDesc_en;
	public EShipFuncType mFuncType;
	public int mIntFuncParam;
	public float mFloatFuncParam;
	public string mFuncDesc_cn;
	public string mFuncDesc_en;
	public int mEnergyPrice;  // 能量单位价格
	public float mMoneyPrice;  // 金钱价格
	public string mIapID;  // 内购ID
	public GameObject mShipRepairAnimPrefab;

}
