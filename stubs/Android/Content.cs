// Stand-in for the Android host: Android.Content (Context, Intent, shared preferences, content
// resolver), Android.Content.Res, Android.Net.Uri, Android.OS.Bundle, Android.Util and Java.IO.File.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Content
{
    public class Context
    {
        public const string InputMethodService = "input_method";

        public virtual Res.Resources Resources => Res.Resources.System;
        public Res.AssetManager Assets { get; } = new Res.AssetManager();
        public Res.Resources.Theme Theme { get; } = new Res.Resources.Theme();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Java.IO.File FilesDir
        {
            get
            {
                string dir = Path.Combine(Phone.DataDir, "files");
                Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Only input_method gives a service, a new InputMethodManager each call; every other name
        /// gives null in this stub, unlike Android, which has many system services.
        /// </summary>
        public virtual object GetSystemService(string name) =>
            name == InputMethodService ? new Views.InputMethods.InputMethodManager() : null;
    }

    public class ContextWrapper : Context { }

    public class Intent
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public Intent() { }
        /// <summary>
        /// The action is dropped, as are the category and type below, unlike Android, where the
        /// Intent keeps them.
        /// </summary>
        public Intent(string action) { }
        public Net.Uri Data { get; set; }
        public Intent AddCategory(string category) => this;
        public Intent SetType(string type) => this;
    }

    public class ContentResolver
    {
        /// <summary>
        /// Opens the URI's path as a local file, unlike Android, which resolves content URIs
        /// through their provider.
        /// </summary>
        public Stream OpenInputStream(Net.Uri uri) => File.OpenRead(uri.Path);
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Preferences kept in a JSON file in the app's data folder.</summary>
    internal class SharedPreferences : ISharedPreferences
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        internal SharedPreferences(string name)
        {
            file = Path.Combine(Phone.DataDir, "shared_prefs", name + ".json");
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue) =>
            key != null && values.TryGetValue(key, out string v) && v != null ? v : defValue;

        public bool Contains(string key) => values.ContainsKey(key);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, string> changes = new Dictionary<string, string>();
            public Editor(SharedPreferences p) { prefs = p; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
            public bool Commit()
            {
                foreach (var c in changes) prefs.values[c.Key] = c.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.values));
                return true;
            }
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public string Root => Phone.AssetDir;
    }

    public class Resources
    {
        internal static readonly Resources System = new Resources();
        internal const int ActionBarSizeDimen = 0x01050000;

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme
        {
            public bool ResolveAttribute(int resid, Util.TypedValue outValue, bool resolveRefs)
            {
                // Only the action bar size resolves in this stub; Android resolves any theme
                // attribute.
                if (resid != Android.Resource.Attribute.ActionBarSize) return false;
                outValue.ResourceId = ActionBarSizeDimen;
                return true;
            }
        }

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
        public string GetString(int id) => Phone.GetString(id);
        public string[] GetStringArray(int id) => Phone.GetStringArray(id);

        /// <summary>
        /// Only the action bar size is known, as 56 dp times density; any other id throws, unlike
        /// Android, which looks up any dimension resource.
        /// </summary>
        public int GetDimensionPixelSize(int id) =>
            id == ActionBarSizeDimen ? (int)(56 * Phone.Density) : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
    }
}

namespace Android
{
    /// <summary>The framework's own resources that the app names.</summary>
    public static class Resource
    {
        public static class Attribute
        {
            public const int ActionBarSize = 0x010102eb;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string path;
        Uri(string p) { path = p; }
        public static Uri FromFile(Java.IO.File file) => new Uri(file.AbsolutePath);
        public string Path => path;
        public override string ToString() => "file://" + path;
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key, string defaultValue) =>
            map.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string ns, string name);
    }

    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            Phone.Log.Add(tag + ": " + msg);
            return 0;
        }
    }

    public class DisplayMetrics
    {
        public int WidthPixels => Phone.WidthPixels;
        public int HeightPixels => Phone.HeightPixels;
        public float Density => Phone.Density;
    }

    public class TypedValue
    {
        public int ResourceId { get; set; }
    }
}

namespace Java.IO
{
    public class File : IDisposable
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }
        public string Path => path;
        public string AbsolutePath => System.IO.Path.GetFullPath(path);
        public override string ToString() => path;
        public void Dispose() { }
    }
}
