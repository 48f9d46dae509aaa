// Stand-in for the Android host: the process state of the fixed phone (data folder, resources,
// posted messages, toasts, log) that the rest of the stand-in shares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android
{
    /// <summary>The phone the app runs on: its data folder, its resources and its message queue.</summary>
    public static class Phone
    {
        public static string DataDir { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "appdata");
        public static string ResDir => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string AssetDir => Path.Combine(AppContext.BaseDirectory, "Assets");
        /// <summary>
        /// Screen size and density are fixed values here, whereas on Android they come from the
        /// device's display metrics.
        /// </summary>
        public const int WidthPixels = 1080, HeightPixels = 1920;
        public const float Density = 3f;

        internal static readonly List<string> Toasts = new List<string>();
        internal static readonly List<string> Log = new List<string>();
        static readonly Queue<Action> posted = new Queue<Action>();

        internal static void Post(Action a) => posted.Enqueue(a);

        /// <summary>Runs the posted messages, as the main looper does once the current call returns.</summary>
        public static void RunPosted()
        {
            while (posted.Count > 0) posted.Dequeue()();
        }

        static readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string kind, string name), int> byName = new Dictionary<(string, string), int>();
        static Dictionary<string, string> strings;
        static Dictionary<string, string[]> arrays;

        /// <summary>Reads the app's generated Resource class, as the packaged R does on a phone.</summary>
        public static void LoadResources(Assembly app)
        {
            byId.Clear(); byName.Clear();
            Type res = app.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null);
            foreach (Type kind in res.GetNestedTypes())
                foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    int id = (int)f.GetValue(null);
                    byId[id] = (kind.Name, f.Name);
                    byName[(kind.Name, f.Name)] = id;
                }
            strings = new Dictionary<string, string>();
            arrays = new Dictionary<string, string[]>();
            string values = Path.Combine(ResDir, "values");
            if (!Directory.Exists(values)) return;
            foreach (string file in Directory.GetFiles(values, "*.xml"))
                foreach (XElement e in XDocument.Load(file).Root.Elements())
                {
                    string name = (string)e.Attribute("name");
                    if (e.Name == "string") strings[name] = Unescape(e.Value);
                    else if (e.Name.LocalName.EndsWith("array")) arrays[name] = e.Elements("item").Select(i => Unescape(i.Value)).ToArray();
                }
        }

        static string Unescape(string s) => s.Trim().Trim('"').Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        internal static string NameOf(int id) => byId.TryGetValue(id, out var k) ? k.name : null;
        internal static (string kind, string name) KindOf(int id) => byId.TryGetValue(id, out var k) ? k : (null, null);

        internal static int IdOf(string kind, string name) =>
            byName.TryGetValue((kind, name), out int id) ? id : throw new InvalidOperationException("no resource " + kind + "." + name);

        internal static string GetString(int id)
        {
            string name = NameOf(id);
            if (name == null || !strings.TryGetValue(name, out string s))
                throw new Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Resolve(s);
        }

        internal static string[] GetStringArray(int id)
        {
            string name = NameOf(id);
            if (name == null || !arrays.TryGetValue(name, out string[] a))
                throw new Content.Res.Resources.NotFoundException("Array resource ID #0x" + id.ToString("x"));
            return a.Select(Resolve).ToArray();
        }

        /// <summary>Resolves an attribute value: @string/x and @array/x references, else the text itself.</summary>
        internal static string Resolve(string value)
        {
            // Only @string/ references are followed; any other reference, such as @bool/ or
            // @integer/, comes back as its raw text, where Android would resolve it.
            if (value != null && value.StartsWith("@string/")) return GetString(IdOf("String", value.Substring(8)));
            return value;
        }

        internal static string[] ResolveArray(string value) =>
            value == null ? new string[0] : GetStringArray(IdOf("Array", value.Substring(value.IndexOf('/') + 1)));

        internal static XElement LoadXml(string folder, int id)
        {
            string name = NameOf(id) ?? throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return XDocument.Load(Path.Combine(ResDir, folder, name + ".xml")).Root;
        }

        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
    }
}
