/*
 * A ResourceManager that replaces the app-name and site-name tokens in every string its GetString
 * overloads return.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using WelriRia;

namespace SelteMex
{
	public class SelteMexResourceManager: ResourceManager
	{
		#region Resource Strings

		private const String APPLICATION_NAME_TOKEN = "**APP_NAME**";
		private const String APPLICATION_NAME = "SelteMex";
		private const String WEBSITE_NAME_TOKEN = "**SITE_NAME**";
		private const String WEBSITE_NAME = "BelleVio";
		
		#endregion
		public SelteMexResourceManager (String baseName, Assembly assembly)
			: base(baseName, assembly)
		{
		}

		private String ReplaceTokens(String rawString)
		{
			return rawString
				.Replace(APPLICATION_NAME_TOKEN, APPLICATION_NAME)
				.Replace(WEBSITE_NAME_TOKEN, WEBSITE_NAME);
		}

		/// <summary>
		/// Because new hides the base method, the replacement runs only through a
		/// SelteMexResourceManager-typed reference. A null lookup result makes ReplaceTokens throw
		/// NullReferenceException.
		/// </summary>
		public virtual new String GetString(String name)
		{
			return ReplaceTokens(base.GetString(name));
		}

		public virtual new String GetString(String name, CultureInfo culture)
		{
			return ReplaceTokens(base.GetString(name, culture));
		}
	}
}
