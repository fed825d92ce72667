/*
 * Parses a ContactList XML reply into contact objects, building on the XML loading and user
 * parsing of its base classes. SetResponseData loads the document through the base chain. It then
 * turns each Contact child into an MSContact through ContactFromElement, which copies profile
 * fields from a nested User element and maps the status text.
 */
using System;
using System.Collections;
using System.Xml;
using WelriRia;

namespace BelleTra
{
	public class ContactListResponse : UserListResponse
	{
		public ArrayList Contacts { get { return contacts; } }

		private ArrayList contacts = null;

		public ContactListResponse()
		{
			contacts = new ArrayList();
		}

		public override bool SetResponseData(string response)
		{
			// The base call is what parses the text and sets root; its result is ignored because
			// UserListResponse returns false for any root other than UserList.
			base.SetResponseData(response);

			if (root == null)
			{
				return false;
			}
			if (!root.Name.Equals("ContactList"))
			{
				return false;
			}
			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("Contact"))
				{
					// A contact whose user does not share a profile comes back null and is
					// skipped.
					MSContact contact = ContactFromElement(elem);
					if (contact != null)
					{
						this.contacts.Add(contact);
					}
				}
			}
			return true;
		}

		private MSContact ContactFromElement(XmlElement elem)
		{
			MSContact contact = new MSContact();

			string id = elem.GetAttribute("UserId");
			if (id != null && !id.Equals(string.Empty))
				contact.MsId = Convert.ToInt64(id);
			XmlNodeList elements = elem.GetElementsByTagName("User");
			// GetElementsByTagName searches all descendants and exactly one match is required;
			// zero or several leave these fields at their defaults.
			if (elements.Count == 1)
			{
				MSUser user = UserFromElement((XmlElement)elements[0]);
				if (user != null)
				{
					if (!user.ShareProfile)
					{
						// If this is not a shared user, don't add them as a contact.
						return null;
					}
					contact.Alias = user.Alias;
					contact.Country = user.Country;
					contact.PicturePath = user.PicturePath;
					contact.PictureThumbnailPath = user.PictureThumbnailPath;
					contact.ContentURI = user.ContentURI;
					contact.Online = user.Online;
					contact.LastActivityTime = user.LastActivityTime;
				}
			}
			
			// The indexer takes the first direct Status child, not the online/offline Status
			// inside User. The comparisons are exact and case-sensitive, so "Accepted" maps to
			// UNKNOWN.
			string status = elem["Status"].InnerText;
			if (status.Equals("pending"))
			{
				contact.ContactStatus = MSContact.Status.PENDING;
			}
			else if (status.Equals("requested"))
			{
				contact.ContactStatus = MSContact.Status.REQUESTED;
			}
			else if (status.Equals("accepted"))
			{
				contact.ContactStatus = MSContact.Status.APPROVED;
			}
			else if (status.Equals("denied"))
			{
				contact.ContactStatus = MSContact.Status.REJECTED;
			}
			else if (status.Equals("removed"))
			{
				contact.ContactStatus = MSContact.Status.REMOVED;
			}
			else
			{
				contact.ContactStatus = MSContact.Status.UNKNOWN;
			}
			
			elements = elem.GetElementsByTagName("Message");
			if (elements.Count == 1)
				contact.RequestMessage = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("Email");
			if (elements.Count == 1)
				contact.Email = elements[0].InnerText.Trim();
			elements = elem.GetElementsByTagName("AIMMessengerAlias");
			if (elements.Count == 1)
			{
				contact.MessengerClient = MSContact.MessengerType.AIM;
				// Removes the "AIM " prefix and trims, e.g. "AIM bob " becomes "bob".
				contact.MessengerId = elements[0].InnerText.Replace("AIM ", string.Empty).Trim();
			}

			return contact;
		}
	}
}
