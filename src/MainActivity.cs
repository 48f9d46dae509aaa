/*
 * Hosts the app's screens in content_frame: OnCreate puts up the launcher, and ReplaceFragment
 * swaps in each later screen on the back stack, first showing the interstitial if it has loaded.
 * The options menu opens the settings or the add-section dialog, preset to the kind of the screen
 * now shown. A file picked there returns through OnActivityResult, which turns each line into a
 * Shape for the library at DbFile and then refreshes the shown design screen.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Preferences;
using Android.Support.V7.Widget;
using Fragment = Android.Support.V4.App.Fragment;

namespace steeldesign
{
    /// <summary>
    /// The start: a toolbar over content_frame, which shows the launcher and, on the back stack,
    /// each design screen. It also opens the add-section dialog and the settings, and imports the
    /// file picked in the add dialog.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        InterstitialAd interstitial;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.main);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            // With readAgain false the XML defaults are written only the first time, so later
            // launches keep the user's choices.
            PreferenceManager.SetDefaultValues(this, Resource.Xml.preferences, false);
            // Opening the library once makes its section table.
            new DataBaseConnection(DbFile.ToString()).Close();
            interstitial = AdWrapper.ConstructInterstitial(this).CustomBuild();
            // Replace without AddToBackStack, so back from the launcher leaves the activity rather
            // than emptying the frame.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, FragmentLauncher.NewInstance()).Commit();
        }

        /// <summary>The section library file that the screens open.</summary>
        public Java.IO.File DbFile
        {
            get { return new Java.IO.File(FilesDir, "SectionDataBase.db3"); }
        }

        public UnitType PrefUnitType
        {
            get
            {
                // An unset preference reads as "SI"; the stored string must name a UnitType member
                // or Enum.Parse throws ArgumentException.
                string stype = PreferenceManager.GetDefaultSharedPreferences(this).GetString(GetString(Resource.String.unit_key), UnitType.SI.ToString());
                return (UnitType)Enum.Parse(typeof(UnitType), stype);
            }
        }

        /// <summary>The unit that section dimensions are typed in.</summary>
        public Unit DimUnit
        {
            // Any unit type other than SI gives inches.
            get { return PrefUnitType == UnitType.SI ? Unit.mm : Unit.@in; }
        }

        public void ReplaceFragment(Fragment fragment)
        {
            // Shown before the switch when ready; either way the new screen is committed and back
            // returns to the previous one.
            if (interstitial.IsLoaded)
            {
                interstitial.Show();
            }
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, fragment).AddToBackStack(null).Commit();
        }

        public void SetToolbarTitle(string title)
        {
            SupportActionBar.Title = title;
        }

        public void HideKeyboard(Activity activity)
        {
            var imm = (InputMethodManager)activity.GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(activity.CurrentFocus?.WindowToken, HideSoftInputFlags.None);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add_section)
            {
                Fragment shown = SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
                // The shown screen picks the kind preset in the dialog: a shown FragmentPFCDesign
                // presets CHANNEL, while the launcher, the settings or any other screen falls
                // through to WIDE_FLANGE.
                string sectype = shown is FragmentPFCDesign ? MyConstants.CHANNEL
                    : shown is FragmentCHSDesign ? MyConstants.CIRC_TUBE
                    : shown is FragmentAngleDesign ? MyConstants.ANGLE_UNEQUAL
                    : shown is FragmentRHSDesign ? MyConstants.RECTANG_TUBE
                    : MyConstants.WIDE_FLANGE;
                FragmentDialogAddSection.NewInstance(sectype).Show(SupportFragmentManager, "importdialogfragtag");
                return true;
            }
            if (item.ItemId == Resource.Id.menu_settings)
            {
                ReplaceFragment(new SettingsFragment());
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Imports the picked file: one section a line, country_code,shape_name,shape_type,unit,
        /// D,Bt,Bb,Tt,Tb,Tw,Rr. A name already in the library is left as it is.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an answer to the file request, confirmed and carrying data, is imported; a
            // cancelled pick returns here.
            if (requestCode != (int)RequestCode.fileOpen || resultCode != Result.Ok || data == null)
            {
                return;
            }
            var db = new DataBaseConnectionAsync(DbFile.ToString());
            int rows = 0;
            using (var reader = new StreamReader(ContentResolver.OpenInputStream(data.Data)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A plain comma split: a blank line gives one field and a field holding a
                    // comma gives more than eleven, so both are skipped.
                    string[] c = line.Split(',');
                    if (c.Length != 11)
                    {
                        continue;
                    }
                    // Fields are trimmed and stored as text; nothing here checks that D to Rr are
                    // numbers, while Beam's constructor throws FormatException on one that is not.
                    db.InsertOrIgnoreAsync(new Shape
                    {
                        country_code = c[0].Trim(), shape_name = c[1].Trim(), shape_type = c[2].Trim(), unit = c[3].Trim(),
                        D = c[4].Trim(), Bt = c[5].Trim(), Bb = c[6].Trim(), Tt = c[7].Trim(), Tb = c[8].Trim(), Tw = c[9].Trim(), Rr = c[10].Trim()
                    });
                    // Counts every eleven-field line, including names the library already held and
                    // so ignores.
                    rows++;
                }
            }
            // Example: a file of three good lines and a blank one toasts "3 sections read"; then a
            // shown design screen redraws from the library.
            Toast.MakeText(this, rows + " sections read", ToastLength.Short).Show();
            (SupportFragmentManager.FindFragmentById(Resource.Id.content_frame) as FragmentDesignBase)?.UpdateUI();
        }
    }

    /// <summary>The settings screen: units, steel and concrete strengths, bolt grade, library.</summary>
    public class SettingsFragment : PreferenceFragmentCompat
    {
        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            SetPreferencesFromResource(Resource.Xml.preferences, rootKey);
        }
    }
}
