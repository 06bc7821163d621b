// Stand-in for iTween, the tweening library: a small working replacement for the calls the game
// makes. Each tween is an iTween component on the object it moves, run in its Update on
// Time.deltaTime; a new tween of a kind replaces a running one of that kind on the same object,
// and destroying the component stops the tween.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, linear }

	string kind;
	Vector3 from, to, amount;
	float time, delay, elapsed;
	EaseType easeType;
	bool begun;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args, (Vector3)args["position"]); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Launch(target, "rotate", Hash("time", time), rotation); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shake", args, (Vector3)args["amount"]); }

	static void Launch(GameObject target, string kind, Hashtable args, Vector3 value)
	{
		foreach (var running in target.GetComponents().OfType<iTween>().Where(t => t.kind == kind))
		{
			running.enabled = false;
			Destroy(running);
		}
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.to = tween.amount = value;
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun)
		{
			begun = true;
			from = kind == "rotate" ? transform.eulerAngles : transform.position;
		}
		float t = time <= 0f ? 1f : Mathf.Min(1f, (elapsed - delay) / time);
		float eased = easeType == EaseType.linear || t >= 1f ? t : 1f - (float)System.Math.Pow(2, -10 * t);
		if (kind == "move") transform.position = Vector3.Lerp(from, to, eased);
		else if (kind == "rotate") transform.eulerAngles = Vector3.Lerp(from, to, eased);
		else transform.position = t >= 1f ? from : from + Vector3.Scale(amount, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
		if (t >= 1f) Destroy(this);
	}
}
