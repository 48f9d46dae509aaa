/*
 * A screen for checking a circular hollow steel section against factored axial force and
 * major-axis moment. The user picks a section from a spinner and enters Pu, Mu and an effective
 * length; a negative Pu counts as tension and reveals the extra connection-length and slot-width
 * fields. The chosen section's dimensions are read from the section database into a CHSSectionAISC
 * (mDesignSec), whose designratio result and capacities become the pass/fail text and a saved
 * report. Inputs and the spinner position go to shared preferences in OnPause and come back in
 * OnResume, which first rebuilds the spinner through UpdateUI.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Views.InputMethods;
using Android.Support.V7.Preferences;



using System.Collections.Generic;
using Android.Text;
using System.Linq;
using System.IO;
using Android.Gms.Ads;
using SQLite;




using Android.Support.V7.App;

namespace steeldesign
{
    public class FragmentCHSDesign : FragmentDesignBase
    {
        #region Fields

        /// <summary>
        /// Serves as the log tag and also as the prefix of every shared-preference key written
        /// here, so values saved by this screen stay apart from other screens that use the same key
        /// resources.
        /// </summary>
        readonly static string tag = "CHSDesignFragment";

        /// <summary>
        /// Rebuilt by ShowSection each time a section is selected; it stays null when nothing is
        /// selected or the stored dimensions fail to parse, and showDesignResult then does nothing.
        /// </summary>
        CHSSectionAISC mDesignSec;

        /// <summary>
        /// Holds the connection-detail fields (Ls, slot width); it is shown only while Pu parses as
        /// a negative number.
        /// </summary>
        View connview;
        View fview;

        #endregion

        #region Methods



        //create launch
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The stub is inflated here, once, so connview exists before the Pu TextChanged handler
        /// touches it; the panel starts hidden.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater,
            ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview fired...");
            // create the fragment view

            fview = inflater.Inflate(Resource.Layout.FragmentCHSDesign, container, false);

            ViewStub conndetview = fview.FindViewById<ViewStub>(Resource.Id.viewConnDetailsStub);
            connview = conndetview.Inflate();
            connview.Visibility = ViewStates.Gone;

            EditText edPu = fview.FindViewById<EditText>(Resource.Id.edPu_CHSDesignFrag);

            // Every edit of Pu clears the old report and re-applies the tension test. Text that
            // does not parse, such as "" or "-", hides the panel, the same result IsTension gives.
            edPu.TextChanged += delegate
            {
                this.resetReport(fview);

                Double pu;
                if (Double.TryParse(edPu.Text, out pu) && pu < 0)
                {
                    connview.Visibility = ViewStates.Visible;
                }
                else
                {
                    connview.Visibility = ViewStates.Gone;
                }

            };

            //spinner
            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spnSelectSec_CHSDesignFrag);
            // The position is saved before the section is shown; handlers run in the order they
            // were attached.
            spin.ItemSelected += delegate
            {
                saveSpinItemSelection();
            };
            // Attached once here, not each time PopulateSpinner refills the list.
            spin.ItemSelected += delegate
            {
                ShowSection();
            };

            //button
            Button btn = fview.FindViewById<Button>(Resource.Id.btnDesignCalc_CHSDesignFrag);
            // The keyboard is hidden before the result is written so the report is not covered.
            btn.Click += delegate
            {
                ((MainActivity)base.Activity).HideKeyboard(base.Activity);

                showDesignResult();
            };

            SetToolbarTitle();

            return fview;
        }


        /// <summary>
        /// Saving here is what lets OnResume restore the entries after the fragment is paused or
        /// recreated.
        /// </summary>
        public override void OnPause()
        {
            saveEditTextInput();
            saveSpinItemSelection();

            base.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ResetToolbarTitle();

        }


        /// <summary>
        /// UpdateUI runs first because it replaces the spinner adapter; the edit texts and the
        /// saved spinner position are restored after that, so the new list does not undo them.
        /// </summary>
        public override void OnResume()
        {
            Util.LogInfo(tag, "OnResume fired");

            UpdateUI();
            restoreEditTextInput();
            restoreSpinSelection();

            base.OnResume();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The remove-section menu is offered only when the current library matches the AISC
            // metric library name.
            if (SecLib.Equals(GetString(Resource.String.aisc_metric_library_name)))
            {
                inflater.Inflate(Resource.Menu.overflow_menu_compression_member, menu);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_removesection:
                    string fragtag = "minusdialogfragtag";

                    //springboard re-use of code, good!
                    Android.Support.V4.App.FragmentManager manager = base.Activity.SupportFragmentManager;
                    // Any dialog already added under the same tag is removed first, so repeated
                    // taps leave only one dialog on screen.
                    Android.Support.V4.App.Fragment oldAlert = manager.FindFragmentByTag(fragtag);
                    if (oldAlert != null && oldAlert.IsAdded)
                    {
                        manager.BeginTransaction().Remove(oldAlert).Commit();
                    }
                    // The dialog gets the current selection, which is null when the spinner is
                    // empty.
                    FragmentDialogMinusSection minus = FragmentDialogMinusSection.NewInstance(SelectedSection);
                    minus.Show(manager, fragtag);
                    fragtag = minus.Tag;

                    return true;

                default:
                    return base.OnOptionsItemSelected(item);

            }
        }

        #endregion



        /// <summary>
        /// Each call creates a new adapter; the ItemSelected handler that shows the section is
        /// attached once, in OnCreateView.
        /// </summary>
        public void PopulateSpinner()
        {
            // A new adapter is built on every call from the current circular-tube list in the
            // section library.
            ArrayAdapter<String> adapter = new ArrayAdapter<String>(
                    base.Activity, Resource.Layout.MySpinnerItem, GetSecList(MyConstants.CIRC_TUBE));

            adapter.SetDropDownViewResource(Resource.Layout.MySpinnerItem);

            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spnSelectSec_CHSDesignFrag);
            spin.Adapter = adapter;
        }



        /// <summary>
        /// Opens the database file in the app's files directory, looks up the section by library,
        /// shape type and name, and turns its D and Tw strings into MyDouble values in the stored
        /// unit. Tw is passed as the nominal thickness, from which CHSSectionAISC derives tdes =
        /// 0.93 tnom; for example, 10 mm gives 9.3 mm. A FormatException is logged and shown as a
        /// toast, and null is returned. Both using blocks dispose the file and the connection on
        /// either path.
        /// </summary>
        private CHSSectionAISC GetSectionParam(string secname)
        {

            using (Java.IO.File inFile = new Java.IO.File(base.Activity.FilesDir, dbName))
            using (DataBaseConnection db = new DataBaseConnection(inFile.ToString()) )
            {
                steeldesign.Shape sec = db.QuerySectionProperties(SecLib, MyConstants.CIRC_TUBE, secname);

                try
                {
                    //get section properties
                    MyDouble d = new MyDouble(double.Parse(sec.D), (Unit)Enum.Parse(typeof(Unit), sec.unit));
                    MyDouble tw = new MyDouble(double.Parse(sec.Tw), (Unit)Enum.Parse(typeof(Unit), sec.unit));

                    return new CHSSectionAISC(sec.shape_name, d, tw, Fy, Fu);
                   
                }
                catch (FormatException e)
                {
                    Util.LogInfo(tag, e.ToString());
                    Toast.MakeText(base.Activity, Resource.String.error_section_data, ToastLength.Short).Show();
                }
                return null;
            }
        }

        /// <summary>
        /// Shows shape name, D, tnom and tdes converted to the user's dimension unit; with no
        /// selection it only warns.
        /// </summary>
        public void ShowSection()
        {
            if (SelectedSection == null)
            {
                Toast.MakeText(base.Activity, Resource.String.calculations_section_warning, ToastLength.Short).Show();
                return;
            }

            mDesignSec = GetSectionParam(SelectedSection);
            if (mDesignSec == null)
            {
                return;
            }

            TextView tvShapeName = (TextView)fview.FindViewById(Resource.Id.tvShapeName_CHSDesignFrag);
            TextView tvAISCD = (TextView)fview.FindViewById(Resource.Id.tvAISCD_CHSDesignFrag);
            TextView tvAISCt = (TextView)fview.FindViewById(Resource.Id.tvAISCt_CHSDesignFrag);
            TextView tvAISCtdes = (TextView)fview.FindViewById(Resource.Id.tvAISCtdes_CHSDesignFrag);

            tvShapeName.Text = "Shape: " + mDesignSec.shapeName;

            tvAISCD.Typeface = CambriaTypeFace;
            tvAISCD.Text = GetString(Resource.String.textview_label_D) + mDesignSec.D.toUnit(mySecDimUnit).ToString();

            tvAISCt.Typeface = CambriaTypeFace;
            tvAISCt.Text = GetString(Resource.String.textview_label_tnom) + mDesignSec.tnom.toUnit(mySecDimUnit).ToString();

            tvAISCtdes.Typeface = CambriaTypeFace;
            tvAISCtdes.Text = GetString(Resource.String.textview_label_tdes) + mDesignSec.tdes.toUnit(mySecDimUnit).ToString();

        }


        #region Fragment Input Methods

        /// <summary>
        /// The field is looked up again and re-parsed on every read. For example, "-50" is tension;
        /// "50", "" or "abc" is not.
        /// </summary>
        private bool IsTension
        {
            get
            {
                //set design force
                edPu = (EditText)fview.FindViewById(Resource.Id.edPu_CHSDesignFrag);

                double pu;
                if (Double.TryParse(edPu.Text, out pu) && pu < 0)
                {
                    return true;
                }
                return false;
            }

        }


        /// <summary>
        /// Fills the shared edit-text fields that getDesignForces and the save/restore methods
        /// read; it must run before those fields are used.
        /// </summary>
        private void GetEditTexts()
        {

            edPu = (EditText)fview.FindViewById(Resource.Id.edPu_CHSDesignFrag);
            edMuxx = (EditText)fview.FindViewById(Resource.Id.edMuxx_CHSDesignFrag);
            edLbxx = (EditText)fview.FindViewById(Resource.Id.edLb_CHSDesignFrag);
            edLs = (EditText)fview.FindViewById(Resource.Id.edLs_CHSDesignFrag);
            edTslot = (EditText)fview.FindViewById(Resource.Id.edTslot_CHSDesignFrag);
        }


        /// <summary>
        /// Each label shows its quantity followed by the current unit; the connection labels are
        /// refreshed only in tension.
        /// </summary>
        private void RestoreTextViews()
        {
            TextView tvPu = (TextView)fview.FindViewById(Resource.Id.tvPu_CHSDesignFrag);
            tvPu.Typeface = CambriaTypeFace;
            tvPu.Text = GetString(Resource.String.calculations_pu) + ", " + myForceUnit.ToString();

            TextView tvLbxx = (TextView)fview.FindViewById(Resource.Id.tvLb_CHSDesignFrag);
            tvLbxx.Typeface = CambriaTypeFace;
            tvLbxx.Text = GetString(Resource.String.calculations_kl) + ", " + myLengthUnit.ToString();

            TextView tvMuxx = (TextView)fview.FindViewById(Resource.Id.tvMuxx_CHSDesignFrag);
            tvMuxx.Typeface = CambriaTypeFace;
            tvMuxx.Text = GetString(Resource.String.calculations_mu) + ", " + myMomentUnit.ToString();

            if (IsTension)
            {
                RestoreConnDetView();
            }
        }

        private void RestoreConnDetView()
        {
            TextView tvLs = (TextView)fview.FindViewById(Resource.Id.tvLs_CHSDesignFrag);
            tvLs.Typeface = CambriaTypeFace;
            tvLs.Text = GetString(Resource.String.calculations_connectionLength) + ", " + mySecDimUnit.ToString();

            TextView tvTslot = (TextView)fview.FindViewById(Resource.Id.tvTslot_CHSDesignFrag);
            tvTslot.Typeface = CambriaTypeFace;
            tvTslot.Text = GetString(Resource.String.calculations_slotwidth) + ", " + mySecDimUnit.ToString();
        }


        /// <summary>
        /// The position is stored as a string with "0" as the default. It is applied only while it
        /// is below the adapter's item count, so a shorter list never gets an out-of-range index.
        /// Text that is not a number is ignored.
        /// </summary>
        private void restoreSpinSelection()
        {
            //retireve saved preferences
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(base.Activity);
            string itempos = prefs.GetString(tag + GetString(Resource.String.saved_spinner_key), "0");

            Spinner spin = (Spinner)(fview.FindViewById(Resource.Id.spnSelectSec_CHSDesignFrag));
            try
            {
                if (Int32.Parse(itempos) < spin.Adapter.Count)
                { spin.SetSelection(Int32.Parse(itempos)); }
            }
            catch (FormatException)
            {
                //do nothing
            }
        }

        /// <summary>
        /// Missing values fall back to "0". Ls and slot width are restored only when the restored
        /// Pu is negative, because IsTension reads edPu after it has been set just above.
        /// </summary>
        private void restoreEditTextInput()
        {
            //retireve saved preferences
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(base.Activity);
            string puval = prefs.GetString(tag + GetString(Resource.String.saved_calc_designforce_Pu_key), "0");

            string muxxval = prefs.GetString(tag + GetString(Resource.String.saved_calc_designforceMuxx_key), "0");

            string lbxxval = prefs.GetString(tag + GetString(Resource.String.saved_calc_length_lbxx_key), "0");

            GetEditTexts();

            edPu.Typeface = CambriaTypeFace;
            edPu.Text = puval;

            edMuxx.Typeface = CambriaTypeFace;
            edMuxx.Text = muxxval;

            edLbxx.Typeface = CambriaTypeFace;
            edLbxx.Text = lbxxval;

            if (IsTension)
            {
                string lsval = prefs.GetString(tag + GetString(Resource.String.saved_calc_Ls_key), "0");
                string tslotval = prefs.GetString(tag + GetString(Resource.String.saved_calc_tslot_key), "0");

                edLs.Typeface = CambriaTypeFace;
                edLs.Text = lsval;

                edTslot.Typeface = CambriaTypeFace;
                edTslot.Text = tslotval;
            }


        }

        /// <summary>
        /// The spinner index is saved as the string form of ItemPosition.
        /// </summary>
        private void saveSpinItemSelection()
        {
            //save prefs
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(base.Activity).Edit();
            editor.PutString(tag + GetString(Resource.String.saved_spinner_key), ItemPosition.ToString());
            editor.Commit();
        }

        /// <summary>
        /// Ls and slot width are written only in tension; otherwise the values saved earlier stay
        /// in preferences untouched.
        /// </summary>
        private void saveEditTextInput()
        {
            //save prefs
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(base.Activity).Edit();

            GetEditTexts();

            editor.PutString(tag + GetString(Resource.String.saved_calc_designforce_Pu_key), edPu.Text);
            editor.PutString(tag + GetString(Resource.String.saved_calc_designforceMuxx_key), edMuxx.Text);
            editor.PutString(tag + GetString(Resource.String.saved_calc_length_lbxx_key), edLbxx.Text);

            if (IsTension)
            {
                editor.PutString(tag + GetString(Resource.String.saved_calc_Ls_key), edLs.Text);
                editor.PutString(tag + GetString(Resource.String.saved_calc_tslot_key), edTslot.Text);
            }

            editor.Commit();
        }

        #endregion


        #region Design Calc Fns

        /// <summary>
        /// designratio must run before the report is built, because it sets mphiPnc, mphiPnt and
        /// mphiMnMajor, which the report reads. In tension mphiPnc is left as an empty MyDouble,
        /// and in compression mphiPnt is. A ratio of exactly 1.0 still passes; 1.002 shown to three
        /// places fails.
        /// </summary>
        private void showDesignResult()
        {
            int output_precision = 3;

            // The Greek capital Phi is used to label the factored capacities in the report.
            string phText = "\u03A6";
            
            if (getDesignForces() && mDesignSec != null )
            {
                double ratio = mDesignSec.designratio(myPu.v, myMuxx.v, myLbxx.v, myLs.v, myTslot.v, Fy.v, Fu.v);

                TextView tvdesign = (TextView)fview.FindViewById(Resource.Id.tvDesignResult_CHSDesignFrag);

                string passfail;
                if (ratio <= 1.0)
                    passfail = " <1.0, pass";
                else
                    passfail = " >1.0, fail";

                tvdesign.Text = Util.r2str(ratio, output_precision) + passfail;

                string report = "ANSI/AISC 360-10 STEEL SECTION CHECK \r\n\r\nDesign section: " + mDesignSec.shapeName +
                      "\r\nArea = " + mDesignSec.A.toUnit(mySecAreaUnit).ToString() +
                      "\r\nI  = " + mDesignSec.Ix.toUnit(mySecInertiaUnit).ToString() +
                      "\r\nS  = " + mDesignSec.Sx.toUnit(mySecModulusUnit).ToString() +
                      "\r\nZ  = " + mDesignSec.Zx.toUnit(mySecModulusUnit).ToString() +
                      "\r\nr = "+mDesignSec.rx.toUnit(mySecDimUnit).ToString()+

                      "\r\nFy = " + Fy.toUnit(myStressUnit).ToString() +
                      "\r\nFu = " + Fu.toUnit(myStressUnit).ToString() +

                      "\r\n\r\nAXIAL FORCE DESIGN" +
                      "\r\nPu = " + myPu.toUnit(myForceUnit).ToString() +

                      "\r\n"+phText+"Pnc = " + mDesignSec.mphiPnc.toUnit(myForceUnit).ToString() +
                      "\r\n"+phText+"Pnt = " + mDesignSec.mphiPnt.toUnit(myForceUnit).ToString() +
                      "\r\nKL = " + myLbxx.toUnit(myLengthUnit).ToString() +

                      "\r\n\r\nMOMENT DESIGN" +
                      "\r\nMu = " + myMuxx.toUnit(myMomentUnit).ToString() +
                      "\r\n"+phText+"Mn = " + mDesignSec.mphiMnMajor.toUnit(myMomentUnit).ToString();

                TextView tvdesc = (TextView)fview.FindViewById(Resource.Id.tvCompDesignDetailResult_CHSDesignFrag);
                tvdesc.Typeface = CambriaTypeFace;
                tvdesc.Text = report;

                SaveReport(report);

            }
           
            

        }

        /// <summary>
        /// A field that is empty or not a number throws FormatException, which shows a toast and
        /// returns false, so no ratio is computed. In compression Ls and slot width are set to
        /// empty values because designratio uses them only for tension.
        /// </summary>
        private bool getDesignForces()
        {
            try
            {
                myPu = new MyDouble(Double.Parse(edPu.Text), myForceUnit);
                myMuxx = new MyDouble(Double.Parse(edMuxx.Text), myMomentUnit);
                myLbxx = new MyDouble(Double.Parse(edLbxx.Text), myLengthUnit);
                if (IsTension)
                {
                    myLs = new MyDouble(Double.Parse(edLs.Text), mySecDimUnit);
                    myTslot = new MyDouble(Double.Parse(edTslot.Text), mySecDimUnit);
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
                Toast.MakeText(base.Activity, "Check design input...", ToastLength.Short).Show();
                return false;
            }

        }

        #endregion


        #region GUI Getters

        /// <summary>
        /// The spinner's current index, widened to long, is the value that saveSpinItemSelection
        /// stores.
        /// </summary>
        long ItemPosition
        {
            get
            {
                Spinner spin = (Spinner)(fview.FindViewById(Resource.Id.spnSelectSec_CHSDesignFrag));
                return spin.SelectedItemPosition;
            }
        }

        /// <summary>
        /// Returns null when the spinner has no items; ShowSection relies on this to warn instead
        /// of querying.
        /// </summary>
        public string SelectedSection
        {
            get
            {
                Spinner spin = (Spinner)(fview.FindViewById(Resource.Id.spnSelectSec_CHSDesignFrag));
                if (spin.Count > 0)
                {
                    return spin.SelectedItem.ToString();
                }
                else { return null; }

            }
        }

        #endregion

        /// <summary>
        /// The order matters: the spinner is refilled before the section is shown and before the
        /// saved spinner position is applied against the new item count.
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

        private void SetToolbarTitle()
        {
            ((MainActivity)base.Activity).SetToolbarTitle(GetString(Resource.String.calculations_titlebar_name));
        }

        /// <summary>
        /// Labels which section library the spinner list and the remove menu refer to.
        /// </summary>
        private void ShowLibrary()
        {
            TextView tvlib = fview.FindViewById<TextView>(Resource.Id.tvLibrary_CHSDesignFrag);
            tvlib.Text = GetString(Resource.String.textview_label_library) + " " + SecLib;

        }



    }
}
