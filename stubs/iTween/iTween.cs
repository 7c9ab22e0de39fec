// Stand-in for the iTween tweening plug-in: a component that moves a GameObject's alpha or scale to
// the target over "time" seconds in Update.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo }

	public bool fade;
	public float from, to, duration, elapsed;
	public Vector3 fromScale, toScale;

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.fade = true;
		tween.from = Alpha(target);
		tween.to = (float)args["alpha"];
		tween.duration = (float)args["time"];
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.fromScale = target.transform.localScale;
		tween.toScale = (Vector3)args["scale"];
		tween.duration = (float)args["time"];
	}

	static float Alpha(GameObject target)
	{
		foreach (Renderer r in target.GetComponentsInChildren<Renderer>()) return r.material.GetColor("_Color").a;
		return 1;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		// Progress is always linear. Only the "alpha", "scale" and "time" keys are read, so any
		// easetype or delay is ignored, while iTween itself eases with easeOutExpo by default.
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
		if (fade)
		{
			foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
			{
				Color c = r.material.GetColor("_Color");
				c.a = from + (to - from) * t;
				r.material.SetColor("_Color", c);
			}
		}
		else transform.localScale = Vector3.Lerp(fromScale, toScale, t);
		if (t >= 1) Destroy(this);
	}
}
