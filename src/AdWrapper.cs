/*
 * Builds and loads interstitial ads: ConstructInterstitial creates the ad with its unit id, and
 * CustomBuild, an extension method, loads it with a request that registers two test devices.
 */
using Android.Gms.Ads;
using Android.Content;
using Xamarin.InAppBilling.Utilities;

namespace steeldesign{
    public static class AdWrapper{
        public static InterstitialAd CustomBuild (this InterstitialAd ad){
            AdRequest.Builder builder = new AdRequest.Builder ();
            builder.AddTestDevice ("TEST_DEVICE_ID_1");
            builder.AddTestDevice ("TEST_DEVICE_ID_2");
            ad.LoadAd (builder.Build ());
            return ad;
        }

        public static InterstitialAd ConstructInterstitial (Context ctx){
            // The unit id is whatever Security.Unify returns for these two string pieces and the
            // index array.
            string InterstitialAdUnitID = Security.Unify (new string[]{ "ca-app-pub-0000000000"
                                                                      , "000000/0000000000"},
                                                          new int[]{ 0, 1 });
            return new InterstitialAd (ctx){
                AdUnitId = InterstitialAdUnitID
            };
        }

        private static string tag = "Ads";
    }

}
