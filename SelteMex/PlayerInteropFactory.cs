/*
 * Static helpers that decide which media player the client talks to at startup, sharing state only
 * through the settings object they receive. NeedToShowPlayerPrefs checks the registry's App Paths
 * entries against the installed flags in settings, updates those flags, and sets PreferredPlayer
 * when only one player is found. ShowPlayerPrompt asks the user only when no preference is stored.
 * ParseCommandLine reads a player choice from the first argument. CreatePlayerAccess builds the
 * access object from settings.PlayerType.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Handles translation of app-independent calls into app-specific calls
	/// </summary>
	public class PlayerInteropFactory
	{
		#region private members

		private const String PARAM_ITUNES = "itunes";
		private const String PARAM_WMP = "wmp";

		#endregion

		/// <summary>
		/// Returns true only when the detected players differ from the stored flags and both are
		/// now found, and it updates settings even when it returns false. For example, stored flags
		/// ITunesInstalled=false and WMPInstalled=true, with both keys present, update the flags
		/// and return true.
		/// </summary>
		public static bool NeedToShowPlayerPrefs (SelteMexSettings settings)
        {
            RegistryKey hklm = Registry.LocalMachine;
            RegistryKey keyForPath = hklm.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths");
            // If the App Paths key is missing, settings stay untouched and the result is false.
            if (keyForPath != null)
            {
                RegistryKey keyForITunes = keyForPath.OpenSubKey("iTunes.exe");
                bool itunesFound = (keyForITunes != null);
                RegistryKey keyForWMP = keyForPath.OpenSubKey("wmplayer.exe");
                bool wmpFound = (keyForWMP != null);
                // When nothing changed since the last run, PreferredPlayer is left exactly as
                // saved.
                if ((itunesFound != settings.ITunesInstalled || wmpFound != settings.WMPInstalled))
                {
                    settings.ITunesInstalled = itunesFound;
                    settings.WMPInstalled = wmpFound;
                    if (itunesFound && wmpFound)
                    {
                        return true;
                    }
                    else if (itunesFound)
                    {
                        settings.PreferredPlayer = PlayerType.ITUNES;
                    }
                    else if (wmpFound)
                    {
                        settings.PreferredPlayer = PlayerType.WMP;
                    }

                }
            }
            return false;
        }

        public static PlayerType ParseCommandLine(SelteMexSettings settings)
        {
            PlayerType result = PlayerType.ALL;

            String[] cmdArgs = Environment.GetCommandLineArgs();   
            // Element 0 is the program path, so only the first user argument is examined.
            if (cmdArgs.Length > 1)
            {
                // Matching ignores case and surrounding spaces, so " WMP " yields PlayerType.WMP;
                // any other text leaves ALL.
                String argString = cmdArgs[1].ToLower().Trim();
                if (argString.Equals(PARAM_ITUNES))
                {
                    result = PlayerType.ITUNES;
                }
                else if (argString.Equals(PARAM_WMP))
                {
                    result = PlayerType.WMP;
                }
            }
            return result;
        }

		public static PlayerType ShowPlayerPrompt (SelteMexSettings settings)
		{
            PlayerType result;
            if (settings.PreferredPlayer == PlayerType.ALL)
            {
                SelteMexPlayerPrompt playerPrompt = new SelteMexPlayerPrompt();
                playerPrompt.InitUI(settings);
                playerPrompt.TopMost = true;

                // ShowDialog blocks until the prompt closes, so PlayerChoice is read only after
                // the user answers.
                playerPrompt.ShowDialog();
                result = playerPrompt.PlayerChoice;
                // Without SaveChoice the choice applies to this run only, and the prompt appears
                // again next time.
                if (playerPrompt.SaveChoice)
                {
                    settings.PreferredPlayer = playerPrompt.PlayerChoice;
                }
            }
            else
            {
                result = settings.PreferredPlayer;
            }
            return result;
		}

		/// <summary>
		/// Any PlayerType other than ITUNES, including ALL, yields WMPAccess.
		/// </summary>
		public static PlayerAccess CreatePlayerAccess (SelteMexSettings settings, Form parentForm)
		{
			if (settings.PlayerType == PlayerType.ITUNES)
			{
				return new ITunesAccess(settings);
			}
            return new WMPAccess(settings, parentForm);
        }
	}
}
