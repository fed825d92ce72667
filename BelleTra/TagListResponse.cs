/*
 * Parses a TagList response into tag objects. After the base class parses the string and the root
 * is confirmed as TagList, each Tag child is built as an MSPersonalTag or an MSCommunityTag and
 * appended to Tags. The choice depends on CreatePersonalTags, which must be set before
 * SetResponseData. Community tags take an id, name, counts, URI and strength; personal tags take
 * only a name and URI.
 */
using System;
using System.Collections;

using System.Xml;


namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
    public class TagListResponse : OpenStrandsResponse
	{
		public ArrayList Tags
        {
            get
            {
                return tags;
            }
        }


		private ArrayList tags = null;

        private bool createPersonalTags = false;
        /// <summary>
        /// Write-only; TagListListResponse copies its own flag here before parsing.
        /// </summary>
        public bool CreatePersonalTags
        {
            set
            {
                createPersonalTags = value;
            }
        }

		public TagListResponse() : base()
		{
			tags = new ArrayList();
		}


		public override bool SetResponseData(string response)
		{

			if (!base.SetResponseData(response))
			{
				return false;
			}

			if (!root.Name.Equals("TagList"))
			{
				return false;
			}


			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("Tag"))
                {
                    if (createPersonalTags)
                        tags.Add(PersonalTagFromElement(elem));
                    else
                    tags.Add(CommunityTagFromElement(elem));

                }
				
			}
			return true;
		}


        /// <summary>
        /// Each child-element field is set only when exactly one matching descendant exists.
        /// </summary>
        private WelriRia.MSCommunityTag CommunityTagFromElement(XmlElement elem)
        {

            WelriRia.MSCommunityTag tag = new WelriRia.MSCommunityTag();
            string id = elem.GetAttribute("TagId");
            if (id != null && !id.Equals(string.Empty))
            {
                tag.MsId = System.Convert.ToInt64(id);
            }

            // GetAttribute returns an empty string for a missing attribute, so a tag without
            // TagName gets an empty Name.
            string att = elem.GetAttribute("TagName");
            if (att != null)
            {
                tag.Name = att;
            }


            XmlNodeList nodeList = elem.GetElementsByTagName("TrackOccurrences");
            if (nodeList.Count == 1)
            {
                // Blank text is skipped rather than converted, since Convert.ToInt32 throws on an
                // empty string; non-numeric text still throws.
                string temp = nodeList[0].InnerText.Trim();
                if (!temp.Equals(string.Empty))
                {
                    tag.TrackOccurrences = System.Convert.ToInt32(temp);
                }
            }

            nodeList = elem.GetElementsByTagName("PlaylistOccurrences");
            if (nodeList.Count == 1)
            {
                string temp = nodeList[0].InnerText.Trim();
                if (!temp.Equals(string.Empty))
                {
                    tag.PlaylistOccurrences = System.Convert.ToInt32(temp);
                }
            }

            
            nodeList = elem.GetElementsByTagName("URI");
            if (nodeList.Count == 1)
            {
                tag.ContentURI = nodeList[0].InnerText.Trim();
            }

            // The number in the Group element is stored as Strength, with the same blank-text rule
            // as the occurrence counts.
            nodeList = elem.GetElementsByTagName("Group");
            if (nodeList.Count == 1)
            {
                string temp = nodeList[0].InnerText.Trim();
                if (!temp.Equals(string.Empty))
                {
                    tag.Strength = System.Convert.ToInt32(temp);
                }
            }


            return tag;
        }

        private WelriRia.MSPersonalTag PersonalTagFromElement(XmlElement elem)
        {

            WelriRia.MSPersonalTag tag = new WelriRia.MSPersonalTag();
            // No TagId is read for personal tags, so their MsId stays as the constructor left it.
            string att = elem.GetAttribute("TagName");
            if (att != null)
            {
                tag.Name = att;
            }


            XmlNodeList nodeList = elem.GetElementsByTagName("URI");
            if (nodeList.Count == 1)
            {
                tag.ContentURI = nodeList[0].InnerText.Trim();
            }

            return tag;
        }


    }
}
