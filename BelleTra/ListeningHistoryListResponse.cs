/*
 * Parses a ListeningHistoryList reply into a table keyed by user id. Each ListeningHistory child
 * is re-serialized with OuterXml and handed to its own ListeningHistoryResponse, and that user's
 * track id list is stored.
 */
using System;
using System.Collections;
using System.Xml;
using WelriRia;

namespace BelleTra
{
	public class ListeningHistoryListResponse : OpenStrandsResponse
	{
		public Hashtable HistoryList { get { return historyList; } }

		private Hashtable historyList = null;
		public ListeningHistoryListResponse()
		{
			historyList = new Hashtable();
		}

		public override bool SetResponseData(string response)
		{
			if (!base.SetResponseData(response))
			{
				return false;
			}
			if (!root.Name.Equals("ListeningHistoryList"))
			{
				return false;
			}
			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("ListeningHistory"))
				{
					ListeningHistoryResponse history = new ListeningHistoryResponse();
					if (history.SetResponseData(elem.OuterXml))
					{
						// Hashtable.Add throws ArgumentException if two histories carry the same
						// user id.
						this.historyList.Add(history.UserId, history.TrackIds);
					}
				}
			}
			return true;
		}
	}
}
