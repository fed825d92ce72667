using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using AxRemotePlayerLib;
using BelleTra;
using Microsoft.MediaPlayer.Interop;
using SQLiteNET;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// The library builds, playlist files and the playlist upload, as the user reaches them from the
	/// main window, against the web service and Windows Media Player stand-ins.
	/// </summary>
	[Collection("players")]
	public class LibraryPlaylistTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public LibraryPlaylistTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void FirstRunBuildCancelsOrEndsWithItsCountsAndRebuilds()
		{
			client.Run(() =>
			{
				using (MainWindowHarness w = Start())
				{
					int finished = 0, completed = 0;
					w.Controller.FinishedPopulatingLibrary += delegate { finished++; };
					w.Controller.LibraryBuildCompleted += delegate { completed++; };

					// Import offers to build the unbuilt library. While another connection holds the
					// library file the build cannot store its tracks, and the user stops it by closing
					// the progress window.
					DataBase hold = new DataBase(w.Data.LibraryFile);
					hold.ExecuteNonQuery("BEGIN IMMEDIATE", 10, 1);
					ArrayList prompts = Answer(DialogResult.Yes);
					LibraryCreationDialog progress = null;
					MainWindowHarness.OnDialog<LibraryCreationDialog>(d => { progress = d; prompts.AddRange(Answer(DialogResult.Yes)); d.Close(); });
					w.Click("PlaylistImportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => finished == 1));
					hold.ExecuteNonQuery("ROLLBACK", 10, 1);
					hold.Close();
					Assert.Equal(new object[] { false, 0, LibraryState.CANCELLED, true },
						new object[] { progress.Visible, completed, Settings(w).GetLibraryState(), w.Get<MenuItem>("RebuildLibraryMenuItem").Enabled });

					// Built to the end, the summary gives the player's tracks, those stored (all with
					// an artist or album) and those the service recognized.
					XmlNodeList catalogue = Catalogue();
					string counts = catalogue.Count + " " + Count(catalogue, "Artist!='' or @Album!=''") + " " + Count(catalogue, "Id");
					ArrayList summary = Answer(DialogResult.Yes, DialogResult.OK);
					w.Click("PlaylistImportMenuItem");
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 2));
					Assert.Equal(new object[] { counts, LibraryState.BUILT }, new object[] { Numbers(summary[1]), Settings(w).GetLibraryState() });

					// Rebuild Library clears the service's copy and sends every track again.
					summary = Answer(DialogResult.OK, DialogResult.OK);
					w.Click("RebuildLibraryMenuItem");
					Assert.True(MainWindowHarness.Pump(() => summary.Count == 2));
					ArrayList tags;
					BelleTramunication.GetTopCommunityTagsInLibrary(w.Data.ProductString, w.Data.UserName, w.Data.Password, w.Data.LibId, 5, out tags);
					Assert.Equal(new object[] { counts, LibraryState.BUILT, 2, 5 },
						new object[] { Numbers(summary[1]), Settings(w).GetLibraryState(), completed, tags.Count });
				}
			});
		}

		private static SelteMexSettings Settings(MainWindowHarness w)
		{
			return w.Get<SelteMexSettings>("mySettings");
		}

		/// <summary>The main window of a user whose library was never built (no library file), online and started.</summary>
		private static MainWindowHarness Start()
		{
			SelteMexSettings settings = MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP);
			settings.InitSettings(PlayerType.WMP);
			File.Delete(settings.LibraryFile);
			MainWindowHarness w = new MainWindowHarness(settings);
			Assert.True(MainWindowHarness.Pump(() => w.Data.Online && w.Get<MenuItem>("PreferencesMenuItem").Enabled));
			return w;
		}

		/// <summary>
		/// Answers the next message boxes in turn. The lines of each one that its label has room for go
		/// into the list.
		/// </summary>
		private static ArrayList Answer(params DialogResult[] answers)
		{
			ArrayList texts = new ArrayList();
			Action next = null;
			next = () => MainWindowHarness.OnDialog<borderlessMessageBox>(box =>
			{
				Label label = MainWindowHarness.Get<Label>(box, "messageLabel");
				int lines = label.Height / TextRenderer.MeasureText("X", label.Font).Height;
				texts.Add(string.Join("\n", label.Text.Split('\n').Take(lines)));
				box.DialogResult = answers[texts.Count - 1];
				if (texts.Count < answers.Length)
					next();
			});
			next();
			return texts;
		}

		private static string Numbers(object text)
		{
			return string.Join(" ", Regex.Split((string) text, @"\D+")).Trim();
		}

		private static XmlNodeList Catalogue()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml"));
			return doc.SelectNodes("/Catalogue/Track");
		}

		private static int Count(XmlNodeList tracks, string condition)
		{
			return tracks[0].OwnerDocument.SelectNodes("/Catalogue/Track[@" + condition + "]").Count;
		}
	}
}
