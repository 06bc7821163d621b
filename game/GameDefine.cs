/*
 * Shared enums and delegate types: the three game states, the release channels that Program parses
 * from its first argument, and the ship function kinds whose numeric order Scenes.Ships uses as
 * ship IDs.
 */
using UnityEngine;

public enum EGameState
{
	EGS_Ready,
	EGS_Game,
	EGS_Result,
}

// 发布渠道
public enum EVersionType
{
	EVT_None,
	EVT_GooglePlay,
	EVT_MI,
	EVT_BAIDU_PAN,
	EVT_360,
	EVT_YinYou,
	EVT_PrireTor,
}

// 飞船功能类型
public enum EShipFuncType
{
	ESFT_None,
	ESFT_ReduceNeedEnergyCntForWormHole,
	ESFT_IncreaseWormHoleTime,
	ESFT_ProtectCover,
	ESFT_Every2Gem_ExtraScore,
	ESFT_EachComboLevelUp_ExtraScore,
	ESFT_ScoreToEnergy_AddEnergy,
}

public delegate void EventCallBack( string param );

public delegate void OnCollisionCallBack( GameObject ship, GameObject other );
