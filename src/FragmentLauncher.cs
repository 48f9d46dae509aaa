/*
 * Shows a launcher screen with one image per design type. Tapping an image changes its drawable
 * and then asks MainActivity.ReplaceFragment to show a newly built fragment for that type. Each
 * click handler captures its own image view from the inflated fragment_launcher layout.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Preferences;

namespace steeldesign{
	/// <summary>
	/// Holds no state beyond the inflated view, so NewInstance only constructs it.
	/// </summary>
	public class FragmentLauncher : Android.Support.V4.App.Fragment{
        View view;
        public static FragmentLauncher NewInstance(){
            return new FragmentLauncher();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.fragment_launcher, container, false);

            ImageView uc_img = (ImageView)view.FindViewById(Resource.Id.iBeams_img);
            // A new FragmentIBeamDesign is constructed on every tap; none is reused.
            uc_img.Click += delegate
            {
                // Changes the tapped image's drawable first, then hands navigation to the
                // activity. Every handler below repeats this pair with its own drawable and
                // fragment.
                uc_img.SetImageResource(Resource.Drawable.I_green);
                ((MainActivity)Activity).ReplaceFragment(new FragmentIBeamDesign());
            };

            ImageView pfc_img = (ImageView)view.FindViewById(Resource.Id.channels_img);
            pfc_img.Click += delegate
            {
                pfc_img.SetImageResource(Resource.Drawable.channels);
                ((MainActivity)Activity).ReplaceFragment(new FragmentPFCDesign());
            };

            ImageView ea_img = (ImageView)view.FindViewById(Resource.Id.angle_eq_img);
            ea_img.Click += delegate
            {
                ea_img.SetImageResource(Resource.Drawable.angle_eq);
                ((MainActivity)Activity).ReplaceFragment(new FragmentAngleDesign());
            };

            ImageView rhs_img = (ImageView)view.FindViewById(Resource.Id.rhs_img);
            rhs_img.Click += delegate
            {
                rhs_img.SetImageResource(Resource.Drawable.rhs);
                ((MainActivity)Activity).ReplaceFragment(new FragmentRHSDesign());
            };


            ImageView chs_img = (ImageView)view.FindViewById(Resource.Id.chs_img);
            chs_img.Click += delegate
            {
                chs_img.SetImageResource(Resource.Drawable.chs);
                ((MainActivity)Activity).ReplaceFragment(new FragmentCHSDesign());
            };


            ImageView w2_img = (ImageView)view.FindViewById(Resource.Id.bolt2_img);
            w2_img.Click += delegate
            {
                w2_img.SetImageResource(Resource.Drawable.bolts2);
                ((MainActivity)Activity).ReplaceFragment(new Fragmentw2bolt());
            };

            // bolt4_img leads to FragmentW4boltPin, and bolt8_img below leads to
            // FragmentW4boltExt; the view IDs and fragment names do not match by number.
            ImageView w4_img = (ImageView)view.FindViewById(Resource.Id.bolt4_img);
            w4_img.Click += delegate
            {
                w4_img.SetImageResource(Resource.Drawable.bolts4);
                ((MainActivity)Activity).ReplaceFragment(new FragmentW4boltPin());
            };

            ImageView w4f_img = (ImageView)view.FindViewById(Resource.Id.bolt8_img);
            w4f_img.Click += delegate
            {
                w4f_img.SetImageResource(Resource.Drawable.bolts8);
                ((MainActivity)Activity).ReplaceFragment(new FragmentW4boltExt());
            };

            // The moment-connection entry uses the flange_plate drawable for its tapped state.
            ImageView BM4E_img = (ImageView)view.FindViewById(Resource.Id.beamMoment4E_img);
            BM4E_img.Click += delegate
            {
                BM4E_img.SetImageResource(Resource.Drawable.flange_plate);
                ((MainActivity)Activity).ReplaceFragment(new FragmentBeamMoment4E());
            };
            return view;
        }

	}
}
