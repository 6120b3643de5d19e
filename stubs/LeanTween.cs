// A small working replacement for the LeanTween tween library: only the members that the game's
// scripts call. Each frame every tween past its delay moves its object from where it stood when the
// tween began towards the target along its ease, ends exactly on the target and then calls its
// completion. It is not LeanTween; see README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInSine,
	easeOutSine,
	easeInOutSine,
	easeInExpo,
	easeOutExpo,
	easeInBack
}

public class LTDescr
{
	internal enum Kind { Move, MoveKeepZ, MoveLocal, Scale, Rotate, RotateZ, Alpha, Call }

	internal readonly GameObject target;
	internal readonly Kind kind;
	internal readonly Vector3 to;
	internal readonly float duration;
	internal Vector3 from;
	internal float delay;
	internal float elapsed = -1;
	internal bool estimatedTime;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;

	internal LTDescr(GameObject target, Kind kind, Vector3 to, float duration)
	{
		this.target = target;
		this.kind = kind;
		this.to = to;
		this.duration = duration;
	}

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }

	/// <summary>
	/// Runs on unscaled time, so the tween moves while Time.timeScale is 0.
	/// </summary>
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { estimatedTime = useEstimatedTime; return this; }
	public LTDescr setOnComplete(Action action) { onComplete = action; return this; }

	/// <summary>
	/// Advances by one frame; true once the tween has ended.
	/// </summary>
	internal bool Step()
	{
		float dt = estimatedTime ? Host.FrameTime : Time.deltaTime;
		if (delay > 0)
		{
			delay -= dt;
			return false;
		}
		if (elapsed < 0)
		{
			from = Read();
			elapsed = 0;
		}
		elapsed += dt;
		float t = duration > 0 ? Math.Min(1f, elapsed / duration) : 1f;
		Write(t >= 1 ? to : Lerp(from, to, Ease(t)));
		return t >= 1;
	}

	private float Ease(float t)
	{
		const double halfPi = Math.PI / 2, back = 1.70158;
		switch (ease)
		{
			case LeanTweenType.easeInSine: return (float)(1 - Math.Cos(t * halfPi));
			case LeanTweenType.easeOutSine: return (float)Math.Sin(t * halfPi);
			case LeanTweenType.easeInOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2;
			case LeanTweenType.easeInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
			case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : (float)(1 - Math.Pow(2, -10 * t));
			case LeanTweenType.easeInBack: return (float)((back + 1) * t * t * t - back * t * t);
			default: return t;
		}
	}

	/// <summary>
	/// Angles take the shorter way round.
	/// </summary>
	private Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		Vector3 change = b - a;
		if (kind == Kind.Rotate || kind == Kind.RotateZ)
		{
			change = new Vector3(Turn(change.x), Turn(change.y), Turn(change.z));
		}
		return a + change * t;
	}

	private static float Turn(float degrees)
	{
		degrees %= 360f;
		return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
	}

	private Vector3 Read()
	{
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveKeepZ: return target.transform.position;
			case Kind.MoveLocal: return target.transform.localPosition;
			case Kind.Scale: return target.transform.localScale;
			case Kind.Rotate:
			case Kind.RotateZ: return target.transform.localRotation.eulerAngles;
			case Kind.Alpha: return new Vector3(Sprite().color.a, 0);
			default: return Vector3.zero;
		}
	}

	private void Write(Vector3 value)
	{
		switch (kind)
		{
			case Kind.Move: target.transform.position = value; break;
			case Kind.MoveKeepZ: target.transform.position = new Vector3(value.x, value.y, from.z); break;
			case Kind.MoveLocal: target.transform.localPosition = value; break;
			case Kind.Scale: target.transform.localScale = value; break;
			case Kind.Rotate: target.transform.localRotation = Quaternion.Euler(value); break;
			case Kind.RotateZ: target.transform.localRotation = Quaternion.Euler(from.x, from.y, value.z); break;
			case Kind.Alpha:
				Color c = Sprite().color;
				Sprite().color = new Color(c.r, c.g, c.b, value.x);
				break;
		}
	}

	private SpriteRenderer Sprite() { return (SpriteRenderer)target.renderer; }
}

public static class LeanTween
{
	private static Driver driver;

	/// <summary>
	/// Steps the tweens once a frame from an object kept across scene loads.
	/// </summary>
	private class Driver : MonoBehaviour
	{
		internal readonly List<LTDescr> tweens = new List<LTDescr>();

		public void Update()
		{
			foreach (LTDescr tween in tweens.ToArray())
			{
				if (!tweens.Contains(tween)) continue;
				if ((object)tween.target != null && tween.target == null)
				{
					tweens.Remove(tween);
				}
				else if (tween.Step())
				{
					tweens.Remove(tween);
					if (tween.onComplete != null) tween.onComplete();
				}
			}
		}
	}

	private static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
	{
		if (driver == null)
		{
			GameObject go = new GameObject("LeanTween");
			driver = go.AddComponent<Driver>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		LTDescr tween = new LTDescr(target, kind, to, time);
		driver.tweens.Add(tween);
		return tween;
	}

	public static LTDescr move(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.Move, to, time); }

	/// <summary>
	/// Keeps the object's z.
	/// </summary>
	public static LTDescr move(GameObject target, Vector2 to, float time) { return Add(target, LTDescr.Kind.MoveKeepZ, to, time); }
	public static LTDescr moveLocal(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.MoveLocal, to, time); }
	public static LTDescr scale(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.Scale, to, time); }

	/// <summary>
	/// Turns the object's local rotation to the given Euler angles.
	/// </summary>
	public static LTDescr rotate(GameObject target, Vector3 to, float time) { return Add(target, LTDescr.Kind.Rotate, to, time); }
	public static LTDescr rotateZ(GameObject target, float to, float time) { return Add(target, LTDescr.Kind.RotateZ, new Vector3(0, 0, to), time); }

	/// <summary>
	/// Fades the alpha of the object's SpriteRenderer colour.
	/// </summary>
	public static LTDescr alpha(GameObject target, float to, float time) { return Add(target, LTDescr.Kind.Alpha, new Vector3(to, 0), time); }

	public static LTDescr delayedCall(float time, Action callback) { return Add(null, LTDescr.Kind.Call, Vector3.zero, time).setOnComplete(callback); }

	/// <summary>
	/// Drops the object's tweens unfinished.
	/// </summary>
	public static void cancel(GameObject target)
	{
		if (driver != null) driver.tweens.RemoveAll(tween => (object)tween.target == target);
	}
}
