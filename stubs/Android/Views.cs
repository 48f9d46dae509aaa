// Stand-in for the Android host: Android.Views (View, ViewGroup, ViewStub, LayoutInflater, menus)
// and Android.Views.InputMethods. Layouts are inflated from the app's Resources/layout XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        public const int NoId = -1;
        internal string keyName;

        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            string id = attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "id");
            if (id != null) Id = Phone.IdOf("Id", id.Substring(id.IndexOf('/') + 1));
            string vis = attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "visibility");
            if (vis != null) Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), vis, true);
            if (attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "enabled") == "false") Enabled = false;
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;
        public virtual bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public object Tag { get; set; }
        /// <summary>
        /// Here any view with a parent counts as attached and is its own token; Android gives the
        /// window's binder once the view is attached to a window.
        /// </summary>
        public object WindowToken => Parent == null ? null : this;

        /// <summary>The id's resource name, or the preference key of a settings row.</summary>
        internal string IdName => keyName ?? Phone.NameOf(Id);

        public event EventHandler Click;

        /// <summary>
        /// A disabled view gives false here without raising Click, whereas Android's performClick
        /// runs the click listener whatever the enabled state.
        /// </summary>
        public bool PerformClick()
        {
            if (!Enabled || Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public View FindViewById(int id) => FindView(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindView(Func<View, bool> match) => match(this) ? this : null;
        internal virtual IEnumerable<View> Tree() { yield return this; }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void AddView(View child) => AddView(child, children.Count);

        public void AddView(View child, int index)
        {
            child.Parent?.RemoveView(child);
            children.Insert(index, child);
            child.Parent = this;
        }

        public void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (View c in children) c.Parent = null;
            children.Clear();
        }

        internal int IndexOfChild(View child) => children.IndexOf(child);

        internal override View FindView(Func<View, bool> match)
        {
            if (match(this)) return this;
            foreach (View c in children)
            {
                View found = c.FindView(match);
                if (found != null) return found;
            }
            return null;
        }

        internal override IEnumerable<View> Tree()
        {
            yield return this;
            foreach (View c in children.ToList())
                foreach (View v in c.Tree()) yield return v;
        }
    }

    /// <summary>An invisible placeholder that inflates its android:layout in its own place.</summary>
    public sealed class ViewStub : View
    {
        readonly int layout, inflatedId;

        public ViewStub(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            string l = attrs.GetAttributeValue(Phone.AndroidNs.NamespaceName, "layout");
            layout = Phone.IdOf("Layout", l.Substring(l.IndexOf('/') + 1));
            string inflated = attrs.GetAttributeValue(Phone.AndroidNs.NamespaceName, "inflatedId");
            inflatedId = inflated == null ? NoId : Phone.IdOf("Id", inflated.Substring(inflated.IndexOf('/') + 1));
            Visibility = ViewStates.Gone;
        }

        public View Inflate()
        {
            ViewGroup parent = Parent ?? throw new InvalidOperationException("ViewStub must have a non-null ViewGroup viewParent");
            View view = LayoutInflater.From(Context).Inflate(layout, parent, false);
            if (inflatedId != NoId) view.Id = inflatedId;
            int index = parent.IndexOfChild(this);
            parent.RemoveView(this);
            parent.AddView(view, index);
            return view;
        }
    }

    internal class XmlAttributes : IAttributeSet
    {
        readonly XElement element;
        public XmlAttributes(XElement e) { element = e; }
        public string GetAttributeValue(string ns, string name) => (string)element.Attribute(XName.Get(name, ns ?? ""));
    }

    public class LayoutInflater
    {
        readonly Context context;
        LayoutInflater(Context c) { context = c; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        static readonly Dictionary<string, Type> tags = new Dictionary<string, Type>
        {
            ["LinearLayout"] = typeof(Widget.LinearLayout), ["FrameLayout"] = typeof(Widget.FrameLayout),
            ["ScrollView"] = typeof(Widget.ScrollView), ["TextView"] = typeof(Widget.TextView),
            ["EditText"] = typeof(Widget.EditText), ["Button"] = typeof(Widget.Button),
            ["ImageView"] = typeof(Widget.ImageView), ["ImageButton"] = typeof(Widget.ImageButton),
            ["CheckBox"] = typeof(Widget.CheckBox), ["Spinner"] = typeof(Widget.Spinner),
            ["ViewStub"] = typeof(ViewStub), ["android.support.v7.widget.Toolbar"] = typeof(Support.V7.Widget.Toolbar),
        };

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// A root that is not attached to is ignored here, whereas Android uses it to build the
        /// inflated view's layout parameters.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Create(Phone.LoadXml("layout", resource));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Create(XElement e)
        {
            string tag = e.Name.LocalName;
            Type type = tags.TryGetValue(tag, out Type t) ? t
                : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(tag)).FirstOrDefault(x => x != null)
                  ?? throw new InvalidOperationException("Binary XML: Error inflating class " + tag);
            View view = (View)Activator.CreateInstance(type, context, new XmlAttributes(e));
            if (view is ViewGroup group)
                foreach (XElement child in e.Elements()) group.AddView(Create(child));
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    internal class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
    }

    internal class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
    }

    public class MenuInflater
    {
        /// <summary>
        /// Only each item's id is read; titles, icons and other item attributes that Android would
        /// read are dropped.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (XElement item in Phone.LoadXml("menu", menuRes).Descendants("item"))
            {
                string id = (string)item.Attribute(Phone.AndroidNs + "id");
                ((Menu)menu).Items.Add(new MenuItem { ItemId = Phone.IdOf("Id", id.Substring(id.IndexOf('/') + 1)) });
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
