/*
 * Abstract contract for image sources: Select reports a Result and an object through a callback,
 * and Save writes to a given path.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Provider;


namespace Ixtelio
{
    public abstract class ImageClientBase
    {
        public enum Result
        {
            Select,
            Cancel,
            Inavailable,
        }

        public abstract void Select(Action<Result, object> onSelect);
        public abstract void Save(string path);
    }
}
