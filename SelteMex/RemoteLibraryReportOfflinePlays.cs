/*
 * Sends plays that were stored in the library database while offline. Each stored play becomes a
 * played track, and its remote id is resolved first if it is still -1. It is then sent as a
 * stopped play with its visibility flag. Plays the server accepts are deleted, so failed ones stay
 * stored for a later run.
 */
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;
using BelleTra;


using SelroTra;

using WelriRia;
using SQLiteNET;

namespace SelteMex {
    /// <summary>
    ///  Command to report plays recorded while offline
    /// </summary>
    public class RemoteLibraryReportOfflinePlays : RemoteLibraryCommand {
        public RemoteLibraryReportOfflinePlays(CommandClient client, DataManager data) : 
            base(client, data) {

        }


        // Sends the stored offline plays to SelteMex
        protected override void Execute() {
            DataBase db = new DataBase(this.myDataMan.LibraryFile);

            if (db != null) {
                ArrayList offlinePlays;
                MSOfflinePlayed.GetAllTracks(db, out offlinePlays);

                if ((offlinePlays != null) && (offlinePlays.Count > 0)) {
                    foreach (MSOfflinePlayed track in offlinePlays) {

                        MSPlayedTrack msTrack = new MSPlayedTrack(track);

                        // resolve the track id first
                        if (msTrack.MsId == -1) {
                            ResponseStatus resolveStatus = BelleTramunication.ResolveTrack(
                                myDataMan.ProductString,
                                myDataMan.UserName,
                                myDataMan.Password,
                                msTrack);
                        }

                        // A track whose id is still -1 after the resolve attempt is skipped, and
                        // its row stays in the database.
                        if (msTrack.MsId != -1) {
                            ResponseStatus status = BelleTramunication.StopPlay(
                                myDataMan.ProductString,
                                myDataMan.UserName,
                                myDataMan.Password,
                                msTrack,
                                track.VisibleFlag);


                            // Only a SUCCESS response deletes the row. Any other status leaves the
                            // play to be sent again.
                            if (status == ResponseStatus.SUCCESS) {
                                track.Delete(db);
                            }
                        }
                    }
                }

                db.Close();
            }


            // Reached even when some plays were not resolved or not sent.
            this.commandStatus = CommandStatus.SUCCESS;
        }
    }
}
