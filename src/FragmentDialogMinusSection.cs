/*
 * Asks the user to confirm deleting a custom section by name, then refreshes the visible design
 * screen. NewInstance stores the name in the Arguments bundle, and OnCreateDialog reads it back.
 * With a name it builds a delete/cancel prompt; with none it shows an explanatory message with
 * only OK. OnDismiss runs whichever button closes the dialog: it resets the selected-section
 * preference to the default country code and calls UpdateUI on the fragment in content_frame, so
 * that screen rereads its data.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V7.Preferences;



namespace steeldesign
{
	public class FragmentDialogMinusSection : DialogFragment
	{

		private const string tag = "minusdialogfragmenttag";
		private const string KEY_name = "secname";
        private const string KEY_sectype = "sectype";

		private Android.Views.View _view;
		private string mSecName;

		public FragmentDialogMinusSection()
		{
			// Required empty constructor.
		}


		public static FragmentDialogMinusSection NewInstance(string secname)
        {
			FragmentDialogMinusSection frag = new FragmentDialogMinusSection();
			Bundle bundle = new Bundle();
			bundle.PutString(FragmentDialogMinusSection.KEY_name, secname);
			frag.Arguments = bundle;

			return frag;
        }
		public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			String noName = "oops..";
			// The sentinel default marks a missing name; a section actually named "oops.." takes
			// the same path.
			string secname = Arguments.GetString(KEY_name, noName);

			Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this.Activity);
			builder.SetTitle(GetString(Resource.String.delete_sec));

			if (secname.Equals(noName))
			{
				builder.SetMessage(GetString(Resource.String.error_otherthancustom));
				builder.SetPositiveButton("OK", (senderAlert, args) =>
				{
					return;
				});
			}
			else
			{
				builder.SetMessage(GetString(Resource.String.delete_sec_message) + " " + secname);
				// Deletes through the database file path held by the hosting MainActivity, so the
				// dialog must be shown from that activity.
				builder.SetPositiveButton("Delete", (senderAlert, args) =>
				{

					DataBaseConnectionAsync con = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
					con.DelSecByName(secname);
					Toast.MakeText(this.Activity, secname + " deleted!", ToastLength.Short).Show();
				});

				builder.SetNegativeButton("Cancel", (senderAlert, args) =>
				{
					Toast.MakeText(this.Activity, "Cancelled!", ToastLength.Short).Show();
				});
			}

			return builder.Create();

		}

		public override void OnDismiss(IDialogInterface dialog)
		{
			base.OnDismiss(dialog);
			steeldesign.Util.LogInfo(tag, "dialog fragent onDismiss...");

			// Commit writes the preference synchronously, so the UpdateUI calls below already see
			// the reset value.
			var editor = Android.Support.V7.Preferences.PreferenceManager.GetDefaultSharedPreferences(this.Activity).Edit();
			editor.PutString(GetString(Resource.String.pref_section), GetString(Resource.String.country_code_default));
			editor.Commit();

			// Each listed design fragment type gets its own UpdateUI call; any fragment not
			// matched earlier is cast to FragmentIBeamDesign.
			Fragment currentFragment = Activity.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);

			if (currentFragment is FragmentPFCDesign)
			{
				((FragmentPFCDesign)currentFragment).UpdateUI();
			}
			else if (currentFragment is FragmentCHSDesign)
			{
				((FragmentCHSDesign)currentFragment).UpdateUI();
			}
			else if (currentFragment is FragmentAngleDesign)
			{
				((FragmentAngleDesign)currentFragment).UpdateUI();
			}
			else if (currentFragment is FragmentRHSDesign)
			{
				((FragmentRHSDesign)currentFragment).UpdateUI();
			}
			else if (currentFragment is Fragmentw2bolt)
			{
				((Fragmentw2bolt)currentFragment).UpdateUI();
			}
			else if(currentFragment is FragmentW4boltPin)
			{
				((FragmentW4boltPin)currentFragment).UpdateUI();
			}
			else if (currentFragment is FragmentW4boltExt)
			{
				((FragmentW4boltExt)currentFragment).UpdateUI();
			}
			else if (currentFragment is FragmentBeamMoment4E)
			{
				((FragmentBeamMoment4E)currentFragment).UpdateUI();
			}
			else
			{
				((FragmentIBeamDesign)currentFragment).UpdateUI();
			}
		}

	}
}
