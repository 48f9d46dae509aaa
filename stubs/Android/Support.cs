// Stand-in for the Android host: the support libraries (Fragment, DialogFragment, FragmentManager,
// FragmentActivity, AppCompatActivity, Toolbar, AppCompatEditText, preferences). Transactions run as
// posted messages; a fragment added gets OnCreate, OnCreateView, OnResume; one removed gets OnPause,
// OnDestroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment
    {
        FragmentManager childManager;

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded { get; internal set; }
        public View View { get; internal set; }
        public bool HasOptionsMenu { get; set; }
        public FragmentManager FragmentManager { get; internal set; }
        public Fragment ParentFragment => FragmentManager?.parent;

        public Content.Res.Resources Resources =>
            (Activity ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to Activity")).Resources;

        public string GetString(int resId) => Resources.GetString(resId);

        public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Activity, this);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        /// <summary>
        /// The lifecycle is cut down to OnCreate, OnCreateView and OnResume, with a null saved
        /// state; Android also calls OnAttach, OnActivityCreated and OnStart in between.
        /// </summary>
        internal virtual void Start(ViewGroup container)
        {
            OnCreate(null);
            View = OnCreateView(LayoutInflater.From(Activity), container, null);
            if (View != null) container?.AddView(View);
            OnResume();
        }

        /// <summary>
        /// Only OnPause and OnDestroy run; Android also calls OnStop, OnDestroyView and OnDetach.
        /// </summary>
        internal virtual void Stop()
        {
            childManager?.RemoveAll();
            OnPause();
            View?.Parent?.RemoveView(View);
            OnDestroy();
        }

        /// <summary>This fragment and its children that take part in the options menu, in order.</summary>
        internal IEnumerable<Fragment> MenuFragments()
        {
            if (HasOptionsMenu) yield return this;
            if (childManager != null)
                foreach (Fragment f in childManager.added.SelectMany(c => c.MenuFragments())) yield return f;
        }
    }

    public class DialogFragment : Fragment
    {
        bool dismissed;
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (dismissed) return;
            dismissed = true;
            FragmentManager.BeginTransaction().Remove(this).Commit();
        }

        public void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public void Dismiss()
        {
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
            else OnDismiss(Dialog);
        }

        internal override void Start(ViewGroup container)
        {
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            Dialog.dismissListener = d => OnDismiss(d);
            View = OnCreateView(LayoutInflater.From(Activity), null, null);
            if (View != null) Dialog.SetContentView(View);
            OnResume();
            Dialog.Show();
        }

        internal override void Stop()
        {
            if (Dialog != null && Dialog.IsShowing)
            {
                Dialog.dismissListener = null;
                Dialog.Dismiss();
            }
            base.Stop();
        }
    }

    public class FragmentManager
    {
        readonly FragmentActivity activity;
        internal readonly Fragment parent;
        internal readonly List<Fragment> added = new List<Fragment>();
        readonly Stack<List<(Fragment gone, Fragment came)>> backStack = new Stack<List<(Fragment, Fragment)>>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.Id == id);
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : added.LastOrDefault(f => f.Tag == tag);

        internal bool PopBackStackImmediate()
        {
            if (backStack.Count == 0) return false;
            foreach (var (gone, came) in backStack.Pop().AsEnumerable().Reverse())
            {
                if (came != null) Remove(came);
                if (gone != null) Add(gone, gone.Id, gone.Tag);
            }
            return true;
        }

        ViewGroup Container(int id)
        {
            if (id == 0) return null;
            View host = parent == null ? activity.Content : parent.View;
            return host?.FindViewById(id) as ViewGroup
                ?? throw new InvalidOperationException("No view found for id 0x" + id.ToString("x") + " (" + Phone.NameOf(id) + ")");
        }

        internal void Add(Fragment f, int containerId, string tag)
        {
            f.Activity = activity;
            f.FragmentManager = this;
            f.Id = containerId;
            f.Tag = tag;
            f.IsAdded = true;
            added.Add(f);
            f.Start(Container(containerId));
        }

        internal void Remove(Fragment f)
        {
            if (!added.Remove(f)) return;
            f.IsAdded = false;
            f.Stop();
        }

        internal void RemoveAll()
        {
            foreach (Fragment f in added.AsEnumerable().Reverse().ToList()) Remove(f);
        }

        internal void Execute(List<(char op, int container, Fragment fragment, string tag)> ops, bool toBackStack)
        {
            var record = new List<(Fragment gone, Fragment came)>();
            foreach (var (op, container, fragment, tag) in ops)
            {
                if (op == 'r')
                    foreach (Fragment old in added.Where(f => f.Id == container).ToList())
                    {
                        Remove(old);
                        record.Add((old, null));
                    }
                if (op == '-')
                {
                    if (!added.Contains(fragment)) continue;
                    Remove(fragment);
                    record.Add((fragment, null));
                }
                else
                {
                    Add(fragment, container, tag ?? fragment.Tag);
                    record.Add((null, fragment));
                }
            }
            if (toBackStack) backStack.Push(record);
        }

        internal IEnumerable<Fragment> MenuFragments() => added.ToList().SelectMany(f => f.MenuFragments());
    }

    public class FragmentTransaction
    {
        readonly FragmentManager manager;
        readonly List<(char op, int container, Fragment fragment, string tag)> ops = new List<(char, int, Fragment, string)>();
        bool toBackStack;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { fragment.Tag = tag; ops.Add(('+', 0, fragment, tag)); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { ops.Add(('+', containerViewId, fragment, null)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { ops.Add(('r', containerViewId, fragment, null)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { fragment.Tag = tag; ops.Add(('r', containerViewId, fragment, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(('-', 0, fragment, null)); return this; }
        /// <summary>
        /// The name is ignored here; Android keeps it on the back stack entry.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) { toBackStack = true; return this; }

        public int Commit()
        {
            // Always returns 0, whereas Android returns the back stack entry's identifier after
            // AddToBackStack and a negative number otherwise.
            Phone.Post(() => manager.Execute(ops, toBackStack));
            return 0;
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager manager;
        public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this, null);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
        }

        internal override void OnFinish() => SupportFragmentManager.RemoveAll();

        internal override IMenu BuildMenu()
        {
            IMenu menu = base.BuildMenu();
            foreach (Fragment f in SupportFragmentManager.MenuFragments()) f.OnCreateOptionsMenu(menu, MenuInflater);
            return menu;
        }

        internal override bool SelectMenuItem(IMenuItem item) =>
            base.SelectMenuItem(item) || SupportFragmentManager.MenuFragments().Any(f => f.OnOptionsItemSelected(item));
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        readonly Widget.Toolbar toolbar;
        internal ActionBar(Widget.Toolbar t) { toolbar = t; }
        public string Title { get => toolbar.Title; set => toolbar.Title = value; }
    }

    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Widget.Toolbar toolbar)
        {
            toolbar.Title = Phone.Resolve(Title);
            SupportActionBar = new ActionBar(toolbar);
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The default style attribute is ignored here, unlike Android, which applies the styled
        /// defaults.
        /// </summary>
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }
}

namespace Android.Support.V7.Preferences
{
    public static class PreferenceManager
    {
        static SharedPreferences cached;
        static string cachedDir;

        /// <summary>
        /// The context is ignored here, and the store has a fixed file name, whereas Android builds
        /// the name from the context's package name.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context)
        {
            if (cached == null || cachedDir != Phone.DataDir)
            {
                cached = new SharedPreferences("steeldesign_preferences");
                cachedDir = Phone.DataDir;
            }
            return cached;
        }

        /// <summary>Stores each preference's android:defaultValue that has no value yet.</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            ISharedPreferences prefs = GetDefaultSharedPreferences(context);
            ISharedPreferencesEditor editor = prefs.Edit();
            foreach (XElement p in Phone.LoadXml("xml", resId).Descendants())
            {
                string key = Phone.Resolve((string)p.Attribute(Phone.AndroidNs + "key"));
                string def = Phone.Resolve((string)p.Attribute(Phone.AndroidNs + "defaultValue"));
                if (key != null && def != null && !prefs.Contains(key)) editor.PutString(key, def);
            }
            editor.Commit();
        }
    }

    /// <summary>Shows each preference of its XML as a row: a Spinner for a list, an EditText for a
    /// text; the row's id is the preference key, and a change is stored at once.</summary>
    public abstract class PreferenceFragmentCompat : V4.App.Fragment
    {
        int preferencesRes;

        public abstract void OnCreatePreferences(Bundle savedInstanceState, string rootKey);
        public void AddPreferencesFromResource(int preferencesResId) => preferencesRes = preferencesResId;
        /// <summary>
        /// The key is ignored here, whereas Android uses it to show only the preference screen with
        /// that key.
        /// </summary>
        public void SetPreferencesFromResource(int preferencesResId, string key) => preferencesRes = preferencesResId;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            OnCreatePreferences(savedInstanceState, null);
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Activity);
            var list = new LinearLayout(Activity);
            foreach (XElement p in Phone.LoadXml("xml", preferencesRes).Descendants())
            {
                string key = Phone.Resolve((string)p.Attribute(Phone.AndroidNs + "key"));
                if (key == null) continue;
                list.AddView(new TextView(Activity) { Text = Phone.Resolve((string)p.Attribute(Phone.AndroidNs + "title")) });
                string value = prefs.GetString(key, Phone.Resolve((string)p.Attribute(Phone.AndroidNs + "defaultValue")));
                if (p.Name.LocalName == "ListPreference")
                {
                    string[] entries = Phone.ResolveArray((string)p.Attribute(Phone.AndroidNs + "entries"));
                    string[] values = Phone.ResolveArray((string)p.Attribute(Phone.AndroidNs + "entryValues"));
                    var spinner = new Spinner(Activity, null) { keyName = key, Adapter = new ArrayAdapter<string>(Activity, 0, entries) };
                    spinner.SetSelection(Math.Max(0, Array.IndexOf(values, value)));
                    spinner.ItemSelected += (s, e) => prefs.Edit().PutString(key, values[e.Position]).Commit();
                    list.AddView(spinner);
                }
                else
                {
                    var edit = new EditText(Activity) { keyName = key, Text = value };
                    edit.AfterTextChanged += (s, e) => prefs.Edit().PutString(key, edit.Text).Commit();
                    list.AddView(edit);
                }
            }
            return list;
        }
    }
}
