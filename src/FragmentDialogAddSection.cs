/*
 * Lets the user add a steel section of one type, either by picking a plain-text file through the
 * system picker or by filling in a form shown inside the dialog. NewInstance stores the section
 * type in the arguments bundle. OnCreateView reads it back to set the title and to choose which
 * input fragment fills add_section_content. The wide-flange form checks its fields, builds a
 * Shape, passes it to DataBaseConnectionAsync and then dismisses its parent dialog. On dismissal
 * the dialog resets the AISC shape-code preference and asks the design fragment in content_frame
 * to refresh.
 */
using System;
using System.Text;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Preferences;
using Android.Support.V4.App;
using System.Threading;
namespace steeldesign{
    /// <summary>
    /// Parent of the section input forms; they reach it through ParentFragment to close it after
    /// saving.
    /// </summary>
    public class FragmentDialogAddSection : DialogFragment{
        /// <summary>
        /// Used only as the log tag.
        /// </summary>
        const string tag = "ImportDialogFragment";
        /// <summary>
        /// Bundle key under which NewInstance stores the section type and OnCreateView reads it
        /// back.
        /// </summary>
        const string KEY = "title";
        /// <summary>
        /// Inflated layout, kept so the same instance can hand it back on a later OnCreateView
        /// call.
        /// </summary>
        View _view;

        /// <summary>
        /// A parameterless constructor lets the framework recreate the fragment, which is why the
        /// section type travels in Arguments rather than in a constructor parameter.
        /// </summary>
        public FragmentDialogAddSection(){
        }

