using Android.Content;
using Android.Media;

namespace Ixtelio.Droid
{
	/// <summary>
	/// Plays a talk's voice from raw/voice with Android's MediaPlayer.
	/// </summary>
	public class AudioPlayer : BaseAudioPlayer
	{
		MediaPlayer player;

		public AudioPlayer(Context context, string fileName) : base(fileName)
		{
			this.player = new MediaPlayer();
			this.player.SetDataSource(context, Android.Net.Uri.Parse(CommonPath.BuildSignpostVoiceFilePath(fileName)));
			this.player.Prepare();
			// 終わったら頭に戻しておき、次の再生を最初から始める。
			this.player.Completion += (sender, e) =>
			{
				this.player.SeekTo(0);
				this.InvokeOnComplete();
			};
		}

		public override bool IsPlaying
		{
			get { return this.player.IsPlaying; }
		}

		/// <summary>
		/// 0 when the length is not known.
		/// </summary>
		public override float TimeRate
		{
			get { return this.Length > 0 ? (float)(this.Time / this.Length) : 0f; }
		}

		/// <summary>
		/// 再生位置（秒）
		/// </summary>
		public override double Time
		{
			get { return this.player.CurrentPosition / 1000.0; }
		}

		/// <summary>
		/// 長さ（秒）
		/// </summary>
		public override double Length
		{
			get { return this.player.Duration / 1000.0; }
		}

		protected override void _Play(bool reset)
		{
			if (reset)
			{
				this.player.SeekTo(0);
			}
			this.player.Start();
		}

		/// <summary>
		/// MediaPlayer may only pause while started, so a player that is not playing is left as
		/// it is.
		/// </summary>
		protected override void _Pause()
		{
			if (this.player.IsPlaying)
			{
				this.player.Pause();
			}
		}

		/// <summary>
		/// Pauses and goes back to the start, so the player stays prepared for the next Play.
		/// </summary>
		protected override void _Stop()
		{
			this._Pause();
			this.player.SeekTo(0);
		}

		/// <summary>
		/// Stops and frees the MediaPlayer; the object is not used again afterwards.
		/// </summary>
		public void Release()
		{
			this.Stop();
			this.player.Release();
		}
	}
}
