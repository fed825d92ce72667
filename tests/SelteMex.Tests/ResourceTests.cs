/*
 * Checks the application's resources against its own source tree. String keys found in GetString
 * calls must resolve in four cultures, with only the caller-filled tokens left. The typed values
 * cast from PlayListBuilder's resources must exist with the cast's type, and every named manifest
 * stream must decode as an image or icon. Source finds the source folder by walking up from the
 * test binaries, and Literals scans every .cs file under it with a regex, so adding or removing a
 * key or image in the code changes the pinned counts.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Xunit;

namespace SelteMex.Tests
{
	public class ResourceTests
	{
		/// <summary>
		/// The assembly holding SelteMexResourceManager; the string, form and manifest lookups all
		/// read from it.
		/// </summary>
		private static readonly Assembly App = typeof(SelteMexResourceManager).Assembly;

		[Fact]
		public void EveryStringKeyOfTheCodeResolvesInEachLanguage()
		{
			SelteMexResourceManager manager = new SelteMexResourceManager("SelteMex.res.SelteMex", App);
			int keys = 0;
			// The lookbehind skips calls on a variable named resources, so designer-generated
			// lookups are not counted. Literals returns a set, so a key used in many files counts
			// once.
			foreach (string key in Literals(@"(?<!resources)\.GetString\s*\(\s*""([^""]+)"""))
			{
				keys++;
				// The invariant fallback is not listed, so each culture is asked for by name.
				foreach (string culture in new string[] { "en-US", "es-ES", "de-DE", "fr-FR" })
				{
					string text = manager.GetString(key, new CultureInfo(culture));
					Assert.False(string.IsNullOrEmpty(text), key);
					// Only the tokens the callers fill in are left after the manager's own.
					Assert.Matches(@"^([^*]|\*(?!\*)|\*\*(NUMBER|NAME|TRACKNAME)\*\*)*$", text);
				}
			}
			// The number of distinct keys found; it moves whenever the code gains or drops a key.
			Assert.Equal(264, keys);
			// The one-argument lookup is expected to give the English text.
			Assert.Equal("About SelteMex", manager.GetString("About_Title"));
			Assert.Contains("**NUMBER**", manager.GetString("Num_Tracks_Returned"));
			Assert.Contains("**NUMBER**", manager.GetString("Minutes_Ago"));
			Assert.Contains("**NAME**", manager.GetString("Contact_Request"));
			Assert.Contains("**NAME**", manager.GetString("Main_PlayListBuilder_Message_Text"));
			Assert.Contains("**TRACKNAME**", manager.GetString("WhosListeningTo"));
		}

		[Fact]
		public void FormResourcesHoldEveryValueTheLayoutUnboxes()
		{
			foreach (string form in new string[] { "SelteMexMain", "PlayerControl", "AddBuddyDialog", "LibraryCreationDialog", "NickTooltip" })
			{
				// With tryParents false only the invariant set itself is checked, so null here
				// means the form has no neutral resources.
				Assert.NotNull(new ResourceManager("SelteMex." + form, App).GetResourceSet(CultureInfo.InvariantCulture, true, false));
			}
			ResourceManager builder = new ResourceManager("SelteMex.PlayListBuilder", App);
			// Group 1 is the cast type and group 2 the resource name, as in
			// ((bool)(resources.GetObject("x.Visible"))).
			Regex cast = new Regex(@"\(\((bool|int|char|System\.[\w.]+)\)\(resources\.GetObject\(""([^""]+)""\)\)\)");
			int values = 0;
			foreach (Match m in cast.Matches(File.ReadAllText(Path.Combine(Source(), "PlayListBuilder.cs"))))
			{
				string type = m.Groups[1].Value;
				// These three types are skipped and so are not checked by this test.
				if (type == "System.Drawing.Image" || type == "System.Drawing.Icon" || type == "System.Drawing.Font")
				{
					continue;
				}
				object value = builder.GetObject(m.Groups[2].Value);
				Assert.NotNull(value);
				// Keywords map to their CLR names, and dotted names keep their last part
				// (System.Drawing.Point gives Point), so the result compares with Type.Name.
				string name = type == "bool" ? "Boolean" : type == "int" ? "Int32" : type == "char" ? "Char" : type.Substring(type.LastIndexOf('.') + 1);
				Assert.Equal(name, value.GetType().Name);
				values++;
			}
			// Every matching cast counts, repeats included, except the skipped image, icon and
			// font casts.
			Assert.Equal(318, values);
		}

		[Fact]
		public void EveryEmbeddedImageDecodes()
		{
			int images = 0;
			foreach (string name in Literals(@"GetManifestResourceStream\s*\(\s*""([^""]+)"""))
			{
				using (Stream stream = App.GetManifestResourceStream(name))
				{
					Assert.True(stream != null, name);
					// Icons go through Icon and all other names through Image.FromStream; a width
					// of zero or a throw fails the test.
					if (name.EndsWith(".ico"))
					{
						Assert.True(new Icon(stream).Width > 0);
					}
					else
					{
						Assert.True(Image.FromStream(stream).Width > 0);
					}
				}
				images++;
			}
			Assert.Equal(85, images);
		}

		/// <summary>
		/// Walks up from the test binaries to the first folder holding SelteMex; if none has it,
		/// Parent turns null at the root and the next FullName throws.
		/// </summary>
		private static string Source()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "SelteMex")))
			{
				dir = dir.Parent;
			}
			return Path.Combine(dir.FullName, "SelteMex");
		}

		private static System.Collections.Generic.SortedSet<string> Literals(string pattern)
		{
			// Ordinal ordering keeps the set independent of culture, and duplicates across files
			// collapse.
			System.Collections.Generic.SortedSet<string> found = new System.Collections.Generic.SortedSet<string>(StringComparer.Ordinal);
			foreach (string file in Directory.GetFiles(Source(), "*.cs", SearchOption.AllDirectories))
			{
				foreach (Match m in Regex.Matches(File.ReadAllText(file), pattern))
				{
					// Every pattern passed in needs its key in capture group 1.
					found.Add(m.Groups[1].Value);
				}
			}
			return found;
		}
	}
}
