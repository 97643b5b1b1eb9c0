// Stand-in for the DOTween package: a tween reaches its end value at once; a shake leaves the
// position where it was.
using UnityEngine;

namespace DG.Tweening
{
	public class Tween { }

	public class Tweener : Tween { }

	public class Sequence : Tween
	{
		public Sequence Append(Tween tween) { return this; }
	}

	public static class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			target.localPosition = endValue;
			return new Tweener();
		}
		public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) { return new Tweener(); }
		public static Tweener DOShakePosition(this Camera target, float duration, float strength) { return new Tweener(); }
		public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut) { return new Tweener(); }
	}
}

namespace Lofelt.NiceVibrations
{
	// Only named by a using line; a namespace needs one type to exist.
	internal static class Placeholder { }
}

namespace GameAnalyticsSDK
{
	// Only named by a using line; a namespace needs one type to exist.
	internal static class Placeholder { }
}
