// Stand-in for DOTween's tk2d module: DOColor and DOFade on tk2d sprites.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensionsTk2d
	{
		public static TweenerCore<Color, Color, ColorOptions> DOColor(this tk2dBaseSprite target, Color endValue, float duration)
		{
			return ShortcutExtensions.ColorTo(() => target.color, x => target.color = x, endValue, duration, target);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOFade(this tk2dBaseSprite target, float endValue, float duration)
		{
			return ShortcutExtensions.AlphaTo(() => target.color, x => target.color = x, endValue, duration, target);
		}
	}
}
