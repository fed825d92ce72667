/*
 * Base for the reply parsers: SetResponseData loads the XML text into a document and exposes its
 * root element to subclasses, which then check the root name and walk its children. The protected
 * helpers turn SimpleTrack and User elements into model objects. They read ids from attributes and
 * other fields from child elements, and set a field only when exactly one matching descendant
 * exists; otherwise the object keeps its default.
 */
using System;
using System.Xml;
using WelriRia;

namespace BelleTra
{
	public class OpenStrandsResponse
	{
		private XmlDocument doc = null;
		protected XmlElement root = null;

		public OpenStrandsResponse()
		{
		}

		public virtual bool SetResponseData(string response)
		{
			try
			{   
				doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the reply are not
				// fetched.
				doc.XmlResolver = null;
				doc.LoadXml(response);
				if (doc != null)
				{
					root = doc.DocumentElement;
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Xml.XmlException)
			{
				// Only malformed XML is caught; root keeps whatever an earlier call set.
				return false;
			}
		}

		protected bool TrackFromSimpleTrackElement(XmlElement elem, MSTrack track)
		{
			// -1 marks an unset id on both sides. Example: with track.MsId 5 and TrackId "7" this
			// returns false and leaves the track untouched, while track.MsId -1 accepts the
			// element and takes 7. A 5 against an element lacking TrackId (-1) also fails.
			long trackId = TrackIdFromSimpleTrackElement(elem);

			// If this element has a different track id, return false, can't use this.
			if ((track.MsId != -1L) && (track.MsId != trackId))
			{
				return false;
			}

			track.MsId = trackId;
				
			string id = elem.GetAttribute("AlbumId");
			if (id != null && !id.Equals(string.Empty))
				track.Album.MsId = Convert.ToInt64(id);

			id = elem.GetAttribute("ArtistId");
			if (id != null && !id.Equals(string.Empty))
				track.Artist.MsId = Convert.ToInt64(id);

			XmlNodeList elements = elem.GetElementsByTagName("TrackName");
			if (elements.Count == 1)
				track.Name = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("URI");
			if (elements.Count == 1)
				track.ContentURI = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("WmaClipURI");
			if (elements.Count == 1)
				track.ClipURI = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("AlbumName");
			if (elements.Count == 1)
				track.Album.Name = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("ArtistName");
			if (elements.Count == 1)
				track.Artist.Name = elements[0].InnerText.Trim();

			return true;
		}

		protected long TrackIdFromSimpleTrackElement(XmlElement elem)
		{
			long trackId = -1L;
			string id = elem.GetAttribute("TrackId");
			if (id != null && !id.Equals(string.Empty))
				trackId = Convert.ToInt64(id);

			return trackId;
		}

		protected MSUser UserFromElement(XmlElement elem)
		{
			MSUser user = new MSUser();
			XmlNodeList elements = elem.GetElementsByTagName("ShareProfile");
			if (elements.Count == 1)
			{
				// The check is case-insensitive after trimming, so "True" gives true and anything
				// else false; with no ShareProfile element the flag keeps its default.
				string share = elements[0].InnerText.Trim().ToLower();
				if (share.Equals("true"))
				{
					user.ShareProfile = true;
				}
				else
				{
					user.ShareProfile = false;
				}
			}
			
			string id = elem.GetAttribute("UserId");
			if (id != null && !id.Equals(string.Empty))
				user.MsId = Convert.ToInt64(id);
			elements = elem.GetElementsByTagName("Alias");
			if (elements.Count == 1)
				user.Alias = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("Country");
			if (elements.Count == 1)
				user.Country = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("Photo");
			if (elements.Count == 1)
				user.PicturePath = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("ThumbnailPhoto");
			if (elements.Count == 1)
				user.PictureThumbnailPath = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("URI");
			if (elements.Count == 1)
				user.ContentURI = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("Status");
			if (elements.Count == 1)
			{
				string status = elements[0].InnerText.Trim().ToLower();
				// Values other than online or offline leave Online unchanged.
				if (status.Equals("online"))
				{
					user.Online = true;
				}
				else if (status.Equals("offline"))
				{
					user.Online = false;
				}
			}
			elements = elem.GetElementsByTagName("LastActivity");
			if (elements.Count == 1)
				user.LastActivityTime = MSUtility.DateTimeFromServerString(elements[0].InnerText.Trim());

			return user;
		}
	}
}
