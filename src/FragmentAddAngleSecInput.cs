/*
 * Lets the user enter an unequal angle section and save it as a Shape record. OnCreateView
 * inflates the form, adds the display unit to the labels, and wires the save button.
 * ReadShapeInput parses the fields into this fragment's fields and returns either an error message
 * or null. Only when it returns null is a Shape built from those fields, passed to
 * DataBaseConnectionAsync.InsertOrUpdateAsync, and the parent FragmentDialogAddSection dismissed.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
namespace steeldesign
{
	
	public class FragmentAddAngleSecInput : Android.Support.V4.App.Fragment
	{
		View mview;
		double d, bf, tw, tf, rr;
		string sname, unit;

		public FragmentAddAngleSecInput()
		{
		}

		public static FragmentAddAngleSecInput NewInstance(string title)
		{
			FragmentAddAngleSecInput f = new FragmentAddAngleSecInput();
			return f;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			mview = inflater.Inflate(Resource.Layout.addsec_unequal_angle, container, false);
			RestoreTextUI();
			Button addbtn = (Button)mview.FindViewById(Resource.Id.btn_save_equal_angle_sec);
			addbtn.Click += (c, e) =>
			{
				// A null message means every field parsed. The Shape below is filled from the
				// fields ReadShapeInput just set, so it must run first.
				string msg = ReadShapeInput();
				if (msg == null)
				{
					// Flange width fills both Bb and Bt, and web thickness fills Tw, Tt and Tb.
					// The value parsed into rr goes to Rr.
					Shape ang_shape = new Shape();
					ang_shape.country_code = GetString(Resource.String.defaultLib);
					ang_shape.shape_type = MyConstants.ANGLE_UNEQUAL;
					ang_shape.shape_name = sname;
					ang_shape.D = d.ToString();
					ang_shape.Bb = bf.ToString();
					ang_shape.Bt = ang_shape.Bb;
					ang_shape.Tw = tw.ToString();
					ang_shape.Tt = tw.ToString();  // by default tw = tf
					ang_shape.Tb = ang_shape.Tt;
					ang_shape.Rr = rr.ToString();
					ang_shape.unit = unit;
					DataBaseConnectionAsync dbasync = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
					// The insert finishes before the dialog closes and the screen refreshes.
					dbasync.InsertOrUpdateAsync(ang_shape);

					((FragmentDialogAddSection)ParentFragment).Dismiss();
				}
				else
					Toast.MakeText(Activity, msg, ToastLength.Short).Show();

			};
						
			return mview;
		}

		/// <summary>
		/// Each call appends ", " and the unit to the label's current text, so it relies on running
		/// once per freshly inflated view.
		/// </summary>
		private void RestoreTextUI()
		{
			Unit metricUnit = ((MainActivity)Activity).DimUnit;
			TextView txtview = mview.FindViewById<TextView>(Resource.Id.txt_unequal_angle_depth);
			txtview.Text = txtview.Text + ", " + metricUnit;
			txtview = mview.FindViewById<TextView>(Resource.Id.txt_unequal_angle_flangewidth);
			txtview.Text = txtview.Text + ", " + metricUnit;
			txtview = mview.FindViewById<TextView>(Resource.Id.txt_unequal_angle_web);
			txtview.Text = txtview.Text + ", " + metricUnit;
			txtview = mview.FindViewById<TextView>(Resource.Id.txt_unequal_angle_flangethickness);
			txtview.Text = txtview.Text + ", " + metricUnit;
		}

		private string ReadShapeInput()
		{
			// An empty name returns its message before any number is read. The stored unit comes
			// from the preferred unit type (mm for SI, in otherwise), not from the input.
			sname =  mview.FindViewById<EditText>(Resource.Id.edt_unequal_angle_name).Text;
			if (string.IsNullOrEmpty(sname))
				return GetString(Resource.String.empty_secname);
			EditText edDepth = mview.FindViewById<EditText>(Resource.Id.edt_unequal_angle_depth);
			EditText edFlangeWidth = mview.FindViewById<EditText>(Resource.Id.edt_unequal_angle_flangewidth);
			EditText edWeb = mview.FindViewById<EditText>(Resource.Id.edt_unequal_angle_web);
			EditText edFlangeThickness = mview.FindViewById<EditText>(Resource.Id.edt_unequal_angle_flangethickness);
			if (((MainActivity)Activity).PrefUnitType.Equals(UnitType.SI))
				unit = Unit.mm.ToString();
			else
				unit = Unit.@in.ToString();
			// A non-numeric or empty field makes Double.Parse throw FormatException, which becomes
			// the format-error message. Fields parsed before the failing one keep their new
			// values.
			try
			{
				d = Double.Parse(edDepth.Text);
				bf = Double.Parse(edFlangeWidth.Text);
				tw = Double.Parse(edWeb.Text);
				rr = Double.Parse(edFlangeThickness.Text);
				return null;
			}
			catch (FormatException)
			{
				return GetString(Resource.String.empty_formatexception);
			}

		}
	}
}
