/*
 * Wraps a concrete audio backend with a repeating timer. Play starts the backend and then the
 * timer, Stop and Pause halt both, and each tick raises OnUpdate with the current TimeRate.
 * Subclasses supply playback through the abstract members. They must call InvokeOnComplete when
 * playback ends, which stops the timer through the handler added in the constructor.
 */
using Android.Media;
using Android.Content.Res;
using System.Timers;
using Android.App;

namespace Ixtelio
{
	public abstract class BaseAudioPlayer
	{
		public delegate void UpdateAction(BaseAudioPlayer player, float timeRate);
		public delegate void CompleteAction(BaseAudioPlayer player);

		System.Timers.Timer timer;

		public abstract bool IsPlaying { get; }
		public abstract float TimeRate { get; }
		public abstract double Time { get; }
		public abstract double Length { get; }

		protected abstract void _Play(bool reset);
		protected abstract void _Stop();
		protected abstract void _Pause();

		/// <summary>
		/// The default interval of 1000 / 15.0 is about 66.7 ms, which gives roughly 15 updates per
		/// second.
		/// </summary>
		public BaseAudioPlayer(string fileName, double timerInterval = 1000 / 15.0)
		{
            this.FileName = fileName;

			// 終了時にタイマーを止める。
			this.OnComplete += player =>
			{
				this.StopTimer();
			};

			// tick指定可能なタイマを作成
			this.timer = new System.Timers.Timer(timerInterval);
			this.timer.Enabled = false;
			this.timer.AutoReset = true;
			// Elapsed runs on a thread-pool thread, so OnUpdate handlers are not on the UI thread.
			// The event is copied to a local first, so an unsubscribe between the null check and
			// the call cannot null it.
			this.timer.Elapsed += (object sender, ElapsedEventArgs e) =>
			{
				var onUpdate = this.OnUpdate;
				if (onUpdate != null)
				{
					// タイマーが呼ばれたタイミングで指定済み関数を呼び出す
					onUpdate(this, this.TimeRate);
				}
			};
		}

        public string FileName { get; protected set; }

		public event BaseAudioPlayer.UpdateAction OnUpdate;
		public event BaseAudioPlayer.CompleteAction OnComplete;
		
		public void Play(bool reset = false)
		{
			this._Play(reset);
			this.StartTimer();
		}
		public void Stop()
		{
			this._Stop();
			this.StopTimer();
		}
		public void Pause()
		{
			this._Pause();
			this.StopTimer();
		}

		private void StartTimer()
		{
			if (this.timer != null)
			{
				this.timer.Enabled = true;
				this.timer.AutoReset = true;
			}
		}
		
		private void StopTimer()
		{
			if (this.timer != null)
			{
				this.timer.Stop();
			}
		}
		protected void InvokeOnComplete()
		{
			var onComplete = this.OnComplete;
			if (onComplete != null)
			{
				onComplete(this);
			}
		}
	}
}
