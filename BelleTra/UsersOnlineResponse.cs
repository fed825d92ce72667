/*
 * Builds a map from user id to an online flag out of an OnlineUserList response. Each OnlineUser
 * child with a UserId attribute and exactly one Status descendant adds an entry; users with zero
 * or several Status elements are left out.
 */
using System;
using System.Collections;

using System.Xml;



namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
    public class UsersOnlineResponse : OpenStrandsResponse
    {
        /// <summary>
        /// Keys are boxed long user ids and values are boxed bools.
        /// </summary>
        public Hashtable OnlineMap
        {
            get
            {
                return onlineMap;
            }
        }

        private Hashtable onlineMap = null;

        public UsersOnlineResponse()
            : base()
        {
            onlineMap = new Hashtable();
        }


        public override bool SetResponseData(string response)
        {

            if (!base.SetResponseData(response))
            {
                return false;
            }

            if (!root.Name.Equals("OnlineUserList"))
            {
                return false;
            }



            foreach (XmlElement elem in root.ChildNodes)
            {
                if (elem.Name.Equals("OnlineUser"))
                {

                    string att = elem.GetAttribute("UserId");

                    if (att != null)
                    {
                        long userID = System.Convert.ToInt64(att);

                        XmlNodeList statusNodes = elem.GetElementsByTagName("Status");
                        if ((statusNodes != null) && (statusNodes.Count == 1))
                        {
                            bool status = false;
                            string temp = statusNodes[0].InnerText.Trim();
                            // Only the trimmed text Online, matched case-sensitively, gives true;
                            // Offline, online or anything else gives false.
                            if (temp.Equals("Online"))
                            {
                                status = true;
                            }
                            // Hashtable.Add throws ArgumentException on a repeated UserId, so a
                            // duplicate user ends the parse with an exception instead of replacing
                            // the entry.
                            onlineMap.Add(userID, status);


                        }

                    }

                }

            }
            return true;
        }
    }

	
}
