/*
 * Drives a screen that checks a parallel flange channel section under axial force and bending
 * about both axes. The user picks a section from a spinner filled from the current section
 * library, and each pick rebuilds a PFCBeamDesignAISC from the database and shows its dimensions.
 * Input text and the spinner position are written to default shared preferences under keys
 * prefixed with the fragment tag, on pause and on each selection, and read back on resume.
 * Pressing Design parses the inputs, asks the section for its interaction ratio, and shows a
 * pass/fail line and a full report, which is also handed to SaveReport. Units, the typeface, the
 * library name, Fy and the input fields come from FragmentDesignBase.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using System.Collections.Generic;
using Android.Graphics;
using System.IO;
using Android.Support.V7.Preferences;

namespace steeldesign
{
	/// <summary>
	/// Fragment pfc design. Main UI to the design of PFC
	/// </summary>
	public class FragmentPFCDesign : FragmentDesignBase
	{
		/// <summary>
		/// Serves both as the log tag and as the prefix of every preference key below, so changing
		/// it makes inputs saved under the old prefix unreachable.
		/// </summary>
		private string tag = "PFCDesignFragment";
		string beamimportfragTag = "importdialogfragtag";
		/// <summary>
		/// Holds the section last built by showSection or showDesignResult; its strength fields are
		/// filled only by designratio, so the report reads them after that call.
		/// </summary>
		PFCBeamDesignAISC mDesignSec;

		/// <summary>
		/// Root view from OnCreateView; every lookup goes through it, so any method here run before
		/// OnCreateView hits a null reference.
		/// </summary>
		View fview;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Util.LogInfo (tag, "oncreateview fired...");
			// attachToRoot is false because the fragment manager adds the returned view to the
			// container itself.
			fview = inflater.Inflate (Resource.Layout.fragment_pfc_design, container, false);
			// Fills the spinner, section display and labels before the listeners below are
			// attached.
			UpdateUI ();

			// Any edit of the axial force clears the previous report through resetReport, so an
			// old result is not left beside new input; the other fields do not do this.
			fview.FindViewById<EditText>(Resource.Id.edPu).TextChanged += (object c, Android.Text.TextChangedEventArgs d) =>{
				resetReport(fview);
			};

			// Attached once here, not each time PopulateSpinner refills the list.
			fview.FindViewById<Spinner> (Resource.Id.spinnerSection).ItemSelected += (sender, e) => {
				showSection ();
			};

			// Writes the position to preferences on every selection, not only in OnPause.
			fview.FindViewById<Spinner>(Resource.Id.spinnerSection).ItemSelected+= (object c, Android.Widget.AdapterView.ItemSelectedEventArgs d) => {
				saveSpinItemSelection();
			};

			fview.FindViewById<Button> (Resource.Id.btnDesign).Click += (object sender, EventArgs e) => {
				//hide the keyboard
				(Activity as MainActivity).HideKeyboard(Activity) ;
				showDesignResult ();
			};	
			SetToolbarTitle ();
			return fview;
		}

		public override void OnResume ()
		{
			base.OnResume ();
			Util.LogInfo (tag, "on resume fired");
			// The list is refilled on each resume because the library may have changed; the
			// selection is restored last since SetSelection needs the new adapter in place.
			PopulateSpinner ();
			SetUiUnits ();
			showSection ();
			RestoreTextViews ();
			restoreEditTextInput ();
			restoreSpinSelection ();
		}

		public override void OnPause ()
		{
			saveEditTextInput ();
			saveSpinItemSelection ();
			base.OnPause ();
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			ResetToolbarTitle ();
		}

		void saveEditTextInput(){
			ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences (Activity);
			ISharedPreferencesEditor settingsEditor = settings.Edit ();

			// Refreshes the field references from fview before their text is read.
			GetEditText ();
			// Keys and fields are paired here as in restoreEditTextInput: edLx under
			// title_pflange, edLy under title_tw and edCb under title_length, so both methods must
			// change together.
			settingsEditor.PutString (tag + GetString (Resource.String.title_pu), edPu.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.title_pflange), edLx.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.title_tw), edLy.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.title_mux), edMuxx.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.title_muy), edMuyy.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.title_length), edCb.Text);
			settingsEditor.PutString (tag + GetString (Resource.String.servLbxx), edLbxx.Text);
			settingsEditor.Commit();
		}

		void saveSpinItemSelection(){
			ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences (Activity);
			ISharedPreferencesEditor settingsEditor = settings.Edit ();

			// Stored as text; restoreSpinSelection reads it back with int.Parse.
			long itemposition = ItemPosition;
			settingsEditor.PutString (tag + GetString (Resource.String.item_position), itemposition.ToString());
			settingsEditor.Commit();
		}

		long ItemPosition{
			get{
				return fview.FindViewById<Spinner>(Resource.Id.spinnerSection).SelectedItemPosition;
			}
		}

		//options menu
		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu (menu, inflater);
			
			// The delete menu is shown only when the active library is the user's own section
			// library.
			if (SecLib.Equals (GetString (Resource.String.my_section))) {
				// Inflate the menu; this adds items to the action bar if it is present.
				inflater.Inflate (Resource.Menu.section_library_menu, menu);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.delete_section: {
					string deletesecdialogfragtag = "minusdialogfragtag";
					FragmentManager fm = Activity.SupportFragmentManager;
					Android.Support.V4.App.Fragment toPop = fm.FindFragmentByTag (deletesecdialogfragtag);
					// An existing dialog is removed before the new one is shown.
					if (toPop != null)
						if (toPop.IsAdded) {
							var tran = fm.BeginTransaction ();
							tran.Remove (toPop);
							tran.Commit ();
						}
					// The dialog receives the name currently selected in the spinner.
					DialogFragment newFragment = FragmentDialogMinusSection.NewInstance (SelectedSection);
					newFragment.Show (fm, deletesecdialogfragtag);
					return true;
				}
			}
			// Items not handled above go to the base implementation.
			return base.OnOptionsItemSelected (item);
		}

		void restoreSpinSelection(){
			ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences (Activity);
			// Falls back to "0" when no position was saved yet.
			string positiontxt = settings.GetString (tag + GetString (Resource.String.item_position), "0");
			
			Spinner itemspin = (Spinner)fview.FindViewById (Resource.Id.spinnerSection);

			try {
				//avoids error when our library list is empty
				//however, if not occurs, then the spinner wont reset to what was last selected
				if (int.Parse(positiontxt) < itemspin.Adapter.Count){
					itemspin.SetSelection(int.Parse(positiontxt));
				}
			} catch(FormatException e) {
				Util.LogInfo (tag, e.ToString ());
			}
		}

		void GetEditText(){
			this.edPu = fview.FindViewById<EditText>(Resource.Id.edPu);
			this.edMuxx = fview.FindViewById<EditText>(Resource.Id.edMux);
			this.edMuyy = fview.FindViewById<EditText>(Resource.Id.edMuy);
			this.edLx = fview.FindViewById<EditText>(Resource.Id.edLx);
			this.edLy = fview.FindViewById<EditText>(Resource.Id.edLy);
			this.edLbxx = fview.FindViewById<EditText>(Resource.Id.edLbxx);
			this.edCb = fview.FindViewById<EditText>(Resource.Id.edCb);
		}

		void restoreEditTextInput(){
			ISharedPreferences settings = PreferenceManager.GetDefaultSharedPreferences (Activity);
			//get string
			string Pu = settings.GetString (tag + GetString (Resource.String.title_pu), "0");
			string Lx = settings.GetString (tag + GetString (Resource.String.title_pflange), "0");
			string Ly = settings.GetString (tag + GetString (Resource.String.title_tw), "0");
			string Muxx = settings.GetString (tag + GetString (Resource.String.title_mux), "0");
			string Muyy = settings.GetString (tag + GetString (Resource.String.title_muy), "0");
			string Cb = settings.GetString (tag + GetString (Resource.String.title_length), "0");
			string Lbxx = settings.GetString (tag + GetString (Resource.String.servLbxx), "0");
			//recovert strings
			GetEditText ();

			this.edPu.Typeface = CambriaTypeFace;
			this.edPu.Text = Pu;
			this.edLx.Typeface = CambriaTypeFace;
			this.edLx.Text = Lx;
			this.edLy.Typeface = CambriaTypeFace;
			this.edLy.Text = Ly;
			this.edMuxx.Typeface = CambriaTypeFace;
			this.edMuxx.Text = Muxx;
			this.edMuyy.Typeface = CambriaTypeFace;
			this.edMuyy.Text = Muyy;

			// special length params
			this.edCb.Typeface = CambriaTypeFace;
			this.edCb.Text = Cb;
			this.edLbxx.Typeface = CambriaTypeFace;
			this.edLbxx.Text = Lbxx;
		}

		void showSection ()
		{
			//create PFCDesignAISC
			if (SelectedSection == null) {
				Toast.MakeText (Activity, Resource.String.error_select_section, ToastLength.Short).Show ();
				return;
			}

			//display section, which also serves to confirm that there is database connection
			mDesignSec = GetSectionParam(SelectedSection);
			if (mDesignSec == null)
				return;

			TextView secname = (TextView)fview.FindViewById (Resource.Id.sectionname);
			TextView secD = (TextView)fview.FindViewById (Resource.Id.secD);
			TextView secBt = (TextView)fview.FindViewById (Resource.Id.secBt);
			TextView secTw = (TextView)fview.FindViewById (Resource.Id.secTw);
			TextView secTt = (TextView)fview.FindViewById (Resource.Id.secTt);
			TextView secRr = (TextView)fview.FindViewById (Resource.Id.secKr);

			secname.Text = "Shape: " + mDesignSec.shapeName;
			secD.Typeface = CambriaTypeFace;
			// Dimensions are converted to the chosen section dimension unit only for display.
			secD.Text = "Depth, d = " + mDesignSec.d.toUnit (mySecDimUnit).ToString ();
			secBt.Typeface = CambriaTypeFace;
			secBt.Text = "Flange width, bf = " + mDesignSec.bf.toUnit (mySecDimUnit).ToString ();
			secTw.Typeface = CambriaTypeFace;
			secTw.Text = "Web thickness, tw = " + mDesignSec.tw.toUnit (mySecDimUnit).ToString ();
			secTt.Typeface = CambriaTypeFace;
			secTt.Text = "Flange thickness, tf = " + mDesignSec.tf.toUnit (mySecDimUnit).ToString ();
			secRr.Typeface = CambriaTypeFace;
			secRr.Text = "Root radius, rr = " + mDesignSec.rr.toUnit (mySecDimUnit).ToString ();
		}

		/// <summary>
		/// Parses all inputs into fields tagged with the current units and returns false on the
		/// first FormatException, e.g. an empty or "abc" field; fields parsed before that one keep
		/// their new values. Cb is kept as a plain number.
		/// </summary>
		bool GetDesignForces(){
			GetEditText ();

			//get basic working forces
			try{
				myPu = new MyDouble (double.Parse (edPu.Text), myForceUnit);
				myMuxx = new MyDouble (double.Parse (edMuxx.Text), myMomentUnit);
				myMuyy = new MyDouble (double.Parse (edMuyy.Text), myMomentUnit);

				//get slenderness factors
				myLx = new MyDouble (double.Parse (edLx.Text), myLengthUnit); 
				myLy = new MyDouble (double.Parse (edLy.Text), myLengthUnit);

				// special length parameters
				myLbxx = new MyDouble(double.Parse(edLbxx.Text), myLengthUnit);
				dCb = double.Parse (edCb.Text);
				return true;
			}catch(FormatException){
				Toast.MakeText (Activity,
					Activity.GetString(Resource.String.error_input_number), ToastLength.Short).Show ();
				return false;
			}
		}


		void showDesignResult ()
		{
			// Number of digits passed to Util.r2str for the ratio.
			int digit = 3;

			if (SelectedSection == null)
				return;

			// The section is rebuilt on each press so the ratio uses the current library data.
			mDesignSec = GetSectionParam(SelectedSection);

			if (mDesignSec == null || !GetDesignForces ()) {
				return ;
			}

			TextView results = fview.FindViewById<TextView> (Resource.Id.designRatio);
			//compute critical design ratio.
			double ratio = mDesignSec.designratio (myPu.v, myMuxx.v, myMuyy.v, myLx.v, myLy.v, myLbxx.v, dCb);
			if (ratio < 0) {
				// -1: the check covers channels with a compact web only.
				results.Text = "";
				fview.FindViewById<TextView> (Resource.Id.passFailText).Text = "";
				Toast.MakeText (Activity, Resource.String.error_noncompact_web, ToastLength.Short).Show ();
				return;
			}
			string passFail = "";
			// A ratio of exactly 1.0 counts as a pass.
			if (ratio <= 1.0d)
				passFail = " <1.0, pass";
			else
				passFail = " >1.0, fail";
			
			results.Text = Util.r2str (ratio, digit) + passFail;

			
			String phiunit = "Φ";
			// Lines are joined with CRLF; myLx and myLbxx are appended through implicit string
			// conversion.
			string showResult = "ANSI/AISC 360-10 STEEL SECTION CHECK \r\n\r\n" +
				"Design section: " + mDesignSec.shapeName + "\r\n" +
				"Area = " + mDesignSec.A.toUnit (mySecAreaUnit).ToString() + "\r\n" +
				"IMajor = " + mDesignSec.Ix.toUnit (mySecInertiaUnit).ToString () + "\r\n" +
				"IMinor = " + mDesignSec.Iy.toUnit (mySecInertiaUnit).ToString () + "\r\n" +
				"SMajor = " + mDesignSec.Sx.toUnit (mySecModulusUnit).ToString () + "\r\n" +
				"SMinor = " + mDesignSec.Sy.toUnit (mySecModulusUnit).ToString () + "\r\n" +
				"ZMajor = " + mDesignSec.Zx.toUnit (mySecModulusUnit).ToString () + "\r\n" +
				"ZMinor = " + mDesignSec.Zy.toUnit (mySecModulusUnit).ToString () + "\r\n" +
				"rMajor = " + mDesignSec.rx.toUnit (mySecDimUnit).ToString () + "\r\n" +
				"rMinor = " + mDesignSec.ry.toUnit (mySecDimUnit).ToString () + "\r\n" +
				"E = " + mDesignSec.mE.toUnit(myStressUnit).ToString() + "\r\n" + 
				"Fy = " + mDesignSec.mFy.toUnit (myStressUnit).ToString () + "\r\n\r\n" +
				"AXIAL FORCE DESIGN\r\n" +
				"Pu = " + myPu.toUnit (myForceUnit).ToString () + "\r\n" +
				phiunit + "Pnc = " + mDesignSec.phiPnc.toUnit (myForceUnit).ToString() + "\r\n" +
				phiunit + "Pnt = " + mDesignSec.phiPnt.toUnit (myForceUnit).ToString ()+ "\r\n" +
				"KL(major) = " + myLx.toUnit (myLengthUnit) + "\r\n" +
				"KL(minor) = " + myLy.toUnit (myLengthUnit).ToString () + "\r\n\r\n" +
				"MOMENT DESIGN\r\n" +
				"Cb = " + dCb.ToString () + "\r\n"+
				"Lb = " + myLbxx.toUnit(myLengthUnit) + "\r\n" +	
				"Major Muxx = " + myMuxx.toUnit(myMomentUnit).ToString () + "\r\n" +
				"Major " + phiunit + "Mnxx = " + mDesignSec.phiMnMajor.toUnit(myMomentUnit).ToString () + "\r\n" +
				"Minor Muyy = " + myMuyy.toUnit (myMomentUnit).ToString () + "\r\n" +
				"Minor " + phiunit + "Mnyy = " + mDesignSec.phiMnMinor.toUnit (myMomentUnit).ToString () + "\r\n\r\n";

			TextView targetTV = fview.FindViewById<TextView> (Resource.Id.passFailText);
			targetTV.Typeface = CambriaTypeFace;
			targetTV.Text = showResult;	

			SaveReport (showResult);

		}
			
		//populate section from database
		PFCBeamDesignAISC GetSectionParam (string secname)
		{
			// Opens the database file named by dbName in the app's files directory on each call.
			DataBaseConnectionAsync dConnection = new DataBaseConnectionAsync (new Java.IO.File (Activity.FilesDir, dbName).ToString ());
			//This part of the code parse string from database into usable value..
			Shape shape = dConnection.QuerySectionPropertiesAsync (SecLib, MyConstants.CHANNEL,  secname);

			try {
				// Each dimension is parsed with the unit named in the record; a FormatException
				// from the number parsing is caught below.
				MyDouble D = new MyDouble (double.Parse (shape.D), (Unit)Enum.Parse (typeof(Unit), shape.unit));
				MyDouble Bt = new MyDouble (double.Parse (shape.Bt), (Unit)Enum.Parse (typeof(Unit), shape.unit));
				MyDouble Tw = new MyDouble (double.Parse (shape.Tw), (Unit)Enum.Parse (typeof(Unit), shape.unit));
				MyDouble Tt = new MyDouble (double.Parse (shape.Tt), (Unit)Enum.Parse (typeof(Unit), shape.unit));
				MyDouble Rr = new MyDouble (double.Parse (shape.Rr), (Unit)Enum.Parse (typeof(Unit), shape.unit));
				// Fy is the yield stress held by the base fragment.
				return new PFCBeamDesignAISC (shape.shape_name, D, Bt, Tw, Tt, Rr, Fy);
			} catch (FormatException e) {
				Util.LogInfo(tag, e.ToString());
				Toast.MakeText (Activity, Resource.String.error_section_data, ToastLength.Short).Show ();
				return null;
			}
		}

		public override void UpdateUI ()
		{
			// Same order as OnResume: the adapter first, then the section and labels, then the
			// saved selection.
			base.UpdateUI ();
			PopulateSpinner ();
			showSection ();
			RestoreTextViews ();
			restoreSpinSelection ();
			ShowLibrary ();
		}

		string SelectedSection {
			get {
				Spinner itemspinner = fview.FindViewById<Spinner> (Resource.Id.spinnerSection);
				// Returns null for an empty spinner; every caller here checks for null.
				if (itemspinner.Count > 0)
					return itemspinner.SelectedItem.ToString ();
				else
					return null;
			}
		}
			
		void PopulateSpinner ()
		{
			//populate section spinner
			ArrayAdapter<string> itemSpinnerAdapter = new ArrayAdapter<string> (Activity, Resource.Layout.spinner_stritem, GetSecList(MyConstants.CHANNEL));
			itemSpinnerAdapter.SetDropDownViewResource (Resource.Layout.spinner_stritem);
			Spinner itemspinner = fview.FindViewById<Spinner> (Resource.Id.spinnerSection);

			// A new adapter resets the selection, which is why restoreSpinSelection is called
			// after this.
			itemspinner.Adapter = itemSpinnerAdapter;
		}
			
		void RestoreTextViews ()
		{
			TextView labelPu = fview.FindViewById<TextView> (Resource.Id.labelPu);
			labelPu.Typeface = CambriaTypeFace;
			// Labels embed the current unit names, so they are rebuilt whenever UpdateUI or
			// OnResume runs.
			labelPu.Text = string.Concat(GetString (Resource.String.title_pu), ", ", myForceUnit);
			TextView labelLx = fview.FindViewById<TextView> (Resource.Id.labelLx);
			labelLx.Typeface = CambriaTypeFace;
			labelLx.Text = "Lx (major axis effective length) " + myLengthUnit;	
			TextView labelLy = fview.FindViewById<TextView> (Resource.Id.labelLy);
			labelLy.Typeface = CambriaTypeFace;
			labelLy.Text = "Ly (minor axis effective length) " + myLengthUnit;
			TextView labelMux = fview.FindViewById<TextView> (Resource.Id.labelMux);
			labelMux.Typeface = CambriaTypeFace;
			labelMux.Text = "Moment Mxx (major axis bending) " + myMomentUnit;
			TextView labelMuy = fview.FindViewById<TextView> (Resource.Id.labelMuy);
			labelMuy.Typeface = CambriaTypeFace;
			labelMuy.Text = "Moment Myy (minor axis bending) " + myMomentUnit;
			TextView labelLbxx = fview.FindViewById<TextView> (Resource.Id.labelLbxx);
			labelLbxx.Typeface = CambriaTypeFace;
			labelLbxx.Text = "Lb (Length between compression flange restraints) " + myLengthUnit;
		}

		void SetToolbarTitle() {
			(Activity as MainActivity).SetToolbarTitle (GetString (Resource.String.beamdesign)); 
		}

		void ShowLibrary(){
			// Shows the active library name after its label.
			fview.FindViewById<TextView> (Resource.Id.library_name).Text = GetString(Resource.String.library_name_selvora) +
				" " + SecLib; 
		}
	}
}
