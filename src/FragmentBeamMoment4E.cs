/*
 * Drives a design screen for a bolted end-plate moment connection on a wide-flange beam: the user
 * picks a section and a bolt diameter and types a moment and three spacings, and the screen draws
 * a sketch and writes a report. OnCreateView inflates the layout, binds the edit fields and wires
 * the spinners, the button and text watchers. OnResume calls UpdateUI and then
 * RestoreEditTextInput. GetDesignInput loads the section from the database, parses the fields and
 * clamps them into shared fields (msg, mpfo, mpfi, mBi, mpext, mNi, msp) that ShowSketch and
 * ShowReport then read. Inputs and spinner positions persist in shared preferences under keys
 * prefixed with tag, saved on pause and restored on resume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;

using Android.Support.V4.App;
using Android.Support.V7.Preferences;

namespace steeldesign
{
    public class FragmentBeamMoment4E : FragmentDesignBase
    {
        /// <summary>
        /// Serves both as the log tag and as the prefix of every preference key, so changing it
        /// makes previously saved inputs unreachable.
        /// </summary>
        const string tag = "BeamMoment4EFragment";

        /// <summary>
        /// Rebuilt from the database on each successful GetDesignInput; stays null until the first
        /// one succeeds.
        /// </summary>
        private Beam beam;
      
        /// <summary>
        /// Backing value for BoltDia; while it is null the getter derives the diameter from the
        /// bolt spinner instead.
        /// </summary>
        private MyDouble db = null;

        /// <summary>
        /// The inflated layout; every FindViewById call goes through it, so no helper here may run
        /// before OnCreateView has assigned it.
        /// </summary>
        View fview;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }//end onCreate()

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview fired...");

            fview = inflater.Inflate(Resource.Layout.designbeam4e, container, false);

            // Must run before SetEditTextWatcher, which subscribes handlers on the fields this
            // call assigns.
            GetEditText();

            SetEditTextWatcher();

            PopulateSpinner();

            PopulateSpinner_bolt_dia();

            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spinnerBeam);
            // Saving the positions first means the persisted selection matches what the sketch and
            // report are about to be computed from.
            spin.ItemSelected += delegate
            {
                SaveSpinItemSelection();
                ShowSketch();
                ShowReport();
            };

            Spinner spinbolt = fview.FindViewById<Spinner>(Resource.Id.spinner_bolt_dia);
            spinbolt.ItemSelected += delegate
            {
                SaveSpinItemSelection();
                ShowSketch();
                ShowReport();
            };

            // Only the button and the spinners produce a report; plain text edits redraw the
            // sketch and clear the report through AfterTextChangedHandler.
            fview.FindViewById<Button>(Resource.Id.btnDesign).Click += delegate
            {
                ((MainActivity)Activity).HideKeyboard(Activity);

                ShowSketch();
                ShowReport();
            };

            return fview;

        }//end on create

        public override void OnPause()
        {
            // Stored here so RestoreEditTextInput can refill the same fields when the fragment
            // resumes.
            SaveEditTextInput();
            SaveSpinItemSelection();

            base.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Forces the activity to rebuild its options menu, dropping the item this fragment
            // added in OnCreateOptionsMenu.
            Activity.InvalidateOptionsMenu();

            //return the default title
            ResetToolbarTitle();
        }

        public override void OnResume()
        {
            Util.LogInfo(tag, "on resume");

            //update the title
            SetToolbarTitle();

            // UpdateUI runs before the fields are refilled; setting their Text then fires
            // AfterTextChanged, which redraws the sketch and clears the report.
            UpdateUI();

            RestoreEditTextInput();

            base.OnResume();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // The minus-section menu is added only when the current library equals the wide-flange
            // string resource.
            if (SecLib.Equals(GetString(Resource.String.wideflange)))
                inflater.Inflate(Resource.Menu.menu_minussection, menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Resource.Id.menu_help:
                    string minustag = "minusdialogfragtag";
                    Android.Support.V4.App.FragmentManager fm = Activity.SupportFragmentManager;
                    // A dialog still shown under this tag is removed before a new one is created,
                    // so only one is on screen.
                    Android.Support.V4.App.Fragment fragment = fm.FindFragmentByTag(minustag);
                    // Any dialog still shown under this tag is removed before a new one is created.
                    // Only one minus-section dialog is meant to exist.
                    if (fragment != null && fragment.IsAdded)
                    {
                        Android.Support.V4.App.FragmentTransaction ft = fm.BeginTransaction();
                        ft.Remove(fragment);
                        ft.Commit();
                    }

                    // The dialog receives the current section name, which is null when the section
                    // spinner is empty.
                    FragmentDialogMinusSection newFragment = FragmentDialogMinusSection.NewInstance(SelectedSection);
                    newFragment.Show(fm, minustag);
                    minustag = newFragment.Tag;

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void UpdateUI()
        {
            Util.LogInfo(tag, "updateUI");

            SetUiUnits();

            //unit label of result textview depends on design results 
            //so it will be performed at design button click

            //reload this part due to changing numeral format and unit
            PopulateSpinner();
            PopulateSpinner_bolt_dia();

            ShowSketch();

            //RestoreTextViews() has to be called in onResume() to update ft.text font type
            //at editText and Spinner

            RestoreTextViews();
            RestoreSpinSelection();

            ShowLibrary();
        }

        private void PopulateSpinner_bolt_dia()
        {
            //spinner for bolt diameter
            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spinner_bolt_dia);

            // Items shown come from boltdialist while BoltDia parses boltdialistmm at the same
            // position, so both arrays must list diameters in the same order.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(
                            Activity, Resource.Layout.my_simple_sppiner_item,
                            Resources.GetStringArray(Resource.Array.boltdialist).ToList()
                        );
            adapter.SetDropDownViewResource(Resource.Layout.my_simple_sppiner_item);

            spin.Adapter = adapter;
        }

        private void PopulateSpinner()
        {
            //spinner for beam section

            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spinnerBeam);

            ArrayAdapter<string> adapter = new ArrayAdapter<string>(
                            Activity,
                            Resource.Layout.my_simple_sppiner_item,
                            GetSecList(MyConstants.WIDE_FLANGE)
                        );
            adapter.SetDropDownViewResource(Resource.Layout.my_simple_sppiner_item);

            spin.Adapter = adapter;
        }

        /// <summary>
        /// Falls back to the first adapter item when nothing is selected and returns null only when
        /// the list is empty; GetDesignInput treats null as no section available.
        /// </summary>
        public string SelectedSection {
            get {
                Spinner spin = (Spinner)fview.FindViewById(Resource.Id.spinnerBeam);
                if (spin.Count > 0)
                {
                    if (spin.SelectedItem == null)
                        return spin.Adapter.GetItem(0).ToString();
                    else
                        return spin.SelectedItem.ToString();
                }
                return null;
            }
        }

        MyDouble BoltDia
        {
            get
            {
                if (db != null) return db;
                // Diameter values are read as millimetres; for example position 2 parses list[2]
                // and wraps it as a mm quantity.
                string[] list = Resources.GetStringArray(Resource.Array.boltdialistmm);
                // SelectedItemPosition is negative when nothing is selected, so the first entry is
                // used in that case.
                if (BoltSpinPosition < 0)
                    return new MyDouble(double.Parse(list[0]), Unit.mm);
                else
                    return new MyDouble(double.Parse(list[BoltSpinPosition]), Unit.mm);
            }
            set { db = value; }
        }

        private void GetEditText()
        {
            edMuep = (EditText)fview.FindViewById(Resource.Id.et_muep);
            edSg = (EditText)fview.FindViewById(Resource.Id.et_sg);
            edPfo = (EditText)fview.FindViewById(Resource.Id.et_pfo);
            edPfi = (EditText)fview.FindViewById(Resource.Id.et_pfi);
        }

        /// <summary>
        /// Re-fetches the fields, then parses all four; an empty or non-numeric entry throws
        /// FormatException, which shows a toast and returns false so no design runs on partial
        /// input.
        /// </summary>
        bool ReadInputOK()
        {
            GetEditText();

            try
            {
                // Each value is tagged with the unit currently selected for its kind, so later
                // conversions through dblUnit and toUnit stay consistent.
                mMu = new MyDouble(Double.Parse(edMuep.Text), myMomentUnit);
                msg = new MyDouble(Double.Parse(edSg.Text), mySecDimUnit);
                mpfo = new MyDouble(Double.Parse(edPfo.Text), mySecDimUnit);
                mpfi = new MyDouble(Double.Parse(edPfi.Text), mySecDimUnit);
            }
            catch (FormatException e)
            {
                Util.LogInfo(tag, e.ToString());
                Toast.MakeText(Activity, "Check design input...", ToastLength.Short).Show();
                return false;
            }
            return true;
        }//end readInputOk

        public void RestoreTextViews()
        {
            Util.LogInfo(tag, "RestoreTextViews()");

            TextView tv = fview.FindViewById<TextView>(Resource.Id.tv_muep);
            tv.Typeface = CambriaTypeFace;
            // Each label is its resource text plus ", " and the current unit, so labels follow
            // unit changes made through UpdateUI.
            tv.Text = GetString(Resource.String.tv_muep) + ", " + myMomentUnit;

            tv = fview.FindViewById<TextView>(Resource.Id.tv_sg);
            tv.Typeface = CambriaTypeFace;
            tv.Text = GetString(Resource.String.betweenbolt) + ", " + mySecDimUnit;

            tv = fview.FindViewById<TextView>(Resource.Id.tv_pfo);
            tv.Typeface = CambriaTypeFace;
            tv.Text = GetString(Resource.String.tfoe) + ", " + mySecDimUnit;

            tv = fview.FindViewById<TextView>(Resource.Id.tv_pfi);
            tv.Typeface = CambriaTypeFace;
            tv.Text = GetString(Resource.String.tfie) + ", " + mySecDimUnit;

            tv = fview.FindViewById<TextView>(Resource.Id.tv_bolt_dia);
            tv.Typeface = CambriaTypeFace;
            tv.Text = GetString(Resource.String.bolt_dia);
        }

        private void RestoreEditTextInput()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);

            // A missing key yields "0", so a first run shows zeros in every field.
            string muep = prefs.GetString(tag + GetString(Resource.String.muep), "0");
            string sg = prefs.GetString(tag + GetString(Resource.String.sg), "0");
            string pfo = prefs.GetString(tag + GetString(Resource.String.pfo), "0");
            string pfi = prefs.GetString(tag + GetString(Resource.String.pfi), "0");

            edMuep.Text = muep;
            edMuep.Typeface = CambriaTypeFace;
            edSg.Text = sg;
            edSg.Typeface = CambriaTypeFace;
            edPfo.Text = pfo;
            edPfo.Typeface = CambriaTypeFace;
            edPfi.Text = pfi;
            edPfi.Typeface = CambriaTypeFace;
        }

        protected void SaveEditTextInput()
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();

            editor.PutString(tag + GetString(Resource.String.muep), edMuep.Text);
            editor.PutString(tag + GetString(Resource.String.sg), edSg.Text);
            editor.PutString(tag + GetString(Resource.String.pfo), edPfo.Text);
            editor.PutString(tag + GetString(Resource.String.pfi), edPfi.Text);

            // Commit writes synchronously, so the values are stored before OnPause returns.
            editor.Commit();
        }

        private void GetBeamSecDim()
        {
            // The section database lives in the app files directory; a FormatException while
            // reading it is caught by GetDesignInput, which shows an error toast.
            Java.IO.File dbPath = new Java.IO.File(Activity.FilesDir, dbName);
            DataBaseConnection db = new DataBaseConnection(dbPath.ToString());
            Shape sec = db.QuerySectionProperties(SecLib, MyConstants.WIDE_FLANGE, SelectedSection);

            beam = new Beam(sec);
        }

        private bool GetDesignInput()
        {
            //beam section dimensions
            if (SelectedSection == null)
            {
                Toast.MakeText(Activity, Resource.String.errmszsecinlib, ToastLength.Short).Show();
                return false;
            }
            //load beam section dimensions from database
            try
            {
                GetBeamSecDim();
            }
            catch (FormatException)
            {
                Toast.MakeText(Activity, Resource.String.error_section_data, ToastLength.Short).Show();
                return false;
            }

            ////get other input
            if (!ReadInputOK()) return false;

            MyDouble edist = Bolt.GetEdgeDistance(BoltDia);
            MyDouble spt = Bolt.GetMinimumPitch(BoltDia);

            //adjust Bi, NI
            mBi = new MyDouble(beam.bf.dblUnit(mySecDimUnit), mySecDimUnit);

            //adjust msg
            if (msg.v < 2 * spt.v + beam.tw.v)
            {
                double aa = 2 * spt.dblUnit(mySecDimUnit) + beam.tw.dblUnit(mySecDimUnit);
                msg = new MyDouble(aa, mySecDimUnit);
            }
            else if (beam.bf.v + 25.4 < msg.v)
            {
                MyDouble a = new MyDouble(1, Unit.@in);
                double dd = beam.bf.dblUnit(mySecDimUnit) + a.dblUnit(mySecDimUnit);
                msg = new MyDouble(dd, mySecDimUnit);
            }

            // When the distance from each outer bolt line to the plate edge is below the edge
            // distance, the plate widens; flange 200, gauge 180 and edge distance 30 give
            // (200-180)/2 = 10 < 30, so mBi becomes 180 + 60 = 240.
            if ((mBi.v - msg.v) * 0.5 < edist.v)
                mBi = new MyDouble(msg.dblUnit(mySecDimUnit) + 2 * edist.dblUnit(mySecDimUnit), mySecDimUnit);

            //adjust mpf
            if (mpfo.v < spt.v)
                mpfo = new MyDouble(spt.dblUnit(mySecDimUnit), mySecDimUnit);
            else if (beam.d.v * 0.5 < mpfo.v)
                mpfo = new MyDouble(beam.d.dblUnit(mySecDimUnit) * 0.5, mySecDimUnit);

            if (mpfi.v < spt.v)
                mpfi = new MyDouble(spt.dblUnit(mySecDimUnit), mySecDimUnit);
            else if (beam.d.v * 0.5 < mpfi.v)
                mpfi = new MyDouble(beam.d.dblUnit(mySecDimUnit) * 0.5, mySecDimUnit);

            //calculate NI
            mpext = new MyDouble(mpfo.dblUnit(mySecDimUnit) + edist.dblUnit(mySecDimUnit), mySecDimUnit);
            // Plate height is beam depth plus the extension; depth 400 with extension 80 gives
            // 480.
            mNi = new MyDouble(beam.d.dblUnit(mySecDimUnit) + mpext.dblUnit(mySecDimUnit), mySecDimUnit);

            // Spacing between the bolt rows on either side of the flange is pfo + tf + pfi.
            msp = new MyDouble(mpfo.dblUnit(mySecDimUnit) + beam.tf.dblUnit(mySecDimUnit) + mpfi.dblUnit(mySecDimUnit), mySecDimUnit);

            return true;
        }

        private void ShowSketch()
        {
            //load section dimension, design input data
            DisplayMetricQty dm = new DisplayMetricQty(Activity);

            Int32 width = dm.aWidth;
            Int32 height = dm.aHeight;
            // The bitmap is sized from display metrics; when GetDesignInput fails the image view
            // keeps whatever sketch it showed before.
            Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);

            if (GetDesignInput())
            {
                Int32 textHeight = (Int32)dm.aDimTextHt;

                BeamMoment4EBitmap bb = new BeamMoment4EBitmap(PrefUnitType,
                    bitmap, textHeight, beam, mpext, msg, msp, mpfo, mpfi, BoltDia, mBi, mNi);

                ImageView imageView = (ImageView)fview.FindViewById(Resource.Id.iv_beam8e);
                imageView.SetImageBitmap(bb.GetBitmap());
            }
        }//end showSketch

        private void ShowReport()
        {
            // Recomputes the input itself rather than relying on ShowSketch, so it can be called
            // on its own.
            if (!GetDesignInput()) return;

            // Edge distance is recomputed from the same diameter the clamps used, so the design
            // and the sketch see matching geometry.
            BeamMoment4E bc = new BeamMoment4E(Activity,
                beam, mBi, mpext, mpfo, mpfi, msg, Bolt.GetEdgeDistance(BoltDia), Fy, FuBolt, BoltDia, mMu);

            string header = GetString(Resource.String.reportheadingmuep);
            string method = GetString(Resource.String.thkplatedesign);

            string input = " " + GetString(Resource.String.tv_muep) + " = " + mMu.toUnit(myMomentUnit) + "\n "
                + GetString(Resource.String.tfie) + " = " + mpfi.toUnit(mySecDimUnit) + "\n "
                + GetString(Resource.String.tfoe) + " = " + mpfo.toUnit(mySecDimUnit) + "\n "
                + GetString(Resource.String.minpf) + " = " + Bolt.GetEdgeDistance(BoltDia).toUnit(mySecDimUnit) + "\n "
                + GetString(Resource.String.fubolt) + " = " + FuBolt.toUnit(myStressUnit) + "\n\n";

            //result
            string result = " " + GetString(Resource.String.thickplreq) + " = " + bc.TpThickPLate.toUnit(mySecDimUnit) + "\n "
                + GetString(Resource.String.bdiaminreqForthickpl) + " = " + bc.BoltDiaMin_thickplate_design.toUnit(mySecDimUnit) + "\n";

            // Starting at null is harmless because concatenating null in C# adds nothing, so no
            // warnings leaves the text unchanged.
            string warn = null;
            foreach (string s in bc.ThickPlDesignWarnings)
                warn = warn + s;

            //thin plate method
            string header2 = GetString(Resource.String.DesignResult);
            string method2 = " " + GetString(Resource.String.thickplreq) + " = " + bc.TpThinPlate.toUnit(mySecDimUnit) + "\n "
                + GetString(Resource.String.bdiaminreqForthickpl) + " = " + bc.BoltDiaThinPlate?.toUnit(mySecDimUnit) + "\n";

            string warn2 = "\n";
            foreach (string s in bc.ThinPlDesignWarnings)
                warn2 = warn2 + s;

            string rep = header2 + method2 + warn2;

            TextView tvrep = (TextView)fview.FindViewById(Resource.Id.tv_muep8);
            tvrep.Typeface = CambriaTypeFace;

            // The thick-plate section with its inputs comes first, then the thin-plate result
            // section.
            tvrep.Text = header + input + method + result + warn + "\n" + rep;

            // The final text, not the individual parts, is what gets passed to SaveReport.
            SaveReport(tvrep.Text);
        }

        public void DeleteReport()
        {
            TextView tv = (TextView)fview.FindViewById(Resource.Id.tv_muep8);
            tv.Text = null;
            tv = (TextView)fview.FindViewById(Resource.Id.lay_report);
            tv.Text = null;
        }//end deletereport()  

        private void DeleteSketch()
        {
            ImageView imageView = (ImageView)fview.FindViewById(Resource.Id.iv_beam8e);
            imageView.SetImageBitmap(null);
        }//end deleteSketch()

        /// <summary>
        /// Clearing the report stops results computed from old values from being shown next to
        /// edited input.
        /// </summary>
        void AfterTextChangedHandler(object sender, Android.Text.AfterTextChangedEventArgs e)
        {
            ShowSketch();
            DeleteReport();
        }
        protected void SetEditTextWatcher()
        {
            edMuep.AfterTextChanged += AfterTextChangedHandler;
            edSg.AfterTextChanged += AfterTextChangedHandler;
            edPfi.AfterTextChanged += AfterTextChangedHandler;
            edPfo.AfterTextChanged += AfterTextChangedHandler;
        }

        public void RestoreSpinSelection()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);

            string Pos;
            Pos = prefs.GetString(tag + GetString(Resource.String.spinBeamPos), "0");

            Spinner spin = (Spinner)fview.FindViewById(Resource.Id.spinnerBeam);
            try
            {
                // A stored position past the end of the current list is ignored, leaving the
                // adapter default.
                if (int.Parse(Pos) < spin.Adapter.Count)
                    spin.SetSelection(int.Parse(Pos));
            }
            catch (FormatException e)
            {
                Util.LogInfo(tag, e.ToString());
            }

            Pos = prefs.GetString(tag + GetString(Resource.String.bolt_dia_Pos), "0");

            Spinner spinbolt = (Spinner)fview.FindViewById(Resource.Id.spinner_bolt_dia);
            try
            {
                spinbolt.SetSelection(int.Parse(Pos));
            }
            catch (FormatException e)
            {
                Util.LogInfo(tag, e.ToString());
            }
        }

        public void SaveSpinItemSelection()
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();

            //break-up to resolve IOS error
            long beamsel = BeamSpinPosition;
            // Positions are stored as strings, matching the int.Parse in RestoreSpinSelection.
            editor.PutString(tag + GetString(Resource.String.spinBeamPos), beamsel.ToString());
            int boltdiasel = this.BoltSpinPosition;
            editor.PutString(tag + GetString(Resource.String.bolt_dia_Pos), boltdiasel.ToString());

            editor.Commit();
        }

        private void SaveBoltSpinPos()
        {
            ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();

            int boltdiasel = this.BoltSpinPosition;
            editor.PutString(tag + GetString(Resource.String.bolt_dia_Pos), boltdiasel.ToString());

            editor.Commit();
        }

        long BeamSpinPosition
        {
            get
            {
                // Returns -1 when nothing is selected, which is also what gets saved in that case.
                return ((Spinner)fview.FindViewById(Resource.Id.spinnerBeam)).SelectedItemPosition;
            }
        }

        int BoltSpinPosition
        {
            get
            {
                return ((Spinner)fview.FindViewById(Resource.Id.spinner_bolt_dia)).SelectedItemPosition;
            }
        }

        private void SetToolbarTitle()
        {
            ((MainActivity)Activity).SetToolbarTitle(GetString(Resource.String.menu_1_eforce));
        }
        
        private void ShowLibrary()
        {
            // Shows the active section library name next to its format label.
            fview.FindViewById<TextView>(Resource.Id.tvlibrary).Text = GetString(Resource.String.format_lib) + " " + SecLib;
        }//endshowlibrary


    }//end class  
}
