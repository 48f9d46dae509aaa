/*
 * Builds a pinned column base plate check with four anchor bolts for a wide-flange section,
 * showing a sketch and a text report. Input comes from edit fields and two spinners.
 * GetDesignInput reads the section from the database, parses the fields into inherited MyDouble
 * members and derives the bolt layout. ShowSketchW4 then draws a W4boltPinBaseplateBitmap, and
 * ShowReportW4 writes results from BPPinW4bolts and Bolt. Field text and spinner positions go to
 * shared preferences on pause and come back on resume, under keys prefixed with tag. Editing a
 * field redraws the sketch and clears the report; changing a spinner redraws both.
 */
using System;
using System.Linq;

using V7Pref = Android.Support.V7.Preferences;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Text;

using Android.Support.V4.App;

using Java.IO;

namespace steeldesign
{
	public class FragmentW4boltPin : FragmentDesignBase
	{
		private string globalReport;
		/// <summary>
		/// Prefix for every preference key this fragment writes, so its saved values stay apart
		/// from other screens using the same default preferences.
		/// </summary>
		string tag = "w4boltFragment";
		Shape ColSection;

		View fview;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			fview = inflater.Inflate(Resource.Layout.w4_bolt_base_pin, container, false);
			// Binds the edit-field members as well as attaching handlers, so the ed* fields are
			// set before OnResume restores their text.
			SetEditTextWatcherW4();
			Button report = (Button)fview.FindViewById(Resource.Id.w4_bolt_btn_show);
			report.Click += (c, d) =>
			{
				((MainActivity)Activity).HideKeyboard(Activity);
				ShowSketchW4();
				ShowReportW4();
			};
			// spinners
			Spinner spin = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_secs);
			// On the section spinner SpinnerHandler runs first, saving positions and redrawing
			// sketch and report, then the lambda below redraws the sketch once more.
			spin.ItemSelected += SpinnerHandler;
			// Attached once here, not each time PopulateSpinner refills the list. An item was
			// selected. You can retrieve the selected item using e.g. adapter.GetItem(e.Position)
			spin.ItemSelected += (c, d) =>
			{
				GetDesignInput();
				ShowSketchW4();
			};
			spin = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_bolt_dia);
			spin.ItemSelected += SpinnerHandler;
			SetToolbarTitle();
			return fview;
		}

		public override void OnPause()
		{
			// Field text is saved before spinner positions; both are read back in OnResume after
			// UpdateUI has refilled the spinners.
			saveEditTextInputW4();
			SaveSpinItemSelection();
			base.OnPause();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			ResetToolbarTitle();
		}

		public override void OnResume()
		{
			Util.LogInfo(tag, "on resume");
			// UpdateUI must precede restoreSpinSelection, which reads the adapter count that
			// PopulateSpinner sets.
			UpdateUI();
			restoreEditTextInput();
			restoreSpinSelection();
			base.OnResume();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			// The bolt-hole menu is offered only when the chosen section library equals the
			// default library string.
			bool isUSA = SecLib.Equals(GetString(Resource.String.defaultLib));
			if (isUSA)
				inflater.Inflate(Resource.Menu.w4_bolthole, menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.action_boltholes:
					string tag = "minusdialogfragtag";
					Android.Support.V4.App.FragmentManager fm = Activity.SupportFragmentManager;
					Android.Support.V4.App.Fragment prev = fm.FindFragmentByTag(tag);
					// Any earlier dialog under the same tag is removed before the new one is
					// shown, so at most one stays attached.
					if (prev != null)
					{
						// An earlier dialog still attached is removed first.
						if (prev.IsAdded)
							fm.BeginTransaction().Remove(prev).Commit();
					}
					// The dialog is created for the section currently selected in the section
					// spinner, which may be null if the list is empty.
					FragmentDialogMinusSection newFragment = FragmentDialogMinusSection.NewInstance(SelectedSection);
					newFragment.Show(fm, tag);
					tag = newFragment.Tag;
					return true;

			}
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Each UpdateUI gives the spinner a new adapter; its ItemSelected handlers are attached
		/// once, in OnCreateView.
		/// </summary>
		void PopulateSpinner()
		{
			// The list holds only wide-flange section names from the current library.
			ArrayAdapter<string> adapter = new ArrayAdapter<string>(Activity, Resource.Layout.square_spinner_item, GetSecList(MyConstants.WIDE_FLANGE));
			adapter.SetDropDownViewResource(Resource.Layout.square_spinner_item);
			Spinner spinner = fview.FindViewById<Spinner>(Resource.Id.w4_bolt_spn_secs);
			spinner.Adapter = adapter;
		}

		void PopulateSpinner_bolt_dia()
		{
			// Display names come from bolt_dia, while BoltDia reads values from bolt_dia_mm at the
			// same position, so the two arrays must stay aligned.
			ArrayAdapter<string> adapter = new ArrayAdapter<string>(Activity, Resource.Layout.square_spinner_item, Resources.GetStringArray(Resource.Array.bolt_dia).ToList());
			adapter.SetDropDownViewResource(Resource.Layout.square_spinner_item);
			Spinner spinner = fview.FindViewById<Spinner>(Resource.Id.w4_bolt_spn_bolt_dia);
			spinner.Adapter = adapter;
		}

		public override void UpdateUI()
		{
			Util.LogInfo(tag, "updateUI");
			SetUiUnits();
			PopulateSpinner();
			PopulateSpinner_bolt_dia();
			// The sketch is drawn before the labels are restored; it redraws only when
			// GetDesignInput succeeds.
			ShowSketchW4(); /* w4 bolt */
			RestoreW4TextViews();  /* w4 bolt */
			ShowLibrary();
		}

		void DeleteSketch()
		{
			ImageView imgview = (ImageView)fview.FindViewById(Resource.Id.imageSketch);
			imgview.SetImageBitmap(null);
		}

		#region "title"

		void SetToolbarTitle()
		{
			((MainActivity)Activity).SetToolbarTitle(GetString(Resource.String.titleBasePinW4));
		}

		#endregion
		#region "spinner"

		long ItemPosition
		{
			get
			{
				Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_secs);
				return spinner.SelectedItemPosition;
			}
		}

		void restoreSpinSelection()
		{
			Android.Content.ISharedPreferences v7pref = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity);
			string itemPos = v7pref.GetString(tag + GetString(Resource.String.spininSelection), "0");
			Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_secs);
			int n = spinner.Adapter.Count;
			// The saved section position is applied only if it is below the current item count,
			// since the section list may differ in length from when it was saved.
			if (int.Parse(itemPos) < n)
				spinner.SetSelection(Int32.Parse(itemPos));
			// Falls back to position "0" when nothing was saved for the bolt diameter spinner.
			itemPos = v7pref.GetString(tag + GetString(Resource.String.spinBoltDiaSelection), "0");
			spinner = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_bolt_dia);
			spinner.SetSelection(Int32.Parse(itemPos));
		}

		#endregion
		#region "report"

		private void deleteReport()
		{
			TextView tv = fview.FindViewById<TextView>(Resource.Id.txtReport);
			tv.Text = null;
		}

		#endregion
		#region "user input"

		string SelectedSection
		{
			get
			{
				Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_secs);
				// Returns null when the spinner has no items; GetDesignInput relies on this to
				// stop early.
				if (spinner.Count > 0)
					return spinner.SelectedItem.ToString();
				return null;
			}
		}

		MyDouble BoltDia
		{
			get
			{
				string[] bolt_dias = Resources.GetStringArray(Resource.Array.bolt_dia_mm);
				// A negative position means no selection, so the first diameter is used. The value
				// is always built in millimetres, whatever the display unit.
				if (BoltSpinPosition < 0)
					return new MyDouble(double.Parse(bolt_dias[0]), Unit.mm);
				else
					return new MyDouble(double.Parse(bolt_dias[BoltSpinPosition]), Unit.mm);
			}
		}

		int BoltSpinPosition
		{
			get
			{
				Spinner spinner = (Spinner)fview.FindViewById(Resource.Id.w4_bolt_spn_bolt_dia);
				return spinner.SelectedItemPosition;
			}
		}

		#endregion
		#region "user input handlers"

		/// <summary>
		/// Saves both spinner positions right away, so a later restore sees the latest choice even
		/// if the fragment is not paused normally.
		/// </summary>
		void SpinnerHandler(object sender, EventArgs e)
		{
			SaveSpinItemSelection();
			ShowSketchW4();
			ShowReportW4();
		}

		#endregion
		#region "show output"

		void ShowLibrary()
		{
			fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_section).Text = GetString(Resource.String.auisc14) + " " + SecLib;
		}

		void ShowSketchW4()
		{
			DisplayMetricQty myDisplayMetricQty = new DisplayMetricQty(Activity);
			int aWidth = myDisplayMetricQty.aWidth;
			int aHeight = myDisplayMetricQty.aHeight;
			Bitmap bitmap = Bitmap.CreateBitmap(aWidth, aHeight, Bitmap.Config.Argb8888);

			// When input is invalid nothing is drawn, and the ImageView keeps its previous image.
			if (GetDesignInput())
			{
				int paintTextHt = (int)myDisplayMetricQty.aDimTextHt;
				W4boltPinBaseplateBitmap mybitmap = new W4boltPinBaseplateBitmap(PrefUnitType, bitmap, paintTextHt, mBp, mNp, mBi, mNi, msg, BoltDia, md, mbf, mtf, mtw, mrr, msp);
				ImageView imgview = (ImageView)fview.FindViewById(Resource.Id.imageSketch);
				imgview.SetImageBitmap(mybitmap.getBaseplateBitmap());
			}
		}

		void ShowReportW4()
		{
			string qstrPhi = "Φ";
			string qstrLamda = "λ";
			string qstrAlfa = "α";
			string buffer = null;

			// GetDesignInput refreshes every input member and shows its own toast on most
			// failures, so the report is built only from current values.
			if (!GetDesignInput())
				return;

			BPPinW4bolts myBPPinW4bolts = new BPPinW4bolts(Fc, Fy, mBi, mNi, mBp, mNp, md, mbf, mPu, mtw, mtf, BoltDia, msg, msp);
			buffer = "DESIGN OF PLATE IN COMPRESSION\r\n (ref: AISC Steel Design Guide 1\r\n Base Plate and Anchor Rod Design, 2nd ed)" +
								"\r\n Axial force = " + edPu.Text + myForceUnit +
								"\r\n Area of the base plate, A1 = " + myBPPinW4bolts.A1.toUnit(mySecAreaUnit) +
								"\r\n Plate yield stress, Fy = " + Fy.toUnit(myStressUnit) +
								"\r\n Area of supporting concrete\r\n geometrically similar to the plate, A2 = " + myBPPinW4bolts.A2.toUnit(mySecAreaUnit) +
								"\r\n Concrete strength, f'c = " + Fc.toUnit(myStressUnit) +
								"\r\n Maximum concrete bearing, " + qstrPhi + "Pp = " + myBPPinW4bolts.phiPn_bearing.toUnit(myForceUnit) +
								"\r\n Critical baseplate cantilever, maximum of" + 
								"\r\n  m = " + myBPPinW4bolts.m.toUnit(mySecDimUnit) +
								"\r\n  n = " + myBPPinW4bolts.n.toUnit(mySecDimUnit) +
								"\r\n  " + qstrLamda + "n` = " + myBPPinW4bolts.lambda_n.toUnit(mySecDimUnit) +
								"\r\nMinimum required thickness of base plate\r\n for compression = " + myBPPinW4bolts.ti_min_com.toUnit(mySecDimUnit) +
								"\r\n\r\n";
			string bufferTension = "DESIGN OF PLATE IN TENSION" +
								"\r\n (ref: Design of Pinned Column Base Plates" +
								"\r\n Journal of the Australian Steel Institute, Vol. 36 No. 2";
			bufferTension += "\r\n bfc1 = " + myBPPinW4bolts.bfc1.toUnit(mySecDimUnit) +
								"\r\n s = " + myBPPinW4bolts.s.toUnit(mySecDimUnit) +
								"\r\n y = " + myBPPinW4bolts.y.toUnit(mySecDimUnit) +
								"\r\n a_b = " + myBPPinW4bolts.ab.toUnit(mySecDimUnit) +
								"\r\n Y_c = " + myBPPinW4bolts.yc.toUnit(mySecDimUnit) +
								"\r\n y_d = " + myBPPinW4bolts.yd.toUnit(mySecDimUnit) +
								"\r\n " + qstrAlfa + "_a = " + Util.r2str(myBPPinW4bolts.alfa_a, 2) +
								"\r\n " + qstrAlfa + "_b = " + Util.r2str(myBPPinW4bolts.alfa_b, 2) +
								"\r\n " + qstrAlfa + "_c = " + Util.r2str(myBPPinW4bolts.alfa_c, 2) +
								"\r\n " + qstrAlfa + "_d = " + Util.r2str(myBPPinW4bolts.alfa_d, 2) +
								"\r\n " + qstrAlfa + "_e = " + Util.r2str(myBPPinW4bolts.alfa_e, 2) +
								"\r\n " + qstrAlfa + " = " + Util.r2str(myBPPinW4bolts.alfa, 2) +
								"\r\n Plate yield stress, Fy = " + Fy.toUnit(myStressUnit) +
								"\r\nMinimum required thickness of base plate\r\n for tension = " + myBPPinW4bolts.ti_min_ten.toUnit(mySecDimUnit) +
								"\r\n\r\n\r\n";
			// The Bolt check uses the same diameter, forces and bolt grade as the plate
			// calculations above.
			Bolt myBolt = new Bolt(FuBolt, BoltDia, mmu, mPu, mVu, 4, 2);
			string bufferBolt = "DESIGN OF ANCHOR BOLT" +
					"\r\n (ref: ANSI/AISC 360-10)" +
					"\r\n Anchor bolt grade, Fu = " + FuBolt.toUnit(myStressUnit) +
					"\r\n Anchor bolt diameter, db = " + BoltDia.toUnit(mySecDimUnit) +
					"\r\n Bolt cross section area = " + myBolt.Ab.toUnit(mySecAreaUnit) +
					"\r\n Shear force = " + mVu.toUnit(myForceUnit) +
					"\r\n Shear stress (2 bolts only), Fuv  = " + myBolt.fuv.toUnit(myStressUnit) +
					"\r\n Shear stress limit, " + qstrPhi + "Fnv = " + myBolt.phiFv.toUnit(myStressUnit) +
					"\r\n Tensile force = " + mPu.toUnit(myForceUnit) +
					"\r\n Tensile stress, Fut = " + myBolt.fut.toUnit(myStressUnit) +
					"\r\n Tensile stress limit " + qstrPhi + "Fnt = " + myBolt.phiFt.toUnit(myStressUnit) +
					"\r\n Design ratio = " + myBolt.Ratio +
					"\r\n\r\n";
			TextView textView = (TextView)fview.FindViewById(Resource.Id.txtReport);
			textView.Typeface = CambriaTypeFace;
			// The report section depends on the sign of the axial force. For example, Pu = 150
			// gives the compression section, while Pu = 0 or Pu = -80 gives the tension section.
			// Both are followed by the anchor bolt section.
			if (mPu.v > 0)
				globalReport = buffer + bufferBolt;
			else
				globalReport = bufferTension + bufferBolt;
			textView.Text = globalReport;
			// The shown text is also passed to SaveReport.
			SaveReport(globalReport);
		}

		#endregion 
		#region "get input"

		bool ReadInputOK()
		{
			try
			{
				// Fields are parsed in this order. If one fails, those before it already hold new
				// values, and the toast is shown once for the first failure.
				mPu = new MyDouble(double.Parse(edPu.Text), myForceUnit);
				mVu = new MyDouble(double.Parse(edVu.Text), myForceUnit);
				mBp = new MyDouble(double.Parse(edBp.Text), mySecDimUnit);
				mNp = new MyDouble(double.Parse(edNp.Text), mySecDimUnit);
				mBi = new MyDouble(double.Parse(edBi.Text), mySecDimUnit);
				mNi = new MyDouble(double.Parse(edNi.Text), mySecDimUnit);
				msg = new MyDouble(double.Parse(edSg.Text), mySecDimUnit);
				msp = new MyDouble(double.Parse(edSp.Text), mySecDimUnit);
				return true;
			}
			catch (FormatException ex)
			{
				Util.LogInfo(tag, ex.ToString());
				Toast.MakeText(Activity, "Check design input...", ToastLength.Short).Show();
				return false;
			}
		}

		/// <summary>
		/// Steps run in a fixed order: section check, section dimensions from the database, field
		/// binding, parsing, then the layout values. A false result means the sketch and report are
		/// skipped.
		/// </summary>
		bool GetDesignInput()
		{
			if (SelectedSection == null)
			{
				Toast.MakeText(Activity, Resource.String.spinnerInvitation, ToastLength.Short).Show();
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
			GetEditTextW4();
			if (!ReadInputOK())
				return false;
			// Edge distance and minimum pitch both depend on the selected bolt diameter and feed
			// the layout helpers below.
			MyDouble de = Bolt.GetEdgeDistance(BoltDia);
			MyDouble s = Bolt.GetMinimumPitch(BoltDia);
			GetMsp_pin(s);
			GetMsg(s);
			GetNi_pin();
			GetBi(de);
			GetBp();
			// GetNp is passed mNi, so it runs after GetNi_pin has set mNi.
			GetNp(mNi);
			// Fails without a toast when msg exceeds mBi, so the sketch and report are left as
			// they were.
			if (msg.v > mBi.v)
				return false;
			return true;
		}

		void GetSecDimW2()
		{
			// The database file is opened per call and disposed at the end of the using blocks;
			// only the returned Shape is kept.
			using (var file = new Java.IO.File(Activity.FilesDir, dbName))
			using (DataBaseConnection db = new DataBaseConnection(file.ToString()))
			{
				ColSection = db.QuerySectionProperties(SecLib, MyConstants.WIDE_FLANGE, SelectedSection); 
			}

			// The stored unit string must match a Unit member name. The dimensions use the Bt and
			// Tt columns, and a non-numeric value throws the FormatException that GetDesignInput
			// turns into a toast.
			Unit unit_datbase = (Unit)Enum.Parse(typeof(Unit), ColSection.unit);
			md = new MyDouble(Double.Parse(ColSection.D), unit_datbase);
			mbf = new MyDouble(Double.Parse(ColSection.Bt), unit_datbase);
			mtf = new MyDouble(Double.Parse(ColSection.Tt), unit_datbase);
			mtw = new MyDouble(Double.Parse(ColSection.Tw), unit_datbase);
			mrr = new MyDouble(Double.Parse(ColSection.Rr), unit_datbase);
		}

		void GetEditTextW2()
		{
			edPu = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_pu);
			edVu = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_vu);
			edBp = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_bp);
			edNp = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_np);
			edBi = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_bi);
			edNi = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_ni);
			edSg = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_s);
		}

		/// <summary>
		/// Binds the seven fields shared with GetEditTextW2, then the pitch field.
		/// </summary>
		void GetEditTextW4()
		{
			// W2
			GetEditTextW2();
			// W4
			edSp = (EditText)fview.FindViewById(Resource.Id.w4_bolt_edt_sp);
		}

		#endregion
		#region "data storage"

		void restoreEditTextInput()
		{
			RestoreEditTextInput();
			Android.Content.ISharedPreferences v7pref = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity);
			// W4
			edSp.Text = v7pref.GetString(tag + GetString(Resource.String.key_w4bolt_sp), "0");
			edSp.Typeface = CambriaTypeFace;
		}

		void RestoreW2TextViews()
		{
			Util.LogInfo(tag, "RestoreTextViews()");
			TextView v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_pu);
			v.Typeface = CambriaTypeFace;
			// Force labels get the force unit and dimension labels the section dimension unit, so
			// a unit change shows after the next UpdateUI.
			v.Text = GetString(Resource.String.label_p) + ", " + myForceUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_vu);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_p_ext) + ", " + myForceUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_bp);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_w1boltp1) + ", " + mySecDimUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_np);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_w1boltp2) + ", " + mySecDimUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_bi);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.key_startdist) + ", " + mySecDimUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_ni);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_boltspacing) + ", " + mySecDimUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_s);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_w1boltp3) + ", " + mySecDimUnit;
			v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_bolt_dia);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.label_anchor_rod_dia) + ", " + mySecDimUnit;
		}

		void RestoreW4TextViews()
		{
			RestoreW2TextViews();
			Util.LogInfo(tag, "w4 RestoreTextViews()");
			TextView v = fview.FindViewById<TextView>(Resource.Id.w4_bolt_txt_sp);
			v.Typeface = CambriaTypeFace;
			v.Text = GetString(Resource.String.key_panel_zone_thick) + ", " + mySecDimUnit;
		}

		void RestoreEditTextInput()
		{
			Android.Content.ISharedPreferences v7pref = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity);
			// Each key here must match the one written in SaveEditTextInput for the same field.
			// Some key names differ from the field names (edNp uses key_defplatewidth, edSg uses
			// key_anchor_rod_dia), so both methods must change together.
			edPu.Text = v7pref.GetString(tag + GetString(Resource.String.key_p), "0");
			edPu.Typeface = CambriaTypeFace;
			edVu.Text = v7pref.GetString(tag + GetString(Resource.String.key_p_ext), "0");
			edVu.Typeface = CambriaTypeFace;
			edBp.Text = v7pref.GetString(tag + GetString(Resource.String.key_w1boltp1), "0");
			edBp.Typeface = CambriaTypeFace;
			edNp.Text = v7pref.GetString(tag + GetString(Resource.String.key_defplatewidth), "0");
			edNp.Typeface = CambriaTypeFace;
			edBi.Text = v7pref.GetString(tag + GetString(Resource.String.key_w1boltp2), "0");
			edBi.Typeface = CambriaTypeFace;
			edNi.Text = v7pref.GetString(tag + GetString(Resource.String.key_w1boltp3), "0");
			edNi.Typeface = CambriaTypeFace;
			edSg.Text = v7pref.GetString(tag + GetString(Resource.String.key_anchor_rod_dia), "0");
			edSg.Typeface = CambriaTypeFace;
		}

		void SaveEditTextInput()
		{
			Android.Content.ISharedPreferences v7pref = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity);
			ISharedPreferencesEditor prefeditor = v7pref.Edit();
			// Rebinds the fields so their current text is saved, not text from an earlier view.
			GetEditTextW2();
			prefeditor.PutString(tag + GetString(Resource.String.key_p), edPu.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_p_ext), edVu.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_w1boltp1), edBp.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_defplatewidth), edNp.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_w1boltp2), edBi.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_w1boltp3), edNi.Text);
			prefeditor.PutString(tag + GetString(Resource.String.key_anchor_rod_dia), edSg.Text);
			prefeditor.Commit();
		}

		void saveEditTextInputW4()
		{	// W2 
			SaveEditTextInput();
			// W4
			ISharedPreferencesEditor prefeditor = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
			GetEditTextW4();
			prefeditor.PutString(tag + GetString(Resource.String.key_w4bolt_sp), edSp.Text);
			prefeditor.Commit();
		}

		void SaveSpinItemSelection()
		{
			ISharedPreferencesEditor prefeditor = V7Pref.PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
			// The section position is saved as a long turned into a string, and
			// restoreSpinSelection parses it back with int.Parse.
			long itemPos = ItemPosition;
			prefeditor.PutString(tag + GetString(Resource.String.spininSelection), itemPos.ToString());
			int itemPos_bolt = BoltSpinPosition;
			prefeditor.PutString(tag + GetString(Resource.String.spinBoltDiaSelection), itemPos_bolt.ToString());
			prefeditor.Commit();
		}

		#endregion
		#region "validation"

		void SetEditTextWatcherW4()
		{
			GetEditTextW4();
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
		/// Clearing the report after every edit keeps it from showing results for values that have
		/// since changed; only the button or a spinner change rebuilds it.
		/// </summary>
		void AfterTextChangedHandler(object sender, AfterTextChangedEventArgs e)
		{
			ShowSketchW4();
			deleteReport();
		}

		#endregion

	}
	
	// to draw 
	class W4boltPinBaseplateBitmap : W2boltBaseplateBitmap
	{
		readonly public MyDouble msp;
		readonly public float mfsp;
		public W4boltPinBaseplateBitmap(UnitType ut, Bitmap bitmap, int txtht, MyDouble Bp, MyDouble Np, MyDouble Bi, MyDouble Ni, MyDouble sg, MyDouble dh, MyDouble d, MyDouble bf, MyDouble tf, MyDouble tw, MyDouble rr, MyDouble sp)
			: base(ut, bitmap, txtht, Bp, Np, Bi, Ni, sg, dh, d, bf, tf, tw, rr)
		{
			msp = sp;
			// The pitch is converted to drawing units with the same mscale_geom factor as the
			// other inherited dimensions.
			mfsp = (float)(sp.v * mscale_geom);
		}

		void drawWHoles()
		{
			// The four hole centres are the corners of an mfsg by mfsp rectangle, shifted so that
			// the rectangle is centred on (mx0, my0). For example, with mfsg = 100, mfsp = 60 and
			// centre (300, 200), the shift is (250, 170) and the centres are (250,170), (350,170),
			// (250,230) and (350,230).
			float X1 = 0;
			float Y1 = 0;
			float X2 = X1 + mfsg;
			float Y2 = Y1;
			float X3 = X1;
			float Y3 = Y1 + mfsp;
			float X4 = X2;
			float Y4 = Y3;
			float[] pt = { X1, Y1, X2, Y2, X3, Y3, X4, Y4 };	// center points of holes
			Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
			matrix.SetTranslate(mx0 - mfsg / 2, my0 - mfsp / 2);
			matrix.MapPoints(pt);
			canvas.DrawCircle(pt[0], pt[1], mfdh / 2, mpaint);
			canvas.DrawCircle(pt[2], pt[3], mfdh / 2, mpaint);
			canvas.DrawCircle(pt[4], pt[5], mfdh / 2, mpaint);
			canvas.DrawCircle(pt[6], pt[7], mfdh / 2, mpaint);
		}

		public Android.Graphics.Bitmap getBaseplateBitmap()
		{
			// A new bitmap and canvas are made on every call and filled with opaque white. Shapes
			// are drawn as black anti-aliased outlines.
			mbitmap_final = Bitmap.CreateBitmap(mbitmapWidth, mbitmapHeight, Bitmap.Config.Argb8888);
			canvas = new Android.Graphics.Canvas(mbitmap_final);
			mpaint = new Android.Graphics.Paint();
			mpaint.AntiAlias = true;
			canvas.DrawARGB(255, 255, 255, 255);
			mpaint.Color = Android.Graphics.Color.Black;
			mpaint.SetStyle(Android.Graphics.Paint.Style.Stroke);
			float ft0 = 1f;   // never change for this 
			float dhdim, fraction;

			// Layers go from pedestal to plate to section to holes, so later outlines are drawn
			// over earlier ones.
			drawBitmapPed();
			drawBitmapBaseplate();
			drawWshape();
			drawWHoles();
			fraction = (float)0.66666667;
			// Each dimension offset is a fraction of the margin between the drawn part and the
			// bitmap edge. For example, mbitmapHeight = 600 and mfNp = 300 gives (600 - 300) / 2 ×
			// 0.6667 ≈ 100.
			dhdim = (mbitmapHeight - mfNp) / 2 * fraction;
			drawDim(mBp, dhdim, mx0 - mfBp / 2, my0 + mfNp / 2, 0, ft0);
			fraction = (float)0.5;
			dhdim = (mbitmapWidth - mfBp) / 2 * fraction;
			drawDim(mNp, dhdim, mx0 - mfBp / 2, my0 - mfNp / 2, 90, ft0);
			fraction = (float)0.66666667;
			dhdim = (mbitmapHeight - mfNi) / 2 * fraction;
			drawDim(mBi, dhdim, mx0 + mfBi / 2, my0 - mfNi / 2, 180, ft0);
			dhdim = (mbitmapWidth - mfBi) / 2 * fraction;
			drawDim(mNi, dhdim, mx0 + mfBi / 2, my0 + mfNi / 2, 270, ft0);
			// s
			dhdim = (mfNi - mfsp) / 2 + mtxtht /2 ;
			float angle = 180f;
			drawDim(msg, dhdim, mx0 + mfsg / 2, my0 - mfsp / 2, angle, ft0);  // left hole
			dhdim = (mfBi - mfsg) / 2 + mtxtht / 2;
			angle = 90f;
			drawDim(msp, dhdim, mx0 - mfsg / 2, my0 - mfsp / 2, angle, ft0);   // top hole
			return mbitmap_final;
		}
	}
}
