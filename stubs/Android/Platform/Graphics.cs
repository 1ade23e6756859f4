// Stand-in for the Android platform: Android.Graphics, Android.Graphics.Drawables and
// AndroidX.Core.Graphics, with only what the app uses. Written from the app's callers.
using Android.Graphics;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static Color Gray => new Color(unchecked((int)0xFF888888));

        public static implicit operator int(Color color)
        {
            return color._argb;
        }
    }

    public class ColorFilter
    {
        internal ColorFilter(int color, string mode)
        {
            Color = color;
            Mode = mode;
        }

        internal int Color { get; }
        internal string Mode { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable
    {
        internal ColorFilter ColorFilter { get; private set; }

        /// <summary>
        /// Only records the filter and draws nothing, unlike Android, where the drawable is then
        /// rendered through the filter.
        /// </summary>
        public void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        public void ClearColorFilter()
        {
            ColorFilter = null;
        }
    }
}

namespace AndroidX.Core.Graphics
{
    public enum BlendModeCompat
    {
        Multiply,
    }

    public static class BlendModeColorFilterCompat
    {
        public static ColorFilter CreateBlendModeColorFilterCompat(int color, BlendModeCompat blendModeCompat)
        {
            return new ColorFilter(color, blendModeCompat.ToString());
        }
    }
}
