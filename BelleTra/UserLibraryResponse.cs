/*
 * Parses a UserLibrary response into its library id and the ids of its tracks. The LibraryId
 * attribute on the root is required: without it the call returns false. Each SimpleTrack child is
 * filled into a temporary MSTrack, and only its MsId, boxed as a long, is added to Tracks.
 */
using System;
using System.Collections;

using System.Xml;




namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
    public class UserLibraryResponse : OpenStrandsResponse
	{

		#region Response Headers

		public long LibraryId
        {
            get
            {
                return libId;
            }
        }


		public ArrayList Tracks
        {
            get
            {
                return tracks;
            }
        }


		#endregion

		#region Member Variables

		private long libId = -1;
		private ArrayList tracks = null;

		#endregion


		public UserLibraryResponse() : base()
		{
			tracks = new ArrayList();

		}

		#region Resposne Options

		public override bool SetResponseData(string response)
		{

			if (!base.SetResponseData(response))
			{
				return false;
			}

			if (!root.Name.Equals("UserLibrary"))
			{
				return false;
			}


			//Read LibraryId
			string att = root.GetAttribute("LibraryId");
			if (att != null && !att.Equals(string.Empty))
			{
				libId = System.Convert.ToInt64(att);
			}
			else
			{
				return false;
			}
		
	

			foreach (XmlElement elem in root.ChildNodes)
			{
				if (elem.Name.Equals("SimpleTrack"))
				{
                    WelriRia.MSTrack track = new WelriRia.MSTrack(false);

					// The fill result is not checked, so every SimpleTrack child adds an id even
					// if the fill failed.
					TrackFromSimpleTrackElement(elem, track);

					tracks.Add(track.MsId);

				}
				
			}

			return true;
		}
		



		#endregion


    }
}
