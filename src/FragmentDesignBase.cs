/*
 * Base fragment for the steel design screens. It reads settings from the default shared
 * preferences: the unit system, the material strengths, the bolt grade and the section library.
 * From the unit system it picks the display units and the section database path. The protected
 * Get* methods each check one MyDouble field against a lower and an upper bound and replace it
 * when it falls outside. SetUiUnits, which UpdateUI calls, must run before any unit field is read,
 * because the unit fields keep their default value until then.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Preferences;
using Android.Views;
using Android.Widget;

namespace steeldesign
{
	public class FragmentDesignBase: Android.Support.V4.App.Fragment
	{
        //these unit are for report purpose
        public Unit mySecDimUnit, myForceUnit, myLengthUnit, myStressUnit, myMomentUnit, mySecAreaUnit, mySecModulusUnit, mySecInertiaUnit;

        /// <summary>
        /// Resolved under the activity's FilesDir by GetSecList and by subclasses through dbName.
        /// </summary>
        private string _DATABASE_NAME = "SectionDataBase.db3";

        //edit text for user input
        public EditText edPu, edMuxx, edMuyy, edMubp, edMuep, edLx, edLy, edLbxx, edLbyy, edLs, edSg, edG, edDh, edNholes, edTslot, edCb, edPfo, edPfi, edPext;

		//design input parameter
        public MyDouble myPu, myMuxx, myMuyy, myLx, myLy, myLbxx, myLbyy, myLs, myS, myG, myDh, myTslot, mdb;
        public double dNholes, dCb;

		//design parameters
        protected MyDouble mMu, mPu, mVu, mBp, mNp, mBi, mNi, msg, msp, md, mbf, mtf, mtw, mrr, mpfo, mpfi, mpext;

		//other design parameters
        public EditText edNp, edBp, edVu, edBi, edNi, edDb, edSp;

        protected const double mmu = 0.4;//Coefficient of friction

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag, Android does not call OnCreateOptionsMenu for this fragment.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
            // Subclasses call this base method first and then inflate extra items on top of
            // mainmenu.
            inflater.Inflate(Resource.Menu.mainmenu, menu);
        }

        public virtual void UpdateUI() {
            // Invalidating makes Android rebuild the menu, so items that depend on the current
            // library or unit system are refreshed.
            Activity.InvalidateOptionsMenu();
            SetUiUnits();

        }

		//get preference value
		public UnitType PrefUnitType {
            get
            {
                string stype = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.unit_key), UnitType.SI.ToString());
                // The stored string must match a UnitType member name exactly, otherwise
                // Enum.Parse throws. A missing key falls back to SI.
                return (UnitType)Enum.Parse(typeof(UnitType), stype);
            }
        }

        public MyDouble Fy
        {
            get
            {
                string strFy = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.setting_steel_Fy), "");
                // The number is tagged MPa or ksi according to the unit system and is not
                // converted. If the setting is absent or not numeric, Double.Parse throws.
                if (PrefUnitType == UnitType.SI)
                {
                    return new MyDouble(Double.Parse(strFy), Unit.MPa);
                }
                else
                {
                    return new MyDouble(Double.Parse(strFy), Unit.ksi);
                }
            }
        }

        public MyDouble Fc
        {
            get
            {
                string strFc = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.setting_conc_fc), "");
                if (PrefUnitType == UnitType.SI)
                {
                    return new MyDouble(Double.Parse(strFc), Unit.MPa);
                }
                else
                {
                    return new MyDouble(Double.Parse(strFc), Unit.ksi);
                }
            }
        }


        public MyDouble Fu
        {
            get
            {
                string strFu = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.setting_steel_Fu), "");
                if (PrefUnitType == UnitType.SI)
                {
                    return new MyDouble(Double.Parse(strFu), Unit.MPa);
                }
                else
                {
                    return new MyDouble(Double.Parse(strFu), Unit.ksi);
                }
            }
        }

        public MyDouble FuBolt
        {
            get
            {
                string strBolt = PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.setting_bolt), "");
                // The grade text must match one of these cases exactly. The values are MPa under
                // both unit systems, and an unmatched grade yields a default MyDouble.
                switch (strBolt)
                {
                    case "A307":
                        return new MyDouble(310, Unit.MPa);
                    case "A325":
                        return new MyDouble(620, Unit.MPa);
                    case "A490":
                        return new MyDouble(780, Unit.MPa);
                    case "Grade 4.6":
                        return new MyDouble(300, Unit.MPa);
                    case "Grade 8.8":
                        return new MyDouble(600, Unit.MPa);
                    case "Grade 10.9":
                        return new MyDouble(750, Unit.MPa);
                    default:
                        return new MyDouble();
                }
            }
        }

        public String dbName {
            get { return _DATABASE_NAME; }
        }

        public void SetUiUnits() {
            // Any setting other than SI selects the US customary set of units.
            if (PrefUnitType == UnitType.SI)
            {
                mySecDimUnit = Unit.mm;
                myForceUnit = Unit.kN;
                myLengthUnit = Unit.m;
                myStressUnit = Unit.MPa;
                myMomentUnit = Unit.kNm;

                mySecAreaUnit = Unit.mm2;
                mySecModulusUnit = Unit.mm3;
                mySecInertiaUnit = Unit.mm4;
            }
            else
            {
                mySecDimUnit = Unit.@in;
                myForceUnit = Unit.kip;
                myLengthUnit = Unit.ft;
                myStressUnit = Unit.ksi;
                myMomentUnit = Unit.kipft;

                mySecAreaUnit = Unit.in2;
                mySecModulusUnit = Unit.in3;
                mySecInertiaUnit = Unit.in4;
            }
        }

        public String SecLib
        {
            get
            {
                // Falls back to the AISC_V15 library name when nothing is stored.
                return PreferenceManager.GetDefaultSharedPreferences(Activity).GetString(GetString(Resource.String.setting_shape_type), GetString(Resource.String.AISC_V15));
            }
        }

        public List<String> GetSecList(String shapetype) {
            // Uses the same file location as the subclasses' section queries and returns the names
            // of every shape of the given type in the current library.
            var dbsqlitepath = new Java.IO.File(Activity.FilesDir, dbName).ToString();
            var db = new DataBaseConnectionAsync(dbsqlitepath);
            return db.QueryAllShapeListAsync(SecLib, shapetype);
        }

        public Android.Graphics.Typeface CambriaTypeFace {
            get {
                // Each access loads a new Typeface from the assets.
                return Android.Graphics.Typeface.CreateFromAsset(Activity.Assets, "cambria-58f625ae0038a.ttf");
            }
        }

        /// <summary>
        /// Both report views must exist in mview, otherwise the cast result is null and setting the
        /// Typeface throws.
        /// </summary>
        public void resetReport(View mview)
        {
            TextView textViewStep1 = (TextView)mview.FindViewById(Resource.Id.txtreport);
            textViewStep1.Typeface = CambriaTypeFace;
            textViewStep1.Text = null;

            TextView textViewStep2 = (TextView)mview.FindViewById(Resource.Id.txtreport2);
            textViewStep2.Typeface = CambriaTypeFace;
            textViewStep2.Text = null;

        }

        public void ResetToolbarTitle() {
            ((MainActivity)(Activity)).SetToolbarTitle(GetString(Resource.String.app_name));
        }

        public void SaveReport(String r) {
            // The file name comes from the external_report_file string resource.
            InternalFile.SaveReport(Activity, GetString(Resource.String.external_report_file), r);
        }

        // get results
		protected void GetNi_w4boltExt(MyDouble ae, MyDouble msp)
        {
            // The comparisons use .v, the raw stored value, while the new values are built in
            // mySecDimUnit. This only holds if every operand is stored in the same unit. If the
            // spacing plus two edge distances exceeds mNi it becomes the minimum. If mNi is more
            // than 1.4 times the spacing plus two edge distances, it is capped there.
            if (msp.v + 2 * ae.v > mNi.v) { 
                // Example: spacing 100 mm, edge 40 mm and mNi 150 mm give 100 + 80 = 180 > 150, so
                // mNi becomes 180 mm.
                mNi = new MyDouble(msp.dblUnit(mySecDimUnit) + 2 * ae.dblUnit(mySecDimUnit), mySecDimUnit);
            }
            else if (mNi.v > 1.4 * msp.v + 2 * ae.v) { 
                // Example: with the same spacing and edge and mNi 300 mm, the cap is 140 + 80 =
                // 220 mm.
                mNi = new MyDouble(msp.dblUnit(mySecDimUnit) * 1.4 + 2 * ae.dblUnit(mySecDimUnit), mySecDimUnit);
            }
        }

        protected void GetNi_pin()
        {
            // mNi is kept between d + 2tf and 2d. Example: d 300 and tf 15 raise mNi 250 to 330
            // and lower mNi 700 to 600.
            if (md.v + 2 * mtf.v > mNi.v) { 
                mNi = new MyDouble(md.dblUnit(mySecDimUnit) + 2 * mtf.dblUnit(mySecDimUnit), mySecDimUnit);
            }
            else if (2.0 * md.v < mNi.v )
            {
                mNi = new MyDouble(md.dblUnit(mySecDimUnit) * 2.0, mySecDimUnit);
            }
        }

        protected void GetBp() {
            // The edge distance is fixed at 50 mm, so mBp is only ever raised. Example: mBi 200 mm
            // makes mBp 250 become 300.
            MyDouble ae = new MyDouble(50, Unit.mm);
            if (mBp.v < mBi.v + 2 *ae.v)
            {
                mBp = new MyDouble(mBi.dblUnit(mySecDimUnit) + 2 * ae.dblUnit(mySecDimUnit), mySecDimUnit);
            }
        }

        protected void GetNp(MyDouble tNi) {
            // Same rule as GetBp, applied to mNp against the length tNi passed in.
            MyDouble ae = new MyDouble(50, Unit.mm);
            if (mNp.v < tNi.v + 2 * ae.v)
            {
                mNp = new MyDouble(tNi.dblUnit(mySecDimUnit) + 2 * ae.dblUnit(mySecDimUnit), mySecDimUnit);
            }
        }

        protected void GetMsg(MyDouble cc)
        {
            // The lower bound is two edge distances plus the web thickness. The upper check allows
            // bf plus 25 mm but replaces msg with bf plus 1 inch converted to mySecDimUnit.
            if (msg.v < 2 * cc.v + mtw.v)
            {
                // Example: cc 30 and tw 10 raise msg 50 to 70.
                msg = new MyDouble(2 * cc.dblUnit(mySecDimUnit) + mtw.dblUnit(mySecDimUnit), mySecDimUnit);
            }
            else if(mbf.v + 25 < msg.v){
                MyDouble mygap = new MyDouble(1.0, Unit.@in);
                double mgap = mbf.dblUnit(mySecDimUnit) + mygap.dblUnit(mySecDimUnit);
                msg = new MyDouble(mgap, mySecDimUnit);
            }
        }

        protected void GetMsp_ext(MyDouble cc) {
            // msp is kept between d + 2cc and 2d. Example: d 300 and cc 40 raise msp 200 to 380
            // and lower msp 700 to 600.
            if (msp.v < 2 * cc.v + md.v)
            {
                msp = new MyDouble(md.dblUnit(mySecDimUnit) + 2 * cc.dblUnit(mySecDimUnit), mySecDimUnit);
            }
            else if (msp.v > 2 * md.v)
            {
                msp = new MyDouble(md.dblUnit(mySecDimUnit) * 2, mySecDimUnit);
            }
        }

        protected void GetMsp_pin(MyDouble cc) {
            // minsp is the depth less both flange thicknesses. When msp is below cc or above
            // minsp, it is reset to minsp less two edge distances, floored at zero. Example: d
            // 300, tf 15 and cc 40 give minsp 270, so msp 300 becomes 190.
            double minsp = md.dblUnit(mySecDimUnit) - 2 * mtf.dblUnit(mySecDimUnit);
            if (msp.v < cc.v || msp.dblUnit(mySecDimUnit) > minsp)
            {
                double mgap = minsp - 2 * cc.dblUnit(mySecDimUnit);
                msp = new MyDouble(Math.Max(0, mgap), mySecDimUnit);
            }
        }

        protected void GetBi(MyDouble ae)
        {
            // Uses the current msg, so any GetMsg adjustment must come first to affect the result.
            // Example: bf 200, tf 15, msg 150 and ae 40 give max(230, 230) = 230.
            if (mbf.v + 2 * mtf.v > mBi.v)
            {
                double maeb = msg.dblUnit(mySecDimUnit) + 2 * ae.dblUnit(mySecDimUnit);
                double mangle = mbf.dblUnit(mySecDimUnit) + 2 * mtf.dblUnit(mySecDimUnit);
                mBi = new MyDouble(Math.Max(mangle, maeb), mySecDimUnit);
            }
            else if (mBi.v > md.v * 2) {
                mBi = new MyDouble(md.dblUnit(mySecDimUnit) * 2, mySecDimUnit);
            }
        }


    }
}
