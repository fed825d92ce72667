/*
 * Turns an XML artist-list response into MSArtist objects. After the base class parses the string,
 * a root other than SimpleArtistList is rejected. Each SimpleArtist child is converted by
 * ArtistFromElement and appended to Artists, which keeps growing across successful calls.
 */
using System;
using System.Collections;
using System.Xml;


namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
public class SimpleArtistListResponse : OpenStrandsResponse
{
	public ArrayList Artists
    {
        get
        {
            return artists;
        }
    }

    private ArrayList artists = null;

    

	public SimpleArtistListResponse() : base()
	{
        artists = new ArrayList();
    }


	public override bool SetResponseData(string response)
	{

		if (!base.SetResponseData(response))
		{
			return false;
		}

		if (!root.Name.Equals("SimpleArtistList"))
		{
			return false;
		}


		foreach (System.Xml.XmlElement elem in root.ChildNodes)
		{
			if (elem.Name.Equals("SimpleArtist"))
			{
				artists.Add(ArtistFromElement(elem));

			}
			
		}

		return true;
	}



    private WelriRia.MSArtist ArtistFromElement(XmlElement elem)
    {

        WelriRia.MSArtist artist = new WelriRia.MSArtist();
        // A missing ArtistId reads as an empty string and leaves MsId untouched; a non-numeric one
        // makes Convert.ToInt64 throw.
        string id = elem.GetAttribute("ArtistId");
        if (id != null && !id.Equals(string.Empty))
        {
            artist.MsId = System.Convert.ToInt64(id);
        }

        
        // Name and URI are set only when exactly one matching descendant element exists.
        XmlNodeList nodeList = elem.GetElementsByTagName("ArtistName");
        if (nodeList.Count == 1)
        {
            artist.Name = nodeList[0].InnerText.Trim();
        }


        nodeList = elem.GetElementsByTagName("URI");
        if (nodeList.Count == 1)
        {
            artist.ContentURI = nodeList[0].InnerText.Trim();
        }

        return artist;
    }


}
}
