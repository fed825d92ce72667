// Music library of the media-player stand-ins (Microsoft.MediaPlayer.Interop, iTunesLib): every track of
// stubs/data/catalogue.xml (the catalogue the web-service stand-in serves too; the build copies it next to the
// program), with its file placed in the user's music folder.
using System;
using System.IO;
using System.Xml;

namespace PlayerStandIns
{
	internal class Catalogue
	{
		/// <summary>The Track elements of the catalogue, in file order; a track's file missing from the music folder is made (empty).</summary>
		public static XmlNodeList Tracks()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml"));
			XmlNodeList tracks = doc.SelectNodes("/Catalogue/Track");
			foreach (XmlElement track in tracks)
			{
				if (File.Exists(Location(track)))
					continue;
				Directory.CreateDirectory(Path.GetDirectoryName(Location(track)));
				File.Create(Location(track)).Close();
			}
			return tracks;
		}

		/// <summary>Full path of a track's File attribute, under the music folder.</summary>
		public static string Location(XmlElement track)
		{
			return Path.Combine(MusicFolder, track.GetAttribute("File"));
		}

		public static string MusicFolder
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic); }
		}
	}
}
