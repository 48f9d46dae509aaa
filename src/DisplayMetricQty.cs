/*
 * Derives pixel sizes for drawing from a Context's screen metrics. The constructor reads the
 * screen width and height, the theme's action-bar height and the display density, and the
 * properties combine them into a drawing area and a text height.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;

namespace steeldesign
{
    class DisplayMetricQty
    {
        Context _ctx;
        int ScreenWidth;
        int ScreenHeight;
        int actionBarHeight;
        DisplayMetrics metrics;
        const float gratio = 1.62f;
        /// <summary>
        /// Static, so each constructor overwrites it, and ToPixels uses the density of the most
        /// recently built instance.
        /// </summary>
        static float PixelDensity;

        public DisplayMetricQty(Context _ctx)
        {
            this._ctx = _ctx;
            this.metrics = _ctx.Resources.DisplayMetrics;
            this.ScreenWidth = metrics.WidthPixels;
            this.ScreenHeight = metrics.HeightPixels;

            TypedValue typedValue = new TypedValue();
            _ctx.Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, typedValue, true);
            actionBarHeight = _ctx.Resources.GetDimensionPixelSize(typedValue.ResourceId);
            PixelDensity = _ctx.Resources.DisplayMetrics.Density;

        }

        public int aWidth
        {
            // The width is half the usable height, limited by the full screen width, so the area
            // never runs past the screen edge.
            get { return Math.Min(aHeight, ScreenWidth); }
        }

        public int aHeight
        {
            // Example at density 2, screen height 1280 px and an action bar of 112 px: the banner
            // height is 100 px, so the result is (1280 - 112 - 100) / 2 = 534.
            get { return ( ScreenHeight - actionBarHeight - (int)SmartBannerHtnPixel ) / 2; }
        }

        public float aDimTextHt
        {
            get { return ToPixels(10); }
        }

        float SmartBannerHtnPixel
        {
            get
            {
                float htnpixel;
                // ScreenHeight is in pixels and the thresholds are scaled by density, so the test
                // is effectively on the height in dp.
                if (ScreenHeight > ToPixels(720))
                {
                    htnpixel = ToPixels(90); //720x1280p
                }
                else if (ScreenHeight <= ToPixels(400))
                {
                    htnpixel = ToPixels(32); //240x320p
                }
                else
                {
                    htnpixel = ToPixels(50); //480x800p
                }

                return htnpixel;
            }
            
        }

        static float ToPixels(float dp)
        {
            return PixelDensity * dp;
        }
    }
}
