using System;
using System.Collections;
using System.Net;
using System.Text; 
using System.Xml;
using System.IO;
using WelriRia;
using System.Configuration;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace BelleTra
{
    #region TrustAllCertificatePolicy class
// this is our helper class for TLS handshake
// only certificates that passed validation are accepted
public class TrustAllCertificatePolicy : ICertificatePolicy
{
    public TrustAllCertificatePolicy()
    {}

    public bool CheckValidationResult(ServicePoint sp,
                                                          X509Certificate cert,
                                                          WebRequest req,
                                                          int problem)
    {
        return problem == 0;
    }
}
#endregion
	
	#region OpenStrandsRequest
	public class OpenStrandsRequest
	{	
		private const string OS_BASE_URL = "https://www.openstrands.com/";		
		private static readonly string baseUrl = ConfigurationSettings.AppSettings["ServerUrl"] ?? OS_BASE_URL; // a ServerUrl app setting replaces the built-in base URL; read once, like the User-Agent
		private const string CONTENT_TYPE = "application/x-www-form-urlencoded; charset=ISO-8859-1";
		private const string METHOD = "POST";
		public const int TIMEOUT = 20000;
				
		private const string SUB_ID = "YOUR_SUBSCRIBER_ID";
        /// <summary>
        /// These fields are static. The User-Agent is built for the first request and reused by
        /// every later one in the process, so a changed ClientVersion setting or language shows
        /// only after a restart.
        /// </summary>
        private static string userAgent = null;
        /// <summary>
        /// Proxy credentials are static too, so once they are entered every request built
        /// afterwards uses them. They are used only when both are non-null.
        /// </summary>
        private static string proxyUserName = null;
        private static string proxyPassword = null;
        private HttpWebRequest request = null;
		private StringBuilder postData = null;
		
		public OpenStrandsRequest(string urlEndpoint,string appId)
		{
			// Create request and set initial request contents
			request = (HttpWebRequest)WebRequest.Create(baseUrl + urlEndpoint);
            request.ContentType = CONTENT_TYPE;
			request.Method = METHOD;	
			request.Timeout = TIMEOUT;
			request.ContentLength = 0;
            
            // Create the user agent
            if(userAgent == null)
            {                
                // Example: appId "App" with ClientVersion "1.2" on XP in English gives "App/1.2
                // (Windows; WinXP; en-US)".
                userAgent = appId;
                userAgent += "/" + ConfigurationSettings.AppSettings["ClientVersion"];

                userAgent += " ";
                userAgent += CreateOSVersionString();
            }				                
            request.UserAgent = userAgent;

            // Set the proxy, if one exists                   
            WebProxy proxy = WebProxy.GetDefaultProxy();

            NetworkCredential credCache = null;
            // Until credentials have been entered, the proxy gets the credential produced from an
            // empty NetworkCredential. The first 407 then brings up the prompt in GetResponse.
            if(proxyUserName == null || proxyPassword == null)
            {
                credCache = new NetworkCredential();
                credCache = credCache.GetCredential(proxy.Address, "");
            }
            else
            {
                credCache = new NetworkCredential(proxyUserName, proxyPassword);
            }
                        
            request.Proxy = proxy;       
            request.Proxy.Credentials = credCache;

			// Set initial post data
			postData = new StringBuilder(1000); // initial size 1000
			// Every body starts with these two pairs, so each later pair is appended with a
			// leading "&". The User-Agent is url-encoded, so "App/1.2 (..." is sent as
			// "App%2f1.2+(...".
			postData.Append("subscriberId=" + SUB_ID + "&application=" + HttpUtility.UrlEncode(userAgent, Encoding.GetEncoding(1252)));	// always 					
		}
		
		public OpenStrandsRequest(string urlEndpoint,string appId,string userName,string password) : this(urlEndpoint, appId)
		{	
			// set initial post data
			userName = HttpUtility.UrlEncode(userName, Encoding.GetEncoding(1252));
            password = HttpUtility.UrlEncode(password, Encoding.GetEncoding(1252));
			// Credentials go in already encoded, after the base fields. The request log passes
			// through RemoveUserPassword.
			postData.Append("&username=" + userName + "&password="+password); // Always add			
		}		

		#region get responses
		public ResponseStatus GetResponse()
		{			
			string response = String.Empty;
			return GetResponse(out response);
		}
		/// <summary>
		/// Populates the response object with expected information given the response from the server
		/// from this request.
		/// </summary>
		/// <param name="response">The response object should be instantiated but contain no information.
		/// It will be filled with expected response information if the response is well formed, and from
		/// the operation specified by this request object.</param>
		/// <returns></returns>
		public ResponseStatus GetResponse(OpenStrandsResponse response)
		{
			String resp = String.Empty;
			ResponseStatus status = GetResponse(out resp);
			
			// If valid and response length is greater than 0, populate response data
			if(status == ResponseStatus.SUCCESS && resp != null && resp.Length > 0)
			{
				if(!response.SetResponseData(resp))
				{
					status = ResponseStatus.BADRESPONSE;
				}				
			}
			return status;
		}

		/// <summary>
		/// Sends the post data, retrying the stream write up to three times, then reads the whole
		/// reply as code page 1252 text. A WebException becomes a status (BADREQUEST, TIMEOUT or
		/// ERROR). Other exception types propagate.
		/// </summary>
		public ResponseStatus GetResponse(out string response)
		{
			ResponseStatus status = ResponseStatus.ERROR;
			HttpWebResponse res = null;
			response = String.Empty;

			Stream reqStream = null;
			string debugPostData = postData.ToString();

            MSLogger.debug("-----Start Request-----");
            MSLogger.debug("Sending Request to: " + request.RequestUri.ToString());
            MSLogger.debug("Request data: " + MSUtility.RemoveUserPassword(debugPostData));
            MSLogger.debug("-----End Request-----");
			
			try
			{			
				
				if(MSItem.hasContent(debugPostData))
				{					                                                        
                    #region Write the request stream
					int tryCount = 0;
					// Each failed write rebuilds the HttpWebRequest, because a request whose
					// stream has already been requested can't be sent again. The copy keeps the
					// URI, content type, method, timeout, user agent and proxy (with any
					// credentials just entered), and nothing else. A failure on the third try
					// throws instead.
					while(tryCount < 3)		// Retry 3 times
					{
						tryCount++;
						try
						{
							byte[] bytePostData = Encoding.GetEncoding(1252).GetBytes(debugPostData);
							// ContentLength must be set from the encoded byte count before
							// GetRequestStream opens the stream. Code page 1252 uses one byte per
							// character, so "a=1&b=2" gives 7.
							request.ContentLength = bytePostData.Length;

							reqStream = request.GetRequestStream();
							reqStream.Write(bytePostData, 0, bytePostData.Length);
							reqStream.Flush();
							// Mono sends the request only when the response is asked for, so a
							// proxy's 407 comes from here rather than from GetRequestStream.
							res = (HttpWebResponse)request.GetResponse();
							break;
						}
						catch(ObjectDisposedException exc) // bug in .NET framework can result in a request getting disposed of before sending
						{
                            MSLogger.warn("-----Start Exception-----");
                            MSLogger.warn(exc.ToString());
                            MSLogger.warn("Attempting again");
                            MSLogger.warn("-----End Exception-----");
							if(tryCount >= 3)
							{
								// The switch below has no case for CacheEntryNotFound, so
								// exhausting the retries ends as ResponseStatus.ERROR.
								throw new WebException("Hit limit for trying to write request stream", WebExceptionStatus.CacheEntryNotFound);
							}
							
							// re-create the request
							HttpWebRequest newRequest = (HttpWebRequest)WebRequest.Create(request.RequestUri);
							newRequest.ContentType = CONTENT_TYPE;
							newRequest.Method = METHOD;	
							newRequest.Timeout = TIMEOUT;
							newRequest.ContentLength = 0;
							newRequest.UserAgent = request.UserAgent;
                            newRequest.Proxy = request.Proxy;

							// cleanup request stream
							if(reqStream != null)
							{
								reqStream.Close();
								reqStream = null;
							}

							request = null;
							request = newRequest;
						}
						catch(WebException wex)	// Also can get weird errors trying to write to the request stream natively
						{
							// Once the stream is written, the failure is GetResponse's. It goes on as it
							// came unless it is a proxy's 407 with tries left.
							if(reqStream != null && (tryCount >= 3 || wex.Response == null || ((HttpWebResponse)wex.Response).StatusCode != HttpStatusCode.ProxyAuthenticationRequired))
							{
								throw;
							}
                            MSLogger.warn("-----Start Exception-----");
                            MSLogger.warn(wex.ToString());
                            MSLogger.warn("Attempting again");
                            MSLogger.warn("-----End Exception-----");

							if(tryCount >= 3)
							{
								throw new WebException("Hit limit for trying to write request stream, no ThreadPool threads available", WebExceptionStatus.CacheEntryNotFound);
							}

                            #region Proxy Authentication
                            // A proxy 407 arrives wrapped as the inner WebException of the one
                            // caught here or, from GetResponse, as this one itself. Only that case
                            // prompts the user; every other WebException just retries.
                            if(reqStream != null || (wex.InnerException != null && wex.InnerException.GetType() == typeof(WebException)))
                            {
                                // This is the exepected exception - make it a WebException and process
                                WebException innerExc = reqStream != null ? wex : (WebException)wex.InnerException;

                                // If we get a 407 error, we need to update command line
                                if(innerExc.Response != null && ((HttpWebResponse)innerExc.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                                {
                                    if(RunningOnXP())
                                    {
                                        // CREDUI_INFO
                                        ProxyCredentialMgmt.CREDUI_INFO credUIInfo = new ProxyCredentialMgmt.CREDUI_INFO();
				                                        
                                        // The dialog always appears and offers to save. Because
                                        // confirmation is expected, ConfirmCredentials must be
                                        // called afterwards with true or false to decide whether
                                        // saved credentials are kept.
                                        ProxyCredentialMgmt.CREDUI_FLAGS credUIFlags = ProxyCredentialMgmt.CREDUI_FLAGS.SHOW_SAVE_CHECK_BOX | ProxyCredentialMgmt.CREDUI_FLAGS.ALWAYS_SHOW_UI | ProxyCredentialMgmt.CREDUI_FLAGS.EXPECT_CONFIRMATION | ProxyCredentialMgmt.CREDUI_FLAGS.GENERIC_CREDENTIALS;

                                        string user = String.Empty;
                                        string pw = String.Empty;
                                        bool save = true;

                                        ProxyCredentialMgmt.CredUIReturnCodes dlgResult 
                                            = ProxyCredentialMgmt.PromptForCredentials(
                                            ref credUIInfo, 
                                            ((WebProxy)request.Proxy).Address.Host, 
                                            0, 
                                            ref user, 
                                            ref pw, 
                                            ref save, 
                                            credUIFlags);


                                        // If user has hit OK, confirm credentials with dialog
                                        if(dlgResult == ProxyCredentialMgmt.CredUIReturnCodes.NO_ERROR)
                                        {
                                            // Stored statically so that requests built later start
                                            // with these credentials instead of prompting again.
                                            proxyUserName = user;
                                            proxyPassword = pw;

                                            // Confirm credentials
                                            ProxyCredentialMgmt.ConfirmCredentials(((WebProxy)request.Proxy).Address.Host, true);
                                            // Also set on the current proxy object, which the
                                            // rebuilt request below shares.
                                            request.Proxy.Credentials = new NetworkCredential(user, pw);
                                        }
                                        else
                                        {  
                                            tryCount = 3;   // End the loop
                                            ProxyCredentialMgmt.ConfirmCredentials(((WebProxy)request.Proxy).Address.Host, false);                                                                                        
                                            // Thrown from inside the catch, so it leaves the retry
                                            // loop and reaches the outer handler, which reports
                                            // ERROR.
                                            throw new WebException("Proxy Authentication Failed");
                                        }
                                    }
                                    else
                                    {   // 98/ME
                                        ProxyAuth pa = new ProxyAuth();
                                        pa.Text = "Connect to Proxy";
                                        DialogResult result = pa.ShowDialog();
                                        
                                        // On cancel the credentials stay as they were, and the
                                        // next attempt goes out with the old ones.
                                        if(result == DialogResult.OK)
                                        {
                                            request.Proxy.Credentials = new NetworkCredential(pa.userName, pa.password);
                                            proxyUserName = pa.userName;
                                            proxyPassword = pa.password;
                                        }
                                    }
                                }
                            }
                            #endregion
							
							// re-create the request
							HttpWebRequest newRequest2 = (HttpWebRequest)WebRequest.Create(request.RequestUri);
							newRequest2.ContentType = CONTENT_TYPE;
							newRequest2.Method = METHOD;	
							newRequest2.Timeout = TIMEOUT;
							newRequest2.ContentLength = 0;
							newRequest2.UserAgent = request.UserAgent;
                            newRequest2.Proxy = request.Proxy;

							// cleanup request stream
							if(reqStream != null)
							{
								reqStream.Close();
								reqStream = null;
							}

							request = null;
							request = newRequest2;
						}
						catch(InvalidOperationException exc)
						{
                            MSLogger.warn("-----Start Exception-----");
                            MSLogger.warn(exc.ToString());
                            MSLogger.warn("Attempting again");
                            MSLogger.warn("-----End Exception-----");

							if(tryCount >= 3)
							{
								throw new WebException("Hit limit for trying to write request stream, no ThreadPool threads available", WebExceptionStatus.CacheEntryNotFound);
							}
							// re-create the request
							HttpWebRequest newRequest = (HttpWebRequest)WebRequest.Create(request.RequestUri);
							newRequest.ContentType = CONTENT_TYPE;
							newRequest.Method = METHOD;	
							newRequest.Timeout = TIMEOUT;
							newRequest.ContentLength = 0;
							newRequest.UserAgent = request.UserAgent;
                            newRequest.Proxy = request.Proxy;

							// cleanup request stream
							if(reqStream != null)
							{
								reqStream.Close();
								reqStream = null;
							}

							request = null;
							request = newRequest;
						}

					}                    
                                      
					#endregion
				}
				else
				{					
					request.ContentLength = 0;
					// Get the response        
					res = (HttpWebResponse)request.GetResponse();
				}
				TextReader reader = StreamReader.Synchronized(new StreamReader(res.GetResponseStream(), Encoding.GetEncoding(1252)));
				response = reader.ReadToEnd();
				reader.Close();
				reqStream.Close();
				status = ResponseStatus.SUCCESS;
			}
			catch(WebException wex)
			{
                MSLogger.warn("-----Start Response-----");
                MSLogger.warn("Response from: " + request.RequestUri.ToString());
                MSLogger.warn("Response status: " + wex.Status);
                MSLogger.debug("Request data: " + MSUtility.RemoveUserPassword(debugPostData));
                MSLogger.warn("-----End Response-----");

				switch(wex.Status)
				{
					// ProtocolError covers any HTTP error status, including a 407 that outlived
					// the retries, and all of them map to BADREQUEST.
					case WebExceptionStatus.ProtocolError:	// 400 request from client
						status = ResponseStatus.BADREQUEST;
						break;
					case WebExceptionStatus.Timeout:
						status = ResponseStatus.TIMEOUT;
						break;
					default:
						status = ResponseStatus.ERROR;
						break;
				}
			}
			finally
			{
				// Runs after an exception too, so the response and the request stream are released
				// on every path.
				if(res != null)
				{
					res.Close();
				}
				if(reqStream != null)
				{
					reqStream.Close();
				}
			}		
			
			return status;
		}
		#endregion

		#region Methods to add data to the post data
		// add ids to post data
		public void AddIdsToPostData(String param, ArrayList ids)
		{
			// Each element is unboxed as long, so the list must hold boxed longs. A boxed int
			// throws InvalidCastException.
			foreach(long id in ids)
			{					
				AddToPostData(param, id);
			}			
		}

		// add encoded strings to post data, i.e. search terms
		public void AddEncodedStringsToPostData(String param, ArrayList objs)
		{			
			foreach(object obj in objs)
			{
				AddToPostData(param, HttpUtility.UrlEncode(obj.ToString(), Encoding.GetEncoding(1252)));
			}
		}

		// add strings to post data, we have assumed in this app that strings are encoded, i.e. playlist names
		public void AddStringsToPostData(String param, ArrayList objs)
		{			
			// Values are appended unchanged, so callers must pass them already url-encoded. A raw
			// '&' or '=' would split the pair.
			foreach(object obj in objs)
			{
				AddToPostData(param, obj.ToString());
			}
		}

		// add track strings to post data		
		public void AddTrackStringsToPostData(String param, ArrayList tracks)
		{
			// Each part is url-encoded and then joined with literal pipes. Example: artist "A|B",
			// album "X", track "Y" are sent as "A.B|X|Y".
			foreach(MSTrack track in tracks)
			{
				// Remove pipe characters first from artist, album.
				// Will cause an incorrect set of values if pipe characters are not removed, since pipes are parsed
				// as delimiters in this case.
				string art = track.Artist.LocalName.Replace('|', '.');
				string alb = track.Album.LocalName.Replace('|', '.');
				string trk = track.LocalName.Replace('|', '.');
				
				AddParamValuePairToPostData(param, HttpUtility.UrlEncode(art, Encoding.GetEncoding(1252)) + "|" + HttpUtility.UrlEncode(alb, Encoding.GetEncoding(1252)) + "|" + HttpUtility.UrlEncode(trk, Encoding.GetEncoding(1252)));
			}
		}

		// add personal tags to post data
		public void AddPersonalTagStringsToPostData(String param, ArrayList personalTags)
		{
			foreach(MSPersonalTag tag in personalTags)
			{					
				string tgName = HttpUtility.UrlEncode(tag.Name, Encoding.GetEncoding(1252));
				AddParamValuePairToPostData(param, tgName);
			}
		}

		/// <summary>
		/// Adds a long to the post data
		/// </summary>
		/// <param name="param">The name of the parameter, i.e. userId</param>
		/// <param name="num">The value of the parameter to be encoded into string form, i.e. 29919827.  It will be urlencoded.</param>
		public void AddToPostData(String param, long num)
		{			
			AddParamValuePairToPostData(param, num.ToString());			
		}
		public void AddToPostData(String param, int num)
		{			
			AddParamValuePairToPostData(param, num.ToString());			
		}

		/// <summary>
		/// Adds a string to the post data
		/// </summary>
		/// <param name="param">The name of the parameter, i.e. searchText</param>
		/// <param name="val">The value of the parameter string, i.e. Jack Johnson.  It will be urlencoded.</param>
		public void AddToPostData(String param, String val)
		{			
			AddParamValuePairToPostData(param, HttpUtility.UrlEncode(val, Encoding.GetEncoding(1252)));			
		}

		/// <summary>
		/// Adds a boolean to the post data
		/// </summary>
		/// <param name="param">The name of the parameter, i.e. flag</param>
		/// <param name="val">The value of the parameter boolean, i.e. false</param>
		public void AddToPostData(String param, bool flag)
		{			
			// bool.ToString gives "True" or "False", and the value is sent lower-cased as "true"
			// or "false".
			AddParamValuePairToPostData(param, flag.ToString().ToLower());			
		}
		
		/// <summary>
		/// Add date to post data.
		/// </summary>
		/// <param name="time"></param>
		public void AddToPostData(string param, System.DateTime time)
		{
			AddParamValuePairToPostData(param, MSUtility.ConvertDateToJavaDate(time).ToString());
		}
		#endregion

        #region version string
        // Create the User-Agent for the request, to identify the server version, etc.
        private string CreateOSVersionString()
        {
            string osVersionStr = "(Windows; ";
            OperatingSystem os = Environment.OSVersion;

            switch(os.Platform)
            {
                case PlatformID.Win32Windows:
                    switch(os.Version.Minor)
                    {
                        case 0: // Win95
                            osVersionStr += "Win95;";
                            break;
                        case 10: // Win98
                            osVersionStr += "Win98;";
                            break;
                        case 90: // WinME
                            osVersionStr += "WinME;";
                            break;
                        default:
                            osVersionStr += "Unknown;";
                            break;
                    }
                    break;
                case PlatformID.Win32NT:
                    // Every 6.x version is reported as Longhorn; any other major version is
                    // reported as Unknown.
                    switch(os.Version.Major)
                    {
                        case 3:
                            osVersionStr += "WinNT3.51;";
                            break;
                        case 4:
                            osVersionStr += "WinNT4;";
                            break;
                        case 5: // Win2000 or WinXP
                            if(os.Version.Minor == 0)   // Win2000
                            {
                                osVersionStr += "Win2000;";
                            }
                            else if(os.Version.Minor == 1) // WinXP
                            {
                                osVersionStr += "WinXP;";
                            }
                            else if(os.Version.Minor == 2) // WinServer2003
                            {
                                osVersionStr += "WinServer03;";
                            }
                            else
                            {
                                osVersionStr += "Unknown;";
                            }
                            break;
                        case 6: // Longhorn
                            osVersionStr += "Longhorn;";
                            break;
                        default:
                            osVersionStr += "Unknown;";
                            break;
                    }                     
                    break; 
                default:
                    osVersionStr += "Unknown;";
                    break;
            }

            //////////////////////////////////
            // Include locale in version string
            SupportedLang locale;
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                key = key.OpenSubKey("SOFTWARE\\Galrotro\\MusicGuru");            

                if(key != null)
                {
                    // The Language value is read as a string, defaulting to "1033" when it is
                    // absent. A non-string or non-numeric value throws, and the catch falls back
                    // to EN_US.
                    locale = MSUtility.GetSupportedLang( Convert.ToInt32((string)key.GetValue("Language", "1033")) );
                }
                else
                {
                    locale = SupportedLang.ENGLISH;
                }                     
            }
            catch(Exception) // If we don't get it from registry, just set it as English, US
            {
                locale = SupportedLang.ENGLISH;
            }

            // Languages not listed fall back to en-US, so the string always ends with ")".
            switch(locale)
            {
                case SupportedLang.ENGLISH:
                    osVersionStr += " en-US)";
                    break;
                case SupportedLang.SPANISH:
                    osVersionStr += " es-ES)";
                    break;
                case SupportedLang.GERMAN:
                    osVersionStr += " de-DE)";
                    break;
                case SupportedLang.FRENCH:
                    osVersionStr += " fr-FR)";
                    break;
                default:
                    osVersionStr += " en-US)";
                    break;
            }

            return osVersionStr;
        }
        #endregion

        /// <summary>
        /// Neither the name nor the value is encoded here; callers pass encoded values.
        /// </summary>
        private void AddParamValuePairToPostData(string param, string val)
		{
			postData.Append("&" + param + "=" + val);			
		}             

        private bool RunningOnXP()
        {            
            bool xp = false;

            OperatingSystem os = Environment.OSVersion;
            if(os.Platform == PlatformID.Win32NT)
            {                
                if(os.Version.Major >= 5 && os.Version.Minor > 0)  // XP
                {
                    xp = true;
                }
            }

            return xp;
        }
	}
	#endregion

	#region OpenStrands Response handlers
	/// <summary>
	/// Turns a PlayEventList document into MSExternalTrackPlayed items. Events without a usable
	/// BeginTime, and (by default) events whose user doesn't share their profile, are left out
	/// without error.
	/// </summary>
	public class PlayEventListResponse : OpenStrandsResponse
	{		
		/// <summary>
		/// Write-only. Setting it to false keeps events whatever the user's sharing setting.
		/// </summary>
		public bool UserRequired
		{
			set
			{
				userRequired = value;
			}
		}

		// MS Results objects
		private ArrayList playEvents = null;				
		public ArrayList PlayEvents
		{
			get
			{
				return playEvents;
			}
		}
		
		// default to true since this is used by getPlayEventList
		private bool userRequired = true;		

		public PlayEventListResponse() : base()
		{						
			playEvents = new ArrayList();
		}
		
		public override bool SetResponseData(string response)
		{			
			// A well-formed reply with a different root element fails the whole parse, which
			// GetResponse reports as BADRESPONSE.
			if(!base.SetResponseData(response) || !root.Name.Equals("PlayEventList"))
			{
				return false;
			}

			MSExternalTrackPlayed trackPlayed;
			
			// search for playEvent elements
			foreach(XmlElement child in root.ChildNodes)
			{				
				if(child.Name.Equals("PlayEvent"))
				{
					trackPlayed = new MSExternalTrackPlayed();
					trackPlayed.UserPlayed = new MSUser();
					
					// Set the track and user ids
					string trackId = child.GetAttribute("TrackId");
					if(trackId != null && !trackId.Equals(String.Empty))
					{
						// Convert.ToInt64 throws FormatException on a non-numeric id. The
						// exception is not caught here.
						trackPlayed.TrackPlayed.MsId = Convert.ToInt64(trackId);
					}

					string userId = child.GetAttribute("UserId");
					if(userId != null && !userId.Equals(String.Empty))
					{
						trackPlayed.UserPlayed.MsId = Convert.ToInt64(userId);
					}

					// get begin and end times
					XmlNodeList nl = child.GetElementsByTagName("BeginTime");
					// The element must occur exactly once; zero or several leave the field unset.
					// GetElementsByTagName also matches deeper descendants.
					if(nl.Count == 1)
					{						
						trackPlayed.BeginTime = MSUtility.DateTimeFromServerString(nl[0].InnerText.Trim());
					}		
					
					// Only events whose BeginTime parsed to something other than DateTime.MinValue
					// are kept.
					if(!trackPlayed.BeginTime.Equals(DateTime.MinValue))
					{
						nl = child.GetElementsByTagName("EndTime");
						if(nl.Count == 1)
						{
							trackPlayed.EndTime = MSUtility.DateTimeFromServerString(nl[0].InnerText.Trim());
						}					

						// simple track
						nl = child.GetElementsByTagName("SimpleTrack");
						if(nl.Count == 1)
						{
							TrackFromSimpleTrackElement((XmlElement)nl[0], trackPlayed.TrackPlayed);
						}

						// When a user is required, events with no single User element, or whose
						// user doesn't share the profile, are dropped. The parsed user replaces
						// the id-only user set above.
						if(userRequired)
						{
							// get user and playlist
							nl = child.GetElementsByTagName("User");
							if(nl.Count == 1)
							{				
								trackPlayed.UserPlayed = UserFromElement((XmlElement)nl[0]);
								if(trackPlayed.UserPlayed.ShareProfile)
								{
									playEvents.Add(trackPlayed);
								}
							}					
						}				
						else
						{							
							playEvents.Add(trackPlayed);
						}
					}
				}
			}
			return true;
		}
	}

    #endregion
}
