// Stand-in for the Android host: Android.Widget and Android.Text. Text edits raise their events at
// once; a Spinner reports its selection as a posted message, as Android does.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }
        public string Text { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs { }
}

namespace Android.Widget
{
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            text = Phone.Resolve(attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "text")) ?? "";
        }

        /// <summary>
        /// The style attribute is ignored in this stub; Android applies it as the view's default
        /// style.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                // The event arguments here carry only the new text, without the start and counts
                // that Android reports, and no BeforeTextChanged event is raised first.
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public Typeface Typeface { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            isChecked = attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "checked") == "true";
            Click += (s, e) => Checked = !Checked;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            string src = attrs?.GetAttributeValue(Phone.AndroidNs.NamespaceName, "src");
            if (src != null) ImageResource = Phone.IdOf("Drawable", src.Substring(src.IndexOf('/') + 1));
        }

        internal Bitmap Bitmap { get; private set; }
        internal int ImageResource { get; private set; }
        public void SetImageResource(int resId) { ImageResource = resId; Bitmap = null; }
        public void SetImageBitmap(Bitmap bm) { Bitmap = bm; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : ISpinnerAdapter
    {
        readonly List<T> items;
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            Phone.NameOf(textViewResourceId);
            items = new List<T>(objects);
        }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }
        public int Count => items.Count;
        public object GetItem(int position) => items[position];
        /// <summary>
        /// Empty in this stub; Android keeps this layout for the drop-down item views.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        internal const int InvalidPosition = -1;
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        int selected = InvalidPosition, reported = InvalidPosition;
        bool checkPosted;

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                reported = InvalidPosition;
                Select(adapter != null && adapter.Count > 0 ? 0 : InvalidPosition);
            }
        }

        public int SelectedItemPosition => selected;
        public object SelectedItem => selected >= 0 && adapter != null && selected < adapter.Count ? adapter.GetItem(selected) : null;
        public int Count => adapter?.Count ?? 0;

        public void SetSelection(int position)
        {
            if (position >= 0 && position < Count) Select(position);
        }

        void Select(int position)
        {
            selected = position;
            if (checkPosted) return;
            checkPosted = true;
            Phone.Post(() =>
            {
                checkPosted = false;
                if (selected == reported) return;
                reported = selected;
                // The view argument is always null in this stub, where Android passes the selected
                // item's view.
                if (selected >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, selected, selected));
            });
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        readonly string text;
        Toast(string t) { text = t; }
        /// <summary>
        /// The duration is ignored, and Show only records the text in Phone.Toasts, whereas Android
        /// displays the toast on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
        public void Show() => Phone.Toasts.Add(text);
    }
}
