/*
 * Shows one entry of a community user's track history as a row of the base panel. GetTrack picks
 * the DataManager list that matches the user's type (contacts, influences or listening). It finds
 * the user in that list by MsId and returns the item at this row's index in that entry's
 * TrackHistory. The lookups read myDataMan, so the base InitControl must run before the base calls
 * GetTrack.
 */
using System;
using System.Windows.Forms;
using System.Collections;

using WelriRia;


namespace SelteMex
{
	/// <summary>
	/// Summary description for CommunityTrackRow.
	/// </summary>
	public class CommunityTrackRow: SelteMexTrackRow
	{
		/// <summary>
		/// The user whose history this row shows; only its MsId and Type are read here, and the
		/// track itself comes from the matching list entry.
		/// </summary>
		MSUser contact = null;
		
		/// <summary>
		/// row goes to the base, where it becomes the index into the found entry's TrackHistory.
		/// </summary>
		public CommunityTrackRow(MSUser contact, int row): base(row)
		{
			this.contact = contact;
		}
		//---------------------------
		protected override void InitHandlers()
		{

		}

		//---------------------------
		protected override MSTrack GetTrack()
		{
			// With no user, or a type other than the three handled, the row gets no track and the
			// base hides its controls.
			if(contact==null)
				return null;

			if(contact.Type==MSUser.UserType.CONTACT)
			{
				return GetContactTrack();
			}
			else if(contact.Type==MSUser.UserType.INFLUENCE)
			{
				return GetInfluencesTrack();
			}
			else if(contact.Type==MSUser.UserType.LISTENING)
			{
				return GetListenerTrack();
			}
			else
				return null;
		}
		//----------------------------
		protected virtual MSTrack GetContactTrack()
		{
			MSTrack track = null;
			//need to find track
			ArrayList contactList = myDataMan.ContactList;
			int rowIndex = ContactListContainsContact(contactList,contact);
			if(rowIndex>-1)
			{
				// The stored list entry, not the contact passed in, supplies the history, and for
				// contacts it is cast to MSContact; for example, row 2 yields the third item of
				// that entry's TrackHistory.
				track =  (MSTrack)((MSContact)contactList[rowIndex]).TrackHistory[index];
			}

			return track;
		}
		//----------------------------
		protected virtual MSTrack GetInfluencesTrack()
		{
			MSTrack track = null;
			//need to find track
			ArrayList influencesList = myDataMan.InfluenceList;
			int rowIndex = ListContainsContact(influencesList,contact);
			if(rowIndex>-1)
			{
				track =  (MSTrack)((MSUser)influencesList[rowIndex]).TrackHistory[index];
			}
			return track;
		}
		//----------------------------
		protected virtual MSTrack GetListenerTrack()
		{
			MSTrack track = null;
			//need to find track
			ArrayList listeningList = myDataMan.ListeningList;
			int rowIndex = ListContainsContact(listeningList,contact);
			if(rowIndex>-1)
			{
				track =  (MSTrack)((MSUser)listeningList[rowIndex]).TrackHistory[index];
			}
			return track;
		}
		//----------------------------------
		#region protected int ListContainsContact( ArrayList contactsList, MSUser contact )
		protected int ListContainsContact( ArrayList contactsList, MSUser contact )
		{
			if(contact==null)
			{
				return -1;
			}

			//must search
			int contactIndex = -1;
			// Linear scan that returns the first position whose MsId matches, or -1 if none does,
			// which includes an empty list.
			for(int i=0;i<contactsList.Count;i++)
			{
				MSUser test = (MSUser)contactsList[i];
				if(contact.MsId==test.MsId)
				{
					contactIndex = i;
					break;
				}
			}

			return contactIndex;
		}
		#endregion
		//----------------------------------
		#region protected int ContactListContainsContact( ArrayList contactsList, MSUser contact )
		protected int ContactListContainsContact( ArrayList contactsList, MSUser contact )
		{
			if(contact==null)
			{
				return -1;
			}

			//must search
			int contactIndex = -1;
			for(int i=0;i<contactsList.Count;i++)
			{
				MSUser test = (MSUser)contactsList[i];
				if(contact.MsId==test.MsId)
				{
					contactIndex = i;
					break;
				}
			}

			return contactIndex;
		}
		#endregion
		

	}
}
