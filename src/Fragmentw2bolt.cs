/*
 * Runs a screen that designs a column base plate for a wide-flange section with two anchor bolts.
 * It reads loads, plate sizes and bolt gauge from text fields, and the section and bolt diameter
 * from two spinners, then draws a sketch and writes a text report. GetDesignInput is the shared
 * gate: it loads the section's dimensions from the database, parses the fields into the inherited
 * MyDouble values and fills in defaults, and ShowSketch and ShowReport draw nothing unless it
 * returns true. Text edits redraw the sketch and clear the report, while spinner changes redraw
 * both. Field text and spinner positions go to shared preferences on pause and come back on
 * resume, after UpdateUI has refilled the spinners.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V7.Preferences;
using Android.Views;
using Android.Text;
using Android.Content;
using Android.Graphics;
using System.Linq;
using Java.IO;


namespace steeldesign
{
	public class Fragmentw2bolt : FragmentDesignBase
	{
		/// <summary>
		/// Used as the log tag and as the prefix of every shared-preference key this screen writes,
		/// so keys built from common resource strings are distinct to this screen.
		/// </summary>
		private string tag = "w2boltFragment";

		/// <summary>
		/// Root of the inflated layout; every view lookup goes through it, so no member that finds
		/// a view may run before OnCreateView sets it.
		/// </summary>
		private View fview;
		/// <summary>
		/// Holds the last report text after ShowReport displays and saves it.
		/// </summary>
		private string globalReport;

		/// <summary>
		/// Row returned by the section query in GetSecDim; its string fields are parsed into md,
		/// mbf, mtf, mtw and mrr.
		/// </summary>
		private Shape ColSection;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Util.LogInfo(tag, "oncreateview fired...");

			// Use this to return your view:
			fview = inflater.Inflate(Resource.Layout.w2bolt, container, false);

			// Needs fview set on the line above, because it finds the edit texts in the inflated
			// layout; attaching the watchers here rather than in OnResume keeps one handler per
			// field.
			SetEditTextWatcher();

			Button btnGO = fview.FindViewById<Button>(Resource.Id.btnGo);
			// Go builds both outputs, and each runs GetDesignInput on its own, so a tap parses the
			// input and queries the database twice.
			btnGO.Click +=  (object sender, EventArgs e) =>{

				((MainActivity)Activity).HideKeyboard(Activity);

				ShowSketch();
				ShowReport();
			};

			// w section spinner
			Spinner wSecSpinner = fview.FindViewById<Spinner>(Resource.Id.w2bolt_SpinSection);
			// SpinnerHandler saves both positions and redraws sketch and report; the lambda below
			// adds one more ShowSketch for this spinner only.
			wSecSpinner.ItemSelected += SpinnerHandler;
			// Attached once here, not each time PopulateSpinner refills the list.
			wSecSpinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				ShowSketch();
			}; 

			// bolt diameter spinner
			Spinner boltdia_spinner = fview.FindViewById<Spinner>(Resource.Id.spin_bolt_dia);
			// Bolt diameter changes go through the same handler, which also persists the section
			// position.
			boltdia_spinner.ItemSelected += SpinnerHandler;

			SetToolbarTitle();
			return fview;
		}

		public override void OnPause()
		{
			// Saved before base.OnPause, while fview and the fields still hold the user's values.
			SaveEditTextInput();
			saveSpinItemSelection();

			base.OnPause();          
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Puts back the toolbar title that SetToolbarTitle replaced.
			ResetToolbarTitle();
		}

		public override void OnResume()
		{
			Util.LogInfo(tag, "on resume");

			// UpdateUI refills both spinner adapters first, so restoreSpinSelection can check its
			// saved index against the new item count. Setting the field texts fires the watchers
			// from SetEditTextWatcher, so each restored field triggers ShowSketch and clears the
			// report.
			UpdateUI();
			RestoreEditTextInput();

			restoreSpinSelection();

			base.OnResume();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);

			// The minus-section menu item is offered only when the active library equals the
			// aisc_lib string.
			if (SecLib.Equals(GetString(Resource.String.aisc_lib)) )
			{
				inflater.Inflate(Resource.Menu.minus_section_menu, menu);
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Handle item selection
			switch (item.ItemId)
			{
				case Resource.Id.action_minuscol: 

					string tag_minus = "minusdialogfragtag";
					FragmentManager fm_min = Activity.SupportFragmentManager;
					Android.Support.V4.App.Fragment fragmentmin = fm_min.FindFragmentByTag(tag_minus);

					//If non-null, we can remove the fragment and its state.
					if (fragmentmin != null && fragmentmin.IsAdded )
					{
						// Removing a dialog still attached under the same tag keeps only one
						// minus-section dialog on screen.
						fm_min.BeginTransaction().Remove(fragmentmin).Commit();
					}

					// Passes the current section name, which is null when the section spinner is
					// empty.
					FragmentDialogMinusSection fragDialog = FragmentDialogMinusSection.NewInstance( SelectedSection );
					fragDialog.Show(fm_min, tag_minus);

					return true; 

				default:
					return base.OnOptionsItemSelected(item);
			}
		}


		// setup and restore UIs ************************************************

		public override void UpdateUI()
		{
			Util.LogInfo(tag, "updateUI");

			// Called before RestoreW2TextViews, whose labels append myForceUnit and mySecDimUnit.
			SetUiUnits();

			// A fresh adapter starts from its first item, so OnResume restores the saved positions
			// after this.
			PopulateSpinner();
			PopulateSpinner_bolt_dia();

			// Draws only if GetDesignInput succeeds; otherwise the image view keeps whatever it
			// showed.
			ShowSketch();

			RestoreW2TextViews();

			ShowLibrary();
		}

		/// <summary>
		/// Lists the wide-flange section names from GetSecList for the section spinner.
		/// </summary>
		private void PopulateSpinner()
		{
			// now cast list of sec to adapter
			ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, GetSecList(MyConstants.WIDE_FLANGE));

			// specify dropdown layout style
			dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_item);

			// bind the adapter to spinner
			Spinner sInSpinner = fview.FindViewById<Spinner>(Resource.Id.w2bolt_SpinSection);
			sInSpinner.Adapter = dataAdapter;
		}

		private void PopulateSpinner_bolt_dia()
		{
			// Display strings for the bolt spinner; BoltDia reads the numeric value from
			// bolt_diameters_mm at the same index, so the two arrays must keep the same order and
			// length.
			string[] bsize = Resources.GetStringArray(Resource.Array.bolt_diameters);
			List<string> ilist_bolt = bsize.ToList();
			ArrayAdapter<string> dataAdapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, ilist_bolt );

			// specify dropdown layout style
			dataAdapter.SetDropDownViewResource(Resource.Layout.spinner_item);
			Spinner boltdiaSpinner = fview.FindViewById<Spinner>(Resource.Id.spin_bolt_dia);
			boltdiaSpinner.Adapter = dataAdapter;
		}

		private void ShowSketch()
		{
			// The bitmap sized from the display metrics is handed to W2boltBaseplateBitmap
			// together with the dimension text height.
			DisplayMetricQty displayQty = new DisplayMetricQty(Activity);

			int bitwidth = displayQty.aWidth;
			int bitheight = displayQty.aHeight;

			Bitmap bitmap = Bitmap.CreateBitmap(bitwidth, bitheight, Bitmap.Config.Argb8888);

			// check valid design entries
			if( GetDesignInput() )
			{			
				int txtht = (int)displayQty.aDimTextHt;

				// The bolt diameter is passed as the hole diameter, and msg is the gauge between
				// the two holes.
				W2boltBaseplateBitmap bmp = new W2boltBaseplateBitmap(
					PrefUnitType, bitmap, txtht,
					mBp, mNp, mBi, mNi,
					msg,
					BoltDia,
					md, mbf, mtf, mtw, mrr);

				Bitmap b = bmp.getBaseplateBitmap();

				ImageView im = (ImageView)fview.FindViewById(Resource.Id.baseplateplate_im);
				im.SetImageBitmap(b);

			}
		}

		public string SelectedSection
		{
			get
			{
				Spinner sscmbo = (Spinner)fview.FindViewById(Resource.Id.w2bolt_SpinSection);

				// An empty spinner yields null, which GetDesignInput treats as no section chosen.
				if ( sscmbo.Count > 0 )
				{
					return sscmbo.SelectedItem.ToString();
				}
				else
				{
					return null;
				}
			}  
		}

		/// <summary>
		/// Re-finds the field views from fview; called before each read or write of their text so
		/// the references belong to the current layout.
		/// </summary>
		public void GetEditText()
		{
			edPu = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Pu);
			edVu = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Vu);

			edBp = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Bp);
			edNp = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Np);
			edBi = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Bi);
			edNi = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_Ni);

			edSg = (EditText)fview.FindViewById(Resource.Id.ed_w2bolt_sg);

		}

		public virtual void RestoreEditTextInput()
		{
			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);

			// Every value is read as a string with a default of "0" and shown as stored, so a
			// field never saved comes back as 0.
			string sPu = prefs.GetString(tag + GetString(Resource.String.Pu_key), "0");
			string sVu = prefs.GetString(tag + GetString(Resource.String.Vu_key), "0");

			// Bp, Np, Bi, Ni and sg are stored under keys built from the Fc_key, s_key,
			// Fc_strength, Fy_key and alfa_key strings; SaveEditTextInput uses the same pairing,
			// so the two methods must change together.
			string sBp = prefs.GetString(tag + GetString(Resource.String.Fc_key), "0");
			string sNp = prefs.GetString(tag + GetString(Resource.String.s_key), "0");
			string sBi = prefs.GetString(tag + GetString(Resource.String.Fc_strength), "0");
			string sNi = prefs.GetString(tag + GetString(Resource.String.Fy_key), "0");

			string ssg = prefs.GetString(tag + GetString(Resource.String.alfa_key), "0");

			edPu.Text = sPu;
			edPu.Typeface = CambriaTypeFace;

			edVu.Text = sVu;
			edVu.Typeface = CambriaTypeFace;

			edBp.Text = sBp;
			edBp.Typeface = CambriaTypeFace;
			edNp.Text = sNp;
			edNp.Typeface = CambriaTypeFace;
			edBi.Text = sBi;
			edBi.Typeface = CambriaTypeFace;
			edNi.Text = sNi;
			edNi.Typeface = CambriaTypeFace;

			edSg.Text = ssg;
			edSg.Typeface = CambriaTypeFace;
		}

		public virtual void SaveEditTextInput()
		{
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
			// Refreshes the field references before their text is read.
			GetEditText();

			editor.PutString(tag + GetString(Resource.String.Pu_key), edPu.Text);
			editor.PutString(tag + GetString(Resource.String.Vu_key), edVu.Text);

			editor.PutString(tag + GetString(Resource.String.Fc_key), edBp.Text);
			editor.PutString(tag + GetString(Resource.String.s_key), edNp.Text);
			editor.PutString(tag + GetString(Resource.String.Fc_strength), edBi.Text);
			editor.PutString(tag + GetString(Resource.String.Fy_key), edNi.Text);

			editor.PutString(tag + GetString(Resource.String.alfa_key), edSg.Text);

			// Commit writes synchronously, so the values are stored before the fragment finishes
			// pausing.
			editor.Commit();
		}

		public void SetEditTextWatcher()
		{
			GetEditText();

			// All fields share one handler, so any edit redraws the sketch and clears the report.
			edPu.AfterTextChanged += AfterTextChangedHandler;
			edVu.AfterTextChanged += AfterTextChangedHandler;

			edBp.AfterTextChanged += AfterTextChangedHandler;
			edNp.AfterTextChanged += AfterTextChangedHandler;
			edBi.AfterTextChanged += AfterTextChangedHandler;
			edNi.AfterTextChanged += AfterTextChangedHandler;

			edSg.AfterTextChanged += AfterTextChangedHandler;
		}

		private void DeleteSketch()
		{
			// display empty sketch, ie:, reset
			ImageView im = (ImageView)fview.FindViewById(Resource.Id.baseplateplate_im);
			im.SetImageBitmap(null);
		}



		// data base query ******************************************************
		public void GetSecDim()
		{
			// Opens the database file named dbName in the app's files directory; the using block
			// closes the connection before the row is parsed.
			Java.IO.File database = new Java.IO.File(Activity.FilesDir, dbName);

			using (DataBaseConnection con = new DataBaseConnection( database.ToString() ) )
			{
				ColSection = con.QuerySectionProperties(SecLib, MyConstants.WIDE_FLANGE, SelectedSection);
			}

			// The row's unit string must name a Unit member, and each dimension goes through
			// double.Parse, whose FormatException GetDesignInput turns into the error_section_data
			// toast.
			Unit secUnit = (Unit)Enum.Parse(typeof(Unit), ColSection.unit);
			md = new MyDouble(double.Parse(ColSection.D), secUnit);
			mbf = new MyDouble(double.Parse(ColSection.Bt), secUnit);
			mtf = new MyDouble(double.Parse(ColSection.Tt), secUnit);
			mtw = new MyDouble(double.Parse(ColSection.Tw), secUnit);	
			mrr = new MyDouble(double.Parse(ColSection.Rr), secUnit);
		}


		// design method **********************************************************

		private bool ReadInputOK()
		{
			// An empty or non-numeric field makes double.Parse throw FormatException; fields
			// parsed before it keep their new values and the rest keep their old ones.
			try
			{
				mPu = new MyDouble(double.Parse(edPu.Text), myForceUnit);
				mVu = new MyDouble(double.Parse(edVu.Text), myForceUnit);

				mBp = new MyDouble(double.Parse(edBp.Text), mySecDimUnit);
				mNp = new MyDouble(double.Parse(edNp.Text), mySecDimUnit);
				mBi = new MyDouble(double.Parse(edBi.Text), mySecDimUnit);
				mNi = new MyDouble(double.Parse(edNi.Text), mySecDimUnit);

				msg = new MyDouble(double.Parse(edSg.Text), mySecDimUnit);

				return true;
			}
			catch (FormatException fe)
			{
				Util.LogInfo(tag, fe.ToString());
				Toast.MakeText(Activity, "Check design input...", ToastLength.Short).Show();

				return false;
			}
		}

		private bool GetDesignInput()
		{
			// Each failure branch returns false, so neither the sketch nor the report is drawn
			// from partial data.
			if (SelectedSection == null) 
			{ 
				Toast.MakeText(Activity, Resource.String.bf_section_set_first, ToastLength.Short).Show();

				return false;
			}
			else
			{
				// Finding section properties and assign values
				try
				{
					GetSecDim();
				}
				catch (FormatException)
				{
					Toast.MakeText(Activity, Resource.String.error_section_data, ToastLength.Short).Show();
					return false;
				}

				// Field references are refreshed before ReadInputOK parses their text.
				GetEditText();
				if (!ReadInputOK())
				{
					return false;
				}

				// default size of Ni, Np and bolt edge distance
				MyDouble lec = Bolt.GetEdgeDistance(BoltDia);
				// Edge distance and minimum pitch both follow from the selected bolt diameter and
				// feed the helpers below.
				MyDouble dpitch = Bolt.GetMinimumPitch(BoltDia);				
				GetMsg( dpitch );

				GetNi_pin();
				GetBi(lec);

				GetBp();
				// GetNp receives mNi after GetNi_pin has run, so these calls must keep this order.
				GetNp(mNi);

				// A gauge wider than Bi fails without a toast; for example sg 200 against Bi 150
				// returns false and leaves the previous sketch and report in place.
				if (msg.v > mBi.v)
				{
					return false;
				}
				else
				{
					return true;
				}
			}        
		}


		// data persistency ***************************************************************


		private void restoreSpinSelection()
		{
			ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
			// Positions are stored as strings and parsed back with int.Parse; the default "0"
			// selects the first item.
			string sSecSpinner = prefs.GetString(tag + GetString(Resource.String.secspin_pos), "0");
			
			Spinner sSpinner = (Spinner)fview.FindViewById(Resource.Id.w2bolt_SpinSection);

			// The saved section position is applied only while it is below the item count, so a
			// shorter list leaves the spinner on its current item.
			if (int.Parse(sSecSpinner) < sSpinner.Adapter.Count)
			{
				sSpinner.SetSelection((int.Parse(sSecSpinner)));
			}

			string sBoltSelect = prefs.GetString(tag + GetString(Resource.String.spin_boltdia), "0");
			Spinner boltdiaSpin = (Spinner)fview.FindViewById(Resource.Id.spin_bolt_dia);
			boltdiaSpin.SetSelection( (int.Parse(sBoltSelect)) );
		}

		private void RestoreW2TextViews()
		{
			Util.LogInfo(tag, "RestoreTextViews()");

			// Pu
			TextView  t2 = fview.FindViewById<TextView>(Resource.Id.labelPu_bf);
			// Each label joins its resource text, a comma and the current unit, for example the Pu
			// label followed by ", " and the force unit.
			t2.Typeface  = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Pu_label) + ", " + myForceUnit;

			// Vu
			t2 = fview.FindViewById<TextView>(Resource.Id.labelVu_bf);
			t2.Typeface = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Vu_label) + ", " + myForceUnit;

			// txtview_05
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_75mm);
			t2.Typeface = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Bp_w2) + ", " + mySecDimUnit;

			// txtview_06
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_118mm);
			t2.Typeface = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Np_w2) + ", " + mySecDimUnit;

			// txtview_07
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_300mm);
			t2.Typeface = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Bi_w2) + ", " + mySecDimUnit;

			// txtview_08
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_200mm);
			t2.Typeface = CambriaTypeFace;
			t2.Text = GetString(Resource.String.Ni_w2) + ", " + mySecDimUnit;

			// sg
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_360mm);
			t2.Typeface  = CambriaTypeFace;
			t2.Text = GetString(Resource.String.sg) + ", " + mySecDimUnit;

			// bolt diameter
			t2 = fview.FindViewById<TextView>(Resource.Id.txtview_boltdia);
			t2.Typeface  = CambriaTypeFace;
			t2.Text = GetString(Resource.String.bolt_dia_label) + ", " + mySecDimUnit;
		}

		private long ItemPosition
		{
			// Returns the section spinner's selected index as a long, which saveSpinItemSelection
			// stores as a string.
			get { return ((Spinner)(fview.FindViewById(Resource.Id.w2bolt_SpinSection))).SelectedItemPosition; }  
		}

		private void saveSpinItemSelection()
		{
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
			editor.PutString(tag + GetString(Resource.String.secspin_pos), ItemPosition.ToString());

			int iposition = this.BoltSpinPosition;
			editor.PutString(tag + GetString(Resource.String.spin_boltdia), iposition.ToString());

			editor.Commit();
		}



		// report generator ***************************************************************
		private void ShowReport()
		{
			string PHI = "Φ";
			string LAMBDA = "λ";
			string ALPHA = "α";

			// check design input valid
			if ( GetDesignInput() )
			{
				// Builds the plate calculation from Fc, Fy, the plate sizes, section dimensions,
				// axial load, bolt diameter and gauge; both plate reports read their results from
				// it.
				BPPinW2bolts blypin = new BPPinW2bolts(Fc, Fy, mBi, mNi, mBp, mNp, md, mbf, mPu, mtw, mtf, BoltDia, msg);

				// Compression text: bearing capacity, cantilever lengths m, n and λn', and the
				// plate thickness needed for compression, each converted to the chosen units; the
				// axial force is shown as the raw field text.
				string report2 = "DESIGN OF PLATE IN COMPRESSION\r\n" +
					" (ref: AISC Steel Design Guide 1\r\n " +
						"Base Plate and Anchor Rod Design, 2nd ed)\r\n" +
						" Axial force = " + edPu.Text + myForceUnit + "\r\n" +
						" Area of the base plate, A1 = " + blypin.A1.toUnit(mySecAreaUnit) + "\r\n" +
						" Plate yield stress, Fy = " + Fy.toUnit(myStressUnit) + "\r\n" +
						" Area of supporting concrete\r\n" +
						" geometrically similar to the plate, A2 = " + blypin.A2.toUnit(mySecAreaUnit) + "\r\n" +
						" Concrete strength, f'c = " + Fc.toUnit(myStressUnit) + "\r\n" +
						" Maximum concrete bearing, " + PHI + "Pp = " + blypin.phiPn_bearing.toUnit(myForceUnit) + "\r\n" +

						" Critical baseplate cantilever, maximum of\r\n" +
						"  m = " + blypin.m.toUnit(mySecDimUnit) + "\r\n" +
						"  n = " + blypin.n.toUnit(mySecDimUnit) + "\r\n" +
						"  " + LAMBDA + "n` = " + blypin.lambda_n.toUnit(mySecDimUnit) + "\r\n" +
					"Minimum required thickness of base plate\r\n" +
					" for compression = " + blypin.ti_min_com.toUnit(mySecDimUnit) + "\r\n\r\n";

				// Tension text: the values dc1, bfc1, s and y, α rounded to four places, and the
				// plate thickness needed for tension.
				string report1 = "DESIGN OF BASEPLATE IN TENSION\r\n" + 
					" (ref: Design of Pinned Column Base Plates\r\n" + 
					" Journal of the Australian Steel Institute, Vol. 36 No. 2\r\n\r\n" +
				" Axial force = " + edPu.Text + myForceUnit + "\r\n" +
				" dc1 = " + blypin.dc1.toUnit(mySecDimUnit) + "\r\n" +
				" bfc1 = " + blypin.bfc1.toUnit(mySecDimUnit) + "\r\n" +
				" s = " + blypin.s.toUnit(mySecDimUnit) + "\r\n" +
				" y = " + blypin.y.toUnit(mySecDimUnit) + "\r\n" +
				" " + ALPHA + " = " + Util.r2str(blypin.alfa, 4) + "\r\n" +
				" Plate yield stress, Fy = " + Fy.toUnit(myStressUnit) +

				"\r\n" +
				"Minimum required thickness of base plate\r\n" +
				" for tension = " + blypin.ti_min_ten.toUnit(mySecDimUnit) + "\r\n\r\n";


				// anchor bolt check
				Bolt blynbolt = new Bolt(FuBolt, BoltDia, mmu, mPu, mVu, 2.0, 2.0);

				// The bolt check takes mPu as the tensile force and mVu as the shear force, with
				// bolt grade FuBolt.
				string report3 = "DESIGN OF ANCHOR BOLT\r\n" + 
					" (ref: ANSI/AISC 360-10)\r\n" + 
					" Anchor bolt grade, Fu = " + FuBolt.toUnit(myStressUnit) + "\r\n" + 
					" Anchor bolt diameter, db = " + BoltDia.toUnit(mySecDimUnit) + "\r\n" +
					" Bolt cross section area = " + blynbolt.Ab.toUnit(mySecAreaUnit) + "\r\n" + 
						" Shear force = " + mVu.toUnit(myForceUnit) + "\r\n" +
						" Shear stress, Fuv  = " + blynbolt.fuv.toUnit(myStressUnit) + "\r\n" +
						" Shear stress limit, " + PHI + "Fnv = " + blynbolt.phiFv.toUnit(myStressUnit) + "\r\n" +


						" Tensile force = " + mPu.toUnit(myForceUnit) + "\r\n" +
						" Tensile stress, Fut = " + blynbolt.fut.toUnit(myStressUnit) + "\r\n" +
						" Tensile stress limit " + PHI + "Fnt = " + blynbolt.phiFt.toUnit(myStressUnit) + "\r\n" +
						" Design ratio = " + blynbolt.Ratio + "\r\n\r\n";

				// output report
				TextView tOut = (TextView)fview.FindViewById(Resource.Id.txtview_41);
				tOut.Typeface = CambriaTypeFace;

				// Pu above 0.00001 selects the compression text and anything else the tension
				// text; for example Pu 500 gives report2 + report3, while 0 or -200 gives report1
				// + report3. The bolt text is appended either way.
				if (mPu.v > 0.00001)
				{
					globalReport = report2 + report3;
				}
				else
				{
					globalReport = report1 + report3;
				}
				tOut.Text = globalReport;

				// The displayed text is also passed to SaveReport.
				SaveReport( globalReport );
			}
		}

		private void deleteReport()
		{
			TextView tOut = (TextView)fview.FindViewById(Resource.Id.txtview_41);
			// Only the view is cleared; globalReport keeps the last report.
			tOut.Text = null;
		}



		private void SetToolbarTitle()
		{
			((MainActivity)Activity).SetToolbarTitle(GetString(Resource.String.w2bolt_main));
		}

		private MyDouble BoltDia
		{
			get
			{
				// get selected bolt diameter string
				string[] sbolt = Resources.GetStringArray(Resource.Array.bolt_diameters_mm);

				// Same index as the bolt spinner, which is filled from bolt_diameters, while the
				// value comes from bolt_diameters_mm.
				int i = BoltSpinPosition;

				// A position of -1 means no selection and falls back to the first diameter; the
				// result is always in millimetres.
				if (i < 0)
				{
					return new MyDouble(double.Parse(sbolt[0]), Unit.mm);
				}
				else
				{
					return new MyDouble(double.Parse(sbolt[i]), Unit.mm);
				}
			}
		}

		private int BoltSpinPosition
		{
			get { return ((Spinner)(fview.FindViewById(Resource.Id.spin_bolt_dia))).SelectedItemPosition; }
		}

		// Event handlers ******************************************************

		// spinner's handler, The AdapterView.ItemSelectedEventArgs object contains the information about the event.
		private void SpinnerHandler(object sender, EventArgs e)
		{
			// Persists both spinner positions on every selection, not only on pause.
			saveSpinItemSelection();
			ShowSketch();

			ShowReport();
		}

		private void AfterTextChangedHandler(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			// Redraws from the edited values and blanks the report, so no report stays on screen
			// beside inputs it was not built from; a field left unparseable shows the "Check
			// design input..." toast.
			ShowSketch();
			deleteReport();
		}

		private void ShowLibrary()
		{
			TextView libname = fview.FindViewById<TextView>(Resource.Id.libname);
			// Shows the active section library after the library label text.
			libname.Text = GetString(Resource.String.library) + " " + SecLib;
		}


	}
}
