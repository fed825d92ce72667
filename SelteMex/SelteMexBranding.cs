/*
 * Groups application naming strings, window colors and feature switches as static members of an
 * abstract class, so they are read through the type name and never through an instance.
 */
using System;
using System.Drawing;

namespace SelteMex
{
	public abstract class SelteMexBranding
	{
		#region SelteMex constants

		public const String APPLICATION_NAME = "SelteMex";
		public const String APPLICATION_NAME_NO_SPACES = "SelteMex";
		public const String COMPANY_NAME = "BelleVio";
		public const String COMPANY_NAME_NO_SPACES = "BelleVio";
		public const String WEBSITE_BASE_URL_NAME = "http://www.bellevio.example/";
		public const String WEBSITE_NAME = "BelleVio";

		/// <summary>
		/// Color can't be const, so these are static fields. The three-argument FromArgb makes this
		/// color fully opaque, the same as the others that pass alpha 255.
		/// </summary>
		public static Color COLOR_CONTACT_ONLINE = Color.FromArgb(51, 102, 153);
		public static Color COLOR_WINDOW_GRADIENT_TOP = Color.FromArgb(255, 162, 202, 235);
		public static Color COLOR_WINDOW_GRADIENT_BOTTOM = Color.FromArgb(255, 54, 126, 177);
		public static Color COLOR_WINDOW_BORDER = Color.FromArgb(255, 0, 60, 116);

		/// <summary>
		/// Because these are const, their values are copied into calling assemblies at build time,
		/// so changing one needs those callers rebuilt.
		/// </summary>
		public const bool FEATURE_AUTO_GENERATE_PLAYLISTS = false;
		public const bool FEATURE_WHATS_NEW_LINK = false;
		public const bool FEATURE_SHOW_BELLEVIO_BANNER = false;
		public const bool FEATURE_TAG_CLOUD_SEND_TO_PHONE = false;

		#endregion
	}
}
