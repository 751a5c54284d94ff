// Stand-in for the Android platform: the console device that plays the phone. It boots the app, keeps
// the back stack and the UI thread's queue, shows the screen as text and takes commands from a reader.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Runtime
{
    public static class Device
    {
        internal static string AppDir = AppContext.BaseDirectory;
        internal static string PackageName, VersionName, Label;
        internal static Resources Resources;
        internal static readonly AssetManager Assets = new AssetManager();
        internal static PackageManager PackageManager;
        internal static ContentResolver ContentResolver;

        static readonly List<(long due, Action action)> queue = new List<(long, Action)>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly List<Activity> stack = new List<Activity>();
        static TextWriter output = Console.Out;
        static int uiThread;
        static Activity picker;
        static int pickRequestCode;

        internal static bool OnUiThread { get { return Environment.CurrentManagedThreadId == uiThread; } }
        static Activity Top { get { return stack.LastOrDefault(); } }
        static Dialog TopDialog { get { return Top?.Dialogs.LastOrDefault(); } }

        /// <summary>
        /// Reads the manifest beside the app, sets up the application context and starts the
        /// launcher activity. Output goes to the writer, or to standard output.
        /// </summary>
        public static void Boot(Assembly app, TextWriter writer = null)
        {
            output = writer ?? Console.Out;
            uiThread = Environment.CurrentManagedThreadId;
            lock (queue)
            {
                queue.Clear();
            }
            stack.Clear();
            picker = null;
            // The phone gives the app its private files folder, which Personal names.
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XDocument.Load(System.IO.Path.Combine(AppDir, "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
            Label = (string)manifest.Element("application")?.Attribute(android + "label");
            Resources = new Resources(app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested));
            PackageManager = new PackageManager();
            ContentResolver = new ContentResolver();
            Application.Context = new Application();
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Launch(null, new Intent(Application.Context, launcher), -1);
            Drain();
        }

        /// <summary>
        /// Runs commands until quit or the end of the input; a failing command is reported and the
        /// device goes on.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                try
                {
                    if (!Do(line))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    Print(e is ArgumentException ? "error: " + e.Message : "crash: " + e);
                }
            }
        }

        internal static void Print(string line)
        {
            output.WriteLine(line);
        }

        internal static void Post(Action action, long delayMs = 0)
        {
            lock (queue)
            {
                var due = clock.ElapsedMilliseconds + delayMs;
                queue.Insert(queue.FindLastIndex(q => q.due <= due) + 1, (due, action));
            }
        }

        /// <summary>
        /// Runs the queued work that is due, including work that it queues.
        /// </summary>
        static void Drain()
        {
            while (true)
            {
                Action next = null;
                lock (queue)
                {
                    if (queue.Count > 0 && queue[0].due <= clock.ElapsedMilliseconds)
                    {
                        next = queue[0].action;
                        queue.RemoveAt(0);
                    }
                }
                if (next == null)
                {
                    return;
                }
                next();
            }
        }

        /// <summary>
        /// Runs one command line; false when the device is to stop.
        /// </summary>
        public static bool Do(string line)
        {
            uiThread = Environment.CurrentManagedThreadId;
            var text = line.Split('#')[0].Trim();
            if (text.Length == 0)
            {
                return true;
            }
            Print("> " + text);
            Drain();
            var args = text.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => i < args.Length ? args[i] : throw new ArgumentException(args[0] + ": missing argument");
            if (picker != null && !new[] { "screen", "pick", "back", "wait", "quit" }.Contains(args[0]))
            {
                throw new ArgumentException("the gallery is in front: pick <file> or pick cancel");
            }
            switch (args[0])
            {
                case "screen":
                    Screen();
                    break;
                case "tap":
                    var view = FindView(Arg(1));
                    view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 10, 10, 0));
                    view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 10, 10, 50));
                    view.PerformClick();
                    break;
                case "text":
                    ((TextView)FindView(Arg(1))).Text = args.Length > 2 ? args[2] : "";
                    break;
                case "item":
                case "hold":
                    ((AdapterView)FindView(Arg(1))).PerformItemClick(int.Parse(Arg(2)), args[0] == "hold");
                    break;
                case "tab":
                    var tabs = All(Top.Content).OfType<TabLayout>().First();
                    tabs.Pager.CurrentItem = int.Parse(Arg(1));
                    break;
                case "page":
                    ((ViewPager)FindView(Arg(1))).Drag(int.Parse(Arg(2)));
                    break;
                case "flick":
                    var target = FindView(Arg(1));
                    var distance = Arg(2) == "left" ? -400 : 400;
                    target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, 360, 100, 0));
                    target.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, 360 + distance, 100, 100));
                    break;
                case "menu":
                    var menu = new Menu();
                    Top.OnCreateOptionsMenu(menu);
                    var title = text.Substring(5).Trim();
                    Top.OnOptionsItemSelected(menu.Items.FirstOrDefault(i => i.Title == title) ?? throw new ArgumentException("no menu item " + title));
                    break;
                case "dialog":
                    var dialog = TopDialog as AlertDialog ?? throw new ArgumentException("no alert dialog is open");
                    dialog.Press(Arg(1) == "positive" ? (int)DialogButtonType.Positive : Arg(1) == "negative" ? (int)DialogButtonType.Negative : int.Parse(Arg(1)));
                    break;
                case "pick":
                    Pick(text.Substring(4).Trim());
                    break;
                case "back":
                    Back();
                    break;
                case "recreate":
                    Recreate();
                    break;
                case "wait":
                    var end = clock.ElapsedMilliseconds + long.Parse(Arg(1));
                    do
                    {
                        Drain();
                        Thread.Sleep((int)Math.Max(0, Math.Min(5, end - clock.ElapsedMilliseconds)));
                    }
                    while (clock.ElapsedMilliseconds < end);
                    break;
                case "quit":
                    return false;
                default:
                    throw new ArgumentException("unknown command " + args[0]);
            }
            Drain();
            return true;
        }

        static IEnumerable<View> All(View view)
        {
            var group = view as ViewGroup;
            return new[] { view }.Concat(Enumerable.Range(0, group?.ChildCount ?? 0).SelectMany(i => All(group.GetChildAt(i))));
        }

        /// <summary>
        /// The open dialog first, then the activity.
        /// </summary>
        static View FindView(string name)
        {
            var id = Resources.GetId("id", name);
            return (id == 0 ? null : TopDialog?.FindViewById<View>(id) ?? Top?.FindViewById<View>(id))
                ?? throw new ArgumentException("no view " + name + " on the screen");
        }

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            if (caller != null)
            {
                caller.PendingStarts++;
            }
            Post(() =>
            {
                if (caller != null)
                {
                    caller.PendingStarts--;
                }
                Launch(caller, intent, requestCode);
            });
        }

        /// <summary>
        /// The new activity is created and resumed after the one in front pauses; then that one stops,
        /// and leaves the stack when it is finishing or has no history.
        /// </summary>
        static void Launch(Activity caller, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                OpenImplicit(caller, intent, requestCode);
                return;
            }
            var previous = Top;
            previous?.Pause();
            Open(caller, intent, requestCode, null);
            if (previous != null)
            {
                previous.Stop();
                if (previous.IsFinishing || previous.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory)
                {
                    stack.Remove(previous);
                    previous.Destroy();
                }
            }
        }

        /// <summary>
        /// Puts a new activity of the intent's class on top, then creates it from the state and resumes it.
        /// </summary>
        static void Open(Activity caller, Intent intent, int requestCode, Android.OS.Bundle state)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            stack.Add(activity);
            Print("start: " + intent.Component.Name);
            activity.Create(state);
            activity.Resume();
        }

        static void OpenImplicit(Activity caller, Intent intent, int requestCode)
        {
            if (intent.Action == Intent.ActionView)
            {
                // Android would start a browser activity for ACTION_VIEW, pausing and stopping the
                // caller. Here the URL is only printed and the caller stays resumed.
                Print("browser: " + intent.Data);
            }
            else if (intent.Action == Intent.ActionPick)
            {
                picker = caller;
                pickRequestCode = requestCode;
                // No activity is pushed for the gallery, unlike Android, which starts the gallery
                // app's activity. The caller stays Top while paused and stopped, so Do refuses
                // most commands until pick or back.
                caller.Pause();
                caller.Stop();
                Print("gallery: pick <file> or pick cancel");
            }
            else
            {
                // Android throws ActivityNotFoundException from the startActivity call itself.
                // This throw comes later, as an ArgumentException, when Drain runs the posted
                // launch, and Run reports it as an error line.
                throw new ArgumentException("no activity handles " + intent.Action);
            }
        }

        static void Pick(string file)
        {
            var caller = picker ?? throw new ArgumentException("no image pick is open");
            Intent data = null;
            if (file != "cancel")
            {
                var path = System.IO.Path.GetFullPath(file);
                if (!File.Exists(path))
                {
                    throw new ArgumentException("no file " + path);
                }
                data = new Intent { Data = ContentResolver.AddMedia(path) };
            }
            picker = null;
            caller.DeliverResult(pickRequestCode, data == null ? Result.Canceled : Result.Ok, data);
            caller.Resume();
        }

        /// <summary>
        /// Ends a finishing activity: the one below gets the result, then resumes, then the finished
        /// one stops and is destroyed. One that has a start pending is ended by that start.
        /// </summary>
        internal static void Close(Activity activity)
        {
            if (activity.Destroyed || activity.PendingStarts > 0)
            {
                return;
            }
            var wasTop = activity == Top;
            if (activity.Resumed)
            {
                activity.Pause();
            }
            stack.Remove(activity);
            activity.Dialogs.Clear();
            if (wasTop && Top != null)
            {
                if (activity.RequestCode >= 0 && activity.Caller == Top)
                {
                    Top.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                }
                Top.Resume();
            }
            activity.Stop();
            activity.Destroy();
            if (stack.Count == 0)
            {
                Print("app: closed");
            }
        }

        static void Back()
        {
            if (TopDialog != null)
            {
                // Android cancels a dialog on back only when it is cancelable, calling its cancel
                // listener before dismissing it. This stub dismisses whatever dialog is on top
                // directly.
                TopDialog.Dismiss();
            }
            else if (picker != null)
            {
                Pick("cancel");
            }
            else
            {
                (Top ?? throw new ArgumentException("no activity")).Finish();
            }
        }

        static void Recreate()
        {
            var old = Top ?? throw new ArgumentException("no activity");
            var state = new Android.OS.Bundle();
            old.Pause();
            old.SaveState(state);
            // The saved state goes to the system in one binder transaction, which holds 1 MB.
            var size = state.ParcelSize;
            if (size > 1024 * 1024)
            {
                throw new Java.Lang.Exception("android.os.TransactionTooLargeException: data parcel size " + size + " bytes");
            }
            old.Stop();
            old.Destroy();
            stack.Remove(old);
            Open(old.Caller, old.Intent, old.RequestCode, state);
        }

        static void Screen()
        {
            var top = Top;
            if (top == null)
            {
                Print("(no activity)");
                return;
            }
            Print(string.Format("== {0} \"{1}\"", top.GetType().Name, top.Title));
            if (top.Content != null)
            {
                Show(top.Content, 1);
            }
            var menu = new Menu();
            top.OnCreateOptionsMenu(menu);
            if (menu.Items.Count > 0)
            {
                Print("  menu: " + string.Join(", ", menu.Items.Select(i => i.Title)));
            }
            foreach (var dialog in top.Dialogs)
            {
                var alert = dialog as AlertDialog;
                Print("== dialog" + (alert?.Title != null ? " \"" + alert.Title + "\"" : ""));
                if (alert == null)
                {
                    Show(dialog.Content, 1);
                    continue;
                }
                if (alert.Message != null)
                {
                    Print("  " + alert.Message);
                }
                for (int i = 0; i < (alert.Items?.Length ?? 0); i++)
                {
                    Print(string.Format("  [{0}] {1}", i, alert.Items[i]));
                }
                Print("  " + string.Join("  ", alert.Buttons.OrderByDescending(b => b.Key).Select(b => (b.Key == (int)DialogButtonType.Positive ? "[positive] " : "[negative] ") + b.Value)));
            }
            if (picker != null)
            {
                Print("== gallery: pick <file> or pick cancel");
            }
        }

        /// <summary>
        /// One line a view that has an id, text or an image; lists show their rows, pagers their
        /// current page.
        /// </summary>
        static void Show(View view, int depth)
        {
            var line = Describe(view);
            if (line != null)
            {
                Print(new string(' ', depth * 2) + line);
                depth++;
            }
            if (view.Visibility == ViewStates.Gone)
            {
                return;
            }
            if (view is AdapterView list)
            {
                for (int i = 0; i < (list.Adapter?.Count ?? 0); i++)
                {
                    var row = list.Adapter.GetView(i, null, list);
                    Print(string.Format("{0}[{1}] {2}", new string(' ', depth * 2), i, string.Join(" | ", All(row).Where(v => v.Visibility == ViewStates.Visible).Select(Value).Where(v => !string.IsNullOrEmpty(v)))));
                }
            }
            else if (view is ViewPager pager)
            {
                if (pager.CurrentPage != null)
                {
                    Show(pager.CurrentPage, depth);
                }
            }
            else if (view is ViewGroup group)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    Show(group.GetChildAt(i), depth);
                }
            }
        }

        static string Value(View view)
        {
            switch (view)
            {
                case TextView text:
                    return text.Text;
                case ImageView image:
                    return ImageName(image.Drawable);
                default:
                    return null;
            }
        }

        static string Describe(View view)
        {
            var parts = new List<string> { view.Id > 0 ? Resources.GetName(view.Id) : "-", view.GetType().Name };
            switch (view)
            {
                case TextView text:
                    parts.Add(text.Text.Length > 0 ? "\"" + text.Text.Replace("\n", "\\n") + "\"" : null);
                    parts.Add(text.TextColor != null ? "color " + text.TextColor : null);
                    break;
                case ImageView image:
                    parts.Add("image " + ImageName(image.Drawable));
                    break;
                case ProgressBar progress:
                    parts.Add(string.Format("progress {0}/{1}", progress.Progress, progress.Max));
                    break;
                case WebView web:
                    parts.Add("url " + web.Url);
                    break;
                case Android.Support.V7.Widget.Toolbar toolbar:
                    parts.Add("\"" + toolbar.Title + "\"");
                    break;
                case TabLayout tabs:
                    parts.AddRange(tabs.Tabs.Select((t, i) => string.Format("[{0} {1}]{2}", i, Resources.GetName(t.Icon), i == tabs.Pager.CurrentItem ? "*" : "")));
                    break;
                case ViewPager pager:
                    parts.Add(string.Format("page {0}/{1}", pager.CurrentItem, pager.Adapter?.Count));
                    break;
            }
            parts.Add(view.Background is GradientDrawable || view.Background is ColorDrawable ? "bg " + view.Background : null);
            parts.Add(view.ShownAlpha != 1f ? "alpha " + view.ShownAlpha : null);
            parts.Add(view.Visibility != ViewStates.Visible ? view.Visibility.ToString().ToLowerInvariant() : null);
            parts.Add(view.Enabled ? null : "disabled");
            parts.Add(Drawing(view));
            parts.RemoveAll(p => p == null);
            return parts[0] == "-" && parts.Count == 2 ? null : string.Join(" ", parts);
        }

        static string ImageName(Drawable drawable)
        {
            var bitmap = (drawable as BitmapDrawable)?.Bitmap;
            if (drawable == null || (drawable is BitmapDrawable && bitmap == null))
            {
                return "none";
            }
            if (bitmap == null)
            {
                return drawable.ToString();
            }
            return bitmap.IsRecycled ? "recycled" : string.Format("{0}{1}x{2}", string.IsNullOrEmpty(bitmap.Name) ? "" : bitmap.Name + " ", bitmap.Width, bitmap.Height);
        }

        /// <summary>
        /// What an app view draws for itself, measured against the screen.
        /// </summary>
        static string Drawing(View view)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            if (view.GetType().GetMethod("Draw", flags, new[] { typeof(Canvas) }).DeclaringType == typeof(View)
                && view.GetType().GetMethod("OnDraw", flags, new[] { typeof(Canvas) }).DeclaringType == typeof(View))
            {
                return null;
            }
            int Spec(string size, int screen)
            {
                var density = (int)Resources.DisplayMetrics.Density;
                return size == null || size == "wrap_content" ? View.MeasureSpec.MakeMeasureSpec(screen, MeasureSpecMode.AtMost)
                    : size.EndsWith("dp") ? View.MeasureSpec.MakeMeasureSpec((int)float.Parse(size.Replace("dp", "")) * density, MeasureSpecMode.Exactly)
                    : View.MeasureSpec.MakeMeasureSpec(screen, MeasureSpecMode.Exactly);
            }
            view.Measure(Spec(view.LayoutWidth, Resources.DisplayMetrics.WidthPixels), Spec(view.LayoutHeight, Resources.DisplayMetrics.HeightPixels));
            var canvas = new Canvas();
            view.Draw(canvas);
            return string.Join("; ", canvas.Drawn);
        }
    }
}
