/*
 * Carries one community contact's details in an event: a numeric id, a nick and a contact type.
 * Any field that a constructor does not set keeps its default value.
 */
using System;

using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Summary description for CommunityContactEventArgs.
	/// </summary>
	public class CommunityContactEventArgs : EventArgs
	{
		/// <summary>
		/// The defaults -1, empty string and UNKNOWN stand for a field that no constructor filled
		/// in.
		/// </summary>
		private long msId = -1;
		private string nick = String.Empty;
		private MSUser.UserType contactType = MSUser.UserType.UNKNOWN;

		public long MSId
		{
			get { return msId; }
			set { msId = value; }
		}

		public string Nick
		{
			get { return nick; }
			set { nick = value; }
		}

		public MSUser.UserType ContactType
		{
			get { return contactType; }
			set { contactType = value; }
		}

		public CommunityContactEventArgs(long msId)
		{
			this.msId = msId;
		}

		public CommunityContactEventArgs(string nick)
		{
			this.nick = nick;
		}

		public CommunityContactEventArgs(MSUser.UserType contactType, string nick)
		{
			this.contactType = contactType;
			this.nick = nick;
		}

		public CommunityContactEventArgs(MSUser.UserType contactType,
			string nick,
			long msId)
		{
			this.contactType = contactType;
			this.nick = nick;
			this.msId = msId;
		}
	}
}
