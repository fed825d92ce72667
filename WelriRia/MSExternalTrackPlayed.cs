/*
 * Records one play of a track by a user between a begin and an end time; the times stay
 * DateTime.MinValue and the user null until assigned.
 */
using System;

namespace WelriRia {
    public class MSExternalTrackPlayed {
        private MSTrack trackPlayed = null;
        public MSTrack TrackPlayed { get { return trackPlayed; } set { trackPlayed = value; } }

        private DateTime beginTime = DateTime.MinValue;
        public DateTime BeginTime { get { return beginTime; } set { beginTime = value; } }

        private DateTime endTime = DateTime.MinValue;
        public DateTime EndTime { get { return endTime; } set { endTime = value; } }

        private MSUser userPlayed = null;
        public MSUser UserPlayed { get { return userPlayed; } set { userPlayed = value; } }

        public MSExternalTrackPlayed() {
            // Starts with an MSTrack built with false, so TrackPlayed is not null.
            this.trackPlayed = new MSTrack(false);
        }
    }
}
