/*
 * Reads per-track tag lists: each TagList child becomes an MSTrack whose id comes from the TrackId
 * attribute and whose tags come from reparsing that child with a TagListResponse.
 * CreatePersonalTags, set before parsing, decides both the tag type built and whether the tags
 * land in PersonalTags or CommunityTags.
 */
using System;
using System.Collections;

using System.Xml;



namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
    public class TagListListResponse : OpenStrandsResponse
    {
        public ArrayList Tracks
        {
            get
            {
                return tracks;
            }
        }


        private ArrayList tracks = null;

        private bool createPersonalTags = false;
        public bool CreatePersonalTags
        {
            set
            {
                createPersonalTags = value;
            }
        }


        public TagListListResponse() : base()
        {
            tracks = new ArrayList();
        }


        public override bool SetResponseData(string response)
        {

            if (!base.SetResponseData(response))
            {
                return false;
            }

            if (!root.Name.Equals("TagListList"))
            {
                return false;
            }


            WelriRia.MSTrack track;
            string id;

            foreach (XmlElement elem in root.ChildNodes)
            {
                if (elem.Name.Equals("TagList"))
                {
                    track = new WelriRia.MSTrack(false);
                    id = elem.GetAttribute("TrackId");
                    if (id != null && !id.Equals(string.Empty))
                    {
                        track.MsId = System.Convert.ToInt64(id);
                    }

                    TagListResponse tagListResp = new TagListResponse();
                    // The flag is copied into the nested parser so the tag objects it builds match
                    // the property they are stored in.
                    tagListResp.CreatePersonalTags = createPersonalTags;
                    if (tagListResp.SetResponseData(elem.OuterXml))
                    {
                        if (createPersonalTags)
                            track.PersonalTags = tagListResp.Tags;
                        else
                            track.CommunityTags = tagListResp.Tags;
                    }

                    // Only tracks with an MsId other than -1 are kept, whether or not their tags
                    // parsed; a failed tag parse just leaves both tag properties as the track had
                    // them.
                    if (track.MsId != -1)
                        tracks.Add(track);

                }

            }
            return true;
        }


    }
}
