/*
 * Form inside an add-section dialog for a circular hollow section. On the add button,
 * ReadShapeInput validates the name and parses diameter and wall thickness into fields; on success
 * the click handler builds a Shape from those fields, hands it to DataBaseConnectionAsync and
 * dismisses the parent FragmentDialogAddSection, otherwise it shows the returned message as a
 * toast.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Preferences;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace steeldesign{
    public class FragmentAddCHSSecInput:Android.Support.V4.App.Fragment{
        View mview;
        double d, bf, tw, tf, rr;
        string sname, unit;
        public FragmentAddCHSSecInput(){
        }
        /// <summary>
        /// The title is ignored; every call returns a blank fragment.
        /// </summary>
        public static FragmentAddCHSSecInput NewInstance (string title){
            return new FragmentAddCHSSecInput ();
        }
        public override void OnCreate (Android.OS.Bundle savedInstanceState){
            base.OnCreate (savedInstanceState);
        } 
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState){
            mview = inflater.Inflate(Resource.Layout.AddCHSSecInput, container, false);
            RestoreTextUI();
            //set interface for button click
            Button btn_add = mview.FindViewById<Button>(Resource.Id.btnAddCHSSection);
            btn_add.Click += delegate(object sender, EventArgs e){
                String readMessage = ReadShapeInput();
                if (readMessage == null){
                    //Add new section to db
                    Shape thisShape = new Shape();
                    thisShape.country_code = GetString(Resource.String.SECLIB_SELNERA);
                    thisShape.shape_type = MyConstants.CIRC_TUBE;
                    thisShape.shape_name = sname;
                    // A tube has one outer size and one thickness, so D, Bb and Bt all take the
                    // diameter and Tw, Tt and Tb the thickness; no radius is stored.
                    thisShape.D = d.ToString();
                    thisShape.Bb = d.ToString();
                    thisShape.Bt = thisShape.Bb;
                    thisShape.Tw = tw.ToString();
                    thisShape.Tt = tw.ToString();
                    thisShape.Tb = tw.ToString();
                    thisShape.Rr = null;
                    // The unit comes from PrefUnitType at read time, so the numbers are stored as
                    // typed, not converted.
                    thisShape.unit = unit;
                    var database = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
                    // The insert finishes before the dialog closes and the screen refreshes.
                    database.InsertOrUpdateAsync(thisShape);
                    FragmentDialogAddSection parentFrag = (FragmentDialogAddSection)ParentFragment;
                    parentFrag.Dismiss ();
                }
                else{
                    Toast.MakeText(Activity,readMessage,ToastLength.Short).Show();
                }
            };
            return mview;
        }

        /// <summary>
        /// Returns null on success and an error string otherwise; it also fills sname, unit, d and
        /// tw, which the click handler reads right after, so it must run first. An empty name fails
        /// before any number is parsed.
        /// </summary>
        string ReadShapeInput(){
            sname = mview.FindViewById<EditText>(Resource.Id.edCHSShapeName).Text;
            if (string.IsNullOrEmpty(sname)){
                return GetString(Resource.String.ERR_SEC_NAME);
            }
            EditText edd = mview.FindViewById<EditText>(Resource.Id.edCHSOuterDiameter);
            EditText edtw = mview.FindViewById<EditText>(Resource.Id.edCHSWallThickness);

            if (((MainActivity)Activity).PrefUnitType.Equals(UnitType.SI)){
                unit = Unit.mm.ToString();
            }
            else{
                unit = Unit.@in.ToString();
            }

            try{
                d = Double.Parse(edd.Text);
                tw = Double.Parse(edtw.Text);
                return null;
            }
            catch(FormatException){
                return GetString(Resource.String.ERR_SEC_DATA);
            }
        }

        /// <summary>
        /// Appends the unit to the labels; it runs once per freshly inflated view, so each label
        /// gets a single suffix.
        /// </summary>
        void RestoreTextUI(){
            //set ui according to current unit settings
            Unit unit = ((MainActivity)Activity).DimUnit;
            TextView et1 = mview.FindViewById<TextView>(Resource.Id.txtCHSOuterDiameter);
            et1.Text += ", " + unit;
            TextView et2 = mview.FindViewById<TextView>(Resource.Id.txtCHSWallThickness);
            et2.Text += ", " + unit;
        }
    }
}
