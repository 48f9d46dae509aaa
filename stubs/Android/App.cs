// Stand-in for the Android host: Android.App (Activity, Application, Dialog, AlertDialog, the
// Activity attribute), the ad service (never loads an ad) and the billing helper's Security.Unify
// (joins nothing, decodes nothing).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : ContextWrapper
    {
        internal static readonly Application Instance = new Application();
    }

    public class Activity : ContextWrapper
    {
        internal readonly FrameLayout Content;
        internal readonly List<(Intent intent, int requestCode)> Requests = new List<(Intent, int)>();

        public Activity()
        {
            Content = new FrameLayout(this, null);
            var label = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));
            Title = label?.Label;
        }

        public string Title { get; set; }
        public Application Application => Application.Instance;
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public bool IsFinishing { get; private set; }
        /// <summary>
        /// Always null in this stub, unlike Android, which gives the view holding focus;
        /// MainActivity.HideKeyboard then passes a null token.
        /// </summary>
        public View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();
        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            OnFinish();
        }

        /// <summary>The app is left: what it shows gets OnPause and OnDestroy.</summary>
        internal virtual void OnFinish() { }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// Does nothing in this stub, unlike Android, where it asks for the options menu to be
        /// rebuilt; the driver builds the menu anew on each read.
        /// </summary>
        public void InvalidateOptionsMenu() { }

        /// <summary>
        /// Only records the request, unlike Android, which starts the activity; nothing answers it
        /// until the driver's AnswerFile.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Requests.Add((intent, requestCode));

        internal void Create()
        {
            OnCreate(null);
            OnResume();
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>The options menu as the activity and its fragments build it now.</summary>
        internal virtual IMenu BuildMenu()
        {
            var menu = new Menu();
            OnCreateOptionsMenu(menu);
            return menu;
        }

        internal virtual bool SelectMenuItem(IMenuItem item) => OnOptionsItemSelected(item);
    }

    public class Dialog : IDialogInterface
    {
        internal static readonly List<Dialog> Showing = new List<Dialog>();
        internal string title;
        internal View contentView;
        internal Action<Dialog> dismissListener;

        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public bool IsShowing => Showing.Contains(this);

        public void SetTitle(string title) => this.title = title;
        public void SetContentView(View view) => contentView = view;
        /// <summary>
        /// Only adds the dialog to Showing, unlike Android, which puts up a window; the driver
        /// reads the dialog from that list.
        /// </summary>
        public void Show() { if (!IsShowing) Showing.Add(this); }

        public void Dismiss()
        {
            if (!Showing.Remove(this)) return;
            dismissListener?.Invoke(this);
        }

        internal virtual string Message => null;
        internal virtual bool Click(bool positive) => false;
    }

    public class AlertDialog : Dialog
    {
        string message, positive, negative;
        EventHandler<DialogClickEventArgs> onPositive, onNegative;

        AlertDialog(Context context) : base(context) { }

        internal override string Message => message + (positive != null ? "  [positive: " + positive + "]" : "") + (negative != null ? "  [negative: " + negative + "]" : "");

        internal override bool Click(bool isPositive)
        {
            EventHandler<DialogClickEventArgs> handler = isPositive ? onPositive : onNegative;
            if ((isPositive ? positive : negative) == null) return false;
            handler?.Invoke(this, new DialogClickEventArgs(isPositive ? -1 : -2));
            Dismiss();
            return true;
        }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.positive = text; dialog.onPositive = handler; return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.negative = text; dialog.onNegative = handler; return this;
            }

            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Gms.Ads
{
    /// <summary>The ad service is not rebuilt: an interstitial never loads.</summary>
    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public bool IsLoaded => false;
        public void LoadAd(AdRequest request) { }
        public void Show() => throw new InvalidOperationException("The interstitial has not loaded.");
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    /// <summary>The billing helper is not rebuilt: Unify joins nothing and returns an empty string.</summary>
    public static class Security
    {
        public static string Unify(string[] element, int[] segment) => string.Empty;
    }
}
