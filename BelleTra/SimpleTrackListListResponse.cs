/*
 * Parses a list of track lists by handing each SimpleTrackList child, as its own XML text, to a
 * fresh SimpleTrackListResponse, so TrackLists ends up holding one track ArrayList per child that
 * parsed.
 */
using System;
using System.Collections;

using System.Xml;

namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
public class SimpleTrackListListResponse : OpenStrandsResponse
{
	public ArrayList TrackLists
    {
        get
        {
            return trackLists;
        }
    }

    private ArrayList trackLists = null;


	public SimpleTrackListListResponse() : base()
	{
		trackLists = new ArrayList();
    }


	public override bool SetResponseData(string response)
	{

		if (!base.SetResponseData(response))
		{
			return false;
		}

		if (!root.Name.Equals("SimpleTrackListList"))
		{
			return false;
		}


		foreach (XmlElement elem in root.ChildNodes)
		{
            if (elem.Name.Equals("SimpleTrackList"))
			{
                SimpleTrackListResponse resp = new SimpleTrackListResponse();
                // A child that fails to parse is skipped without failing the whole response.
                if (resp.SetResponseData(elem.OuterXml))
                    trackLists.Add(resp.Tracks);
			}
			
		}
		return true;
	}
}
}
