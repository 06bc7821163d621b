using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Declares native purchase functions bound through "__Internal", meaning they are linked into the
/// app binary itself rather than loaded from a separate library.
/// </summary>
public class IAPPluginUtil
{
	/// <summary>
	/// The string array reaches native code as a bare pointer with no length, so the length must be
	/// passed separately in count.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void Create(string[] productIdentifiers, int count);

	[DllImport("__Internal")]
	private static extern void Buy(string productIdentifier);

	[DllImport("__Internal")]
	private static extern void Restore();

	public static void PLCreate(string[] productIdentifiers)
	{
	}

	public static void PLBuy(string productIdentifier)
	{
	}

	public static void PLRestoreIAP()
	{
	}
}
