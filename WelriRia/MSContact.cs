/*
 * Extends MSUser, typed as CONTACT, with contact status, email, request message and messenger
 * details.
 */
using System;

namespace WelriRia
{
	public class MSContact : MSUser
	{
		// Contact status
		public enum Status
		{
			/// <summary>
			/// Each status has an explicit number, with UNKNOWN as 0 and as the field's default.
			/// </summary>
			UNKNOWN = 0,
			PENDING = 1,
			REQUESTED = 2,
			APPROVED = 3,
			REJECTED = 4,
			REMOVED = 5
		}
		
		public enum MessengerType
		{
			UNKNOWN = 0,
			AIM = 1
		}

		private Status contactStatus = Status.UNKNOWN;
		public Status ContactStatus
		{
			get { return contactStatus; }
			set { contactStatus = value; }
		}

		private string email = string.Empty;
		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		private string requestMessage = string.Empty;
		public string RequestMessage
		{
			get { return requestMessage; }
			set { requestMessage = value; }
		}
		
		private string messengerId = string.Empty;
		public string MessengerId
		{
			get { return messengerId; }
			set { messengerId = value; }
		}
		
		private MessengerType messengerClient = MessengerType.UNKNOWN;
		public MessengerType MessengerClient
		{
			get { return messengerClient; }
			set { messengerClient = value; }
		}
		
		/// <summary>
		/// Passes CONTACT through MSUser(UserType), which also creates the empty track history.
		/// </summary>
		public MSContact() : base(UserType.CONTACT) {}

		/// <summary>
		/// Chains to MSUser.Equals, which checks id, name, content URI, alias and country, then
		/// adds email; a caller holding an MSBase reference reaches only the base comparison.
		/// </summary>
		public bool Equals(MSContact contact)
		{
			if (contact == null)
			{
				return false;
			}

			if (!base.Equals(contact))
			{
				return false;
			}
			
			if (email.Equals(contact.Email))
			{
				return true;
			}
			
			return false;			
		}		
	}
}
