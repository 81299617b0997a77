using System;
using Microsoft.Xna.Framework.Media;

namespace ExternalClasses.Sounds
{
	/// <summary>
	/// Spielt Musikdateien (.ogg) über den MediaPlayer ab; Menüaktionen rufen es per Name auf.
	/// </summary>
	public static class MusicPlayer
	{
		public static void Play(string file)
		{
			MediaPlayer.IsRepeating = true;
			MediaPlayer.Play(Song.FromUri(file, new Uri(file, UriKind.Relative)));
		}

		public static void Stop()
		{
			MediaPlayer.Stop();
		}
	}
}
