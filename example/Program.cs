using System;

using Android.Runtime;

namespace Ixtelio.Example
{
    /// <summary>
    /// Plays the Android host: boots the app on the console device, which starts the launcher
    /// activity and then takes device commands from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Device.Boot(typeof(Ixtelio.Const).Assembly);
            Device.Run(Console.In);
        }
    }
}
