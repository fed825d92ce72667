/*
 * Feeds hand-written XML to the client's response parsers and checks what they fill in: contact
 * statuses and messenger ids, the refusal of a wrong root or unclosed XML, and track names matched
 * by id to track objects the caller already holds.
 */
using System.Collections;
using System.Linq;
using BelleTra;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	public class ResponseParsingTests
	{
		[Fact]
		public void ContactListMapsStatusesAndSkipsUnsharedUsers()
		{
			// Seven contacts with ids 1 to 7: six statuses, one of them unrecognised, and a
			// seventh that does not share its profile.
			string xml = "<ContactList>"
				+ Contact(1, "pending", true) + Contact(2, "requested", true) + Contact(3, "accepted", true)
				+ Contact(4, "denied", true) + Contact(5, "removed", true) + Contact(6, "odd", true)
				+ Contact(7, "accepted", false) + "</ContactList>";
			ContactListResponse response = new ContactListResponse();
			Assert.True(response.SetResponseData(xml));
			ArrayList contacts = response.Contacts;
			// Six, since the unshared seventh is dropped.
			Assert.Equal(6, contacts.Count);
			MSContact.Status[] expected = { MSContact.Status.PENDING, MSContact.Status.REQUESTED,
				MSContact.Status.APPROVED, MSContact.Status.REJECTED, MSContact.Status.REMOVED, MSContact.Status.UNKNOWN };
			for (int i = 0; i < expected.Length; i++)
			{
				MSContact contact = (MSContact)contacts[i];
				Assert.Equal(expected[i], contact.ContactStatus);
				// The alias carries the id, so this also checks that the remaining contacts keep
				// document order.
				Assert.Equal("user" + (i + 1), contact.Alias);
			}
			// The AIMMessengerAlias text "AIM buddy1" comes back as client AIM and id buddy1.
			Assert.Equal(MSContact.MessengerType.AIM, ((MSContact)contacts[0]).MessengerClient);
			Assert.Equal("buddy1", ((MSContact)contacts[0]).MessengerId);
		}

		[Fact]
		public void WrongRootOrBrokenXmlIsRefused()
		{
			// The first has a root the contact parser does not take, the second an unclosed
			// element.
			Assert.False(new ContactListResponse().SetResponseData("<UserList/>"));
			Assert.False(new OpenStrandsResponse().SetResponseData("<ContactList>"));
		}

		[Fact]
		public void ATrackListFillsTheGivenTracksInOrderSkippingThoseTheServiceLeftOut()
		{
			ArrayList tracks = new ArrayList();
			foreach (long id in new long[] { 1, 2, 3 })
				tracks.Add(new MSTrack { MsId = id });
			SimpleTrackListResponse response = new SimpleTrackListResponse(tracks);
			Assert.True(response.SetResponseData("<SimpleTrackList><SimpleTrack TrackId=\"2\"><TrackName>Two</TrackName></SimpleTrack>"
				+ "<SimpleTrack TrackId=\"3\"><TrackName>Three</TrackName></SimpleTrack></SimpleTrackList>"));
			// Track 1 has no element, so it keeps the empty name of a new MSTrack while the others
			// are filled by TrackId.
			Assert.Equal(new[] { "", "Two", "Three" }, tracks.Cast<MSTrack>().Select(t => t.Name).ToArray());
		}

		/// <summary>
		/// Builds one Contact element; shared sets ShareProfile.
		/// </summary>
		private static string Contact(int id, string status, bool shared)
		{
			return "<Contact UserId=\"" + id + "\"><User UserId=\"" + id + "\"><Alias>user" + id + "</Alias><ShareProfile>"
				+ (shared ? "true" : "false") + "</ShareProfile></User><Status>" + status
				+ "</Status><AIMMessengerAlias>AIM buddy" + id + "</AIMMessengerAlias></Contact>";
		}
	}
}