        /// <summary>
        /// Arguments survive recreation of the fragment while fields do not, so the type must be
        /// set here and not on a field.
        /// </summary>
        public static FragmentDialogAddSection NewInstance(string sectype){
            FragmentDialogAddSection dialog = new FragmentDialogAddSection();
            Bundle args = new Bundle();
            args.PutString(KEY, sectype);
            dialog.Arguments = args;
            return dialog;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Util.LogInfo(tag, "oncreateview...");
            // On recreation the cached _view is returned when this instance still holds one; a new
            // instance, after a rotation or process death, builds its view again.
            if (savedInstanceState != null && _view != null) //bundle != null, didn't restart the app (e.g. screen rotate)
            {
                Util.LogInfo(tag, "bundle not null");
                return _view;
            }
            else
            {
                Util.LogInfo(tag, "bundle == null, create new importdialog");
                _view = inflater.Inflate(Resource.Layout.dialogfragment_add_section, container, false);

                // Falls back to "oops.." when the key is absent; that value matches none of the
                // branches below, so only the file-import button is wired and no form is shown.
                string sectype = Arguments.GetString(KEY, "oops..");
                ImageButton imp = _view.FindViewById<ImageButton>(Resource.Id.ImportViaFile);
                // The picker is started on the hosting activity, so its result is delivered to the
                // activity under RequestCode.fileOpen and not to this fragment, which is dismissed
                // right after.
                imp.Click += delegate
                {
                    Intent intentOpenFile = new Intent(Intent.ActionGetContent);
                    intentOpenFile.AddCategory(Intent.CategoryOpenable);
                    // Limits the picker to plain-text documents that can be opened as a stream.
                    intentOpenFile.SetType("text/plain");
                    Activity.StartActivityForResult(intentOpenFile, ((int)RequestCode.fileOpen));
                    Thread.Sleep(230); // required, otherwise the download file's time in string is messed up 
                    Dismiss();
                    
                };
                // Each branch sets the title and swaps one form into add_section_content through
                // ChildFragmentManager, which nests the form in this dialog and makes this dialog
                // its ParentFragment.
                if (sectype.Equals(MyConstants.WIDE_FLANGE)){
                    Dialog.SetTitle("Import/Add - Wide Flange");
                    FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.add_section_content, FragmentAddWideflangeSecInput.NewInstance(null));
                    transaction.Commit();

                }else if(sectype.Equals(MyConstants.CHANNEL)){
                    Dialog.SetTitle("Import/Add - Channel");
                    FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.add_section_content, FragmentAddPFCSectionInput.NewInstance(null));
                    transaction.Commit();

                }else if(sectype.Equals(MyConstants.CIRC_TUBE)){
                    Dialog.SetTitle("Import/Add - Round Tube");
                    FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.add_section_content, FragmentAddCHSSecInput.NewInstance(null));
                    transaction.Commit();
                }
                else if (sectype.Equals(MyConstants.ANGLE_UNEQUAL))
                {
                    Dialog.SetTitle("Import/Add - Angle");
                    FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.add_section_content, FragmentAddAngleSecInput.NewInstance(null));
                    transaction.Commit();
                }
                else if(sectype.Equals(MyConstants.RECTANG_TUBE))
                {
                    Dialog.SetTitle("Import/Add - Rectangular Tube");
                    FragmentTransaction transaction = ChildFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.add_section_content, FragmentAddRHSSecInput.NewInstance(null));
                    transaction.Commit();
                }
            }
         
            return _view;
        }

		/// <summary>
		/// Runs on every dismissal: after a file import, after a form saves, or when the user
		/// cancels the dialog.
		/// </summary>
		public override void OnDismiss(IDialogInterface dialog){
			base.OnDismiss(dialog);
			Util.LogInfo(tag, "dialog fragent onDismiss...");
            // Writes the AISC shape code under the pref_IBeams_AISC key on each dismissal; Commit
            // writes synchronously before the refresh below.
            var editor = PreferenceManager.GetDefaultSharedPreferences(Activity).Edit();
            editor.PutString(GetString(Resource.String.pref_IBeams_AISC), GetString(Resource.String.shape_code_AISC));
            editor.Commit();

            // Refreshes the screen in content_frame so that a newly added or imported section can
            // appear. Each listed design fragment exposes UpdateUI, and every other fragment falls
            // through to the last branch, which casts it to FragmentIBeamDesign.
            Android.Support.V4.App.Fragment f = Activity.SupportFragmentManager.FindFragmentById(Resource.Id.content_frame);
            if (f is FragmentPFCDesign)
            {
                ((FragmentPFCDesign)f).UpdateUI();
            }
            else if (f is FragmentCHSDesign)
            {
                ((FragmentCHSDesign)f).UpdateUI();
            }
            else if (f is FragmentAngleDesign)
            {
                ((FragmentAngleDesign)f).UpdateUI();
            }
            else if (f is FragmentRHSDesign)
            {
                ((FragmentRHSDesign)f).UpdateUI();
            }
            else if (f is Fragmentw2bolt)
            {
                ((Fragmentw2bolt)f).UpdateUI();
            }
            else if (f is FragmentW4boltPin)
            {
                ((FragmentW4boltPin)f).UpdateUI();
            }
            else if (f is FragmentW4boltExt)
            {
                ((FragmentW4boltExt)f).UpdateUI();
            }
            else if (f is FragmentBeamMoment4E)
            {
                ((FragmentBeamMoment4E)f).UpdateUI();
            }
            else //FragmentIBeamDesign
            {
                ((FragmentIBeamDesign)f).UpdateUI();
            }
		}

	}

    /// <summary>
    /// Input form for a wide-flange section. Its fields hold the values parsed by ReadShapeInput
    /// until the save handler copies them into a Shape.
    /// </summary>
    public class FragmentAddWideflangeSecInput : Android.Support.V4.App.Fragment{
        Android.Views.View mview;
        double d;
        double bf;
        double tw;
        double tf;
        double rr;
        string sname;
        string unit;

        public FragmentAddWideflangeSecInput(){
        }

        /// <summary>
        /// The title argument is ignored; each call returns a fresh form.
        /// </summary>
        public static FragmentAddWideflangeSecInput NewInstance(string title){
            return new FragmentAddWideflangeSecInput();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
                                           
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            mview = inflater.Inflate(Resource.Layout.fragment_add_wideflange_sec, container, false);

            // Appends the unit to the labels with +=, so it expects a freshly inflated view each
            // time.
            RestoreTextUI();

            Button btn = mview.FindViewById<Button>(Resource.Id.add_section_save);
            btn.Click += delegate{
                // A null result means every field parsed; any other result is the message shown in
                // the toast.
                string errors = ReadShapeInput();
                if (errors == null){
                    Shape st = new Shape();
                    st.country_code = GetString(Resource.String.shape_code_AISC);
                    st.shape_type = MyConstants.WIDE_FLANGE;
                    st.shape_name = sname;
                    // Top and bottom flanges share the same values: Bt copies Bb, and both Tt and
                    // Tb take tf.
                    st.D = d.ToString();
                    st.Bb = bf.ToString();
                    st.Bt = st.Bb;
                    st.Tw = tw.ToString();
                    st.Tt = tf.ToString();
                    st.Tb = tf.ToString();
                    st.Rr = rr.ToString();
                    // unit comes from the preferred unit system in ReadShapeInput, not from the
                    // DimUnit shown on the labels.
                    st.unit = unit;
                    DataBaseConnectionAsync db = new DataBaseConnectionAsync(((MainActivity)Activity).DbFile.ToString());
                    // The insert finishes before dismissing the dialog refreshes the UI, so the
                    // new row is listed.
                    db.InsertOrUpdateAsync(st);
                    ((FragmentDialogAddSection)ParentFragment).Dismiss();
                }else {
                    
                    Toast.MakeText(Activity, errors, ToastLength.Short).Show();
				}
            };
            return mview;
        }
		void RestoreTextUI(){
            Unit uni = ((MainActivity)Activity).DimUnit;
            TextView dt = mview.FindViewById<TextView>(Resource.Id.add_shape_D_txt);
            dt.Text += ", " + uni;

            TextView bf = mview.FindViewById<TextView>(Resource.Id.add_shape_Bf_txt);
            bf.Text += ", " + uni;

            TextView twt = mview.FindViewById<TextView>(Resource.Id.add_shape_tw_txt);
            twt.Text += ", " + uni;

            TextView tft = mview.FindViewById<TextView>(Resource.Id.add_shape_tf_txt);
            tft.Text += ", " + uni;

            TextView rrt = mview.FindViewById<TextView>(Resource.Id.add_shape_rr_txt);
            rrt.Text += ", " + uni;
		}

		/// <summary>
		/// Checks in order: a blank name returns before any number is read, and the first field
		/// that Double.Parse rejects, an empty one included, returns the dimension error. Parsing
		/// follows the current culture, so "12.5" is accepted only where '.' is the decimal
		/// separator. Zero and negative values pass.
		/// </summary>
		string ReadShapeInput(){
            sname = mview.FindViewById<EditText>(Resource.Id.add_shape_name).Text;
            if (string.IsNullOrEmpty(sname)){
                return GetString(Resource.String.error_addshapes_sname);
            }
            EditText tvd = mview.FindViewById<EditText>(Resource.Id.add_shape_D);
            EditText tvbf = mview.FindViewById<EditText>(Resource.Id.add_shape_Bf);
            EditText tvtw = mview.FindViewById<EditText>(Resource.Id.add_shape_tw);
            EditText tvtf = mview.FindViewById<EditText>(Resource.Id.add_shape_tf);
            EditText tvrr = mview.FindViewById<EditText>(Resource.Id.add_shape_rr);

            // SI stores mm and every other unit type stores in; the typed numbers are saved
            // without conversion.
            if (((MainActivity)Activity).PrefUnitType.Equals(UnitType.SI)){
                unit = Unit.mm.ToString();
            } else {
                unit = Unit.@in.ToString();
            }

            try{
                d = Double.Parse(tvd.Text);
                bf = Double.Parse(tvbf.Text);
                tw = Double.Parse(tvtw.Text);
                tf = Double.Parse(tvtf.Text);
                rr = Double.Parse(tvrr.Text);
                // Fields are set one at a time, so a failure part-way leaves the earlier ones
                // updated; the save handler reads them only after a null return.
                return null;
            }catch(System.FormatException){
                return GetString(Resource.String.error_addshapes_dimension);
            }
		}
   }
}
