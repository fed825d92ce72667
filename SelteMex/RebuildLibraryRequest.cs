/*
 * Runs a library rebuild as a Command. Execute stops the update thread and, unless resuming, marks
 * local records invalid and clears the server copy of the library. It then starts the build thread
 * for the configured player. LocalLibraryService.RebuildLibrary creates and starts this request
 * and hands it back as an Abortable.
 */
using SelroTra;
using SQLiteNET;

namespace SelteMex {
        public class RebuildLibraryRequest : Command {
                private bool resuming = false;
                private SelroTraImpl library = null;
                private DataManager myDataMan = null;
                
                public RebuildLibraryRequest(
                                SelteMex.CommandClient client,
                                bool resuming,
                                SelroTraImpl lib,
                                DataManager data)
                        : base(client) {

                        this.resuming = resuming;
                        this.library = lib;
                        myDataMan = data;
                }
                
                /// <summary>
                /// Execute only starts the build thread, so SUCCESS here means the build was
                /// started, not that it finished. Completion arrives through the library's
                /// FinishedBuilding event, and a player type matching neither case still ends with
                /// SUCCESS.
                /// </summary>
                override protected void Execute() {
                                                             
                        library.stopUpdateThread();

                        DataBase db;
                        // When resuming, neither the local records nor the server library are
                        // cleared before the build starts.
                        if (!resuming) {

                                // Invalidate library and clear personal library 
                                // server-side as well.

                                db = new DataBase(myDataMan.LibraryFile);
                                if (db != null) {

                                        SelroTraImpl.InvalidateRecords(db);
                                        db.Close();
                                        db = null;
                                }
                                BelleTra.BelleTramunication.ClearLibrary(
                                                myDataMan.ProductString,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                myDataMan.LibId);
                        }

                        switch (myDataMan.Player) {
                        case PlayerType.ITUNES:
                                library.startBuildThreadiTunes(
                                                myDataMan.LibraryFile,
                                                WelriRia.MSUtility.GetiTunesLibraryFilePath(),
                                                myDataMan.ProductString,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                true);
                                break;
                        case PlayerType.WMP:
                                library.startBuildThreadWMP(
                                                myDataMan.LibraryFile,
                                                myDataMan.ProductString,
                                                myDataMan.UserName,
                                                myDataMan.Password,
                                                true);
                                break;
                        }
                        
                        commandStatus = CommandStatus.SUCCESS;
                }
        }
}
