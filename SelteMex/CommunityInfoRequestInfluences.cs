/*
 * Specializes the community user request for influences: the user list comes from
 * BelleTramunication.GetInfluences with the data manager's product string and credentials, and the
 * reported type is INFLUENCE.
 */
using System.Collections;
using BelleTra;
using WelriRia;

namespace SelteMex
{
    public class CommunityInfoRequestInfluences : CommunityInfoRequestUsers
    {
        public CommunityInfoRequestInfluences(CommandClientMSUserList client, DataManager data)
            : base(client, data)
        {
            ;
        }

        protected override ArrayList GetUserList()
        {
            ArrayList retvalue = null;
            // Unlike the contacts call, GetInfluences takes no extra flag; the result is whatever
            // it writes to the out parameter.
            BelleTramunication.GetInfluences(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, out retvalue);
            return retvalue;
        }

        protected override MSUser.UserType GetUserType()
        {
            return MSUser.UserType.INFLUENCE;
        }
    }
}
