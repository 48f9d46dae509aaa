/*
 * Collects the name, depth, width and wall thickness of a custom rectangular tube section and
 * stores it as a Shape record. OnCreateView inflates the form, appends the activity's unit to the
 * three dimension labels and wires the add button. The button's handler calls ReadShapeInput; on a
 * null result it builds the Shape from the fields that call filled, writes it and dismisses the
 * parent FragmentDialogAddSection. A non-null result is shown as a toast instead.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace steeldesign
{
	public class FragmentAddRHSSecInput : Fragment
	{
		private View mview;
		private double d, bf, tw, tf, rr;
		private string sname, unit;
		public FragmentAddRHSSecInput()
		{
			// Required empty constructor.
		}

		public static FragmentAddRHSSecInput NewInstance(string title)
		{
			return new FragmentAddRHSSecInput();
		}


		public override void OnCreate(Bundle savedInstanceState)
		{

			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			mview = inflater.Inflate(steeldesign.Resource.Layout.input_addrhs, container, false);
			// Appends the unit once per inflation, so a label reading X becomes "X, mm" in SI.
			RestoreTextUI();

			mview.FindViewById<Button>(steeldesign.Resource.Id.add_button).Click += (sender, e) => {
				string ret_value = ReadShapeInput();
				if (ret_value == null)
				{
					// The tube has one wall thickness, so tw fills Tw, Tt and Tb. bf fills Bb and
					// Bt, and no corner radius is stored, since Rr is null.
					Shape s = new Shape()
					{
						country_code = GetString(Resource.String.country_code_default),
						shape_type = MyConstants.RECTANG_TUBE,
						shape_name = sname,
						D = d.ToString(),
						Bb = bf.ToString(),
						Bt = bf.ToString(),
						Tw = tw.ToString(),
						Tt = tw.ToString(),
						Tb = tw.ToString(),
						Rr = null,
						unit = unit
					};

					DataBaseConnectionAsync con = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
					// The insert finishes before the dialog closes and the screen refreshes.
					con.InsertOrUpdateAsync(s);
					((FragmentDialogAddSection)ParentFragment).Dismiss();
				}
				else
					Toast.MakeText(this.Activity, ret_value, ToastLength.Short).Show();
			};

			return mview;
		}

		/// <summary>
		/// Returns null once the name and all three numbers are read. Otherwise it returns the
		/// message for the first problem found, and a missing name is checked before any
		/// unparseable number.
		/// </summary>
		private string ReadShapeInput()
		{

			sname = mview.FindViewById<EditText>(steeldesign.Resource.Id.section_name).Text;
			if (string.IsNullOrEmpty(sname))
			{
				return GetString(Resource.String.error_noname);
			}

			EditText idtext = mview.FindViewById<EditText>(steeldesign.Resource.Id.rhs_d_entry);
			EditText bftext = mview.FindViewById<EditText>(steeldesign.Resource.Id.rhs_bf_entry);
			EditText twtext = mview.FindViewById<EditText>(steeldesign.Resource.Id.tw_entry);

			// An SI preference stores "mm"; any other preference stores "in", the enum name
			// without its @ prefix.
			if (((MainActivity)Activity).PrefUnitType.Equals(UnitType.SI))
				unit = (Unit.mm).ToString();
			else
				unit = (Unit.@in).ToString();

			// Only FormatException is caught, so an empty or non-numeric entry gives the
			// invalid-input message.
			try
			{
				d = Double.Parse(idtext.Text);
				bf = Double.Parse(bftext.Text);
				tw = Double.Parse(twtext.Text);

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

			TextView tv = mview.FindViewById<TextView>(Resource.Id.rhs_d_text);
			tv.Text = tv.Text + ", " + unit;

			TextView bftext = mview.FindViewById<TextView>(Resource.Id.rhs_bf_text);
			bftext.Text = bftext.Text + ", " + unit;

			TextView twtext = mview.FindViewById<TextView>(Resource.Id.rhs_tw_text);
			twtext.Text = twtext.Text + ", " + unit;
		}
	}
}
