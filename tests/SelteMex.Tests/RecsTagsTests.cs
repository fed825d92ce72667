using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// What the main window shows of the playing track besides its name: the recommendation rows
	/// (with a clip preview, and the random track when there are none) and the tags, with personal
	/// tags published from the tagging dialog.
	/// </summary>
	[Collection("players")]
	public class RecsTagsTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture client;

		public RecsTagsTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void RecRowsShowTheRecsAndPreviewAClipAndARandomTrackStandsInForNone()
		{
			client.Run(() =>
			{
				// The library file keeps the id of a library on an earlier run's service: start without one.
				SelteMexSettings settings = MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP);
				settings.InitSettings(PlayerType.WMP);
				File.Delete(settings.LibraryFile);
				using (MainWindowHarness main = new MainWindowHarness(settings))
				{
					DataManager data = main.Data;
					main.Controller.PlayerPlayButtonClick();
					SelteMexTrackRow[] rows = MainWindowHarness.Get<ListBox>(main.Get<RecListBox>("recListBox1"), "listBox").Controls.Cast<RecRow>()
						.Select(r => MainWindowHarness.Get<SelteMexTrackRow>(r, "trackRow")).ToArray();
					Assert.True(MainWindowHarness.Pump(() => Shown(rows[0]) != null), "rec rows");
					Assert.Equal(7, data.RecTracks.Count);
					Assert.Equal(data.RecTracks.Cast<MSTrack>().Select(t => t.Name), rows.Select(Shown));

					// The clip of a rec row plays while the player waits paused, and stops from the same button.
					ClipPlaybackButton clip = MainWindowHarness.Get<ClipPlaybackButton>(rows[2], "clipButton");
					clip.handler_Click(clip, EventArgs.Empty);
					Assert.True(MainWindowHarness.Pump(() => clip.Image == MainWindowHarness.Get<Image>(clip, "stopClipImage")), "clip playing");
					Assert.Equal(new object[] { ((MSTrack) data.RecTracks[2]).ClipURI, PlayingState.PAUSED }, new object[] { data.CurrentClipUri, data.PlayerState });
					clip.handler_Click(clip, EventArgs.Empty);
					Assert.True(MainWindowHarness.Pump(() => clip.Image == MainWindowHarness.Get<Image>(clip, "playClipImage")), "clip stopped");
					Assert.Equal(new object[] { false, PlayingState.PLAYING }, new object[] { data.IsPlayingClip, data.PlayerState });

					// Once the whole library is on the service, no track is left to recommend.
					bool built = false;
					MainWindowHarness.OnDialog<borderlessMessageBox>(ok => { ok.DialogResult = DialogResult.OK; MainWindowHarness.OnDialog<borderlessMessageBox>(done => built = (done.DialogResult = DialogResult.OK) == DialogResult.OK); });
					main.Click("RebuildLibraryMenuItem");
					Assert.True(MainWindowHarness.Pump(() => built, 60), "library built");
					main.Controller.PlayerSkipButtonClick();
					randomTrackPanel random = main.Get<randomTrackPanel>("randomTrackPanel");
					Assert.True(MainWindowHarness.Pump(() => random.Visible), "random track panel");
					Assert.Equal(data.RandomTrack.Name, Shown(MainWindowHarness.Get<SelteMexTrackRow>(random, "randomTrackRow")));
					Assert.All(rows, r => Assert.Null(Shown(r)));
				}
			});
		}

		[Fact]
		public void TheTrackTagsShowAndPersonalTagsPublishedFromTheTaggingDialogJoinThem()
		{
			client.Run(() =>
			{
				using (MainWindowHarness main = new MainWindowHarness(MainWindowHarness.Settings("alice@example.com", "alice1", PlayerType.WMP)))
				{
					TagDisplay display = main.Get<TagDisplay>("TagDisp");
					TagScroll tags = MainWindowHarness.Get<TagScroll>(display, "TagArea");
					TrackTagIcon icon = MainWindowHarness.Get<TrackTagIcon>(display, "TrackTagBtn");
					main.Controller.PlayerPlayButtonClick();
					Assert.True(MainWindowHarness.Pump(() => icon.Enabled && Shown(tags) != ""), "tags");
					string before = Shown(tags);
					Assert.Equal(string.Join("|", main.Data.CurrentTrack.CommunityTags.Cast<MSCommunityTag>().Select(t => t.Name + "-").OrderBy(t => t)), before);

					// The popup of one's own tags fits its window (its buttons were outside the window's
					// shape); tags typed into the dialog (a comma list, a quoted tag) are published together.
					Rectangle[] outside = null;
					MainWindowHarness.OnDialog<TaggingDialog>(dialog =>
					{
						MainWindowHarness.OnDialog<tagPopup>(popup =>
						{
							RectangleF shape = popup.Region.GetBounds(popup.CreateGraphics());
							outside = popup.Controls.Cast<Control>().Where(c => !shape.Contains(c.Bounds)).Select(c => c.Bounds).ToArray();
							popup.Close();
						});
						MainWindowHarness.Get<Button>(dialog, "tagPopupButton").PerformClick();
						MainWindowHarness.Get<TextBox>(dialog, "TagText").Text = "rainy, \"sea, shanty\"";
						MainWindowHarness.Get<Button>(dialog, "SaveBtn").PerformClick();
						MainWindowHarness.Get<Button>(dialog, "PublishBtn").PerformClick();
					});
					typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(icon, new object[] { EventArgs.Empty });
					Assert.True(MainWindowHarness.Pump(() => Shown(tags).Contains("rainy")), Shown(tags));
					Assert.Empty(outside);
					Assert.Equal(string.Join("|", before.Split('|').Concat(new[] { "rainy", "sea, shanty" }).OrderBy(t => t)), Shown(tags));
				}
			});
		}

		/// <summary>The tags on the tag strip in alphabetical order, community tags (grey) marked "-", between bars.</summary>
		private static string Shown(TagScroll tags)
		{
			return string.Join("|", tags.Controls.Cast<Control>().Select(l => l.Text + (l.ForeColor == Color.Gray ? "-" : "")).OrderBy(t => t));
		}

		/// <summary>The track name a row shows, or null when it shows none.</summary>
		private static string Shown(SelteMexTrackRow row)
		{
			LinkLabel label = MainWindowHarness.Get<LinkLabel>(row, "trackLabel");
			return label.Visible && label.Text != "" ? label.Text.TrimEnd(',') : null;
		}
	}
}
