using System;
using System.IO;
using Microsoft.Xna.Framework.Media;

namespace ExternalClasses.Sounds
{
	/// <summary>
	/// Spielt Musikdateien (.ogg, relativ zum Spielordner) über den MediaPlayer ab; Menüaktionen rufen es per Name auf.
	/// </summary>
	public static class MusicPlayer
	{
		public static void Play(string file)
		{
			MediaPlayer.IsRepeating = true;
			MediaPlayer.Play(Song.FromUri(file, new Uri(Path.Combine(AppContext.BaseDirectory, file))));
		}

		public static void Stop()
		{
			MediaPlayer.Stop();
		}
	}
}
