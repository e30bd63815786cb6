// Stand-in for DOTween (DG.Tweening): tweens that move their values over time, stepped by the
// engine's frame loop. Every ease runs linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public enum RotateMode { WorldAxisAdd }

	public enum Ease { Linear }

	public class Tween {
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal Action begin, onComplete;
		internal Action<float> apply;

		public Tween SetDelay(float delay) {
			this.delay = delay;
			return this;
		}

		/// <summary>-1 runs for ever.</summary>
		public Tween SetLoops(int loops) {
			this.loops = loops;
			return this;
		}

		public Tween SetEase(Ease ease) => this;

		public Tween OnComplete(Action action) {
			onComplete = action;
			return this;
		}

		/// <summary>Runs one frame; true once done. Progress goes past 1 only while it loops.</summary>
		internal bool Step(float dt) {
			if(delay > 0f) {
				delay -= dt;
				return false;
			}
			if(elapsed == 0f)
				begin?.Invoke();
			elapsed += dt;
			bool done = loops >= 0 && elapsed >= duration * loops;
			// Progress is elapsed over duration with no clamp, so a looping To tween runs past its
			// end value; a scale from 1 to 2 with 2 loops ends at 3. DOTween's default loops
			// instead restart from the start value.
			apply(done ? loops : elapsed / duration);
			if(done)
				onComplete?.Invoke();
			return done;
		}
	}

	public static class DOTween {
		internal static List<Tween> tweens = new List<Tween>();

		internal static void Step(float dt) {
			foreach(Tween each in tweens.ToArray())
				if(each.Step(dt))
					tweens.Remove(each);
		}
	}

	public static class ShortcutExtensions {
		static Tween Run(object target, float duration, Action<float> apply, Action begin = null) {
			Tween tween = new Tween { target = target, duration = duration, apply = apply, begin = begin };
			DOTween.tweens.Add(tween);
			return tween;
		}

		/// <summary>From the value that stands when the tween begins to the end value.</summary>
		static Tween To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) {
			T from = default(T);
			return Run(target, duration, k => set(lerp(from, end, k)), () => from = get());
		}

		/// <summary>Adds the change step by step, so that other moves of the same value blend in.</summary>
		static Tween By(object target, float duration, Action<float> add) {
			float last = 0f;
			return Run(target, duration, k => {
				add(k - last);
				last = k;
			});
		}

		public static Tween DORotate(this Transform t, Vector3 by, float duration, RotateMode mode) => By(t, duration, k => t.eulerAngles += by * k);
		public static Tween DOScale(this Transform t, Vector3 end, float duration) => To(t, () => t.localScale, v => t.localScale = v, end, duration, Vector3.Lerp);
		public static Tween DOScaleY(this Transform t, float end, float duration) => To(t, () => t.localScale.y, v => t.localScale.y = v, end, duration, Mathf.Lerp);
		public static Tween DOLocalMoveY(this Transform t, float end, float duration) => To(t, () => t.localPosition.y, v => t.localPosition.y = v, end, duration, Mathf.Lerp);
		public static Tween DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration) => By(t, duration, k => t.localPosition += by * k);
		public static Tween DOFade(this Material m, float end, float duration) => To(m, () => m.color.a, v => m.color.a = v, end, duration, Mathf.Lerp);
		public static Tween DOColor(this Material m, Color end, float duration) => To(m, () => m.color, v => m.color = v, end, duration, Color.Lerp);
		public static Tween DOFade(this Image i, float end, float duration) => To(i, () => i.color.a, v => i.color.a = v, end, duration, Mathf.Lerp);
		public static Tween DOFade(this CanvasGroup g, float end, float duration) => To(g, () => g.alpha, v => g.alpha = v, end, duration, Mathf.Lerp);

		public static void DOKill(this Component target) {
			DOTween.tweens.RemoveAll(each => each.target == (object)target);
		}
	}
}
