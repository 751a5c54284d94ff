// Stand-in for the Android platform: the application, activities and dialogs, written from the app's calls.
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public string Label { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    /// <summary>
    /// Lifecycle calls come from the device's back stack, in Android's order.
    /// </summary>
    public class Activity : Context
    {
        string title = Device.Label;
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal View Content;
        internal Android.Support.V7.Widget.Toolbar ActionBarView;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal int PendingStarts;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Resumed, Stopped, Destroyed;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (ActionBarView != null)
                {
                    ActionBarView.Title = value;
                }
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        internal void Create(Bundle state) { OnCreate(state); }
        internal void SaveState(Bundle outState) { OnSaveInstanceState(outState); }
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

        internal virtual void Resume()
        {
            Resumed = true;
            Stopped = false;
            OnResume();
        }

        internal virtual void Pause()
        {
            Resumed = false;
            OnPause();
        }

        internal void Stop()
        {
            if (!Stopped)
            {
                Stopped = true;
                OnStop();
            }
        }

        internal void Destroy()
        {
            Destroyed = true;
            OnDestroy();
        }

        public void SetContentView(int layoutResID)
        {
            Content = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content?.FindViewById<T>(id);
        }

        /// <summary>
        /// Always returns true in this stub and applies no feature, unlike Android, which requests
        /// the feature on the window and returns whether it is supported.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return true;
        }

        public override void StartActivity(Intent intent)
        {
            Device.StartActivity(this, intent, -1);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivity(this, intent, requestCode);
        }

        public void StartActivityForResult(Type type, int requestCode)
        {
            StartActivityForResult(new Intent(this, type), requestCode);
        }

        public void SetResult(Result resultCode, Intent data = null)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Takes effect on the UI thread after the current work, so a start asked for right after it
        /// still comes from this activity.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
            Device.Post(() => Device.Close(this));
        }

        public void RunOnUiThread(Action action)
        {
            if (Device.OnUiThread)
            {
                action();
            }
            else
            {
                Device.Post(action);
            }
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal View Content;
        internal Activity Owner;
        internal Action OnDismissed;

        public Dialog(Context context)
        {
            // This stub casts the context to Activity, so any other context throws
            // InvalidCastException here; Android's Dialog accepts any Context at construction.
            Owner = (Activity)context;
        }

        public Window Window { get; } = new Window();

        public void SetContentView(int layoutResID)
        {
            Content = Owner.LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return Content?.FindViewById<T>(id);
        }

        public void Show()
        {
            Owner.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            if (Owner.Dialogs.Remove(this))
            {
                OnDismissed?.Invoke();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        internal string Title, Message;
        internal string[] Items;
        internal readonly Dictionary<int, string> Buttons = new Dictionary<int, string>();
        internal EventHandler<DialogClickEventArgs> Handler;
        readonly Dictionary<int, EventHandler<DialogClickEventArgs>> handlers = new Dictionary<int, EventHandler<DialogClickEventArgs>>();

        AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// A press calls its handler with Which, then closes the dialog.
        /// </summary>
        internal void Press(int which)
        {
            var handler = which < 0 ? (handlers.TryGetValue(which, out var h) ? h : null) : (which < Items?.Length ? Handler : null);
            if (handler == null && !Buttons.ContainsKey(which))
            {
                throw new ArgumentException("no such button or item: " + which);
            }
            handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(DialogButtonType.Positive, text, handler); }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { return SetButton(DialogButtonType.Negative, text, handler); }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.Handler = handler;
                return this;
            }

            Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[(int)which] = text;
                dialog.handlers[(int)which] = handler;
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, unlike Android, whose Builder makes a new
            /// AlertDialog each time create is called.
            /// </summary>
            public AlertDialog Create()
            {
                return dialog;
            }
        }
    }
}
