// Stand-in for the carrier billing SDK (CmBillingAndroid). It never takes money: DoBilling answers
// unpaid, "ID|0", on the next frame, to the callback method of the object it is given by name, as
// the SDK's message to the engine would. Only a test's own call (answerPaid, visible to the test
// assembly alone) makes it answer paid. ExitWithUI quits; the other calls are logged.
using UnityEngine;

public class CmBillingAndroid
{
	internal static bool answerPaid;

	public static CmBillingAndroid Instance { get; } = new CmBillingAndroid();

	public void InitializeApp() { Debug.Log("CmBilling: InitializeApp"); }
	public bool IsMusicEnabled() { return true; }
	public void ExitWithUI() { Debug.Log("CmBilling: ExitWithUI"); Application.Quit(); }
	public void ShowMoreGames() { Debug.Log("CmBilling: ShowMoreGames"); }

	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string objectName, string callbackMethod)
	{
		Debug.Log("CmBilling: DoBilling " + billingIndex);
		string result = billingIndex + (answerPaid ? "|1" : "|0");
		Engine.Later(() => GameObject.Find(objectName).SendMessage(callbackMethod, result));
	}
}
