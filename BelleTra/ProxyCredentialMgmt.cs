/*
 * Calls the Windows credential dialog in credui.dll. PromptForCredentials sets the size of the
 * info structure and passes the caller's user and password in as starting text in fixed-capacity
 * buffers. It then writes what the user typed back through the ref parameters. ConfirmCredentials
 * tells credui whether the credentials for the same target name worked, which the prompt expects
 * when it is shown with EXPECT_CONFIRMATION.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BelleTra
{
	/// <summary>
	/// Wraps the Windows credential prompt (credui.dll) used for proxy authentication.
	/// </summary>
	public class ProxyCredentialMgmt
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct CREDUI_INFO
		{
			public int cbSize;
			public IntPtr hwndParent;
			public string pszMessageText;
			public string pszCaptionText;
			public IntPtr hbmBanner;
		}

		[Flags]
		public enum CREDUI_FLAGS
		{
			ALWAYS_SHOW_UI = 0x80,
			GENERIC_CREDENTIALS = 0x40000,
			SHOW_SAVE_CHECK_BOX = 0x40,
			EXPECT_CONFIRMATION = 0x20000
		}

		public enum CredUIReturnCodes
		{
			NO_ERROR = 0,
			ERROR_CANCELLED = 1223
		}

		/// <summary>
		/// Used both as the capacity of each StringBuilder and as the maximum length credui may
		/// write into it, so the two values cannot drift apart.
		/// </summary>
		private const int MAX_LENGTH = 513;

		[DllImport("credui.dll", CharSet = CharSet.Unicode)]
		private static extern CredUIReturnCodes CredUIPromptForCredentialsW(ref CREDUI_INFO info, string targetName,
			IntPtr reserved, int authError, StringBuilder userName, int maxUserName, StringBuilder password,
			int maxPassword, ref bool save, CREDUI_FLAGS flags);

		[DllImport("credui.dll", CharSet = CharSet.Unicode)]
		private static extern CredUIReturnCodes CredUIConfirmCredentialsW(string targetName, bool confirm);

		public static CredUIReturnCodes PromptForCredentials(ref CREDUI_INFO info, string targetName, int authError,
			ref string user, ref string password, ref bool save, CREDUI_FLAGS flags)
		{
			// cbSize must be filled before the native call, because credui checks it against the
			// structure it expects.
			info.cbSize = Marshal.SizeOf(info);
			// A null user or password starts as an empty buffer, since StringBuilder treats a null
			// value as empty.
			StringBuilder userBuffer = new StringBuilder(user, MAX_LENGTH);
			StringBuilder passwordBuffer = new StringBuilder(password, MAX_LENGTH);
			CredUIReturnCodes result = CredUIPromptForCredentialsW(ref info, targetName, IntPtr.Zero, authError,
				userBuffer, MAX_LENGTH, passwordBuffer, MAX_LENGTH, ref save, flags);
			user = userBuffer.ToString();
			password = passwordBuffer.ToString();
			return result;
		}

		public static CredUIReturnCodes ConfirmCredentials(string targetName, bool confirm)
		{
			return CredUIConfirmCredentialsW(targetName, confirm);
		}
	}
}
