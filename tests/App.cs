using System;
using System.IO;
using System.Reflection;

using Android.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixtelio.Tests
{
    /// <summary>
    /// The app booted on the console device with HOME at a folder of its own, as a user starts it.
    /// </summary>
    public sealed class App
    {
        readonly StringWriter output = new StringWriter();

        /// <summary>
        /// A new HOME is a first run; the same HOME again is a restart of the app.
        /// </summary>
        public App(string home = null)
        {
            Home = home ?? Directory.CreateTempSubdirectory("ixtelio").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            // The app keeps one DataManager a process; a restart makes a fresh one.
            typeof(DataManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Device.Boot(typeof(Const).Assembly, output);
        }

        public string Home { get; }

        public string Output { get { return output.ToString(); } }

        /// <summary>
        /// Runs device commands and returns what they printed.
        /// </summary>
        public string Do(params string[] commands)
        {
            var start = output.GetStringBuilder().Length;
            foreach (var command in commands)
            {
                Assert.True(Device.Do(command));
            }
            return output.ToString().Substring(start);
        }

        public string Screen()
        {
            return Do("screen");
        }
    }
}
