/*
 * Runs a strength check on a rectangular hollow steel section. The user picks a section from a
 * spinner filled from the section database, enters an axial force, two moments and two unbraced
 * lengths, and, when the axial force is negative, a slot length and thickness. OnCreateView builds
 * the view and wires its handlers. OnResume runs UpdateUI and then writes the saved inputs back
 * into the form. OnPause stores those inputs in shared preferences. The methods share fview,
 * connview, mDesignSec and the inherited edit-text and value fields; submitting parses the inputs,
 * computes a ratio through RHSAisc, and shows and saves a text report.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Text;
using Android.Support.V7.Preferences;
using Java.IO;
using System.Collections.Generic;
using Android.Net;
using Android.Support.V4.App;
using System.Linq;
namespace steeldesign
{
    public class FragmentRHSDesign : FragmentDesignBase
    {
        /// <summary>
        /// Used in log messages and as the prefix of every preference key this fragment reads or
        /// writes.
        /// </summary>
        private const string tag = "RHSDesignFragment";
        /// <summary>
        /// Panel inflated from the view stub; it is shown only while the Pu text parses to a
        /// negative number.
        /// </summary>
        View connview;
        /// <summary>
        /// Root view of the fragment; every lookup in this class goes through it.
        /// </summary>
        View fview;
        /// <summary>
        /// Section loaded by ShowSection. It stays null until a section loads, and becomes null if
        /// the section data fails to parse; showDesignResult checks for null before using it.
        /// </summary>
        RHSAisc mDesignSec;

        public override void OnPause()
        {
            Util.LogInfo(tag, "OnResume fired");
            // Saving here is what lets RestoreEditTextInput in OnResume put back what the user
            // typed.
            saveEditTextInput();
            base.OnPause();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            ResetToolbarTitle();
        }
        public override void OnResume()
        {
            Util.LogInfo(tag, "OnResume fired");
            // UpdateUI runs first so the spinner and captions are set before the inputs go back
            // in. Setting the Pu text fires its TextChanged handler, which resets the report and
            // shows or hides the slot panel.
            UpdateUI();
            RestoreEditTextInput();
            base.OnResume();

        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The edit-section menu appears only when the current library is the custom section
            // library.
            if (SecLib.Equals(GetString(Resource.String.custom_section)))
            {
                inflater.Inflate(Resource.Menu.design_aisc_menu, menu);
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Resource.Id.action_edit_section)

            {
                string fdtag = "minusdialogfragtag";
                var manager = Activity.SupportFragmentManager;
                var fragprev = manager.FindFragmentByTag(fdtag);
                // Any earlier copy of the dialog is removed before a new one is shown under the
                // same tag.
                if (fragprev != null)
                {
                    if (fragprev.IsAdded)
                    {
                        manager.BeginTransaction().Remove(fragprev).Commit();
                    }
                }
                // The dialog receives the selected section name, which is null when the spinner is
                // empty.
                FragmentDialogMinusSection fragment = FragmentDialogMinusSection.NewInstance(SelectedSection);
                fragment.Show(manager, fdtag);
                fdtag = fragment.Tag;
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview fired...");
            // When state is being restored, the view built earlier is handed back as-is, without
            // re-inflating or re-wiring handlers. A fresh instance has no view yet and builds it.
            if (savedInstanceState != null && fview != null)
            {
                return fview;
            }

            fview = inflater.Inflate(Resource.Layout.fragment_rhs_design, container, false);
            // LOAD BASE VIEWS OF  THE FRAGMENT
            ViewStub stub1 = fview.FindViewById<ViewStub>(Resource.Id.view_stub);
            // The stub can be inflated only once, so this happens only on a fresh build; the panel
            // starts hidden.
            connview = stub1.Inflate();
            connview.Visibility = ViewStates.Gone;

            EditText edPu = fview.FindViewById<EditText>(Resource.Id.results_pu);
            // Any change to Pu clears the previous report. The panel shows only for a parsable
            // negative value: "-50" shows it, while "0", "" or "abc" hide it.
            edPu.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                resetReport(fview);
                double pu;
                if (double.TryParse(edPu.Text, out pu) && pu < 0)
                {
                    connview.Visibility = ViewStates.Visible;
                }
                else
                {
                    connview.Visibility = ViewStates.Gone;
                }
            };

            Button button = fview.FindViewById<Button>(Resource.Id.SubmitDesign);
            // Hides the keyboard, then parses the inputs and computes the result.
            button.Click += delegate
            {
                ((MainActivity)this.Activity).HideKeyboard(this.Activity);
                showDesignResult();
            };
            // The spinner must be filled before ShowSection, which reads the selected item.
            PopulateSpinner();
            ShowSection();
            SetToolbarTitle();
            // Attached once here, not each time PopulateSpinner refills the list.
            fview.FindViewById<Spinner>(Resource.Id.spin_secname).ItemSelected += delegate
            {
                ShowSection();
            };
            // A second handler stores the position on every selection, so restoreSpinSelection can
            // reapply it.
            fview.FindViewById<Spinner>(Resource.Id.spin_secname).ItemSelected += delegate
            {
                saveSpinItemSelection();
            };
            return fview;
        }
        /// <summary>
        /// Opens the database file named dbName in the app's files directory and queries the
        /// current library SecLib for a rectangular tube with this name. It builds the section from
        /// the depth, width and wall thickness and the inherited Fy and Fu.
        /// </summary>
        RHSAisc GetSectionParam(string secname)
        {
            Shape sh;
            using (var real_sec_db = new Java.IO.File(Activity.FilesDir, dbName))
            using (var connection = new DataBaseConnection(real_sec_db.ToString()))
            {
                sh = connection.QuerySectionProperties(SecLib, MyConstants.RECTANG_TUBE, secname);
            }
            // All three dimensions share the unit stored with the shape. A malformed number gives
            // a toast and null, which ShowSection and showDesignResult check for.
            try
            {
                MyDouble D = new MyDouble(double.Parse(sh.D), (Unit)Enum.Parse(typeof(Unit), sh.unit));
                MyDouble Btf = new MyDouble(double.Parse(sh.Bt), (Unit)Enum.Parse(typeof(Unit), sh.unit));
                MyDouble tw = new MyDouble(double.Parse(sh.Tw), (Unit)Enum.Parse(typeof(Unit), sh.unit));
                return new RHSAisc(sh.shape_name, D, Btf, tw, Fy, Fu);
            }
            catch (FormatException e)
            {
                Util.LogInfo(tag, e.ToString());
                Toast.MakeText(Activity, Resource.String.error_section_data, ToastLength.Short).Show();
                return null;
            }
        }
        /// <summary>
        /// Looks up the Pu field again on each read. It returns true only when the text parses to a
        /// value below zero: "-10" gives true, while "0" or text that does not parse gives false.
        /// </summary>
        private bool IsTension
        {
            get
            {
                edPu = (EditText)fview.FindViewById(Resource.Id.results_pu);
                double pu;
                if (Double.TryParse(edPu.Text, out pu) && pu < 0)
                {
                    return true;
                }
                return false;
            }
        }

        void PopulateSpinner()
        {
            // A new adapter is built from the library's rectangular tube names on each call.
            // UpdateUI therefore calls restoreSpinSelection afterwards to reapply the stored
            // position.
            var adapters = new ArrayAdapter<string>(Activity, Resource.Layout.support_simple_spinner_dropdown_item, GetSecList(MyConstants.RECTANG_TUBE));
            adapters.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            var spinsectype = fview.FindViewById<Spinner>(Resource.Id.spin_secname);
            spinsectype.Adapter = adapters;
        }
        /// <summary>
        /// Sets each input caption to its resource text, then a comma and the current unit for that
        /// quantity: force for Pu, moment for both moments, length for both lengths, section
        /// dimension for the slot fields.
        /// </summary>
        private void RestoreTextViews()
        {

            // Restore input textviews
            var tvPu = fview.FindViewById<TextView>(Resource.Id.caption_pu);
            tvPu.Typeface = CambriaTypeFace;
            tvPu.Text = GetString(Resource.String.caption_pu) + ", " + myForceUnit;

            var tvMz = fview.FindViewById<TextView>(Resource.Id.caption_muxx);
            tvMz.Typeface = CambriaTypeFace;
            tvMz.Text = GetString(Resource.String.caption_muxx) + ", " + myMomentUnit;

            var tvMy = fview.FindViewById<TextView>(Resource.Id.caption_muyy);
            tvMy.Typeface = CambriaTypeFace;
            tvMy.Text = GetString(Resource.String.caption_muyy) + ", " + myMomentUnit;

            var tvLx = fview.FindViewById<TextView>(Resource.Id.caption_lbxx);
            tvLx.Typeface = CambriaTypeFace;
            tvLx.Text = GetString(Resource.String.caption_lbxx) + ", " + myLengthUnit;

            var tvLy = fview.FindViewById<TextView>(Resource.Id.caption_lbyy);
            tvLy.Typeface = CambriaTypeFace;
            tvLy.Text = GetString(Resource.String.caption_lbyy) + ", " + myLengthUnit;

            var tvs = fview.FindViewById<TextView>(Resource.Id.caption_tslot);
            tvs.Typeface = CambriaTypeFace;
            tvs.Text = GetString(Resource.String.caption_tslot) + ", " + mySecDimUnit;

            var tVL = fview.FindViewById<TextView>(Resource.Id.caption_slotlength);
            tVL.Typeface = CambriaTypeFace;
            tVL.Text = GetString(Resource.String.caption_slotlength) + ", " + mySecDimUnit;
        }
        private void RestoreEditTextInput()
        {
            var preference = PreferenceManager.GetDefaultSharedPreferences(Activity.Application);
            //restore text stored in the form
            string Puresult = preference.GetString(tag + GetString(Resource.String.key_pu), "0");
            string Muxxresult = preference.GetString(tag + GetString(Resource.String.key_muxx), "0");
            string Muyyresult = preference.GetString(tag + GetString(Resource.String.key_muyy), "0");
            string Lbxxresult = preference.GetString(tag + GetString(Resource.String.key_lbxx), "0");
            string Lbyyresult = preference.GetString(tag + GetString(Resource.String.key_lbyy), "0");
            string tslotresult = preference.GetString(tag + GetString(Resource.String.key_tslot), "0");
            string slotlengthresult = preference.GetString(tag + GetString(Resource.String.key_Ls), "0");

            // Binds the inherited edit-text fields to the views in fview before their text is set.
            GetEditText();
            edPu.Typeface = CambriaTypeFace;
            edPu.Text = Puresult;

            edMuxx.Typeface = CambriaTypeFace;
            edMuxx.Text = Muxxresult;

            edMuyy.Typeface = CambriaTypeFace;
            edMuyy.Text = Muyyresult;

            edLbxx.Typeface = CambriaTypeFace;
            edLbxx.Text = Lbxxresult;

            edLbyy.Typeface = CambriaTypeFace;
            edLbyy.Text = Lbyyresult;

           
            edLs.Typeface = CambriaTypeFace;
            edLs.Text = slotlengthresult;

            edTslot.Typeface = CambriaTypeFace;
            edTslot.Text = tslotresult;
            
        }
        /// <summary>
        /// The spinner's selected position, widened to long; saveSpinItemSelection stores it as a
        /// string.
        /// </summary>
        long ItemPosition
        {
            get
            {
                var spinsectype = (Spinner)fview.FindViewById(Resource.Id.spin_secname);
                return spinsectype.SelectedItemPosition;
            }
        }
        void saveSpinItemSelection()
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity.Application).Edit();
            editor.PutString(tag + GetString(Resource.String.key_section), ItemPosition.ToString());
            editor.Commit();
        }
        /// <summary>
        /// Reapplies the stored position only when it parses and is below the adapter count. For
        /// example, a stored "5" with three items is ignored, and text that does not parse is
        /// caught and ignored, so the current selection stays.
        /// </summary>
        void restoreSpinSelection()
        {
            string spinitemselected = PreferenceManager.GetDefaultSharedPreferences(Activity.Application).GetString(tag + GetString(Resource.String.key_section), "0");
            var spin = (Spinner)fview.FindViewById(Resource.Id.spin_secname);
            try
            {
                if (int.Parse(spinitemselected) < spin.Adapter.Count)
                {
                    spin.SetSelection(int.Parse(spinitemselected));
                }
            }
            catch (FormatException)
            {
            }
        }
        /// <summary>
        /// Parses the five main inputs into value-and-unit pairs and returns true on success. Slot
        /// length and thickness are parsed only in tension; otherwise they get default MyDouble
        /// values. On any FormatException, such as an empty moment field, it shows a toast and
        /// returns false. Fields parsed before the failure keep their new values.
        /// </summary>
        private bool getDesignForces()
        {
            try
            {
                GetEditText();
                myPu = new MyDouble(double.Parse(edPu.Text), myForceUnit);
                myMuxx = new MyDouble(double.Parse(edMuxx.Text), myMomentUnit);
                myMuyy = new MyDouble(double.Parse(edMuyy.Text), myMomentUnit);
                myLbxx = new MyDouble(double.Parse(edLbxx.Text), myLengthUnit);
                myLbyy = new MyDouble(double.Parse(edLbyy.Text), myLengthUnit);
                if (IsTension)
                {
                    myLs = new MyDouble(double.Parse(edLs.Text), mySecDimUnit);
                    myTslot = new MyDouble(double.Parse(edTslot.Text), mySecDimUnit);
                }
                else
                {
                    myLs = new MyDouble();
                    myTslot = new MyDouble();
                }
                return true;
            }
            catch (FormatException)
            {
                Toast.MakeText(Activity, "Check design input...", ToastLength.Short).Show();
                return false;
            }
        }

        /// <summary>
        /// Rebinds all seven inherited edit-text fields to the views under fview; every reader and
        /// writer of those fields calls this first.
        /// </summary>
        void GetEditText()
        {
            edPu = (EditText)fview.FindViewById(Resource.Id.results_pu);
            edMuxx = (EditText)fview.FindViewById(Resource.Id.results_muxx);
            edMuyy = (EditText)fview.FindViewById(Resource.Id.results_muyy);
            edLbxx = (EditText)fview.FindViewById(Resource.Id.results_lbxx);
            edLbyy = (EditText)fview.FindViewById(Resource.Id.results_lbyy);
            edLs = (EditText)fview.FindViewById(Resource.Id.results_slotlength);
            edTslot = (EditText)fview.FindViewById(Resource.Id.results_tslot);
        }
        private void saveEditTextInput()
        {
            var preference = PreferenceManager.GetDefaultSharedPreferences(Activity.Application);
            ISharedPreferencesEditor editor = preference.Edit();
            GetEditText();
            editor.PutString(tag + GetString(Resource.String.key_pu), edPu.Text);
            editor.PutString(tag + GetString(Resource.String.key_muxx), edMuxx.Text);
            editor.PutString(tag + GetString(Resource.String.key_muyy), edMuyy.Text);
            editor.PutString(tag + GetString(Resource.String.key_lbxx), edLbxx.Text);
            editor.PutString(tag + GetString(Resource.String.key_lbyy), edLbyy.Text);
            // Slot inputs are stored only in tension. Otherwise the values saved earlier stay in
            // preferences and come back on the next resume.
            if (IsTension)
            {
                editor.PutString(tag + GetString(Resource.String.key_Ls), edLs.Text);
                editor.PutString(tag + GetString(Resource.String.key_tslot), edTslot.Text);
            }
            editor.Commit();
        }
        /// <summary>
        /// Returns the selected item's text, or null when the spinner has no items.
        /// </summary>
        string SelectedSection
        {
            get
            {
                Spinner spinsec = (Spinner)fview.FindViewById(Resource.Id.spin_secname);
                if (spinsec.Count > 0)
                {
                    return spinsec.SelectedItem.ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Shows a toast and stops when no section is selected. It also stops silently when
        /// GetSectionParam returns null, leaving the previous display in place. Otherwise it lists
        /// the shape name and its height, width, nominal and design wall thickness, all converted
        /// to the section dimension unit.
        /// </summary>
        private void ShowSection()
        {
            if (SelectedSection == null)
            {
                Toast.MakeText(Activity, Resource.String.Custom_Section_String, ToastLength.Short).Show();
                return;
            }
            mDesignSec = GetSectionParam(SelectedSection);
            if (mDesignSec == null)
            {
                return;
            }
            TextView tvName = fview.FindViewById<TextView>(Resource.Id.results_section);
            TextView tvH = fview.FindViewById<TextView>(Resource.Id.section_serial);
            TextView tvB = fview.FindViewById<TextView>(Resource.Id.section_area);
            TextView tvTnom = fview.FindViewById<TextView>(Resource.Id.section_imajor);
            TextView tvT = fview.FindViewById<TextView>(Resource.Id.section_iminor);

            tvName.Text = "Shape: " + mDesignSec.shapeName;
            tvH.Typeface = CambriaTypeFace;
            tvH.Text = GetString(Resource.String.key_section_height) + mDesignSec.H.toUnit(mySecDimUnit).ToString();

            tvB.Typeface = CambriaTypeFace;
            tvB.Text = GetString(Resource.String.key_section_width) + mDesignSec.B.toUnit(mySecDimUnit).ToString();

            tvTnom.Typeface = CambriaTypeFace;
            tvTnom.Text = GetString(Resource.String.key_section_wallthick_nominal) + mDesignSec.tnom.toUnit(mySecDimUnit).ToString();

            tvT.Typeface = CambriaTypeFace;
            tvT.Text = GetString(Resource.String.key_section_wallthick) + mDesignSec.t.toUnit(mySecDimUnit).ToString();
        }

        /// <summary>
        /// Runs only when every input parses and a section is loaded; if either fails, nothing is
        /// shown or saved. The report shows the typed text for the loads and lengths, while the
        /// section properties and capacities are converted to the chosen units.
        /// </summary>
        private void showDesignResult()
        {
            string phi = "Φ";
            if (getDesignForces() && mDesignSec != null)
            {
                // Passes the bare numbers from each value, without their unit objects, to
                // RHSAisc.designratio.
                double ratio = mDesignSec.designratio(myPu.v, myMuxx.v, myMuyy.v, myLbxx.v, myLbyy.v, myLs.v, myTslot.v);

                TextView tvratio = fview.FindViewById<TextView>(Resource.Id.show_ratio);
                string passorfail;
                // A ratio of exactly 1.0 passes. For example, 0.87 shows "0.87 <1.0, pass" and
                // 1.02 shows "1.02 >1.0, fail", with Util.r2str given 2 as its second argument.
                if (ratio <= 1.0) { passorfail = " <1.0, pass"; } else { passorfail = " >1.0, fail"; }
                tvratio.Typeface = CambriaTypeFace;
                tvratio.Text = Util.r2str(ratio, 2) + passorfail;

                string result = "ANSI/AISC 360-10 STEEL SECTION CHECK \r\n" +
                        "\r\nDesign section: " + mDesignSec.shapeName + 
                        "\r\nArea = " + mDesignSec.Ag.toUnit(mySecAreaUnit).ToString() +
                        "\r\nIMajor = " + mDesignSec.Ix.toUnit(mySecInertiaUnit).ToString() +
                        "\r\nIMinor = " + mDesignSec.Iy.toUnit(mySecInertiaUnit).ToString() +
                        "\r\nSMajor = " + mDesignSec.Sx.toUnit(mySecModulusUnit).ToString() +
                        "\r\nSMinor = " + mDesignSec.Sy.toUnit(mySecModulusUnit).ToString() +
                        "\r\nZMajor = " + mDesignSec.Zx.toUnit(mySecModulusUnit).ToString() +
                        "\r\nZMinor = " + mDesignSec.Zy.toUnit(mySecModulusUnit).ToString() +
                        "\r\nrMajor = " + mDesignSec.rx.toUnit(mySecDimUnit).ToString() +
                        "\r\nrMinor = " + mDesignSec.ry.toUnit(mySecDimUnit).ToString() +
                        "\r\nFy = " + Fy.toUnit(myStressUnit).ToString() + 
                        " \r\nFu = " + Fu.toUnit(myStressUnit).ToString() + 
                        " \r\n\r\nAXIAL FORCE DESIGN" +
                        "\r\nPu = " + edPu.Text + myForceUnit +
                        "\r\n" + phi + "Pnc = " + mDesignSec.phiPnc.toUnit(myForceUnit).ToString() +
                        "\r\n" + phi + "Pnt= " + mDesignSec.phiPnt.toUnit(myForceUnit).ToString() +
                        "\r\nKL(major) = " + edLbxx.Text + myLengthUnit +
                        "\r\nKL(minor) = " + edLbyy.Text + myLengthUnit +
                        "\r\n\r\n" +
                        "\r\nMOMENT DESIGN" +
                        "\r\nMajor Muxx = " + edMuxx.Text + myMomentUnit +
                        "\r\nMajor " + phi + "Mnxx = " + mDesignSec.phiMnMajor.toUnit(myMomentUnit).ToString() +
                        "\r\nMinor Muyy = " + edMuyy.Text + myMomentUnit +
                        "\r\nMinor " + phi + "Mnyy = " + mDesignSec.phiMnMinor.toUnit(myMomentUnit).ToString() +
                        "\r\n\r\nDESIGN RATIO = " + Util.r2str(ratio, 2) +passorfail;
                TextView tvresult = fview.FindViewById<TextView>(Resource.Id.show_section);
                tvresult.Typeface = CambriaTypeFace;
                tvresult.Text = result;
                // Hands the report text to the inherited SaveReport.
                SaveReport(result);
            }
        }
        /// <summary>
        /// The order matters. The spinner is refilled before ShowSection reads it, the captions get
        /// the current units, and the stored spinner position is applied after the new adapter is
        /// set.
        /// </summary>
        public override void UpdateUI()
        {
            base.UpdateUI();
            Util.LogInfo(tag, "updateUI fired");
            PopulateSpinner();
            ShowSection();
            RestoreTextViews();
            restoreSpinSelection();
            ShowLibrary();
        }

        void SetToolbarTitle()
        {
            ((MainActivity)this.Activity).SetToolbarTitle(GetString(Resource.String.aisc_rhs));
        }
        /// <summary>
        /// Shows the name of the current section library under its caption.
        /// </summary>
        void ShowLibrary()
        {
            fview.FindViewById<TextView>(Resource.Id.mycurrentlibrary).Text = GetString(Resource.String.key_library) + " " + SecLib;
        }
    }
}
