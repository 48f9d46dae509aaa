/*
 * Collects a custom channel section's name and dimensions from a form, checks them and stores them
 * as a Shape record. OnCreateView inflates the form, adds the activity's unit to each dimension
 * label and wires the add button. On a click, ReadShapeInput fills the private fields. Only when
 * it returns null does the handler build a Shape from those fields, write it and dismiss the
 * enclosing FragmentDialogAddSection; otherwise the message is shown as a toast and the form stays
 * open.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;


namespace steeldesign
{
	public class FragmentAddPFCSectionInput : Fragment
	{
		private View mview;
		/// <summary>
		/// Filled by ReadShapeInput and read by the click handler straight after it returns null.
		/// bf fills both Bb and Bt, and tf fills both Tt and Tb.
		/// </summary>
		private double d, bf, tw, tf, rr;
		private string sname, unit;

		public FragmentAddPFCSectionInput()
		{
			// Required empty constructor.
		}



		public static FragmentAddPFCSectionInput NewInstance(string title)
        {
			return new FragmentAddPFCSectionInput();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			mview = inflater.Inflate(steeldesign.Resource.Layout.input_addpfc, container, false);
			// Runs on each inflation, so the suffix goes onto freshly inflated labels and appears
			// once; a label reading X becomes "X, mm".
			RestoreTextUI();

			mview.FindViewById<Button>(steeldesign.Resource.Id.add_button).Click += (sender, e) => {
				string ret_value = ReadShapeInput();
				if (ret_value == null)
				{
					// Numbers are turned back into text with double.ToString in the current
					// culture, so an entry of "150" is stored as "150".
					Shape s = new Shape()
					{
						country_code = GetString(Resource.String.country_code_default),
						shape_type = MyConstants.CHANNEL,
						shape_name = sname,
						D = d.ToString(),
						Bb = bf.ToString(),
						Bt = bf.ToString(),
						Tw = tw.ToString(),
						Tt = tf.ToString(),
						Tb = tf.ToString(),
						Rr = rr.ToString(),
						unit = unit
					};

					DataBaseConnectionAsync con = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
					// The insert finishes before the dialog closes; a failed write is not reported
					// here.
					con.InsertOrUpdateAsync(s);
					((FragmentDialogAddSection)ParentFragment).Dismiss();
				}
				else
					Toast.MakeText(this.Activity, ret_value, ToastLength.Short).Show();
			};

			return mview;
		}

		/// <summary>
		/// Returns null when every field is valid, otherwise a localized error message. The name is
		/// checked first, so an empty name is reported even if the numbers are also bad.
		/// </summary>
		private string ReadShapeInput()
        {

			sname = mview.FindViewById<EditText>(steeldesign.Resource.Id.section_name).Text;
			if (string.IsNullOrEmpty(sname))
			{
				return GetString(Resource.String.error_noname);
			}

			EditText idtext = mview.FindViewById<EditText>(steeldesign.Resource.Id.d_entry);
			EditText bftext = mview.FindViewById<EditText>(steeldesign.Resource.Id.bf_entry);
			EditText twtext = mview.FindViewById<EditText>(steeldesign.Resource.Id.tw_entry);
			EditText tftext = mview.FindViewById<EditText>(steeldesign.Resource.Id.tf_entry);

			EditText rrtext = mview.FindViewById<EditText>(steeldesign.Resource.Id.rr_entry);

			if (((MainActivity)Activity).PrefUnitType.Equals(UnitType.SI))
				unit = (Unit.mm).ToString();
			else
				unit = (Unit.@in).ToString();

			// Only FormatException is caught, so an empty or non-numeric entry such as "12a" gives
			// the invalid-input message. Fields parsed before the failing one keep their new
			// values, but the caller ignores them on an error.
			try
			{
				d = Double.Parse(idtext.Text);
				bf = Double.Parse(bftext.Text);
				tw = Double.Parse(twtext.Text);
				tf = Double.Parse(tftext.Text);

				rr = Double.Parse(rrtext.Text);
				return null;

			}
			catch (FormatException)
			{
				return GetString(Resource.String.error_invalid_input);
			}

		}

		private void RestoreTextUI()
        {
			Unit unit = ((MainActivity)this.Activity).DimUnit;

			TextView tv = mview.FindViewById<TextView>(Resource.Id.d_text);
			tv.Text = tv.Text + ", " + unit;

			TextView bftext = mview.FindViewById<TextView>(Resource.Id.bf_text);
			bftext.Text = bftext.Text + ", " + unit;

			TextView twtext = mview.FindViewById<TextView>(Resource.Id.tw_text);
			twtext.Text = twtext.Text + ", " + unit;

			TextView tftext = mview.FindViewById<TextView>(Resource.Id.tf_text);
			tftext.Text = tftext.Text + ", " + unit;

			TextView rrtext = mview.FindViewById<TextView>(Resource.Id.rr_text);
			rrtext.Text = rrtext.Text + ", " + unit;
		}

	}
}
