// Stand-in for the TalkingData game analytics SDK: every call is logged; the device id is this
// machine's.
using System.IO;
using UnityEngine;

public class TalkingDataGA
{
	public static void OnStart(string appId, string channelId) { Debug.Log("TalkingData: OnStart " + appId + " " + channelId); }
	public static void OnEnd() { Debug.Log("TalkingData: OnEnd"); }
	public static string GetDeviceId() { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : System.Environment.MachineName; }
}

public class TDGAAccount
{
	public static TDGAAccount SetAccount(string accountId) { Debug.Log("TalkingData: SetAccount " + accountId); return new TDGAAccount(); }
}

public class TDGAItem
{
	public static void OnPurchase(string item, int number, double price) { Debug.Log("TalkingData: OnPurchase " + item + " " + number + " " + price); }
}
