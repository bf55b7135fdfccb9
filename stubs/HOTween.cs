/*
 * Stand-in for the HOTween tweening library: HOTween.To moves one Vector3 property of a target
 * from its current value to the given one over game time, frame by frame on the player loop.
 */
using System.Collections;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType { EaseInOutExpo, EaseOutElastic }

	public class TweenParms
	{
		internal string property;
		internal Vector3 value;
		internal EaseType easeType;

		public TweenParms Prop(string propertyName, Vector3 endValue)
		{
			property = propertyName;
			value = endValue;
			return this;
		}

		public TweenParms Ease(EaseType ease)
		{
			easeType = ease;
			return this;
		}
	}

	public static class HOTween
	{
		public static void To(object target, float duration, TweenParms parms)
		{
			PlayerLoop.Start(null, Tween(target, duration, parms));
		}

		static IEnumerator Tween(object target, float duration, TweenParms parms)
		{
			var property = target.GetType().GetProperty(parms.property);
			var from = (Vector3)property.GetValue(target);
			float start = Time.time, t = 0;
			while (t < 1)
			{
				yield return null;
				t = Math.Min(1, (Time.time - start) / duration);
				property.SetValue(target, t < 1 ? from + (parms.value - from) * Ease(parms.easeType, t) : parms.value);
			}
		}

		static float Ease(EaseType ease, float t)
		{
			if (ease == EaseType.EaseOutElastic)
				return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1;
			if (t < 0.5f)
				return MathF.Pow(2, 20 * t - 10) / 2;
			return 1 - MathF.Pow(2, 10 - 20 * t) / 2;
		}
	}
}
