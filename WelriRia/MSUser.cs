/*
 * Holds a user's profile and presence data on top of the MSBase identity: alias, country,
 * pictures, online and sharing flags, activity times and a track history list. Equals(MSUser) adds
 * alias and country to the base check.
 */
using System;

using System.Drawing;
using System.Collections;

namespace WelriRia
{
	public class MSUser : MSBase
	{
		public enum UserType
		{
			CONTACT,
			INFLUENCE,
			LISTENING,
			UNKNOWN
		}
		
		/// <summary>
		/// UserType members are numbered from 0 by position, so default(UserType) is CONTACT; the
		/// field starts at UNKNOWN (3) instead.
		/// </summary>
		private UserType type = UserType.UNKNOWN;
		public UserType Type
		{
			get { return type; }
			set { type = value; }
		}
		
		private string alias = string.Empty;
		public string Alias
		{
			get { return alias; }
			set { alias = value; }
		}

		private string country = string.Empty;
		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		/// <summary>
		/// Both constructors create an empty list here, but the setter may still store null.
		/// </summary>
		private ArrayList trackHistory = null;
		public ArrayList TrackHistory
		{
			get { return trackHistory; }
			set { trackHistory = value; }
		}

		private string picturePath = string.Empty;
		public string PicturePath
		{
			get { return picturePath; }
			set { picturePath = value; }
		}
		
		private string pictureThumbnailPath = string.Empty;
		public string PictureThumbnailPath
		{
			get { return pictureThumbnailPath; }
			set { pictureThumbnailPath = value; }
		}

		/// <summary>
		/// MSUser never disposes this image; whoever sets it keeps charge of its lifetime.
		/// </summary>
		private System.Drawing.Image pictureThumbnailImage = null;
		public System.Drawing.Image PictureThumbnailImage
		{
			get { return pictureThumbnailImage; }
			set { pictureThumbnailImage = value; }
		}

		private bool online = true;
		public bool Online
		{
			get { return online; }
			set { online = value; }
		}

		private bool shareProfile = false;
		public bool ShareProfile
		{
			get { return shareProfile; }
			set { shareProfile = value; }
		}
		
		/// <summary>
		/// Starts at DateTime.MinValue until a time is set, as does LastActivityTime.
		/// </summary>
		private DateTime whosListeningTrackPlayedTime = DateTime.MinValue;
		public DateTime WhosListeningTrackPlayedTime
		{
			get { return whosListeningTrackPlayedTime; }
			set { whosListeningTrackPlayedTime = value; }
		}

		private DateTime lastActivityTime = DateTime.MinValue;
		public DateTime LastActivityTime
		{
			get { return lastActivityTime; }
			set { lastActivityTime = value; }
		}
		
		public MSUser() : base()
		{
			trackHistory = new ArrayList();
		}

		public MSUser(UserType type) : this()
		{
			this.type = type;
		}
		
		public bool Equals(MSUser user)
		{
			if (user == null)
			{
				return false;
			}
			
			if (!base.Equals(user))
			{
				return false;
			}
			
			// Picture, online, sharing, time and history fields take no part in equality.
			if (alias.Equals(user.Alias) &&
				country.Equals(user.Country))
			{
				return true;
			}
			
			return false;			
		}
	}
}
