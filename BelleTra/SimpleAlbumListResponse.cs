/*
 * Turns an XML album-list response into MSAlbum objects. SetResponseData lets the base class parse
 * the string and set root, and rejects any root other than SimpleAlbumList. It then runs each
 * SimpleAlbum child through AlbumFromElement and appends the result to Albums. The list is created
 * once in the constructor, so a second successful call adds to the albums of the first.
 */
using System;
using System.Collections;

using System.Xml;

namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
public class SimpleAlbumListResponse : OpenStrandsResponse
{
	public ArrayList Albums
    {
        get
        {
            return albums;
        }
    }

    private ArrayList albums = null;


	public SimpleAlbumListResponse() : base()
	{
		albums = new ArrayList();
    }


	public override bool SetResponseData(string response)
	{

		if (!base.SetResponseData(response))
		{
			return false;
		}

		// A well-formed document with the wrong root still fails here and leaves Albums unchanged.
		if (!root.Name.Equals("SimpleAlbumList"))
		{
			return false;
		}


		foreach (System.Xml.XmlElement elem in root.ChildNodes)
		{
			if (elem.Name.Equals("SimpleAlbum"))
			{
                albums.Add(AlbumFromElement(elem));
			}
			
		}

		return true;
	}



    private WelriRia.MSAlbum AlbumFromElement(XmlElement elem)
    {

        WelriRia.MSAlbum album = new WelriRia.MSAlbum();
        // GetAttribute yields an empty string for a missing attribute, which the check skips; a
        // non-numeric id makes Convert.ToInt64 throw.
        string id = elem.GetAttribute("AlbumId");
        if (id != null && !id.Equals(string.Empty))
        {
            album.MsId = System.Convert.ToInt64(id);
        }

        id = elem.GetAttribute("ArtistId");
        if (id != null && !id.Equals(string.Empty))
        {
            album.Artist.MsId = System.Convert.ToInt64(id);
        }

        
        // GetElementsByTagName searches every descendant, so a field is set only when exactly one
        // such element exists; none or two leave it as the new MSAlbum had it.
        XmlNodeList nodeList = elem.GetElementsByTagName("AlbumName");
        if (nodeList.Count == 1)
        {
            album.Name = nodeList[0].InnerText.Trim();
        }


        nodeList = elem.GetElementsByTagName("ArtistName");
        if (nodeList.Count == 1)
        {
            album.Artist.Name = nodeList[0].InnerText.Trim();
        }

        nodeList = elem.GetElementsByTagName("Genre");
        if (nodeList.Count == 1)
        {
            album.Genre.Name = nodeList[0].InnerText.Trim();
        }


        nodeList = elem.GetElementsByTagName("Year");
        if (nodeList.Count == 1)
        {
            album.Year = System.Convert.ToInt32(nodeList[0].InnerText.Trim());
        }

        nodeList = elem.GetElementsByTagName("URI");
        if (nodeList.Count == 1)
        {
            album.ContentURI = nodeList[0].InnerText.Trim();
        }

        return album;
    }


}
}
