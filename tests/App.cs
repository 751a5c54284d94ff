using System;
using System.IO;
using System.Reflection;
using System.Threading;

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
        /// The splash's delay and the voice's timer run on the thread pool, which starts with one
        /// thread a core; more threads keep them on time on a small machine. One boot past the splash
        /// warms the code up, so that each test's `wait 1500` is a user's.
        /// </summary>
        static App()
        {
            ThreadPool.SetMinThreads(16, 16);
            var warm = new App();
            for (int i = 0; i < 100 && !warm.Output.Contains("start: MainActivity"); i++)
            {
                warm.Do("wait 50");
            }
        }

        /// <summary>
        /// A new HOME is a first run; the same HOME again is a restart of the app.
        /// </summary>
        public App(string home = null)
        {
            Home = home ?? Directory.CreateTempSubdirectory("ixtelio").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Device.Boot(typeof(Const).Assembly, output);
            // The app keeps one DataManager a process; a restart makes a fresh one. The splash does
            // not use it, and it needs the booted Application.Context.
            typeof(DataManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public string Home { get; }

        /// <summary>
        /// Booted and past the splash: the main screen, with the tutorial over it on a first run.
        /// </summary>
        public static App Started(string home = null)
        {
            var app = new App(home);
            app.Do("wait 1500");
            return app;
        }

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
