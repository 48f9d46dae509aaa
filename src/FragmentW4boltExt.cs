/*
 * Drives a base-plate design screen for a wide-flange column anchored by bolts: it keeps a section
 * spinner, a bolt-diameter spinner and a set of numeric fields, and turns them into a plate sketch
 * and a text report. Every field edit, spinner selection or report-button press runs
 * GetDesignInput. That method reads section dimensions from the shape database, loads and adjusts
 * the typed values in shared fields, and only then do ShowSketchW draw a bitmap and ShowReport
 * pick a bearing case and append anchor-bolt checks. Field text and spinner positions are saved to
 * default shared preferences on pause and put back on resume, under keys prefixed with tag.
 * OnCreateView must run first, because every view lookup goes through fview.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Text;
using Android.Content;
using Java.IO;
using Android.Support.V7.Preferences;
using static steeldesign.MyConstants;

namespace steeldesign
{
    class FragmentW4boltExt : FragmentDesignBase
    {
        /// <summary>
        /// Serves both as the log tag and as the prefix of every preference key this screen reads
        /// or writes, so changing it leaves values already saved under the old keys unread.
        /// </summary>
        private string tag = "W4boltExtFragment";

        /// <summary>
        /// Root of the inflated layout, set in OnCreateView; every FindViewById call in this class
        /// goes through it, so none of these methods work before that callback.
        /// </summary>
        View fview;
        /// <summary>
        /// Section properties last read by GetSecDimW2; its string fields are parsed into the
        /// dimension values each time design input is gathered.
        /// </summary>
        Shape ColSection;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        /// <summary>
        /// Inflates the layout, hooks the text watchers and both spinners, and wires the report
        /// button. The watchers are attached here, before OnResume restores text, so restoring a
        /// field also fires AfterTextChangedHandler for it.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview fired...");
            fview = inflater.Inflate(Resource.Layout.w2boltsbeam2column, container, false);
            SetEditTextWatcher();
            Button buttonReport;
            buttonReport = (Button)fview.FindViewById(Resource.Id.btn_report);
            // The keyboard is hidden first, then the sketch and report are rebuilt; ShowSketchW
            // and ShowReport each call GetDesignInput themselves, so the input is read and checked
            // once per call.
            buttonReport.Click += (object c, EventArgs d) =>
            {
                ((MainActivity)Activity).HideKeyboard(Activity);
                ShowSketchW();
                ShowReport();
            };

            Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.spinner_ColSection);
            // Both spinners share SpinnerHandler, so choosing either a section or a bolt size
            // saves both positions and redraws.
            spinner.ItemSelected += SpinnerHandler;

            Spinner spinner_bolt_dia = (Spinner)fview.FindViewById(Resource.Id.spinner_bolt_dia);
            spinner_bolt_dia.ItemSelected += SpinnerHandler;
            // The title set here is reset in OnDestroy.
            SetToolbarTitle();
            return fview;
        }


        /// <summary>
        /// Rebuilds everything that depends on units and the chosen library; new adapters replace
        /// both spinner lists, which is why OnResume applies saved spinner positions only after
        /// this runs.
        /// </summary>
        public override void UpdateUI()
        {
            Util.LogInfo(tag, "updateUI");
            SetUiUnits();
            PopulateSpinner();
            PopulateSpinner_bolt_dia();
            ShowSketchW();
            RestoreW4fTextViews();
            ShowLibrary();
        }

        /// <summary>
        /// Order matters: UpdateUI recreates the spinner adapters, then saved text goes back into
        /// the fields (each assignment fires the text watcher), then the saved spinner positions
        /// are applied to the fresh adapters.
        /// </summary>
        public override void OnResume()
        {
            Util.LogInfo(tag, "on resume");
            UpdateUI();
            RestoreEditTextInputW4f();
            RestoreSpinSelection();
            base.OnResume();
        }

        /// <summary>
        /// Persists field text and spinner positions so OnResume can put them back.
        /// </summary>
        public override void OnPause()
        {
            SaveEditTextInputW4f();
            saveSpinItemSelection();
            base.OnPause();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ResetToolbarTitle();
        }

        /// <summary>
        /// The info menu is added only when the chosen section library equals the lib_aisc string
        /// resource.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            if (SecLib.Equals(GetString(Resource.String.lib_aisc)))
            {
                inflater.Inflate(Resource.Menu.menu_aisc_plob, menu);
            }
        }


        /// <summary>
        /// Handles the info item by showing a dialog for the selected section; a dialog already
        /// added under the same tag is removed first so only one is attached. Other items go to the
        /// base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int menuItem = item.ItemId;
            switch (menuItem)
            {
                case (Resource.Id.menu_plob_info):
                    var ft = "minusdialogfragtag";
                    var manager = Activity.SupportFragmentManager;
                    var prev = manager.FindFragmentByTag(ft);
                    if (prev != null)
                        if (prev.IsAdded)
                            manager.BeginTransaction().Remove(prev).Commit();
                    // SelectedSection is null when the section spinner is empty, and that null is
                    // passed on as is.
                    var plobinfo = FragmentDialogMinusSection.NewInstance(SelectedSection);
                    plobinfo.Show(manager, ft);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Parses the loads and the plate, bolt-layout and spacing fields into unit-tagged values
        /// using the current UI units. Any unparseable field, including an empty one, throws
        /// FormatException, which is logged and shown as a toast, and the method returns false;
        /// values parsed before the failing field stay assigned.
        /// </summary>
        private bool ReadInputOK()
        {
            try
            {
                // Moments take the moment unit, forces the force unit, and all plate and
                // bolt-layout lengths the section-dimension unit.
                mMu = new MyDouble(Double.Parse(edMubp.Text), myMomentUnit);
                mPu = new MyDouble(Double.Parse(edPu.Text), myForceUnit);
                mVu = new MyDouble(Double.Parse(edVu.Text), myForceUnit);

                mBp = new MyDouble(Double.Parse(edBp.Text), mySecDimUnit);
                mNp = new MyDouble(Double.Parse(edNp.Text), mySecDimUnit);
                mBi = new MyDouble(Double.Parse(edBi.Text), mySecDimUnit);
                mNi = new MyDouble(Double.Parse(edNi.Text), mySecDimUnit);
                msg = new MyDouble(Double.Parse(edSg.Text), mySecDimUnit);
                msp = new MyDouble(Double.Parse(edSp.Text), mySecDimUnit);
                return true;
            }
            catch (System.FormatException e)
            {
                Util.LogInfo(tag, e.ToString());
                Toast.MakeText(Activity, "Check design input...", ToastLength.Short).Show();
                return false;
            }
        }


        /// <summary>
        /// Text of the chosen section, or null when the section list is empty; GetDesignInput stops
        /// on null before touching the database.
        /// </summary>
        string SelectedSection
        {
            get
            {
                Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.spinner_ColSection);
                if (spinner.Count > 0)
                    return spinner.SelectedItem.ToString();
                else
                    return null;
            }
        }

        /// <summary>
        /// Looks up the selected section in the shape database under the app's files directory,
        /// then parses its unit name into Unit and its depth, flange and web strings into MyDouble.
        /// The connection is disposed before parsing; a non-numeric string throws FormatException,
        /// which GetDesignInput catches.
        /// </summary>
        private void GetSecDimW2()
        {
            //from database
            var dbPath = new Java.IO.File(Activity.FilesDir, dbName);
            using (DataBaseConnection dbConnection = new DataBaseConnection(dbPath.ToString()))
            {
                ColSection = dbConnection.QuerySectionProperties(SecLib, WIDE_FLANGE, SelectedSection);
            }
            // The stored unit name must match a Unit member exactly, because this Enum.Parse
            // overload is case-sensitive.
            Unit tUnit = (Unit)Enum.Parse(typeof(Unit), ColSection.unit);

            md = new MyDouble(Double.Parse(ColSection.D), tUnit);
            mbf = new MyDouble(Double.Parse(ColSection.Bt), tUnit);
            mtf = new MyDouble(Double.Parse(ColSection.Tt), tUnit);
            mtw = new MyDouble(Double.Parse(ColSection.Tw), tUnit);
            mrr = new MyDouble(Double.Parse(ColSection.Rr), tUnit);
        }

        /// <summary>
        /// Gathers and checks everything the sketch and report need, returning false at the first
        /// failure: no section, unparseable section data or unparseable fields each show a toast.
        /// Edge distance and minimum pitch for the chosen diameter then feed the helpers that set
        /// spacing and plate sizes, and the last two checks reject the layout without a toast.
        /// </summary>
        private bool GetDesignInput()
        {
            if (SelectedSection == null)
            {
                Toast.MakeText(Activity, Resource.String.msg_add_beam_column, ToastLength.Short).Show();
                return false;
            }
            try
            {
                GetSecDimW2();
            }
            catch (FormatException)
            {
                Toast.MakeText(Activity, Resource.String.error_section_data, ToastLength.Short).Show();
                return false;
            }

            GetEditTextW4f();
            if (!ReadInputOK())
            {
                return false;
            }

            // Both values come from the selected diameter, so a bolt-size change alters every
            // derived layout value below.
            MyDouble tAe = Bolt.GetEdgeDistance(BoltDia);
            MyDouble tmsp = Bolt.GetMinimumPitch(BoltDia);

            // GetMsp_ext runs before GetNi_w4boltExt reads msp, and GetNp reads mNi only after
            // GetNi_w4boltExt, so reordering these calls changes which values each helper sees.
            GetMsp_ext(tmsp);
            GetNi_w4boltExt(tAe, msp);
            GetMsg(tmsp);
            GetBi(tAe);
            GetBp();
            GetNp(mNi);

            // If msg.v is 350 and mBi.v is 300, the method returns false and callers draw and
            // report nothing.
            if (msg.v > mBi.v) return false;
            if (msp.v > mNi.v) return false;
            return true;
        }

        /// <summary>
        /// Section spinner position, stored as text by saveSpinItemSelection; Android returns -1
        /// when nothing is selected.
        /// </summary>
        private long ItemPosition
        {
            get
            {
                return ((Spinner)fview.FindViewById(Resource.Id.spinner_ColSection)).SelectedItemPosition;
            }
        }


        /// <summary>
        /// Looks up the fields shared with the two-bolt layout; GetEditTextW4f adds the ones
        /// specific to this screen.
        /// </summary>
        private void GetEditTextW2()
        {
            edPu = (EditText)fview.FindViewById(Resource.Id.edPu);
            edVu = (EditText)fview.FindViewById(Resource.Id.edVu);
            edBp = (EditText)fview.FindViewById(Resource.Id.edBp);
            edNp = (EditText)fview.FindViewById(Resource.Id.edNp);

            edBi = (EditText)fview.FindViewById(Resource.Id.edBi);
            edNi = (EditText)fview.FindViewById(Resource.Id.edNi);
            edSg = (EditText)fview.FindViewById(Resource.Id.edSg);
        }

        /// <summary>
        /// Must run before any ed field is read or written; SetEditTextWatcher calls it in
        /// OnCreateView, so the fields are set before OnResume restores them.
        /// </summary>
        private void GetEditTextW4f()
        {
            GetEditTextW2();
            edSp = (EditText)fview.FindViewById(Resource.Id.edSp);
            edMubp = (EditText)fview.FindViewById(Resource.Id.edMubp);
            edPu = (EditText)fview.FindViewById(Resource.Id.edPu);
        }

        private void DeleteSketch()
        {
            ImageView view = (ImageView)fview.FindViewById(Resource.Id.imageViewColSketchum);
            view.SetImageBitmap(null);
        }

        /// <summary>
        /// Fills the section spinner with the wide-flange names from GetSecList; a fresh adapter
        /// resets the selection, which RestoreSpinSelection later reapplies.
        /// </summary>
        private void PopulateSpinner()
        {
            //access shape DB
            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, GetSecList(WIDE_FLANGE));
            dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_item);
            Spinner spinner = fview.FindViewById<Spinner>(Resource.Id.spinner_ColSection);
            spinner.Adapter = dataAdapter;
        }

        /// <summary>
        /// Lists bolt sizes from the boltdia array; its positions must line up with boltdia_value,
        /// which BoltDia indexes with the same spinner position.
        /// </summary>
        private void PopulateSpinner_bolt_dia()
        {
            ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, Resources.GetStringArray(Resource.Array.boltdia).ToList());
            dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_item);
            Spinner spin = fview.FindViewById<Spinner>(Resource.Id.spinner_bolt_dia);
            spin.Adapter = dataAdapter;
        }

        /// <summary>
        /// Restores the shared fields first, then the three fields this screen adds, each
        /// defaulting to "0" when nothing is saved.
        /// </summary>
        private void RestoreEditTextInputW4f()
        {
            RestoreEditTextInput();

            ISharedPreferences restsettingdata = PreferenceManager.GetDefaultSharedPreferences(Activity);
            string tSp = restsettingdata.GetString(tag + GetString(Resource.String.key_edSp), "0");
            string tMub = restsettingdata.GetString(tag + GetString(Resource.String.key_edMubp), "0");
            string tPu = restsettingdata.GetString(tag + GetString(Resource.String.key_edPu), "0");

            edSp.Text = tSp;
            edSp.Typeface = CambriaTypeFace;
            edMubp.Text = tMub;
            edMubp.Typeface = CambriaTypeFace;
            edPu.Text = tPu;
            edPu.Typeface = CambriaTypeFace;
        }

        /// <summary>
        /// Reads each saved field under its tag-prefixed key, defaulting to "0", and sets the
        /// Cambria typeface; each Text assignment triggers AfterTextChangedHandler, redrawing the
        /// sketch and clearing the report.
        /// </summary>
        private void RestoreEditTextInput()
        {
            // from user preference
            ISharedPreferences restsettingdata = PreferenceManager.GetDefaultSharedPreferences(Activity);
            string tPu = restsettingdata.GetString(tag + GetString(Resource.String.key_edPu), "0");
            string tVu = restsettingdata.GetString(tag + GetString(Resource.String.key_edVu), "0");

            string tBp = restsettingdata.GetString(tag + GetString(Resource.String.key_edBp), "0");
            string tNp = restsettingdata.GetString(tag + GetString(Resource.String.key_edNp), "0");
            string tBi = restsettingdata.GetString(tag + GetString(Resource.String.key_edBi), "0");
            string tNi = restsettingdata.GetString(tag + GetString(Resource.String.key_edNi), "0");
            string tSg = restsettingdata.GetString(tag + GetString(Resource.String.key_edSg), "0");

            edPu.Text = tPu;
            edPu.Typeface = CambriaTypeFace;
            edVu.Text = tVu;
            edVu.Typeface = CambriaTypeFace;

            edBp.Text = tBp;
            edBp.Typeface = CambriaTypeFace;
            edNp.Text = tNp;
            edNp.Typeface = CambriaTypeFace;
            edBi.Text = tBi;
            edBi.Typeface = CambriaTypeFace;
            edNi.Text = tNi;
            edNi.Typeface = CambriaTypeFace;
            edSg.Text = tSg;
            edSg.Typeface = CambriaTypeFace;
        }

        /// <summary>
        /// Writes the shared fields under tag-prefixed keys; Commit writes synchronously before
        /// returning.
        /// </summary>
        private void SaveEditTextInput()
        {
            GetEditTextW2();
            ISharedPreferencesEditor saveSetting = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
            saveSetting.PutString(tag + GetString(Resource.String.key_edPu), edPu.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edVu), edVu.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edBp), edBp.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edNp), edNp.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edBi), edBi.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edNi), edNi.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edSg), edSg.Text);
            saveSetting.Commit();
        }

        /// <summary>
        /// Saves the shared fields, then commits edSp, edMubp and edPu in a second edit.
        /// </summary>
        private void SaveEditTextInputW4f()
        {
            SaveEditTextInput();

            ISharedPreferencesEditor saveSetting = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
            GetEditTextW4f();
            saveSetting.PutString(tag + GetString(Resource.String.key_edPu), edPu.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edSp), edSp.Text);
            saveSetting.PutString(tag + GetString(Resource.String.key_edMubp), edMubp.Text);
            saveSetting.Commit();

        }

        /// <summary>
        /// Draws the plate sketch into a display-sized ARGB bitmap and shows it. When
        /// GetDesignInput fails, the bitmap is dropped and the previous image stays on screen.
        /// </summary>
        private void ShowSketchW()
        {
            DisplayMetricQty dp = new DisplayMetricQty(Activity);
            int tWidth = dp.aWidth;
            int tHeight = dp.aHeight;
            Bitmap bmp = Bitmap.CreateBitmap(tWidth, tHeight, Bitmap.Config.Argb8888);
            //draw part
            if (GetDesignInput())
            {
                int unit_text_height = (int)dp.aDimTextHt;
                // Receives the same MyDouble values GetDesignInput just set, plus the current unit
                // type and a dimension text height from the display metrics.
                W4boltPinBaseplateBitmap pin = new W4boltPinBaseplateBitmap(PrefUnitType, bmp, unit_text_height,
                    mBp, mNp, mBi, mNi, msg, BoltDia, md, mbf, mtf, mtw, mrr, msp);
                ImageView view = (ImageView)fview.FindViewById(Resource.Id.imageViewColSketchum);
                view.SetImageBitmap(pin.getBaseplateBitmap());
            }
        }
        /// <summary>
        /// Every input field redraws and clears the report when its text changes; spinners are
        /// handled separately by SpinnerHandler.
        /// </summary>
        private void SetEditTextWatcher()
        {
            GetEditTextW4f();
            edMubp.AfterTextChanged += AfterTextChangedHandler;
            edPu.AfterTextChanged += AfterTextChangedHandler;
            edVu.AfterTextChanged += AfterTextChangedHandler;
            edBp.AfterTextChanged += AfterTextChangedHandler;
            edNp.AfterTextChanged += AfterTextChangedHandler;
            edBi.AfterTextChanged += AfterTextChangedHandler;
            edNi.AfterTextChanged += AfterTextChangedHandler;
            edSg.AfterTextChanged += AfterTextChangedHandler;
            edSp.AfterTextChanged += AfterTextChangedHandler;
        }


        /// <summary>
        /// Runs after each edit, so the sketch follows the input as it is typed, while the report
        /// stays cleared until the button or a spinner rebuilds it.
        /// </summary>
        private void AfterTextChangedHandler(object sender, AfterTextChangedEventArgs e)
        {
            ShowSketchW();
            deleteReport();
        }

        /// <summary>
        /// Labels each input with its resource text followed by a comma and the current unit, so
        /// the labels follow unit changes on each UpdateUI.
        /// </summary>
        private void RestoreW2TextViews()
        {
            Util.LogInfo(tag, "RestoreTextViews()");
            TextView Pu = fview.FindViewById<TextView>(Resource.Id.tvPu);
            Pu.Typeface = CambriaTypeFace;
            Pu.Text = GetString(Resource.String.key_Pu) + ", " + myForceUnit;
            TextView Vu = fview.FindViewById<TextView>(Resource.Id.tvVu);
            Vu.Typeface = CambriaTypeFace;
            Vu.Text = GetString(Resource.String.key_Vu) + ", " + myForceUnit;

            TextView Bp = fview.FindViewById<TextView>(Resource.Id.tvBpv);
            Bp.Typeface = CambriaTypeFace;
            Bp.Text = GetString(Resource.String.key_Bp_v) + ", " + mySecDimUnit;
            TextView Np = fview.FindViewById<TextView>(Resource.Id.tvNpv);
            Np.Typeface = CambriaTypeFace;
            Np.Text = GetString(Resource.String.key_Np_v) + ", " + mySecDimUnit;
            TextView Bi = fview.FindViewById<TextView>(Resource.Id.tvBiv);
            Bi.Typeface = CambriaTypeFace;
            Bi.Text = GetString(Resource.String.key_Bi_v) + ", " + mySecDimUnit;
            TextView Ni = fview.FindViewById<TextView>(Resource.Id.tvNiv);
            Ni.Typeface = CambriaTypeFace;
            Ni.Text = GetString(Resource.String.key_Ni_v) + ", " + mySecDimUnit;
            TextView Sg = fview.FindViewById<TextView>(Resource.Id.tvSg);
            Sg.Typeface = CambriaTypeFace;
            Sg.Text = GetString(Resource.String.key_Sg) + ", " + mySecDimUnit;
            TextView SketchLabel = fview.FindViewById<TextView>(Resource.Id.tvSketchLabel);
            SketchLabel.Typeface = CambriaTypeFace;
            SketchLabel.Text = GetString(Resource.String.key_sketch_label) + ", " + mySecDimUnit;

        }

        /// <summary>
        /// Adds the spacing and moment labels to those set by RestoreW2TextViews.
        /// </summary>
        private void RestoreW4fTextViews()
        {
            RestoreW2TextViews();
            Util.LogInfo(tag, "w4f RestoreTextViews()");
            TextView Sp = fview.FindViewById<TextView>(Resource.Id.tvSp);
            Sp.Typeface = CambriaTypeFace;
            Sp.Text = GetString(Resource.String.key_Sp) + ", " + mySecDimUnit;
            TextView Mub = fview.FindViewById<TextView>(Resource.Id.tvMubp);
            Mub.Typeface = CambriaTypeFace;
            Mub.Text = GetString(Resource.String.key_Mu) + ", " + myMomentUnit;
        }

        /// <summary>
        /// Builds the design report: a header of inputs and plate areas, then one of three cases
        /// chosen by comparing emin = Mu/Pu with e = Ni/2 - Pu/(2T), where T is fpmax times Bi. The
        /// text goes into the report view and to SaveReport; when GetDesignInput fails the view is
        /// left untouched.
        /// </summary>
        private void ShowReport()
        {
            var lamdan = "\u03BB";
            if (!GetDesignInput()) return;

            BPFixedW4bolts2TensionExt tbp = new BPFixedW4bolts2TensionExt(Fc, Fy, mBi, mNi, mBp, mNp, md, mbf, mtw, mtf, BoltDia, msg, msp, mPu, mMu);
            String tmp = "DESIGN OF BASEPLATE THICKNESS\r\n (ref: AISC Steel Design Guide 1\r\n Base Plate and Anchor Rod Design, 2nd ed)\r\n" +
                " Moment = " + mMu.toUnit(myMomentUnit) +
                "\r\n Axial force = " + mPu.toUnit(myForceUnit) +
                "\r\n Base plate dimension, Bi = " + mBi.toUnit(mySecDimUnit) +
                "\r\n Base plate dimension, Ni = " + mNi.toUnit(mySecDimUnit) +
                "\r\n Area of the base plate, A1 = " + tbp.A1.toUnit(mySecAreaUnit) +
                "\r\n Area of supporting concrete\r\n geometrically similar to the plate, A2 = " +
                tbp.A2.toUnit(mySecAreaUnit) +
            "\r\n Concrete strength, f'c = " + Fc.toUnit(myStressUnit) + "\r\n";

            // determine significant bearing
            double T = tbp.fpmax * mBi.v, e = (0.5 * mNi.v - mPu.v / (2.0 * T)), emin = mMu.v / (mPu.v + 0.001);
            String tReport;
            // Example: fpmax.v 10, Bi.v 300, Ni.v 400 and Pu.v 600000 give T = 3000 and e = 200 -
            // 100 = 100; Mu.v 90000000 gives emin of about 150, above 100, so the large-moment
            // case runs. The added 0.001 keeps the divisor non-zero when Pu is 0.
            if (emin > e)
            {
                // A positive thickness, treated as millimetres, gives the full result with bolt
                // tension and shear checks; a negative one asks for a larger plate; zero leaves
                // only the header.
                double tTp = tbp.getTpWithLargeMoment();
                if (tTp > 0)
                {
                    MyDouble tTp2 = new MyDouble(tTp, Unit.mm);
                    tReport = tmp
                        + " Cantilever length, m = " + tbp.m.toUnit(mySecDimUnit)
                        + "\r\n Bearing length, Y = " + tbp.Y.toUnit(mySecDimUnit)
                        + "\r\n Minimum base plate thickness, t = "  + tTp2.toUnit(mySecDimUnit)
                        + "\r\n\r\n"
                        + AnchorBoltDesignLargeMomentReport(tbp.Tu, mPu);
                }
                else if (tTp < 0)
                {
                    tReport = tmp + "\r\n\r\nIncrease baseplate dimension\r\n\r\n";
                }
                else
                    tReport = tmp;
            }
            else if (emin < MyDouble.Tolerance)
            {
                // Same sign handling as the large-moment case, but the report lists m, n and the
                // yield-line distance, and the bolt section checks shear only.
                double tTp = tbp.getTpConcentric();
                if (tTp > 0)
                {
                    MyDouble tTp2 = new MyDouble(tTp, Unit.mm);
                    tReport = tmp
                        + "  Cantilever distance, m = " + tbp.m.toUnit(mySecDimUnit)
                        + "\r\n  Cantilever distance, n = " + tbp.n.toUnit(mySecDimUnit)
                        + "\r\n  Yield line distance, " + lamdan + "n = " + tbp.lamda_n.toUnit(mySecDimUnit)
                        + "\r\n Minimum base plate thickness, t = " + tTp2.toUnit(mySecDimUnit)
                        + "\r\n\r\n"
                        + AnchorBoltDesignConcentricReport(tbp.Tu, mPu);
                }
                else if (tTp < 0)
                {
                    tReport = tmp + "\r\n\r\nIncrease baseplate dimension\r\n\r\n";
                }
                else
                    tReport = tmp;
            }
            else
            {
                // Remaining case, emin between Tolerance and e: the thickness is reported without
                // a sign check and without any anchor-bolt section.
                MyDouble tTp2 = new MyDouble(tbp.getTpWithSmallMoment(), Unit.mm);
                tReport = tmp
                     + " Cantilever length, m = " + tbp.m.toUnit(mySecDimUnit)
                     + "\r\n Bearing length, Y = " + tbp.Y.toUnit(mySecDimUnit)
                     + "\r\n Minimum base plate thickness, t = " + tTp2.toUnit(mySecDimUnit)
                     + "\r\n\r\n";
            }

            TextView tvReport = (TextView)fview.FindViewById(Resource.Id.tvreport);
            tvReport.Typeface = CambriaTypeFace;
            tvReport.Text = tReport;
            SaveReport(tReport);
        }

        /// <summary>
        /// Checks the bolts for the row tension Tu with an empty shear value, then checks shear
        /// from Vu on a second Bolt built with the remaining compression Pu - Tu and the friction
        /// coefficient mmu. Example: Pu.v 500000 and Tu.v 120000 give a compression of 380000.
        /// </summary>
        string AnchorBoltDesignLargeMomentReport(MyDouble tTu, MyDouble tPu)
        {
            Bolt bolt4Tension = new Bolt(FuBolt, BoltDia, mmu, tTu, new MyDouble(), 2, 2);

            string tBoltDesign = "DESIGN OF ANCHOR BOLT\r\n (ref: ANSI/AISC 360-10"
                + ")\r\n Anchor bolt grade, Fu = " + FuBolt.toUnit(myStressUnit)
                + "\r\n Bolt diameter, db = " + BoltDia.toUnit(mySecDimUnit)
                + "\r\n Bolt cross section area = " + bolt4Tension.Ab.toUnit(mySecAreaUnit)
                + "\r\n Bolt row tension, Tu = " + tTu.toUnit(myForceUnit)
                + "\r\n Bolt tensile stress = " + bolt4Tension.fut.toUnit(myStressUnit)
                + "\r\n Bolt tensile stress limit = " + bolt4Tension.phiFt.toUnit(myStressUnit)
                + "\r\n Design ratio = " + bolt4Tension.Ratio + "\r\n";

            // The subtraction uses the raw .v values and labels the result newtons, so it is only
            // correct when both .v values already hold newtons.
            MyDouble tPc = new MyDouble(tPu.v - tTu.v, Unit.N);
            Bolt bolt4Shear = new Bolt(FuBolt, BoltDia, mmu, tPc, mVu, 2, 2);
            string tShearReport = " Total compression = " + tPc.toUnit(myForceUnit)
                + "\r\n Coef of friction = " + mmu
                + "\r\n Shear force = " + mVu.toUnit(myForceUnit)
                + "\r\n Shear stress (2 bolts only, w/ friction) = " + bolt4Shear.fuv.toUnit(myStressUnit)
                + "\r\n Shear stress limit = " + bolt4Shear.phiFv.toUnit(myStressUnit)
                + "\r\n Design ratio = " + bolt4Shear.Ratio + "\r\n\r\n";

            return tBoltDesign + tShearReport;
        }

        /// <summary>
        /// Lists bolt size and area and checks only shear, using the compression Pu - Tu built the
        /// same way as in the large-moment report.
        /// </summary>
        string AnchorBoltDesignConcentricReport(MyDouble tTu, MyDouble tPu)
        {
            MyDouble tPc = new MyDouble(tPu.v - tTu.v, Unit.N);
            Bolt bolt4Shear = new Bolt(FuBolt, BoltDia, mmu, tPc, mVu, 2, 2);

            string tBoltDesign = "DESIGN OF ANCHOR BOLT\r\n (ref: ANSI/AISC 360-10"
                + ")\r\n Anchor bolt grade, Fu = " + FuBolt.toUnit(myStressUnit)
                + "\r\n Bolt diameter, db = " + BoltDia.toUnit(mySecDimUnit)
                + "\r\n Bolt cross section area = " + bolt4Shear.Ab.toUnit(mySecAreaUnit)
                + "\r\n";
            string tShearReport = " Total compression = " + tPc.toUnit(myForceUnit)
                + "\r\n Coef of friction = " + mmu
                + "\r\n Shear force = " + mVu.toUnit(myForceUnit)
                + "\r\n Shear stress (2 bolts only, w/ friction) = " + bolt4Shear.fuv.toUnit(myStressUnit)
                + "\r\n Shear stress limit = " + bolt4Shear.phiFv.toUnit(myStressUnit)
                + "\r\n Design ratio = " + bolt4Shear.Ratio + "\r\n\r\n";

            return tBoltDesign + tShearReport;
        }

        private void SetToolbarTitle()
        {
            ((MainActivity)Activity).SetToolbarTitle(GetString(Resource.String.unstiffened_csp_label));
        }

        /// <summary>
        /// Clears the report text; called on every field edit so an edited field leaves no report
        /// computed from older values.
        /// </summary>
        private void deleteReport()
        {
            TextView tvReport = (TextView)fview.FindViewById(Resource.Id.tvreport);
            tvReport.Text = null;
        }

        /// <summary>
        /// Stores both spinner positions as strings, so -1 is stored for a spinner with no
        /// selection.
        /// </summary>
        private void saveSpinItemSelection()
        {
            ISharedPreferencesEditor saveSetting = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
            saveSetting.PutString(tag + GetString(Resource.String.key_w4bolt_sec_spinner_posv), ItemPosition + "");
            int boltPos = BoltSpinPosition;
            saveSetting.PutString(tag + GetString(Resource.String.key_w4bolt_boltdia_spinner_posv), boltPos + "");
            saveSetting.Commit();
        }

        /// <summary>
        /// Reapplies saved positions after the adapters are rebuilt. The section position is
        /// applied only when it is below the adapter count, so a shorter list keeps its default;
        /// the bolt position is set directly.
        /// </summary>
        private void RestoreSpinSelection()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            string itemPos;
            itemPos = prefs.GetString(tag + GetString(Resource.String.key_w4bolt_sec_spinner_posv), "0");
            Spinner spinner1 = (Spinner)fview.FindViewById(Resource.Id.spinner_ColSection);
            if (int.Parse(itemPos) < spinner1.Adapter.Count)
                spinner1.SetSelection(int.Parse(itemPos));

            itemPos = prefs.GetString(tag + GetString(Resource.String.key_w4bolt_boltdia_spinner_posv), "0");
            Spinner spinnerBoltDia = (Spinner)fview.FindViewById(Resource.Id.spinner_bolt_dia);
            spinnerBoltDia.SetSelection(int.Parse(itemPos));
        }

        /// <summary>
        /// Diameter in millimetres taken from boltdia_value at the bolt spinner's position; with no
        /// selection (position below 0) the first entry is used. Example: position 2 reads the
        /// third string of the array.
        /// </summary>
        MyDouble BoltDia
        {
            get
            {
                string[] boltDias = Resources.GetStringArray(Resource.Array.boltdia_value);
                if (BoltSpinPosition < 0) return new MyDouble(Double.Parse(boltDias[0]), Unit.mm);
                return new MyDouble(Double.Parse(boltDias[BoltSpinPosition]), Unit.mm);
            }
        }

        /// <summary>
        /// Read from the spinner on each access, so it always reflects the current selection.
        /// </summary>
        int BoltSpinPosition
        {
            get
            {
                return ((Spinner)fview.FindViewById(Resource.Id.spinner_bolt_dia)).SelectedItemPosition;
            }
        }

        /// <summary>
        /// Saves positions at once instead of waiting for OnPause, then redraws the sketch and
        /// rebuilds the report.
        /// </summary>
        private void SpinnerHandler(Object sender, EventArgs e)
        {
            saveSpinItemSelection();
            ShowSketchW();
            // update report no matter what
            ShowReport();
        }

        /// <summary>
        /// Shows which section library is in use, the same SecLib value that decides whether the
        /// info menu appears.
        /// </summary>
        private void ShowLibrary()
        {
            fview.FindViewById<TextView>(Resource.Id.tv_library).Text = GetString(Resource.String.tv_libarary_selected) + " " + SecLib;
        }
    }
}
