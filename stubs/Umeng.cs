// Stand-in for the Umeng analytics and share SDK: every call is logged. No online parameter is
// set, so GetConfigParamForKey answers null. A share answers its delegate on the next frame: 200
// where the text is not empty and the image file exists, else an error code and message.
using System.IO;
using UnityEngine;

namespace Umeng
{
	public enum Platform { WEIXIN_CIRCLE, WEIXIN, SINA, INSTAGRAM, TWITTER }

	public class Analytics
	{
		protected static void Log(string call) { Debug.Log("Umeng: " + call); }

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Log("StartWithAppKeyAndChannelId " + appKey + " " + channelId); }
		public static void SetLogEnabled(bool value) { Log("SetLogEnabled " + value); }
		public static void UpdateOnlineConfig() { Log("UpdateOnlineConfig"); }
		public static string GetConfigParamForKey(string key) { Log("GetConfigParamForKey " + key); return null; }
	}

	public class GA : Analytics
	{
		public enum BonusSource { 游戏奖励, 分享奖励 }
		public enum PaySource { AppStore, YinYou }

		public static void StartLevel(string level) { Log("GA.StartLevel " + level); }
		public static void FinishLevel(string level) { Log("GA.FinishLevel " + level); }
		public static void Bonus(double coin, BonusSource source) { Log("GA.Bonus " + coin + " " + source); }
		public static void Buy(string item, int amount, double price) { Log("GA.Buy " + item + " " + amount + " " + price); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Log("GA.Pay " + cash + " " + source + " " + item); }
	}

	public class Social : Analytics
	{
		public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

		public static void SetAppKey(string appKey) { Log("Social.SetAppKey " + appKey); }
		public static void SetTargetUrl(string url) { Log("Social.SetTargetUrl " + url); }
		public static void SetWechatAppIdAndSecret(string appId, string secret) { Log("Social.SetWechatAppIdAndSecret " + appId); }
		public static void OpenInstagram() { Log("Social.OpenInstagram"); }
		public static void OpenTwitter() { Log("Social.OpenTwitter"); }

		public static void OpenShareWithImagePath(Platform[] platforms, string text, string imagePath, ShareDelegate callback)
		{
			Log("Social.OpenShareWithImagePath \"" + text + "\" " + imagePath);
			Engine.Later(() =>
			{
				if (string.IsNullOrEmpty(text)) callback(platforms[0], 40000, "empty share text");
				else if (!File.Exists(imagePath)) callback(platforms[0], 40001, "image not found: " + imagePath);
				else callback(platforms[0], 200, string.Empty);
			});
		}
	}
}
