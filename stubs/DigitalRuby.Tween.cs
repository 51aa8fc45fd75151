// Stand-in for the DigitalRuby.Tween asset (namespace DigitalRuby.Tween: GameObject.Tween extensions, ITween<T>,
// TweenScaleFunctions), written for this project from what the game's scripts need, so they run without Unity.
// A tween moves a float or a Vector3 from start to end over a duration, eased by a scale function. Tweens are
// advanced by Unity's player loop: a hidden MonoBehaviour on a DontDestroyOnLoad GameObject, made on first use,
// advances every tween by Time.deltaTime in its Update, calls progress with the new value every frame and
// completion once the end is reached. A new tween with the same key on the same GameObject replaces the running
// one (which stops without its completion). A tween whose GameObject was destroyed stops without further calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	/// <summary>
	/// A running tween as its callbacks see it.
	/// </summary>
	public interface ITween<T>
	{
		/// <summary>
		/// The value for this frame.
		/// </summary>
		T CurrentValue { get; }

		/// <summary>
		/// Elapsed part of the duration, 0 to 1 (before easing).
		/// </summary>
		float CurrentProgress { get; }
	}

	/// <summary>
	/// A tween of values of type T; FloatTween and Vector3Tween give the interpolation.
	/// </summary>
	public abstract class Tween<T> : ITween<T>, TweenFactory.IRunningTween
	{
		private readonly T start;
		private readonly T end;
		private readonly float duration;
		private readonly Func<float, float> scaleFunc;
		private readonly Action<ITween<T>> progress;
		private readonly Action<ITween<T>> completion;
		private float elapsed;

		internal Tween(GameObject gameObject, object key, T start, T end, float duration, Func<float, float> scaleFunc, Action<ITween<T>> progress, Action<ITween<T>> completion)
		{
			GameObject = gameObject;
			Key = key;
			this.start = start;
			this.end = end;
			this.duration = duration;
			this.scaleFunc = scaleFunc;
			this.progress = progress;
			this.completion = completion;
			CurrentValue = start;
		}

		public T CurrentValue { get; private set; }

		public float CurrentProgress { get; private set; }

		public GameObject GameObject { get; }

		public object Key { get; }

		/// <summary>
		/// The value eased by t (0 = start, 1 = end).
		/// </summary>
		protected abstract T Interpolate(T from, T to, float t);

		/// <summary>
		/// Advances by dt; true once the tween has ended (completion called).
		/// </summary>
		bool TweenFactory.IRunningTween.Advance(float dt)
		{
			elapsed += dt;
			CurrentProgress = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			CurrentValue = CurrentProgress >= 1f ? end : Interpolate(start, end, scaleFunc(CurrentProgress));
			if (progress != null)
			{
				progress(this);
			}
			if (CurrentProgress < 1f)
			{
				return false;
			}
			if (completion != null)
			{
				completion(this);
			}
			return true;
		}
	}

	/// <summary>
	/// Tweens a float.
	/// </summary>
	public sealed class FloatTween : Tween<float>
	{
		internal FloatTween(GameObject gameObject, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion)
			: base(gameObject, key, start, end, duration, scaleFunc, progress, completion)
		{
		}

		protected override float Interpolate(float from, float to, float t)
		{
			return from + (to - from) * t;
		}
	}

	/// <summary>
	/// Tweens a Vector3, each component alike.
	/// </summary>
	public sealed class Vector3Tween : Tween<Vector3>
	{
		internal Vector3Tween(GameObject gameObject, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion)
			: base(gameObject, key, start, end, duration, scaleFunc, progress, completion)
		{
		}

		protected override Vector3 Interpolate(Vector3 from, Vector3 to, float t)
		{
			return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}
	}

	/// <summary>
	/// Easing functions: progress 0..1 in, eased progress out.
	/// </summary>
	public static class TweenScaleFunctions
	{
		/// <summary>
		/// Fast start, slowing to the end: 1 - (1 - t)^3.
		/// </summary>
		public static readonly Func<float, float> CubicEaseOut = t =>
		{
			float u = 1f - t;
			return 1f - u * u * u;
		};
	}

	/// <summary>
	/// Starting tweens on a GameObject.
	/// </summary>
	public static class GameObjectTweenExtensions
	{
		/// <summary>
		/// Tweens a float from start to end over duration seconds; replaces the tween of the same key on obj.
		/// </summary>
		public static FloatTween Tween(this GameObject obj, object key, float start, float end, float duration, Func<float, float> scaleFunc, Action<ITween<float>> progress, Action<ITween<float>> completion = null)
		{
			FloatTween tween = new FloatTween(obj, key, start, end, duration, scaleFunc, progress, completion);
			TweenFactory.Add(tween);
			return tween;
		}

		/// <summary>
		/// Tweens a Vector3 from start to end over duration seconds; replaces the tween of the same key on obj.
		/// </summary>
		public static Vector3Tween Tween(this GameObject obj, object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc, Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
		{
			Vector3Tween tween = new Vector3Tween(obj, key, start, end, duration, scaleFunc, progress, completion);
			TweenFactory.Add(tween);
			return tween;
		}
	}

	/// <summary>
	/// Keeps the running tweens and the hidden MonoBehaviour that advances them.
	/// </summary>
	internal static class TweenFactory
	{
		internal interface IRunningTween
		{
			GameObject GameObject { get; }
			object Key { get; }
			bool Advance(float dt);
		}

		/// <summary>
		/// Advances every tween once a frame.
		/// </summary>
		internal sealed class TweenDriver : MonoBehaviour
		{
			private void Update()
			{
				TweenFactory.Update(Time.deltaTime);
			}
		}

		private static readonly List<IRunningTween> tweens = new List<IRunningTween>();
		private static TweenDriver driver;

		internal static void Add(IRunningTween tween)
		{
			if (!driver)
			{
				GameObject root = new GameObject("DigitalRuby.Tween");
				UnityEngine.Object.DontDestroyOnLoad(root);
				driver = root.AddComponent<TweenDriver>();
				tweens.Clear();
			}
			tweens.RemoveAll(t => t.GameObject == tween.GameObject && Equals(t.Key, tween.Key));
			tweens.Add(tween);
		}

		private static void Update(float dt)
		{
			foreach (IRunningTween tween in tweens.ToArray())
			{
				// Replaced meanwhile by a callback of an earlier tween.
				if (!tweens.Contains(tween))
				{
					continue;
				}
				if (!tween.GameObject)
				{
					tweens.Remove(tween);
					continue;
				}
				if (tween.Advance(dt))
				{
					tweens.Remove(tween);
				}
			}
		}
	}
}
