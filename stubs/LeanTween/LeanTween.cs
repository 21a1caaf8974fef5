// Stand-in for the LeanTween tweening library (not the real library): tweens advanced by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens numbers toward targets. Each LTDescr stores a reader of its start values, the target
/// values and a setter, and the static list is advanced every Engine frame by Time.deltaTime. A
/// tween reads its start values only once its delay has passed and blends them by its ease or
/// curve. It is dropped when finished, cancelled or when its GameObject is gone, and an Engine
/// reset clears the list. Punch offsets the targets by the start values so the wobble returns to
/// where it began.
/// </summary>
public enum LeanTweenType { linear, easeOutCubic, easeInOutCubic, easeOutCirc, easeOutElastic, punch }

public class LTDescr {
	internal GameObject go;
	internal float time, delay, elapsed;
	internal bool started, dead;
	internal Func<float[]> getFrom;	// read when the tween starts, after its delay
	internal float[] from, to;
	internal Action<float[]> apply;
	internal Action<Color> onUpdateColor;
	LeanTweenType ease = LeanTweenType.linear;
	AnimationCurve curve;
	Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; curve = null; return this; }
	public LTDescr setEase(AnimationCurve c) { curve = c; return this; }
	public LTDescr setDelay(float d) { delay = d; return this; }
	public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
	public LTDescr setOnUpdate(Action<Color> a) { onUpdateColor = a; return this; }

	internal void step(float dt) {
		elapsed += dt;
		if (elapsed < delay) return;
		if (!started) {
			started = true;
			from = getFrom();
			// punch swings out to from + to and comes back to from
			if (ease == LeanTweenType.punch && curve == null)
				for (int i = 0; i < to.Length; i++) to[i] += from[i];
		}
		float r = time > 0 ? Math.Min(1f, (elapsed - delay) / time) : 1f;
		float e = curve != null ? curve.Evaluate(r) : LeanTween.eased(ease, r);
		float[] v = new float[to.Length];
		for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * e;
		apply(v);
		if (r >= 1) {
			dead = true;
			onComplete?.Invoke();
		}
	}
}

public static class LeanTween {
	static readonly List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween() {
		Engine.onFrame += update;
		Engine.onReset += tweens.Clear;
	}

	static void update() {
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.dead) continue;
			if (d.go == null) d.dead = true;
			else d.step(Time.deltaTime);
		}
		tweens.RemoveAll(d => d.dead);
	}

	public static void cancel(GameObject go) {
		foreach (LTDescr d in tweens) if (d.go == go) d.dead = true;
		tweens.RemoveAll(d => d.dead);
	}

	static LTDescr add(GameObject go, float time, Func<float[]> getFrom, float[] to, Action<float[]> apply) {
		LTDescr d = new LTDescr { go = go, time = time, getFrom = getFrom, to = to, apply = apply };
		tweens.Add(d);
		return d;
	}
	static LTDescr one(GameObject go, float time, Func<float> get, float to, Action<float> set) =>
		add(go, time, () => new[] { get() }, new[] { to }, v => set(v[0]));
	static LTDescr vec(GameObject go, float time, Func<Vector3> get, Vector3 to, Action<Vector3> set) =>
		add(go, time, () => { Vector3 f = get(); return new[] { f.x, f.y, f.z }; }, new[] { to.x, to.y, to.z }, v => set(new Vector3(v[0], v[1], v[2])));

	public static LTDescr move(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		return vec(go, time, () => t.position, to, p => t.position = p);
	}
	public static LTDescr moveX(GameObject go, float to, float time) {
		Transform t = go.transform;
		return one(go, time, () => t.position.x, to, x => { Vector3 p = t.position; p.x = x; t.position = p; });
	}
	public static LTDescr moveLocalX(GameObject go, float to, float time) {
		Transform t = go.transform;
		return one(go, time, () => t.localPosition.x, to, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; });
	}
	public static LTDescr moveLocalY(GameObject go, float to, float time) {
		Transform t = go.transform;
		return one(go, time, () => t.localPosition.y, to, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; });
	}
	public static LTDescr scale(GameObject go, Vector3 to, float time) {
		Transform t = go.transform;
		return vec(go, time, () => t.localScale, to, s => t.localScale = s);
	}
	public static LTDescr scaleY(GameObject go, float to, float time) {
		Transform t = go.transform;
		return one(go, time, () => t.localScale.y, to, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; });
	}
	public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time) {
		Transform t = go.transform;
		float done = 0;
		return one(go, time, () => 0f, add, a => { t.localRotation = t.localRotation * Quaternion.AngleAxis(a - done, axis); done = a; });
	}
	public static LTDescr value(GameObject go, Color from, Color to, float time) {
		LTDescr d = null;
		d = add(go, time, () => new[] { from.r, from.g, from.b, from.a }, new[] { to.r, to.g, to.b, to.a },
			v => d.onUpdateColor?.Invoke(new Color(v[0], v[1], v[2], v[3])));
		return d;
	}

	internal static float eased(LeanTweenType type, float r) {
		switch (type) {
			case LeanTweenType.easeOutCubic: return 1 - (1 - r) * (1 - r) * (1 - r);
			case LeanTweenType.easeInOutCubic: return r < 0.5f ? 4 * r * r * r : 1 - MathF.Pow(2 - 2 * r, 3) / 2;
			case LeanTweenType.easeOutCirc: return MathF.Sqrt(1 - (r - 1) * (r - 1));
			case LeanTweenType.easeOutElastic:
				return r <= 0 ? 0 : r >= 1 ? 1 : MathF.Pow(2, -10 * r) * MathF.Sin((10 * r - 0.75f) * 2 * MathF.PI / 3) + 1;
			case LeanTweenType.punch: return MathF.Sin(r * MathF.PI * 6) * (1 - r) * (1 - r);	// a dying wobble, 0 at both ends
			default: return r;
		}
	}
}
