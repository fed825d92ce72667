/*
 * Parses a UserList reply into MSUser objects and keeps only users who share their profile, unless
 * SaveShareFlag was set beforehand.
 */
using System;
using System.Collections;
using System.Xml;
using WelriRia;

namespace BelleTra
{
	public class UserListResponse : OpenStrandsResponse
	{
		public ArrayList Users { get { return users; } }
		public bool SaveShareFlag { set { saveShareFlag = value; } }

		private ArrayList users = null;
		private bool saveShareFlag = false;

		public UserListResponse()
		{
			users = new ArrayList();
		}

		public override bool SetResponseData(string response)
		{
			if (!base.SetResponseData(response))
			{
				return false;
			}
			if (!root.Name.Equals("UserList"))
			{
				return false;
			}
			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("User"))
				{
					MSUser user = UserFromElement(elem);
					if (user != null)
					{
						// The flag is read during parsing, so it has to be set before
						// SetResponseData is called; while it is false, a user with ShareProfile
						// false is dropped.
						if (saveShareFlag || user.ShareProfile)
						{
							this.users.Add(user);
						}
					}
				}
			}
			return true;
		}
	}
}
