/*
 * Screen for checking an unequal-leg angle member under axial load. The spinner lists angle
 * sections; picking one loads its dimensions from the database into mDesignSec and shows them.
 * Pu's sign sets the mode: a negative value is tension and reveals the connection panel whose
 * inputs feed the tension check, otherwise the member is checked in compression over Lx. The show
 * button parses inputs, asks mDesignSec for a ratio and strengths, displays a report and passes it
 * to SaveReport. Inputs and spinner position go to shared preferences on pause and come back on
 * resume.
 */
using System;
using System.IO;
using Android.Content;
using Android.OS;
using Android.Support.V7.Preferences;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Content.Res;

namespace steeldesign
{
	/// <summary>
	/// Fragment angle design.
	/// </summary>
	public class FragmentAngleDesign : FragmentDesignBase
	{
		/// <summary>
		/// Serves as log tag and as prefix of every preference key here, so changing it loses
		/// inputs saved under the old keys.
		/// </summary>
		private static string tag = "AngleDesignFragment";
		/// <summary>
		/// Set by ShowSection; becomes null when the chosen section's data fails to parse, and
		/// showDesignResult does nothing while it is null.
		/// </summary>
		private AngleSectionLongSideCon_aisc mDesignSec;
		private View connview;
		private View fview;
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Util.LogInfo (tag, "oncreateview fired...");
			fview = inflater.Inflate(Resource.Layout.FragmentAngleDesign, container, false);
			//reference connection details view,default visibility: gone
			ViewStub viewStub1 = (ViewStub)fview.FindViewById(Resource.Id.connDetLayoutStub);
			// The stub is inflated at once and only hidden, so the connection EditTexts exist
			// inside fview and GetEditTexts finds them even in compression.
			connview = viewStub1.Inflate();
			connview.Visibility = ViewStates.Gone;
			//setup interface actions
			EditText edPu = (EditText)fview.FindViewById(Resource.Id.edPu);
			// Every Pu edit calls resetReport and shows the connection panel only for a negative
			// number; the single & evaluates both sides, and a failed parse leaves x at 0, so
			// unparseable text hides the panel.
			edPu.TextChanged += delegate(object sender, TextChangedEventArgs e){
				resetReport(fview);
				double x;
				if( Double.TryParse(edPu.Text,out x) & x < 0){
					connview.Visibility = ViewStates.Visible;
				}
				else{
					connview.Visibility = ViewStates.Gone;
				}
			};
			CheckBox chkWelded = (CheckBox)fview.FindViewById(Resource.Id.chkWelded);
			// Welded connections have no bolt holes, so spacing, gauge, hole size and count are
			// disabled while checked; getDesignForces skips them too.
			chkWelded.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs e){
				if (chkWelded.Checked){
					((EditText)fview.FindViewById(Resource.Id.edSg)).Enabled = false;
					((EditText)fview.FindViewById(Resource.Id.edG)).Enabled = false;
					((EditText)fview.FindViewById(Resource.Id.edDh)).Enabled = false;
					((EditText)fview.FindViewById(Resource.Id.edNholes)).Enabled = false;
				}
				else{
					((EditText)fview.FindViewById(Resource.Id.edSg)).Enabled = true;
					((EditText)fview.FindViewById(Resource.Id.edG)).Enabled = true;
					((EditText)fview.FindViewById(Resource.Id.edDh)).Enabled = true;
					((EditText)fview.FindViewById(Resource.Id.edNholes)).Enabled = true;
				}
			};
			// spinner
			Spinner spinShape = fview.FindViewById<Spinner>(Resource.Id.spinnerSection);
			// handling item selection at spinner view
			spinShape.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e){
				// The position is saved on every selection change, before the second handler shows
				// the section.
				saveSpinItemSelection ();
			};
			// Attached once here, not each time PopulateSpinner refills the list.
			spinShape.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e){
				ShowSection();
			};
			//interface for show design report button
			Button btnShowDesign = (Button) fview.FindViewById (Resource.Id.btnShowDesign);
			btnShowDesign.Click += delegate(object sender, EventArgs e){
				((MainActivity)Activity).HideKeyboard(Activity);
				//process input
				showDesignResult ();
			};
			SetToolbarTitle ();
			// Finally retrun fview
			return fview;
		}

		public override void OnPause(){
			saveEditTextInput();
			saveSpinItemSelection();
			base.OnPause();
		}
		public override void OnDestroy (){
			base.OnDestroy ();
			ResetToolbarTitle();
		}

		/// <summary>
		/// UpdateUI runs first so the spinner has its adapter and labels their units;
		/// restoreEditTextInput then refills the fields, and setting Pu fires its TextChanged
		/// handler, which shows or hides the connection panel; the spinner position is restored
		/// last.
		/// </summary>
		public override void OnResume(){
			Util.LogInfo (tag, "on resume");
			UpdateUI ();
			restoreEditTextInput ();
			restoreSpinSelection ();
			base.OnResume ();
		}

		/// <summary>
		/// A fresh adapter is built from the current section list each time, so added or removed
		/// sections appear; callers restore the selection afterwards.
		/// </summary>
		public void PopulateSpinner(){
			//PopulateSpinner method will be called when creating fragment or back from design formula
			ArrayAdapter<string> adapter;
			adapter = new ArrayAdapter<string>(this.Activity,Resource.Layout.support_simple_spinner_dropdown_item
				,GetSecList(MyConstants.ANGLE_UNEQUAL));
			adapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
			Spinner spinShape = fview.FindViewById<Spinner> (Resource.Id.spinnerSection);
			spinShape.Adapter = adapter;
		}

		public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater){
			base.OnCreateOptionsMenu(menu,inflater);

			//add selnera section menu by check country code
			if (SecLib.Equals(GetString(Resource.String.SECLIB_SELNERA))){
				inflater.Inflate(Resource.Menu.section_design_toolbar_menu_selnera,menu);
			}
		    
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Handle action bar item clicks here. The action bar will
			// automatically handle clicks on the Home/Up button, so long
			// as you specify a parent activity in AndroidManifest.xml.
			int id = item.ItemId;
            
			if (id == Resource.Id.menu_minus_section){
				String minusdialogFragmentTag = "minusdialogfragtag";
				FragmentManager fm = Activity.SupportFragmentManager;
				Android.Support.V4.App.Fragment prevdialog = fm.FindFragmentByTag(minusdialogFragmentTag);
				// An earlier dialog still added under the tag is removed first.
				if ((prevdialog != null) && prevdialog.IsAdded){
					fm.BeginTransaction().Remove(prevdialog).Commit();
				}
				// The dialog gets the section now shown in the spinner, which is null when the
				// list is empty.
				FragmentDialogMinusSection fdms1 = FragmentDialogMinusSection.NewInstance(SelectedSection);
				fdms1.Show(fm,minusdialogFragmentTag);
				minusdialogFragmentTag = fdms1.Tag;
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		private long ItemPosition{
			get{
				// Android reports -1 when nothing is selected, and that value is saved as is.
				return fview.FindViewById<Spinner>(Resource.Id.spinnerSection).SelectedItemPosition;
			}
		}

		//to return current section name input by user
		public String SelectedSection{
			get{ 
				Spinner spinShape = fview.FindViewById<Spinner>(Resource.Id.spinnerSection);
				// Null for an empty list, which ShowSection turns into an error toast.
				if (spinShape.Count > 0){
					return spinShape.SelectedItem.ToString();}
				else{
					return null;}
			}
		}

		private void saveSelectedSection(){
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences (Activity).Edit ();
			GetEditTexts ();
			editor.PutString (tag + GetString (Resource.String.SEC_NAME), SelectedSection);
			editor.Commit ();
		}

		/// <summary>
		/// Queries by library, angle type and name; the using blocks close the connection before
		/// parsing. D feeds the first leg and Bb the second, each tagged with the unit named in the
		/// record. Only FormatException becomes a toast and null; a missing field makes
		/// double.Parse throw ArgumentNullException and an unknown unit name makes Enum.Parse throw
		/// ArgumentException, and those propagate.
		/// </summary>
		private AngleSectionLongSideCon_aisc GetSectionParam(string secname){
			Shape shp1;
			using (Java.IO.File dbfile = new Java.IO.File (this.Activity.FilesDir, dbName))
			using (DataBaseConnection dbconn = new DataBaseConnection (dbfile.ToString ())) {
				shp1 = dbconn.QuerySectionProperties(SecLib,MyConstants.ANGLE_UNEQUAL,secname);
			}
				try {
					MyDouble H1 = new MyDouble (double.Parse (shp1.D), (Unit)Enum.Parse (typeof(Unit), shp1.unit));
					MyDouble B2 = new MyDouble (double.Parse (shp1.Bb), (Unit)Enum.Parse (typeof(Unit), shp1.unit));
					MyDouble Tw1 = new MyDouble (double.Parse (shp1.Tw), (Unit)Enum.Parse (typeof(Unit), shp1.unit));
					MyDouble rr1 = new MyDouble (double.Parse (shp1.Rr), (Unit)Enum.Parse (typeof(Unit), shp1.unit));
					return new AngleSectionLongSideCon_aisc (shp1.shape_name, H1, B2, Tw1, rr1);
				} catch (FormatException e) {
					Util.LogInfo (tag, e.ToString ());
					Toast.MakeText (this.Activity, Resource.String.error_section_data, ToastLength.Short).Show ();
					return null;
				}
		}


		/// <summary>
		/// Runs on each spinner selection and from UpdateUI, reloading the section from the
		/// database every time.
		/// </summary>
		public void ShowSection(){
			//read section input from user
			if (SelectedSection == null){
				Toast.MakeText (this.Activity, Resource.String.ERR_NO_SECTION, ToastLength.Short).Show ();
				return;
			}
			//search section properties from database
			mDesignSec = GetSectionParam(SelectedSection);
			// GetSectionParam has already shown its own toast.
			if (mDesignSec == null)
				return;
			//reference textviews
			TextView txtshape = (TextView)fview.FindViewById (Resource.Id.txtShape);
			TextView txta = (TextView)fview.FindViewById (Resource.Id.txta);
			txta.Typeface = CambriaTypeFace;
			TextView txtb = (TextView)fview.FindViewById (Resource.Id.txtb);
			txtb.Typeface = CambriaTypeFace;
			TextView txtTw = (TextView)fview.FindViewById (Resource.Id.txtTw);
			txtTw.Typeface = CambriaTypeFace;
			TextView txtrr = (TextView)fview.FindViewById (Resource.Id.txtRR);
			txtrr.Typeface = CambriaTypeFace;

			//parse mydouble data in current unit syatem
			txtshape.Text = "Shape: " + mDesignSec.shapeName;
			// Dimensions are shown in the current section-dimension unit, whatever unit the record
			// used.
			txta.Text = GetString(Resource.String.txt_l1) + mDesignSec.L1.toUnit(mySecDimUnit).ToString();
			txtb.Text = GetString(Resource.String.txt_l2) + mDesignSec.L2.toUnit(mySecDimUnit).ToString();
			txtTw.Text = GetString(Resource.String.ANGLE_TW) + mDesignSec.tw.toUnit(mySecDimUnit).ToString();
			txtrr.Text = GetString(Resource.String.ANGLE_ROUND_RADIUS) + mDesignSec.rr.toUnit(mySecDimUnit).ToString ();
		} //ShowSection() end

		#region angle design launcher area
		#region variables
		/// <summary>
		/// True only for a parsable, strictly negative Pu, so zero or blank counts as compression.
		/// It also reassigns edPu.
		/// </summary>
		private bool IsTension{
			get{
				//reference for editext object
				edPu = (EditText)fview.FindViewById(Resource.Id.edPu);
				double x;
				if (Double.TryParse(edPu.Text, out x) && x < 0){
					return true;
				}
				else{
					return false;
				}
			}
		}
		#endregion

		#region initialization & ondestroy
		/// <summary>
		/// Must run before the EditText fields are read; getDesignForces relies on the call made
		/// earlier by restoreEditTextInput in OnResume.
		/// </summary>
		private void GetEditTexts(){
			edPu = (EditText)fview.FindViewById(Resource.Id.edPu);
			edLx = (EditText)fview.FindViewById(Resource.Id.edLx);
			edLs = (EditText)fview.FindViewById(Resource.Id.edLs);
			edSg = (EditText)fview.FindViewById(Resource.Id.edSg);
			edG = (EditText)fview.FindViewById(Resource.Id.edG);
			edDh = (EditText)fview.FindViewById(Resource.Id.edDh);
			edNholes = (EditText)fview.FindViewById(Resource.Id.edNholes);
		}
		/// <summary>
		/// All seven fields are saved whatever the mode, so hidden connection values survive a
		/// compression session.
		/// </summary>
		private void saveEditTextInput(){
		    
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences (Activity).Edit ();
			GetEditTexts();
			editor.PutString (tag + GetString (Resource.String.PU), edPu.Text);
			editor.PutString (tag + GetString (Resource.String.LX), edLx.Text);
			editor.PutString (tag + GetString (Resource.String.LS), edLs.Text);
			editor.PutString (tag + GetString (Resource.String.SG), edSg.Text);
			editor.PutString (tag + GetString (Resource.String.G), edG.Text);
			editor.PutString (tag + GetString (Resource.String.DH), edDh.Text);
			editor.PutString (tag + GetString (Resource.String.NHOLES), edNholes.Text);
			editor.PutString (tag + GetString (Resource.String.SEC_NAME), SelectedSection);
			editor.Commit ();
		}
		/// <summary>
		/// Missing keys fall back to "0". Pu is written first so IsTension sees the restored value:
		/// saved Pu -50 restores all seven fields, saved Pu 30 restores only Pu and Lx and leaves
		/// the connection fields as they are.
		/// </summary>
		private void restoreEditTextInput(){
			ISharedPreferences shared = PreferenceManager.GetDefaultSharedPreferences(Activity);
			string pux = shared.GetString(tag + GetString(Resource.String.PU), "0");
			string lxx = shared.GetString(tag + GetString(Resource.String.LX), "0");
			string lsx = shared.GetString(tag + GetString(Resource.String.LS), "0");
			string sgx = shared.GetString(tag + GetString(Resource.String.SG), "0");
			string gx = shared.GetString(tag + GetString(Resource.String.G), "0");
			string dhx = shared.GetString(tag + GetString(Resource.String.DH), "0");
			string nholesx = shared.GetString(tag + GetString(Resource.String.NHOLES), "0");

			//referencing objects
			GetEditTexts();
			edPu.Text = pux;
			edPu.Typeface = CambriaTypeFace;
			edLx.Text = lxx;
			edLx.Typeface = CambriaTypeFace;
			if (IsTension){
				edLs.Typeface = CambriaTypeFace;
				edLs.Text = lsx;
				edSg.Typeface = CambriaTypeFace;
				edSg.Text = sgx;
				edG.Typeface = CambriaTypeFace;
				edG.Text = gx;
				edDh.Typeface = CambriaTypeFace;
				edDh.Text = dhx;
				edNholes.Typeface = CambriaTypeFace;
				edNholes.Text = nholesx;
			}
		}
		private void saveSpinItemSelection(){
			ISharedPreferencesEditor editor = PreferenceManager.GetDefaultSharedPreferences (Activity).Edit ();
			long itemposition = ItemPosition;
			// Stored as a string, matching how restoreSpinSelection reads it back.
			editor.PutString (tag + GetString (Resource.String.SEC_POS), itemposition.ToString ());
			editor.Commit ();
		} //saveSpinItemSelection() end
		/// <summary>
		/// Positions past the end are ignored, e.g. after a section was removed and the list
		/// shrank; text that is not an integer is swallowed and the current selection stays.
		/// </summary>
		private void restoreSpinSelection(){
			//restore spinner selection
			String spinnerpos = PreferenceManager.GetDefaultSharedPreferences (Activity).GetString (tag + GetString (Resource.String.SEC_POS), "0");
			Spinner sp1 = (Spinner)fview.FindViewById(Resource.Id.spinnerSection);
			try{
				if (int.Parse(spinnerpos) < sp1.Adapter.Count){
					sp1.SetSelection(int.Parse(spinnerpos));
				}
			}
			catch(FormatException){
			}
		} //restoreSpinSelection() end
		#endregion

		#region  show details and report 
		/// <summary>
		/// Labels carry the current force and length units; connection labels are refreshed only in
		/// tension.
		/// </summary>
		private void RestoreTextViews()
		{
			//set ui according to current unit settings
			Util.LogInfo (tag, "RestoreTextViews()");
			TextView et1 = (TextView)fview.FindViewById (Resource.Id.txtPu);
			et1.Typeface = CambriaTypeFace;
			et1.Text = GetString (Resource.String.PU) + ", " + myForceUnit;
			TextView et2 = (TextView)fview.FindViewById (Resource.Id.txtLx);
			et2.Typeface = CambriaTypeFace;
			et2.Text = GetString (Resource.String.LX) + ", " + myLengthUnit;
			if (IsTension){
				RestoreConnDetView ();
			}
		} //RestoreTextViews() end
		private void RestoreConnDetView(){
			TextView et4 = (TextView)fview.FindViewById (Resource.Id.txtLs);
			et4.Typeface = CambriaTypeFace;
			et4.Text = GetString (Resource.String.ConnLs) + ", " + mySecDimUnit;
			TextView et5 = (TextView)fview.FindViewById (Resource.Id.txtSg);
			et5.Typeface = CambriaTypeFace;
			et5.Text = GetString (Resource.String.ConnSg) + ", " + mySecDimUnit;
			TextView et6 = (TextView)fview.FindViewById (Resource.Id.txtG);
			et6.Typeface = CambriaTypeFace;
			et6.Text = GetString (Resource.String.ConnG) + ", " + mySecDimUnit;
			TextView et7 = (TextView)fview.FindViewById (Resource.Id.txtNholes);
			et7.Typeface = CambriaTypeFace;
			et7.Text = GetString (Resource.String.ConnNholes);
			TextView et8 = (TextView)fview.FindViewById (Resource.Id.txtDh);
			et8.Typeface = CambriaTypeFace;
			et8.Text = GetString (Resource.String.ConnDh) + ", " + mySecDimUnit;
		} //RestoreConnDetView() end

		/// <summary>
		/// Nothing is shown unless the inputs parse and a section is loaded; getDesignForces runs
		/// first, so a bad input gives its toast even with no section.
		/// </summary>
		private void showDesignResult () {
			//displaying output
			int round_decimal = 3;
			string phi = "\u03A6";
			if (getDesignForces() && (mDesignSec != null)) {
				MyDouble phiPnc, phiPnt;
				Double ratio = mDesignSec.designratio (
					               myPu.v, myLx.v, myLs.v, myS.v, myG.v, dNholes, myDh.v, Fy.v,Fu.v,Welded);
				TextView ratiosum = (TextView)fview.FindViewById (Resource.Id.ratiosum);
				ratiosum.Typeface = CambriaTypeFace;
				String part2;
				// A ratio of exactly 1 still passes; e.g. 0.85 passes and 1.02 fails.
				if (ratio <= 1) {part2 = " <1.0, pass";} 
				else {part2 = " >1.0, fail";}
				ratiosum.Text = Util.r2str (ratio, round_decimal) + part2;
				// Only the governing strength is computed: tension uses phiPnt with the connection
				// geometry, compression 0.90 times Pn_simplfied over Lx; the other stays a default
				// MyDouble in the report.
				if (myPu.v < 0)  { 
					phiPnt = new MyDouble (mDesignSec.phiPnt(myLs.v,myS.v,myG.v,dNholes,myDh.v, Fy.v, Fu.v, Welded), Unit.N);
					phiPnc = new MyDouble();
				} else {
					phiPnc = new MyDouble (0.90 * mDesignSec.Pn_simplfied(myLx.v, Fy.v), Unit.N);
					phiPnt = new MyDouble();
				}
				// Section properties appear in the current area, inertia and dimension units and
				// forces in the force unit; b/t is the second leg over the thickness, e.g. 100/10
				// = 10.
				String report = "ANSI/AISC 360-10  \r\nSEC D2 FOR TENSILE STRENGTH\r\nSEC E5 FOR SINGLE ANGLE COMPRESSION MEMBERS\r\n(members are loaded at the end in compression through the longer leg\r\nmembers are attached by welding or by connections with a minimum of 2 bolts\r\nthere are no intermediate transverse loads)\r\n\r\n" +
				                "Design section: " + mDesignSec.shapeName + "\r\nArea = " + mDesignSec.Ag.toUnit (mySecAreaUnit).ToString ()
				                + "\r\nIx = " + mDesignSec.Ix.toUnit (mySecInertiaUnit).ToString ()
				                + "\r\nrx = " + mDesignSec.rx.toUnit (mySecDimUnit).ToString () + " (radius of gyration about the geometric axis parallel to the connected leg"
				                + "\r\nb/t = " + Util.r2str(mDesignSec.L2.v / mDesignSec.tw.v,round_decimal) + " (valid only if b/t < 20\r\n"
				                + "\r\nAXIAL FORCE DESIGN\r\n"
				                + "\r\nPu = " + myPu.toUnit (myForceUnit).ToString ()
				                + "\r\n" + phi + "Pnc = " + phiPnc.toUnit (myForceUnit).ToString ()
				                + "\r\n" + phi + "Pnt = " + phiPnt.toUnit (myForceUnit).ToString ()
				                + "\r\nKL(unbraced length) = " + myLx.toUnit (myLengthUnit).ToString ()
				                + "\r\n" + "\r\nDESIGN RATIO = " + Util.r2str (ratio, round_decimal) + part2;
				TextView reporttv = (TextView)fview.FindViewById (Resource.Id.txtDetails);
				reporttv.Typeface = CambriaTypeFace;
				reporttv.Text = report;
				SaveReport(report);
			}
		}//showDesignResult() end
		/// <summary>
		/// Fills myPu, myLx and the connection values that showDesignResult uses next. Any
		/// FormatException, blank text included, shows a toast and returns false, and values parsed
		/// before it keep their new contents.
		/// </summary>
		bool getDesignForces () {
			try {
				myPu = new MyDouble (Double.Parse (edPu.Text), myForceUnit);
				myLx = new MyDouble (Double.Parse (edLx.Text), myLengthUnit);
				if (IsTension) {
					myLs = new MyDouble (Double.Parse (edLs.Text), mySecDimUnit);
					// Welded joints have no holes, so spacing, gauge, hole size and count are
					// zeroed rather than parsed.
					if (Welded) {
						myS = new MyDouble ();
						myG = new MyDouble ();
						myDh = new MyDouble ();
						dNholes = 0;
					} else {
						myS = new MyDouble (Double.Parse (edSg.Text), mySecDimUnit);
						myG =  new MyDouble (Double.Parse (edG.Text), mySecDimUnit);
						myDh = new MyDouble (Double.Parse (edDh.Text), mySecDimUnit);
						dNholes = Double.Parse (edNholes.Text);
					}
				} else {
					// In compression the connection values are reset, so numbers from an earlier
					// tension run never reach designratio.
					myLs = new MyDouble ();
					myS = new MyDouble ();
					myG = new MyDouble ();
					myDh = new MyDouble ();
					dNholes = 0;
				}
				return true;
			} catch(FormatException){
				Toast.MakeText(this.Activity,"Check design input...",ToastLength.Short).Show();
				return false;
			}
		}
		#endregion

		/// <summary>
		/// The checkbox counts only in tension; in compression the member is treated as not welded.
		/// </summary>
		public bool Welded{
			get{
				return (IsTension
					&& ((CheckBox)fview.FindViewById(Resource.Id.chkWelded)).Checked);
			}
		}
		#endregion
		private void ShowLibrary(){
			TextView txt = fview.FindViewById<TextView>(Resource.Id.txtseclib);
		    txt.Text = GetString(Resource.String.STEEL_AISC) + " " + SecLib;
		}

		/// <summary>
		/// Order matters: the spinner is filled before ShowSection reads its selection, and
		/// restoreSpinSelection needs the filled adapter to check the saved index against.
		/// </summary>
		public override void UpdateUI() {
			base.UpdateUI ();
			Util.LogInfo (tag, "updateUI");
			PopulateSpinner ();
			ShowSection ();
			RestoreTextViews ();
			restoreSpinSelection ();
			ShowLibrary ();
		}

		/// <summary>
		/// Titles the activity toolbar with the unequal-angle shape name.
		/// </summary>
		private void SetToolbarTitle (){
			((MainActivity)Activity).SetToolbarTitle (GetString (Resource.String.ShapeType_ANGLE_UNEQUAL));
		}
	}
}
