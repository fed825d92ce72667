/*
 * Parses one ListeningHistory element into a user id and the ordered list of its SimpleTrack ids;
 * it is used standalone or once per child by ListeningHistoryListResponse.
 */
using System;
using System.Collections;
using System.Xml;
using WelriRia;

namespace BelleTra
{
	public class ListeningHistoryResponse : OpenStrandsResponse
	{
		public long UserId { get { return userId; } }
		public ArrayList TrackIds { get { return trackIds; } }

		private long userId = -1L;
		private ArrayList trackIds = null;

		public ListeningHistoryResponse()
		{
			trackIds = new ArrayList();
		}

		public override bool SetResponseData(string response)
		{
			if (!base.SetResponseData(response))
			{
				return false;
			}

			if (!root.Name.Equals("ListeningHistory"))
			{
				return false;
			}

			string id = root.GetAttribute("UserId");
			// A history without a UserId attribute is rejected, and userId stays at -1.
			if (id == null || id.Equals(string.Empty))
				return false;

			userId = Convert.ToInt64(id);

			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("SimpleTrack"))
				{
					// A SimpleTrack that lacks a TrackId adds -1 to the list instead of being
					// skipped.
					TrackIds.Add(this.TrackIdFromSimpleTrackElement(elem));
				}
			}

			return true;
		}
	}
}
