// Stand-in for the Android host: the driver that plays the user on the fixed phone (launch, tap,
// type, pick, menu, dialog button, file answer, back, read the screen, save an image as PNG, leave
// the app). The host program and the tests share it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    /// <summary>A command that names something the screen does not have.</summary>
    public class DriverException : Exception
    {
        public DriverException(string message) : base(message) { }
    }

    public class Driver
    {
        int toastsShown;

        /// <summary>Starts a fresh phone whose app data lives in dataDir.</summary>
        public Driver(string dataDir)
        {
            Phone.DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Phone.DataDir);
            Phone.Toasts.Clear();
            Phone.Log.Clear();
            Dialog.Showing.Clear();
            Phone.RunPosted();
        }

        public Activity Activity { get; private set; }
        public IReadOnlyList<string> Toasts => Phone.Toasts;

        /// <summary>Starts the activity marked MainLauncher in the app's assembly.</summary>
        public Activity Launch(Assembly app)
        {
            Phone.LoadResources(app);
            Type main = app.GetTypes().FirstOrDefault(t =>
                ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute)))?.MainLauncher == true)
                ?? throw new DriverException("no activity has MainLauncher = true");
            Activity = (Activity)Activator.CreateInstance(main);
            Activity.Create();
            Phone.RunPosted();
            return Activity;
        }

        public string Title =>
            (Activity.Content.FindView(v => v is Support.V7.Widget.Toolbar) as Support.V7.Widget.Toolbar)?.Title ?? Activity.Title;

        public Dialog Dialog => Dialog.Showing.LastOrDefault();

        IEnumerable<View> Roots()
        {
            foreach (Dialog d in Dialog.Showing.AsEnumerable().Reverse())
                if (d.contentView != null) yield return d.contentView;
            yield return Activity.Content;
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        /// <summary>The view with this id name (or preference key), the shown one first.</summary>
        public View Find(string id)
        {
            var all = Roots().SelectMany(r => r.Tree()).Where(v => v.IdName == id).ToList();
            return all.FirstOrDefault(Shown) ?? all.FirstOrDefault() ?? throw new DriverException("no view " + id + " on the screen");
        }

        public T Find<T>(string id) where T : View =>
            Find(id) as T ?? throw new DriverException(id + " is not a " + typeof(T).Name);

        void Act(Action a)
        {
            if (Activity.IsFinishing) throw new DriverException("the app has closed");
            a();
            Phone.RunPosted();
        }

        public void Tap(string id) => Act(() =>
        {
            View v = Find(id);
            if (!Shown(v) || !v.PerformClick()) throw new DriverException(id + " does not take a tap");
        });

        public void Type(string id, string text) => Act(() =>
        {
            TextView v = Find<EditText>(id);
            if (!v.Enabled) throw new DriverException(id + " is disabled");
            v.Text = text;
        });

        public void Pick(string id, int position) => Act(() =>
        {
            Spinner s = Find<Spinner>(id);
            if (position < 0 || position >= s.Count) throw new DriverException(id + " has no item " + position);
            s.SetSelection(position);
        });

        static IEnumerable<IMenuItem> Items(IMenu menu) => Enumerable.Range(0, menu.Size()).Select(menu.GetItem);

        public IList<string> MenuItems() => Items(Activity.BuildMenu()).Select(i => Phone.NameOf(i.ItemId)).ToList();

        public void Menu(string id) => Act(() =>
        {
            IMenuItem item = Items(Activity.BuildMenu()).FirstOrDefault(i => Phone.NameOf(i.ItemId) == id)
                ?? throw new DriverException("no menu item " + id);
            Activity.SelectMenuItem(item);
        });

        public void DialogButton(bool positive) => Act(() =>
        {
            Dialog d = Dialog ?? throw new DriverException("no dialog is shown");
            if (!d.Click(positive)) throw new DriverException("the dialog has no " + (positive ? "positive" : "negative") + " button");
        });

        /// <summary>Answers the last StartActivityForResult with the file the user picked.</summary>
        public void AnswerFile(string path) => Act(() =>
        {
            if (Activity.Requests.Count == 0) throw new DriverException("no file was asked for");
            var (_, code) = Activity.Requests[Activity.Requests.Count - 1];
            Activity.Requests.RemoveAt(Activity.Requests.Count - 1);
            Activity.DeliverResult(code, Result.Ok, new Intent { Data = Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))) });
        });

        public void Back() => Act(() =>
        {
            if (Dialog != null) Dialog.Dismiss();
            else Activity.OnBackPressed();
        });

        /// <summary>The user leaves the app, as at the end of the host's input.</summary>
        public void Close()
        {
            Activity.Finish();
            Phone.RunPosted();
        }

        public void SavePng(string id, string file)
        {
            Graphics.Bitmap bm = Find<ImageView>(id).Bitmap ?? throw new DriverException(id + " shows no drawing");
            bm.SavePng(file);
        }

        /// <summary>The screen as text: title, dialog, each shown view, the menu and new toasts.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            if (Activity.IsFinishing) return "(the app has closed)\n";
            sb.Append("== ").Append(Title).Append('\n');
            foreach (Dialog d in Dialog.Showing)
                sb.Append("[dialog] ").Append(d.title).Append(d.Message == null ? "" : ": " + d.Message).Append('\n');
            foreach (View root in Roots())
                foreach (View v in root.Tree().Where(Shown))
                {
                    string text = Describe(v);
                    if (v.IdName == null && string.IsNullOrEmpty(text)) continue;
                    sb.Append(v.IdName ?? "-").Append(' ').Append(v.GetType().Name);
                    if (!v.Enabled) sb.Append(" (disabled)");
                    if (!string.IsNullOrEmpty(text)) sb.Append(": ").Append(text.Replace("\r\n", "\n").TrimEnd().Replace("\n", "\n    "));
                    sb.Append('\n');
                }
            sb.Append("menu: ").Append(string.Join(", ", MenuItems())).Append('\n');
            for (; toastsShown < Phone.Toasts.Count; toastsShown++) sb.Append("toast: ").Append(Phone.Toasts[toastsShown]).Append('\n');
            return sb.ToString();
        }

        static string Describe(View v) => v switch
        {
            CheckBox c => (c.Checked ? "[x] " : "[ ] ") + c.Text,
            TextView t => t.Text,
            Spinner s => s.SelectedItem == null ? "(empty)" : s.SelectedItem + " (" + (s.SelectedItemPosition + 1) + " of " + s.Count + ")",
            ImageView i => i.Bitmap != null ? "drawing " + i.Bitmap.Width + "x" + i.Bitmap.Height : i.ImageResource != 0 ? "image " + Phone.NameOf(i.ImageResource) : "",
            _ => null,
        };
    }
}
