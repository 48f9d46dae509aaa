/*
 * Screen that checks a wide-flange section for axial force and bending about both axes.
 * OnCreateView inflates the layout and wires the handlers. OnResume refreshes the units, refills
 * the section spinner from the database, shows the selected section and restores the saved inputs
 * and spinner position. OnPause saves them under preference keys prefixed with tag. The design
 * button parses the inputs in the current display units, builds an IbeamSectionAISC from the
 * database dimensions and Fy, and gets a ratio from designratio. It then shows pass or fail and a
 * report, and saves the report to a file.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Java.IO;
using Android.Content;
using Android.Support.V7.Preferences;
using System.Collections.Generic;
using Android.Support.V4.App;


namespace steeldesign
{
    public class FragmentIBeamDesign: FragmentDesignBase
    {
        /// <summary>
        /// Also the prefix of every preference key this screen uses, so changing it leaves
        /// previously saved inputs unreachable.
        /// </summary>
        String tag = "IBeamDesignFragment";

        /// <summary>
        /// Root of the inflated layout. Every view lookup goes through it, so those methods only
        /// work after OnCreateView.
        /// </summary>
        public View fview;
        private String _report;

        /// <summary>
        /// Rebuilt by showSection and showDesignResult, and null after a failed parse.
        /// </summary>
        IbeamSectionAISC mDesignSec = null;

        public static FragmentIBeamDesign NewInstance() {
            return new FragmentIBeamDesign();

        }

        public override void OnPause()
        {
            // Inputs are written while the views still hold them, before base.OnPause.
            saveEditTextInput();
            saveSpinItemSelection();

            base.OnPause();

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Rebuilding the menu drops the lib_menu items this screen added, and the title
            // reverts to the app name.
            Activity.InvalidateOptionsMenu();
            ResetToolbarTitle();
        }

        public override void OnResume()
        {
            // Order matters here. UpdateUI sets the unit fields that showSection and
            // RestoreTextViews format with. PopulateSpinner must come before restoreSpinSelection,
            // which checks the new adapter's count.
            base.UpdateUI();
            Util.LogInfo(tag, "on resume fired");

            SetToolbarTitle();
            PopulateSpinner();
            showSection();
            RestoreTextViews();
            restoreEditTextInput();
            restoreSpinSelection();
            ShowLibrary();


            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview fired...");
            fview = inflater.Inflate(Resource.Layout.shapecolbeamisc, container, false);

            //resetReport if edPu, textchange
            EditText ed = fview.FindViewById<EditText>(Resource.Id.edPu);
            // Also fires when restoreEditTextInput sets the text, so restoring inputs clears any
            // shown report.
            ed.TextChanged += ((object sender, TextChangedEventArgs e) =>
            {
                resetReport(fview);
            });

            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.ibeam_spin);
            // Records the position on every change, so the latest choice survives even without
            // OnPause.
            spin.ItemSelected += ((object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                Util.LogInfo(tag, "beam spinner saved");
                saveSpinItemSelection();
            });
            // Attached once here, not each time PopulateSpinner refills the list.
            spin.ItemSelected += ((object sender, AdapterView.ItemSelectedEventArgs e) =>
            {
                showSection();
            });

            Button btn = fview.FindViewById<Button>(Resource.Id.btndesign);
            // Hides the soft keyboard before computing. The cast requires a MainActivity host.
            btn.Click += ((sender, e) =>
            {
                ((MainActivity)(Activity)).HideKeyboard(Activity);
                showDesignResult();
            });

            SetToolbarTitle();
            return fview;
        }


        // Inflate the menu; this adds items to the action bar if it is present.
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);

            // The extra menu appears only for the AISC_V15 library. After a library change, the
            // invalidate in UpdateUI rebuilds it.
            if (SecLib.Equals(GetString(Resource.String.AISC_V15)))
            {
                inflater.Inflate(Resource.Menu.lib_menu, menu);
            }

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int ids = item.ItemId;
            if (ids == Resource.Id.nav_add_minus)
            {
                String tagminus = "minusdialogfragtag";
                Android.Support.V4.App.FragmentManager fragManager = this.Activity.SupportFragmentManager;
                Android.Support.V4.App.Fragment dlgFrag = fragManager.FindFragmentByTag(tagminus);
                if (dlgFrag != null && dlgFrag.IsAdded)
                {
                    // The old dialog is removed, so Show adds the only dialog under the tag.
                    fragManager.BeginTransaction().Remove(dlgFrag).Commit();
                }
                // Passes the current section name, which is null when the spinner is empty.
                FragmentDialogMinusSection minusfragmentdialog = FragmentDialogMinusSection.NewInstance(this.SelectedSection);
                minusfragmentdialog.Show(fragManager, tagminus);
                tagminus = minusfragmentdialog.Tag;

                return true;
            }

            return base.OnOptionsItemSelected(item);

        }

        ///////// end onCreateOptionMenu //////////////

        // populate spinner 

        private void PopulateSpinner() {
            // A new adapter drops the previous selection, which restoreSpinSelection puts back
            // afterwards.
            var colSpinnerAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.support_simple_spinner_dropdown_item,
             GetSecList(MyConstants.WIDE_FLANGE));
            colSpinnerAdapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.ibeam_spin);
            spin.Adapter = colSpinnerAdapter;

        }

		// show section
		private void showSection()
        {
            if (SelectedSection == null)
            {
                return;
            }
            // GetSectionParam returns null when a stored dimension does not parse. Nothing is
            // shown then.
            mDesignSec = GetSectionParam(SelectedSection);
            if (mDesignSec == null)
            {
                return;
            }
			TextView textViewShapeName = (TextView)fview.FindViewById(Resource.Id.txtcsname);
			TextView textViewDepth = (TextView)fview.FindViewById(Resource.Id.edDepth);
			TextView textViewBf = (TextView)fview.FindViewById(Resource.Id.edBf);
			TextView textViewTw = (TextView)fview.FindViewById(Resource.Id.edTw);
			TextView textViewTf = (TextView)fview.FindViewById(Resource.Id.edTf);
			TextView textViewRr = (TextView)fview.FindViewById(Resource.Id.edRr);

			textViewShapeName.Text = "Shape: " + mDesignSec.shapeName;
            textViewDepth.Typeface = CambriaTypeFace;
            // Dimensions are converted from the database unit to the current section dimension
            // unit for display.
            textViewDepth.Text = "Depth, d = " + mDesignSec.d.toUnit(mySecDimUnit).ToString();
            textViewBf.Typeface = CambriaTypeFace;
            textViewBf.Text = "Flange width, bf = " + mDesignSec.bf.toUnit(mySecDimUnit).ToString();
            textViewTw.Typeface = CambriaTypeFace;
            textViewTw.Text = "Web thickness, tw = " + mDesignSec.tw.toUnit(mySecDimUnit).ToString();
            textViewTf.Typeface = CambriaTypeFace;
            textViewTf.Text = "Flange thickness, tf = " + mDesignSec.tf.toUnit(mySecDimUnit).ToString();
            textViewRr.Typeface = CambriaTypeFace;
            textViewRr.Text = "Root radius, rr = " + mDesignSec.rr.toUnit(mySecDimUnit).ToString();
        }

        private void ShowLibrary() {
            fview.FindViewById<TextView>(Resource.Id.cvstxtLib).Text = GetString(Resource.String.current_section_library) + " " + SecLib;
        }

        private void showDesignResult()
        {
            // Number of decimals shown for the ratio.
            const int deci = 3;
            String strPhi = "Φ";
            if (SelectedSection == null)
            {
                return;
            }
            // Rebuilt on each design so that the current Fy preference is used.
            mDesignSec = GetSectionParam(SelectedSection);
            // GetDesignForces also stores the parsed inputs in the base fields that the report
            // reads.
            if (mDesignSec == null || !GetDesignForces()) { return; }

            //design report
            TextView textViewStep1 = (TextView)fview.FindViewById(Resource.Id.txtreport);
            // Receives plain numbers already converted to the display units: kN, kNm and m under
            // SI, or kip, kip-ft and ft otherwise.
            double dratio = mDesignSec.designratio(
                myPu.toUnit(myForceUnit).v,
                myMuxx.toUnit(myMomentUnit).v,
                myMuyy.toUnit(myMomentUnit).v,
                myLx.toUnit(myLengthUnit).v,
                myLy.toUnit(myLengthUnit).v,
                myLbxx.toUnit(myLengthUnit).v,
                dCb);

            String strResultPF;
            // A ratio of exactly 1.0 counts as a pass.
            if (dratio <= 1)
            {
                strResultPF = " <1.0, pass";
            }
            else
            {
                strResultPF = " >1.0, fail";
            }

            textViewStep1.Text = Util.r2str(dratio, deci) + strResultPF;

			// report string
			String report =
"ANSI/AISC 360-10 STEEL SECTION CHECK "
+ "\r\n\r\n"
 + "Design section: " + mDesignSec.shapeName + "\r\n"
 + "Area = " + mDesignSec.A.toUnit(mySecAreaUnit) + "\r\n"
 + "IMajor = " + mDesignSec.Ix.toUnit(mySecInertiaUnit) + "\r\n"
 + "IMinor = " + mDesignSec.Iy.toUnit(mySecInertiaUnit) + "\r\n"
 + "SMajor = " + mDesignSec.Sx.toUnit(mySecModulusUnit) + "\r\n"
 + "SMinor = " + mDesignSec.Sy.toUnit(mySecModulusUnit) + "\r\n"
 + "ZMajor = " + mDesignSec.Zx.toUnit(mySecModulusUnit) + "\r\n"
 + "ZMinor = " + mDesignSec.Zy.toUnit(mySecModulusUnit) + "\r\n"
 + "rMajor = " + mDesignSec.rx.toUnit(mySecDimUnit) + "\r\n"
 + "rMinor = " + mDesignSec.ry.toUnit(mySecDimUnit) + "\r\n"
 + "E = " + mDesignSec.mE.toUnit(myStressUnit) + "\r\n"
 + "Fy = " + mDesignSec.mFy.toUnit(myStressUnit) + "\r\n"

 + "\r\nAXIAL FORCE DESIGN\r\n"
 + "Pu = " + myPu.toUnit(myForceUnit) + "\r\n"
 + strPhi + "Pnc = " + mDesignSec.phiPnc.toUnit(myForceUnit) + "\r\n"
 + strPhi + "Pnt = " + mDesignSec.phiPnt.toUnit(myForceUnit) + "\r\n"
 + "KL(major) = " + myLx.toUnit(myLengthUnit) + "\r\n"
 + "KL(minor) = " + myLy.toUnit(myLengthUnit) + "\r\n"

 + "\r\nMOMENT DESIGN" + "\r\n" 
 + "Cb = " + dCb.ToString() + "\r\n"
 + "Lb = " + myLbxx.toUnit(myLengthUnit) + "\r\n"
 + "Major Muxx = " + myMuxx.toUnit(myMomentUnit) + "\r\n"
 + "Major " + strPhi + "Mnxx = " + mDesignSec.phiMnMajor.toUnit(myMomentUnit) + "\r\n"
 + "Minor Muyy = " + myMuyy.toUnit(myMomentUnit) + "\r\n"
 + "Minor " + strPhi + "Mnyy = " + mDesignSec.phiMnMinor.toUnit(myMomentUnit) + "\r\n"
 + "\r\n";


			//////////////// end design report 1

            TextView textViewStep2 = (TextView)fview.FindViewById(Resource.Id.txtreport2);
            textViewStep2.Typeface = CambriaTypeFace;
            textViewStep2.Text = report;
            // The same text that is displayed is passed to the file writer.
            SaveReport(report);

        }

		//get design forces
		private Boolean GetDesignForces() {
			// Lookups come first because the EditText fields may not have been assigned yet.
			GetEditText();
			try
			{
				// Values are tagged with the current display units and are not converted, so after
				// a unit-system switch the same typed numbers are read in the new units.
				myPu = new MyDouble(Double.Parse(edPu.Text), myForceUnit);
				myMuxx = new MyDouble(Double.Parse(edMuxx.Text), myMomentUnit);
				myMuyy = new MyDouble(Double.Parse(edMuyy.Text), myMomentUnit);
				myLx = new MyDouble(Double.Parse(edLx.Text), myLengthUnit);
				myLy = new MyDouble(Double.Parse(edLy.Text), myLengthUnit);
				myLbxx = new MyDouble(Double.Parse(edLbxx.Text), myLengthUnit);
				dCb = Double.Parse(edCb.Text);


				return true;
			}
			catch (FormatException)
			{
				// A blank or non-numeric field stops the design with a short message, leaving the
				// earlier report in place.
				Toast.MakeText(Activity, Activity.GetString(Resource.String.input_nonnumeric), ToastLength.Short).Show();
				return false;
			}
		}

		//instantiate edit texts
		private void GetEditText()
		{
			// Rebinds the fields to the current view each time, since fview changes whenever the
			// view is recreated.
			edPu = (EditText) fview.FindViewById(Resource.Id.edPu);
			edMuxx = (EditText)fview.FindViewById(Resource.Id.edMuxx);
			edMuyy = (EditText)fview.FindViewById(Resource.Id.edMuyy);
			edLx = (EditText)fview.FindViewById(Resource.Id.edLx);
			edLy = (EditText)fview.FindViewById(Resource.Id.edLy);
			edLbxx = (EditText)fview.FindViewById(Resource.Id.edLbxx);
			edCb = (EditText)fview.FindViewById(Resource.Id.edCb);
		}

		//save EdittextInput
		private void saveEditTextInput()
        {
            var sharedPref = PreferenceManager.GetDefaultSharedPreferences(Activity);
            var mEditor = sharedPref.Edit();

            //get editTextData
            GetEditText();

            // Each key is tag plus a resource string, so other screens using the same resource
            // strings with their own tag do not collide.
            mEditor.PutString(tag + GetString(Resource.String.pu), edPu.Text);
            mEditor.PutString(tag + GetString(Resource.String.lx), edLx.Text);
            mEditor.PutString(tag + GetString(Resource.String.ly), edLy.Text);
            mEditor.PutString(tag + GetString(Resource.String.mux), edMuxx.Text);
            mEditor.PutString(tag + GetString(Resource.String.muy), edMuyy.Text);
            mEditor.PutString(tag + GetString(Resource.String.cb), edCb.Text);
            mEditor.PutString(tag + GetString(Resource.String.lbxx), edLbxx.Text);
            mEditor.PutString(tag + GetString(Resource.String.beam_sec_key), SelectedSection);


            // Commit writes synchronously before OnPause continues.
            mEditor.Commit();
        }

        //save spinner selection

        private void saveSpinItemSelection()
        {
            var sharedPref = PreferenceManager.GetDefaultSharedPreferences(Activity);
            var mEditor = sharedPref.Edit();

            // SelectedItemPosition is -1 when nothing is selected.
            long lngItemPos = ItemPosition;

            mEditor.PutString(tag + GetString(Resource.String.beam_spin_key), lngItemPos.ToString());

            mEditor.Commit();

        }

        //restore editText Input
        private void restoreEditTextInput()
        {
            var sharedPref = PreferenceManager.GetDefaultSharedPreferences(Activity);

            // Each missing key restores as "0".
            String pu = sharedPref.GetString(tag + GetString(Resource.String.pu), "0");
            String lx = sharedPref.GetString(tag + GetString(Resource.String.lx), "0");
            String ly = sharedPref.GetString(tag + GetString(Resource.String.ly), "0");
            String mux = sharedPref.GetString(tag + GetString(Resource.String.mux), "0");
            String muy = sharedPref.GetString(tag + GetString(Resource.String.muy), "0");
            String cb = sharedPref.GetString(tag + GetString(Resource.String.cb), "0");
            String lbxx = sharedPref.GetString(tag + GetString(Resource.String.lbxx), "0");

			//instantiate edit texts
			GetEditText();

			edPu.Typeface = CambriaTypeFace;
            edPu.Text = pu;
            edLx.Typeface = CambriaTypeFace;
            edLx.Text = lx;
            edLy.Typeface = CambriaTypeFace;
            edLy.Text = ly;
            edMuxx.Typeface = CambriaTypeFace;
            edMuxx.Text = mux;
            edMuyy.Typeface = CambriaTypeFace;
            edMuyy.Text = muy;
            edCb.Typeface = CambriaTypeFace;
            edCb.Text = cb;
            edLbxx.Typeface = CambriaTypeFace;
            edLbxx.Text = lbxx;
        }

        private void restoreSpinSelection()
        {
            var sharedPref = PreferenceManager.GetDefaultSharedPreferences(Activity);

            // The position is stored as text. A non-numeric value is ignored, as is a position
            // beyond the refilled list. Example: a saved 42 with a new list of 30 keeps the
            // adapter's default selection.
            string itemPos = sharedPref.GetString(tag + GetString(Resource.String.beam_spin_key), "0");
            Spinner spin = (Spinner)fview.FindViewById(Resource.Id.ibeam_spin);
            try
            {
                if (int.Parse(itemPos) < spin.Adapter.Count)
                {
                    spin.SetSelection(int.Parse(itemPos));
                }
            }
            catch (FormatException) { }
        }

        private IbeamSectionAISC GetSectionParam(String secname)
        {
            // Opens the same database file that GetSecList reads.
            var dbSql = new DataBaseConnection(new Java.IO.File(Activity.FilesDir, dbName).ToString());
            Shape shpIbeam = dbSql.QuerySectionProperties(SecLib, MyConstants.WIDE_FLANGE, secname);

            //Prepare DesignSection
            try
            {
                // Each dimension takes the unit named in the row, which must match a Unit member
                // name.
                var d = new MyDouble(Double.Parse(shpIbeam.D), (Unit)Enum.Parse(typeof(Unit), shpIbeam.unit));
                var bf = new MyDouble(Double.Parse(shpIbeam.Bt), (Unit)Enum.Parse(typeof(Unit), shpIbeam.unit));
                var tw = new MyDouble(Double.Parse(shpIbeam.Tw), (Unit)Enum.Parse(typeof(Unit), shpIbeam.unit));
                var tf = new MyDouble(Double.Parse(shpIbeam.Tt), (Unit)Enum.Parse(typeof(Unit), shpIbeam.unit));
                var rr = new MyDouble(Double.Parse(shpIbeam.Rr), (Unit)Enum.Parse(typeof(Unit), shpIbeam.unit));

                // Fy comes from the preferences, so a missing or non-numeric Fy throws here,
                // outside the try's FormatException handling, since the property is read after the
                // dimensions parse.
                return new IbeamSectionAISC(shpIbeam.shape_name, d, bf, tw, tf, rr, Fy);
            }
            catch (FormatException ef)
            {
                Util.LogInfo(tag, ef.ToString());
                Toast.MakeText(Activity, Resource.String.error_section_data, ToastLength.Short).Show();
                return null;
            }
        }

		private String SelectedSection
		{
			get
			{
				Spinner spin = (Spinner)fview.FindViewById(Resource.Id.ibeam_spin);
				// Returns null for an empty spinner, which every caller checks before use.
				if (spin.Count > 0)
				{
					return spin.SelectedItem.ToString();
				}
				return null;

			}
		}

		private long ItemPosition
		{
			get { return ((Spinner)fview.FindViewById(Resource.Id.ibeam_spin)).SelectedItemPosition; }
		}

		private void RestoreTextViews()
		{
			TextView textViewPU = (TextView)fview.FindViewById(Resource.Id.tvPu);
			textViewPU.Typeface = CambriaTypeFace;
			// Each label shows the unit currently expected for its input.
			textViewPU.Text = GetString(Resource.String.Pu) + ", " + myForceUnit;

			TextView textViewLx = (TextView)fview.FindViewById(Resource.Id.tvlx);
			textViewLx.Typeface = CambriaTypeFace;
			textViewLx.Text = "Lx (major axis effective length) " + myLengthUnit;

			TextView textViewLy = (TextView)fview.FindViewById(Resource.Id.tvly);
			textViewLy.Typeface = CambriaTypeFace;
			textViewLy.Text = "Ly (minor axis effective length) " + myLengthUnit;

			TextView textViewMux = (TextView)fview.FindViewById(Resource.Id.tvMux);
			textViewMux.Typeface = CambriaTypeFace;
			textViewMux.Text = "Moment Mxx (major axis bending) " + myMomentUnit;

			TextView textViewMuy = (TextView)fview.FindViewById(Resource.Id.tvMuy);
			textViewMuy.Typeface = CambriaTypeFace;
			textViewMuy.Text = "Moment Myy (minor axis bending) " + myMomentUnit;

			TextView textViewLbxx = (TextView)fview.FindViewById(Resource.Id.tvlbxx);
			textViewLbxx.Typeface = CambriaTypeFace;
			textViewLbxx.Text = "Lb (Length between compression flange restraints) " + myLengthUnit;
		}

		/// <summary>
		/// Rebuilds everything that depends on the library or unit system. The EditText values are
		/// left as typed and are read in the new units at the next design.
		/// </summary>
		public override void UpdateUI()
        {
            base.UpdateUI();
            PopulateSpinner();

            SetUiUnits();

            showSection();
            RestoreTextViews();
            restoreSpinSelection();
            ShowLibrary();
        }

        //////// toolbar ////
        private void SetToolbarTitle() {
            ((MainActivity)(Activity)).SetToolbarTitle(GetString(Resource.String.minus_sec_msg));
        }
    }
}
