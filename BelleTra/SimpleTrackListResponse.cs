/*
 * Parses a SimpleTrack list in one of two modes. If the tracks list already holds MSTrack objects,
 * as when passed in through the second constructor, the elements fill those objects in order.
 * Otherwise a new MSTrack, or an MSRecTrack when CreateRecTracks was set beforehand, is built and
 * added for each SimpleTrack element.
 */
using System;
using System.Collections;

using System.Xml;

namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
public class SimpleTrackListResponse : OpenStrandsResponse
{
	public ArrayList Tracks
    {
        get
        {
            return tracks;
        }
    }


	



    private ArrayList tracks = null;

    private bool createRecTracks = false;
    public bool CreateRecTracks
    {
        set
        {
            createRecTracks = value;
        }
    }


	public SimpleTrackListResponse() : base()
	{
		tracks = new ArrayList();

    }

    /// <summary>
    /// Keeps a reference to the caller's list rather than a copy, so filled tracks are visible to
    /// the caller through its own list.
    /// </summary>
    public SimpleTrackListResponse(ArrayList tracks) : base()
    {
        this.tracks = tracks;

    }


	public override bool SetResponseData(string response)
	{

		if (!base.SetResponseData(response))
		{
			return false;
		}

		if (!root.Name.Equals("SimpleTrackList"))
		{
			return false;
		}

        //Special case for if the tracks ArrayList field has some MSTrack postions to be filled.
        if (tracks.Count > 0)
        {

            int trackIndex = 0;
            // i walks the XML children and trackIndex walks the existing tracks; both advance
            // together, so any non-SimpleTrack child also uses up a track slot.
            for (int i = 0; (trackIndex < tracks.Count && (i < root.ChildNodes.Count)); i++, trackIndex++)
            {
                System.Xml.XmlElement elem = (System.Xml.XmlElement)root.ChildNodes[i];
                if (elem.Name.Equals("SimpleTrack"))
                {
                    WelriRia.MSTrack currentRecTrack = ((WelriRia.MSTrack)tracks[trackIndex]);
                    // When filling fails, the same element is tried against the following tracks;
                    // for example, with three tracks, if slot 0 fails and slot 1 succeeds, the
                    // next element goes to slot 2.
                    while (!TrackFromSimpleTrackElement(elem, currentRecTrack) && ++trackIndex < tracks.Count)
                    {
                        currentRecTrack = ((WelriRia.MSTrack)tracks[trackIndex]);
                    }
                }
            }
        }
        else
        {

            foreach (XmlElement elem in root.ChildNodes)
            {
                if (elem.Name.Equals("SimpleTrack"))
                {
                    if (createRecTracks)
                    {
                        WelriRia.MSRecTrack recTrack = new WelriRia.MSRecTrack();
                        TrackFromSimpleTrackElement(elem, recTrack);
                        tracks.Add(recTrack);
                    }
                    else
                    {
                        WelriRia.MSTrack track = new WelriRia.MSTrack(false);
                        TrackFromSimpleTrackElement(elem, track);
                        tracks.Add(track);
                    }
                }

            }

            return true;

        }
        return true;
	}

}
}
