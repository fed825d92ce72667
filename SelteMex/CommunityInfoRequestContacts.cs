/*
 * Specializes the community user request for contacts: the user list comes from
 * BelleTramunication.GetContacts with the data manager's product string and credentials, and the
 * reported type is CONTACT.
 */
using System.Collections;
using BelleTra;
using WelriRia;

namespace SelteMex
{
    public class CommunityInfoRequestContacts : CommunityInfoRequestUsers
    {
        public CommunityInfoRequestContacts(CommandClientMSUserList client, DataManager data)
            : base(client, data)
        {
            ;
        }

        protected override ArrayList GetUserList()
        {
            ArrayList retvalue = null;
            // The result is whatever GetContacts writes to its out parameter; the fourth argument
            // is always true here.
            BelleTramunication.GetContacts(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, true, out retvalue);
            return retvalue;
        }

        protected override MSUser.UserType GetUserType()
        {
            return MSUser.UserType.CONTACT;
        }
    }
}
