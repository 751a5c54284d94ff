// Stand-in for the Android platform: MediaPlayer, which times a sound file without playing it, written from the app's calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    /// <summary>
    /// Goes through Android's player states; while started, the position moves with a clock. Nothing
    /// is heard. Completion is raised on the UI thread when the position reaches the end.
    /// </summary>
    public class MediaPlayer : Java.Lang.Object
    {
        enum State { Idle, Initialized, Prepared, Started, Paused, Completed, End }

        readonly object gate = new object();
        readonly Stopwatch clock = new Stopwatch();
        State state = State.Idle;
        string file;
        int duration;
        int position;   // ms at the last start, pause or seek
        int run;        // changes whenever playback starts or ends, so an old completion post is dropped

        public event EventHandler Completion;

        public bool IsPlaying { get { lock (gate) { return state == State.Started; } } }

        public int CurrentPosition { get { lock (gate) { return Position; } } }

        /// <summary>In ms, from the WAV header; 0 before Prepare.</summary>
        public int Duration { get { lock (gate) { return duration; } } }

        int Position
        {
            get { return state == State.Started ? (int)Math.Min(duration, position + clock.ElapsedMilliseconds) : position; }
        }

        /// <summary>
        /// android.resource://&lt;package&gt;/raw/&lt;name&gt; is the file Resources/raw/&lt;name&gt;.&lt;ext&gt; in the app's folder; raw has no sub-folders.
        /// </summary>
        public void SetDataSource(Context context, Android.Net.Uri uri)
        {
            lock (gate)
            {
                Require("setDataSource", State.Idle);
                var segments = uri.PathSegments;
                string found = null;
                // Only an android.resource URI of the form raw/<name> for this app's own package
                // finds a file here. Android's player also takes file paths, content and http
                // URIs, and resource URIs that name the raw resource by its numeric id; in this
                // stub all of those throw FileNotFoundException.
                if (uri.Scheme == "android.resource" && uri.Authority == Device.PackageName && segments.Count == 2 && segments[0] == "raw")
                {
                    var dir = Path.Combine(Device.AppDir, "Resources", "raw");
                    found = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f)
                        .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == segments[1]) : null;
                }
                if (found == null)
                {
                    throw new FileNotFoundException("No resource found for " + uri, uri.ToString());
                }
                file = found;
                state = State.Initialized;
            }
        }

        public void Prepare()
        {
            lock (gate)
            {
                Require("prepare", State.Initialized);
                // Only a RIFF/WAVE file prepares in this stub. Android also prepares compressed
                // formats such as MP3 or Ogg, which fail the header check in WavDuration and throw
                // an IOException here.
                duration = WavDuration(file);
                position = 0;
                state = State.Prepared;
            }
        }

        /// <summary>Starts or resumes; after completion it plays again from the beginning.</summary>
        public void Start()
        {
            lock (gate)
            {
                Require("start", State.Prepared, State.Started, State.Paused, State.Completed);
                if (state == State.Started)
                {
                    return;
                }
                if (state == State.Completed && position >= duration)
                {
                    position = 0;
                }
                state = State.Started;
                clock.Restart();
                ScheduleCompletion();
            }
        }

        public void Pause()
        {
            lock (gate)
            {
                Require("pause", State.Started, State.Paused, State.Completed);
                if (state == State.Started)
                {
                    Halt(State.Paused);
                }
            }
        }

        public void SeekTo(int msec)
        {
            lock (gate)
            {
                Require("seekTo", State.Prepared, State.Started, State.Paused, State.Completed);
                position = Math.Max(0, Math.Min(msec, duration));
                if (state == State.Started)
                {
                    clock.Restart();
                    ScheduleCompletion();
                }
            }
        }

        public void Release()
        {
            lock (gate)
            {
                Halt(State.End);
            }
        }

        void Halt(State next)
        {
            position = Position;
            clock.Reset();
            state = next;
            run++;
        }

        void ScheduleCompletion()
        {
            int token = ++run;
            Device.Post(() => Complete(token), Math.Max(0, duration - Position));
        }

        void Complete(int token)
        {
            EventHandler handler;
            lock (gate)
            {
                if (token != run || state != State.Started)
                {
                    return;
                }
                if (Position < duration)
                {
                    // The post came before the clock reached the end.
                    ScheduleCompletion();
                    return;
                }
                Halt(State.Completed);
                handler = Completion;
            }
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every call made in a state that is not allowed throws here. Android's player throws
        /// IllegalStateException only for some calls, such as setDataSource and prepare. For
        /// others, such as start, pause and seekTo, it moves to its Error state and reports through
        /// the error listener.
        /// </summary>
        void Require(string call, params State[] allowed)
        {
            if (!allowed.Contains(state))
            {
                throw new InvalidOperationException(call + " called in state " + state);
            }
        }

        /// <summary>Length of the data chunk at the format's byte rate.</summary>
        static int WavDuration(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                var stream = reader.BaseStream;
                if (stream.Length < 12 || Tag(reader) != "RIFF" || reader.ReadInt32() == 0 || Tag(reader) != "WAVE")
                {
                    throw new IOException("Prepare failed.: not a WAV file: " + path);
                }
                int byteRate = 0;
                while (stream.Position + 8 <= stream.Length)
                {
                    var id = Tag(reader);
                    long size = reader.ReadUInt32();
                    if (id == "data" && byteRate > 0)
                    {
                        return (int)(Math.Min(size, stream.Length - stream.Position) * 1000 / byteRate);
                    }
                    var body = reader.ReadBytes((int)Math.Min(size + (size & 1), stream.Length - stream.Position));
                    if (id == "fmt " && body.Length >= 12)
                    {
                        byteRate = BitConverter.ToInt32(body, 8);
                    }
                }
                throw new IOException("Prepare failed.: no audio data in " + path);
            }
        }

        static string Tag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
