// Stand-in for DOTween: transform tweens run frame by frame by a hidden runner object, eased, then OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InSine }

	public enum RotateMode { WorldAxisAdd }

	public class Tweener
	{
		internal Transform target;
		internal float duration, elapsed;
		/// <summary>
		/// Left unset, this is Linear in this stub, while real DOTween applies its default ease,
		/// OutQuad.
		/// </summary>
		internal Ease ease;
		internal TweenCallback onComplete;
		internal Action<float> apply;

		internal Tweener(Transform target, float duration, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.apply = apply;
			TweenRunner.Add(this);
		}

		internal float Eased(float t)
		{
			return ease == Ease.InSine ? 1f - (float)Math.Cos(t * Math.PI / 2) : t;
		}
	}

	public class TweenRunner : MonoBehaviour
	{
		static TweenRunner runner;
		readonly List<Tweener> tweens = new List<Tweener>();

		internal static void Add(Tweener t)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<TweenRunner>();
			}
			runner.tweens.Add(t);
		}

		void Update()
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.target == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				float p = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
				t.apply(t.Eased(p));
				if (p < 1f) continue;
				tweens.Remove(t);
				if (t.onComplete != null) t.onComplete();
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.localScale;
			return new Tweener(target, duration, e => target.localScale = Vector3.LerpUnclamped(from, endValue, e));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.localPosition;
			return new Tweener(target, duration, e => target.localPosition = Vector3.LerpUnclamped(from, endValue, e));
		}

		// WorldAxisAdd: the eased share of endValue (euler degrees) is added about the world axes.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			Quaternion from = target.rotation;
			return new Tweener(target, duration, e => target.rotation = Quaternion.Euler(endValue * e) * from);
		}

		// The scale swings about its start vibrato times, fading out to the start scale (randomness is not modelled).
		public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
		{
			Vector3 from = target.localScale;
			return new Tweener(target, duration, e => target.localScale = from + Vector3.one * (strength * (1f - e) * (float)Math.Sin(e * vibrato * Math.PI * 2)));
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tweener
		{
			t.onComplete = action;
			return t;
		}
	}
}
