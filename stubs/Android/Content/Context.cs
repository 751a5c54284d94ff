// Stand-in for the Android platform: Context, Intent, resources and attribute sets, written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    /// <summary>
    /// Every context shares the one app's resources, assets and services.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";

        public Resources Resources { get { return Device.Resources; } }
        public AssetManager Assets { get { return Device.Assets; } }
        public string PackageName { get { return Device.PackageName; } }
        public PackageManager PackageManager { get { return Device.PackageManager; } }
        public ContentResolver ContentResolver { get { return Device.ContentResolver; } }
        public Context ApplicationContext { get { return Android.App.Application.Context; } }

        /// <summary>
        /// The app's private cache folder beside its personal files; made when first asked for.
        /// </summary>
        public Java.IO.File CacheDir
        {
            get
            {
                var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "cache");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }

        public object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService:
                    return new LayoutInflater(this);
                case InputMethodService:
                    return new InputMethodManager();
                default:
                    return null;
            }
        }

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            // Only attributes read from a layout element are seen here: any other attribute set
            // becomes null, and neither the theme nor a default style is consulted, unlike
            // Android, which falls back to both.
            return new TypedArray(set as AttributeSet, attrs);
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(null, intent, -1);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";

        readonly Android.OS.Bundle extras = new Android.OS.Bundle();

        public Intent()
        {
        }

        public Intent(Context context, System.Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        internal System.Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, int value) { extras.PutInt(name, value); return this; }
        public Intent PutExtra(string name, bool value) { extras.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, string value) { extras.PutString(name, value); return this; }
        public Intent PutExtra(string name, Android.OS.Bundle value) { extras.PutBundle(name, value); return this; }
        public int GetIntExtra(string name, int defaultValue) { return extras.GetInt(name, defaultValue); }
        public bool GetBooleanExtra(string name, bool defaultValue) { return extras.GetBoolean(name, defaultValue); }
        public Android.OS.Bundle GetBundleExtra(string name) { return extras.GetBundle(name); }
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1,
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>
        /// A DialogButtonType value for a button, or the index of a list item.
        /// </summary>
        public int Which { get; }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            // A missing asset throws the .NET FileNotFoundException or DirectoryNotFoundException
            // here, where Android throws Java's FileNotFoundException.
            return File.OpenRead(System.IO.Path.Combine(Device.AppDir, "Assets", fileName));
        }
    }

    /// <summary>
    /// Resource ids and names come from the app's generated Resource class; files from the output's
    /// Resources folder.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal Resources(System.Type resourceClass)
        {
            foreach (var nested in resourceClass?.GetNestedTypes() ?? new System.Type[0])
            {
                var type = nested.Name == "Attribute" ? "attr" : nested.Name.ToLowerInvariant();
                if (type == "styleable")
                {
                    continue;
                }
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    names[(int)field.GetValue(null)] = type + "/" + field.Name;
                    ids[type + "/" + field.Name] = (int)field.GetValue(null);
                }
            }
            var folder = System.IO.Path.Combine(Device.AppDir, "Resources", "values");
            foreach (var file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml") : new string[0])
            {
                foreach (var element in XDocument.Load(file).Root.Elements().Where(e => e.Attribute("name") != null))
                {
                    values[element.Name.LocalName + "/" + element.Attribute("name").Value] = element.Value.Trim();
                }
            }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public Color GetColor(int id)
        {
            // An id that is not in the Resource class throws KeyNotFoundException in this stub,
            // unlike Android, which throws Resources.NotFoundException.
            return ParseColor("@" + names[id]);
        }

        internal string GetName(int id)
        {
            return names.TryGetValue(id, out var name) ? name.Substring(name.IndexOf('/') + 1) : null;
        }

        internal int GetId(string type, string name)
        {
            return ids.TryGetValue(type + "/" + name, out var id) ? id : 0;
        }

        internal string GetDrawableFile(int id)
        {
            var name = GetName(id);
            var path = System.IO.Path.Combine(Device.AppDir, "Resources", "drawable", name ?? "");
            return name == null ? null : File.Exists(path + ".png") ? path + ".png" : File.Exists(path + ".xml") ? path + ".xml" : null;
        }

        internal string GetLayoutFile(int id)
        {
            // An unknown id gives a path to a file named ".xml" in the layout folder, instead of
            // the NotFoundException that Android throws.
            return System.IO.Path.Combine(Device.AppDir, "Resources", "layout", GetName(id) + ".xml");
        }

        /// <summary>
        /// Resolves "@type/name" through the values files; other text is returned as it is.
        /// </summary>
        internal string Resolve(string value)
        {
            while (value != null && value.StartsWith("@") && values.TryGetValue(value.Substring(1).Replace("+", ""), out var next))
            {
                value = next;
            }
            return value;
        }

        internal Color ParseColor(string value)
        {
            var hex = Resolve(value).TrimStart('#');
            if (hex.Length <= 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            var argb = Convert.ToUInt32(hex, 16);
            return new Color((int)(hex.Length == 6 ? argb | 0xFF000000 : argb));
        }

        /// <summary>
        /// A drawable reference gives a bitmap for a PNG and a GradientDrawable for a shape; a colour
        /// gives a ColorDrawable.
        /// </summary>
        internal Drawable GetDrawable(string value)
        {
            if (value == null)
            {
                return null;
            }
            if (!value.StartsWith("@drawable/"))
            {
                return new ColorDrawable(ParseColor(value));
            }
            var id = GetId("drawable", value.Substring(10));
            var file = GetDrawableFile(id);
            // A drawable with neither a PNG nor an XML file gives a BitmapDrawable holding a null
            // bitmap, where Android throws Resources.NotFoundException.
            if (file == null || file.EndsWith(".png"))
            {
                return new BitmapDrawable(BitmapFactory.DecodeResource(this, id, new BitmapFactory.Options()));
            }
            // Only the solid fill colour of a shape is read here; its gradient, corners, stroke
            // and size, which Android draws, are ignored.
            var solid = XDocument.Load(file).Root.Element("solid");
            var shape = new GradientDrawable();
            if (solid != null)
            {
                shape.SetColor(ParseColor(solid.Attribute(AttributeSet.AndroidNs + "color").Value));
            }
            return shape;
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        readonly AttributeSet set;
        readonly int[] attrs;

        internal TypedArray(AttributeSet set, int[] attrs)
        {
            this.set = set;
            this.attrs = attrs;
        }

        /// <summary>The attribute's text in the layout, or null where the layout does not set it.</summary>
        string Value(int index)
        {
            return set?.Custom(Device.Resources.GetName(attrs[index]));
        }

        public Color GetColor(int index, int defValue)
        {
            var value = Value(index);
            return value == null ? new Color(defValue) : Device.Resources.ParseColor(value);
        }

        public bool HasValue(int index)
        {
            return Value(index) != null;
        }

        /// <summary>
        /// Does nothing in this stub, so reading after Recycle or recycling twice goes through,
        /// where Android throws a RuntimeException.
        /// </summary>
        public void Recycle()
        {
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    /// <summary>
    /// The attributes of one layout element.
    /// </summary>
    class AttributeSet : IAttributeSet
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly XElement element;

        internal AttributeSet(XElement element)
        {
            this.element = element;
        }

        internal string Android(string name)
        {
            return Device.Resources.Resolve(element.Attribute(AndroidNs + name)?.Value);
        }

        internal string Custom(string name)
        {
            return element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.Namespace != AndroidNs)?.Value;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// The device is 360 x 640 dp at density 2.
        /// </summary>
        public float Density { get; } = 2f;
        public int WidthPixels { get; } = 720;
        public int HeightPixels { get; } = 1280;
    }
}
