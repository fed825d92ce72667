using System;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace WelriRia
{
   /// <summary>
   /// MSUtility is a collection of generic useful methods called from 
   /// all over Seltemex.  Also, it contains some constants which can
   /// be used throughout the application.
   /// </summary>
   public class MSUtility
   {
      // the windows language codes for each supported language
      private const int LANG_ENG = 1033;
      /// <summary>
      /// GetLangCode and GetSupportedLang must stay inverse mappings of these codes, with English
      /// as the fallback in both directions.
      /// </summary>
      private const int LANG_ESP = 1034;
      private const int LANG_GER = 1031;
      private const int LANG_FRE = 1036;

      /// <summary>
      /// Converts a DateTime object into the number of milliseconds elapsed
      /// since January 1, 0001 12:00 am
      /// </summary>
      /// <param name="dateTime"></param>
      /// <returns>The elapsed milliseconds</returns>
      public static long GetMilliseconds(DateTime dateTime)
      {
         // A tick is 100 ns, so 10000 ticks make one millisecond; 1 second is 10,000,000 ticks and
         // gives 1000.
         return dateTime.Ticks / 10000;
      }

      /// <summary>
      /// Converts the username and password into the Base64 encoding of the ASCII bytes of the concatenated username:password string
      /// </summary>
      /// <param name="userName"></param>
      /// <param name="password"></param>
      /// <returns></returns>
      public static string CreateAuthString(string userName, string password)
      {
         string authStr = null;
         string userAndPass = null;
         userAndPass = userName + ":" + password;
         // ASCII turns any non-ASCII character into '?'. For "a:b" the result is "YTpi".
         authStr = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(userAndPass));
         return authStr;
      }

      /// <summary>
      /// Attempts to truncate the text so that it will fit within the maximum bounds of
      /// the given label.
      /// </summary>
      /// <param name="label"></param>
      /// <param name="text"></param>
      public static void AddAndTruncateText(Label label, string text)
      {
         Font ft = label.Font;
         Rectangle rect = label.ClientRectangle;
         int charsFitted = 0;
         using (Graphics cg = label.CreateGraphics())
         {
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.Trimming = StringTrimming.EllipsisCharacter;
            int llinesFilled = 0;
            // NoWrap keeps the measurement to one line, so charsFitted counts the characters that
            // fit across the client width.
            cg.MeasureString(text, ft, (SizeF)rect.Size, stringFormat, out charsFitted, out llinesFilled);
         }
         // When the text is cut, "..." is added after the fitted characters rather than replacing
         // any of them.
         label.Text = text.Substring(0, charsFitted) + (charsFitted < text.Length ? "..." : "");
      }

      /// <summary>
      /// Launch user default browser and navigate to specified url
      /// </summary>
      /// <param name="url"></param>
      public static void LaunchUrl(string url)
      {
         try
         {
            // A null or empty url does nothing, and any exception from Process.Start is swallowed,
            // so callers get no signal of failure.
            if ((url != null) && (!(url.Equals(string.Empty))))
            {
               Process.Start(url);
            }
            return;
         }
         catch
         {
            return;
         }
      }

      /// <summary>
      /// Launch user default browser and navigate to specified url
      /// </summary>
      /// <param name="baseUrl">the url to which the email and hashed password are appended</param>
      /// <param name="email"></param>
      /// <param name="password"></param>
      public static void LaunchUrl(string baseUrl, string email, string password)
      {
         // Empty arguments make this a no-op; a null argument throws here instead.
         if (baseUrl.Equals(String.Empty) || email.Equals(String.Empty) || password.Equals(String.Empty))
         {
            return;
         }
         // Create the MD5 hashing service
         // and hash the password using MD5

         MD5 md5Hasher = new MD5CryptoServiceProvider();
         // The 16 hash bytes become 32 lowercase hex characters, since "x2" pads, e.g. byte 10
         // gives "0a".
         byte[] hashedDataBytes = md5Hasher.ComputeHash(System.Text.Encoding.ASCII.GetBytes(password));

         String[] hexaDecimal = new String[16];
         String hexString = string.Empty;

         for (int i = 0; i < hashedDataBytes.Length; i++)
         {
            hexaDecimal[i] = hashedDataBytes[i].ToString("x2");
            hexString += hexaDecimal[i];
         }

         // The values are appended with '&', so baseUrl must already hold a query part. The email
         // is not escaped.
         baseUrl = baseUrl + "&email=" + email + "&info=" + hexString;
         // Let the default browser handle this url
         LaunchUrl(baseUrl);
      }

      /// <summary>
      /// Returns the windows language code for the SupportedLang
      /// </summary>
      /// <param name="language"></param>
      /// <returns></returns>
      public static int GetLangCode(SupportedLang language)
      {
         switch (language)
         {
            case SupportedLang.ENGLISH:
               {
                  return LANG_ENG;
               }

            case SupportedLang.SPANISH:
               {
                  return LANG_ESP;
               }

            case SupportedLang.GERMAN:
               {
                  return LANG_GER;
               }

            case SupportedLang.FRENCH:
               {
                  return LANG_FRE;
               }

            default:
               {
                  return LANG_ENG;
               }
         }
      }

      /// <summary>
      /// Returns the SupportedLang for the given windows language code
      /// </summary>
      /// <param name="langCode"></param>
      /// <returns></returns>
      public static SupportedLang GetSupportedLang(int langCode)
      {
         switch (langCode)
         {
            case LANG_ENG:
               {
                  return SupportedLang.ENGLISH;
               }

            case LANG_ESP:
               {
                  return SupportedLang.SPANISH;
               }

            case LANG_GER:
               {
                  return SupportedLang.GERMAN;
               }

            case LANG_FRE:
               {
                  return SupportedLang.FRENCH;
               }

            default:
               {
                  return SupportedLang.ENGLISH;
               }
         }
      }

      /// <summary>
      /// Gets the location of the iTunes Library file in the 
      /// my music directory.  If the file does not exist
      /// at the location, empty string is returned.
      /// </summary>
      /// <returns></returns>
      public static string GetiTunesLibraryFilePath()
      {
         string filePath = string.Empty;
         filePath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\iTunes\\iTunes Music Library.xml";
         if (File.Exists(filePath))

            return filePath;
         else
            return string.Empty;
      }

      /// <summary>
      /// Method returns the amount of time in milliseconds that has elapsed since
      /// 1970-01-01 00:00:00 GMT.
      /// </summary>
      /// <param name="toConvert"></param>
      /// <returns></returns>
      public static long ConvertDateToJavaDate(DateTime toConvert)
      {
         // Both epochs are Unspecified, and ToUniversalTime treats them as local, so epochDiff is
         // the local UTC offset in force on 1970-01-01, not on the date of toConvert. In UTC+1,
         // 1970-01-01 01:00 gives 0.
         System.DateTime localEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
         System.DateTime gmtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToUniversalTime();
         System.TimeSpan epochDiff = localEpoch - gmtEpoch;
         System.TimeSpan diff = toConvert - localEpoch - epochDiff;
         double ellapsedMillis = diff.TotalMilliseconds;
         // Convert.ToInt64 rounds sub-millisecond remainders to the nearest whole number instead
         // of truncating.
         return (System.Convert.ToInt64(ellapsedMillis));
      }

      /// <summary>
      /// This method encodes a string to be used inside a mailto: href,
      /// specifically the subject and/or the body 
      /// 
      /// &amp;     is encoded to   %26
      /// ?     is encoded to   %3F
      /// </summary>
      /// <param name="toEnc"></param>
      /// <returns></returns>
      public static string MailtoEncode(string toEnc)
      {
         // Only '&' and '?' are encoded; spaces, '%' and other characters pass through unchanged.
         toEnc = toEnc.Replace("&", "%26");
         toEnc = toEnc.Replace("?", "%3F");
         return toEnc;
      }

      /// <summary>
      /// This method encodes a string to be used inside a .NET
      /// forms label.  Ofter in .NET at least,
      /// an ampersand will create an access key, so
      /// we have to take care that the string # of
      /// ampersands is doubled.
      /// </summary>
      /// <param name="toEnc"></param>
      /// <returns></returns>
      public static string LabelEncode(string toEnc)
      {
         // "Rock & Roll" becomes "Rock && Roll", which the label shows with a single ampersand.
         toEnc = toEnc.Replace("&", "&&");
         return toEnc;
      }

      /// <summary>
      /// Message fields are represented in milliseconds since 1970, as a string.
      /// This method parses this and returns a DateTime object
      /// </summary>
      /// <param name="serverString"></param>
      /// <returns></returns>
      public static DateTime DateTimeFromServerString(string serverString)
      {
         // Null, empty and non-numeric input all give DateTime.MinValue, so callers cannot tell
         // them apart.
         if (serverString == null || serverString.Length == 0)
         {
            return DateTime.MinValue;
         }
         DateTime localEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
         DateTime gmtEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToUniversalTime();
         TimeSpan epochDiff = localEpoch - gmtEpoch;
         //The message field is a Java representation of time 
         //in milliseconds, we need to convert it so it can be sucked in
         double msgMillis = 0;
         try
         {
            msgMillis = Convert.ToDouble(serverString);
         }
         catch
         {
            // can be null for a message that hasn't been received
            return DateTime.MinValue;
         }

         // The milliseconds count from the 1970 epoch, and the result is shifted to local time by
         // the 1970 offset; "0" in UTC-5 gives 1969-12-31 19:00.
         localEpoch = localEpoch.AddMilliseconds(msgMillis);
         return localEpoch.Add(epochDiff);
      }

      /// <summary>
      /// Special method to convert from Coordinated Universal Time to current system time, 
      /// including DST if present on the system.  This method will also work on DateTimes
      /// that have already been converted to local time.
      /// </summary>
      /// <param name="gmtTime"></param>
      /// <returns></returns>
      public static DateTime ConvertFromGMT(DateTime gmtTime)
      {
         // The offset added is the one in force in 1970, whatever the Kind or date of gmtTime.
         DateTime localEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
         DateTime gmtEpoch = localEpoch.ToUniversalTime();
         TimeSpan epochDiff = localEpoch - gmtEpoch;
         return gmtTime.Add(epochDiff);
      }

      /// <summary>
      /// Sets up the detail URLs for a MSTrack.  Sometimes, the music service which found
      /// it has an absolute detail URL scheme, in that case, that detail URL will continue
      /// to be used.
      /// </summary>
      /// <param name="track"></param>
      /// <param name="detailAlbumUrl"></param>
      /// <param name="detailArtistUrl"></param>
      public static void FixTrackURLs(MSTrack track, string detailAlbumUrl, string detailArtistUrl)
      {
         // A null track is ignored, but Album and Artist must be non-null. Orphan ids keep their
         // existing ContentURI.
         if (track != null)
         {
            if (!(MSItem.isOrphanMsId(track.Album.MsId)))
            {
               track.Album.ContentURI = detailAlbumUrl + track.Album.MsId;
            }
            if (!(MSItem.isOrphanMsId(track.Artist.MsId)))
            {
               track.Artist.ContentURI = detailArtistUrl + track.Artist.MsId;
            }
         }
      }

      /// <summary>
      /// Returns null on any failure, including a malformed uri, a 10 second timeout or data that
      /// is not an image.
      /// </summary>
      public static Image GetImageFromURI(string uri, int desiredWidth, int desiredHeight)
      {
         Size desiredSize = new Size(desiredWidth, desiredHeight);
         Bitmap albumArt = null;

         const int TIMEOUT = 10000; // millis

         try
         {
            // Check if the URL is valid
            new Uri(uri);

            // Create a web request, default timeout is too large
            System.Net.WebRequest webReq = System.Net.WebRequest.Create(uri);
            webReq.Timeout = TIMEOUT;
            // Get the response
            System.Net.WebResponse webResp = webReq.GetResponse();
            // Convert the image URL to a System.Drawing.Image by using the IO stream
            albumArt = new Bitmap(100,100);
            albumArt = (Bitmap)Bitmap.FromStream(webResp.GetResponseStream());
            // Close up the response
            webResp.Close();
            // If it was successful, resize the image to the desired size
            if (albumArt != null)
               albumArt = new Bitmap(albumArt, desiredSize);
         }
         catch
         {
         }
         return albumArt;
      }

      /// <summary>
      /// gets the timezone
      /// </summary>
      /// <returns></returns>
      public static string GetTimeZone()
      {
         // Returns the 1970 local UTC offset as TimeSpan text, e.g. "01:00:00" or "-05:00:00".
         DateTime localEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
         DateTime gmtEpoch = localEpoch.ToUniversalTime();
         TimeSpan epochDiff = localEpoch - gmtEpoch;
         return epochDiff.ToString();
      }

      /// <summary>
      /// Masks the value of the first "&amp;password=" up to the next '&amp;' or the end.
      /// "a=1&amp;password=x&amp;b=2" becomes "a=1&amp;password=PASSWORD&amp;b=2". A password as
      /// the first parameter, with no leading '&amp;', is not matched.
      /// </summary>
      public static string RemoveUserPassword(string input)
      {
         string result = input;
         string passwordMarker = "&password=";
         int index = input.IndexOf(passwordMarker);
         if (index >= 0)
         {
            index = Math.Min(index + passwordMarker.Length, input.Length);
            int endIndex = input.IndexOf('&', index);
            if (endIndex >= 0)
            {
               endIndex = Math.Min(endIndex, input.Length);
            }
            else
            {
               endIndex = input.Length;
            }
            result = input.Substring(0, index) + "PASSWORD" + input.Substring(endIndex);
         }
         return result;
      }
   }
}
