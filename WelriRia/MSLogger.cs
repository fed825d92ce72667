/*
 * Writes leveled log messages to the console and to a log file beside the executing assembly
 * through one static instance. Each public method drops messages below the fixed level INFO, and
 * the rest go to whichever outputs the static setting selects. The file is opened when the class
 * creates its instance and closed by the finalizer.
 */
using System;
using System.IO;
using System.Reflection;

namespace WelriRia {

    public class MSLogger {
    
        /// <summary>
        /// Order matters: a message is written when Level is at or below its own level, so OFF
        /// suppresses all and INFO drops debug messages.
        /// </summary>
        private enum LogLevel { DEBUG, INFO, WARN, ERROR, OFF }
        private enum LogOutput { CONSOLE, FILE, BOTH }

        private static LogLevel Level = LogLevel.INFO;
        private static LogOutput Output = LogOutput.BOTH;

        private static MSLogger Logger = new MSLogger();

        private StreamWriter sw   = null;
        private FileStream   fs   = null;
        private bool         closed = true;

        private MSLogger() {
            try {
                string logfile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + 
                                 "\\SelteMex.log";
                // FileMode.Create truncates any log left by an earlier run; if opening fails the
                // exception is swallowed and closed stays true, so file output is skipped.
                fs = new FileStream(logfile,FileMode.Create);
                sw = new StreamWriter(fs);
                closed = false;
            }
            catch (Exception ) {}
        }

        ~MSLogger() {
            CloseLog();
        }

        public static void debug(string msg) {
            if (Level <= LogLevel.DEBUG) 
                output("DEBUG", msg);
            }
        
        public static void debug(string msg, Exception e) {
            if (Level <= LogLevel.DEBUG) 
                output("DEBUG", msg, e);
        }

        public static void info(string msg) {
            if (Level <= LogLevel.INFO)  
                output("INFO", msg);
        }

        public static void info(string msg, Exception e) {
            if (Level <= LogLevel.INFO) 
                output("INFO", msg, e);
        }

        public static void warn(string msg) { 
            if (Level <= LogLevel.WARN) 
               output("WARN", msg);
        }

        public static void warn(string msg, Exception e) {
            if (Level <= LogLevel.WARN) 
                output("WARN", msg, e);
        }
    
        public static void error(string msg) { 
            if (Level <= LogLevel.ERROR) 
                output("ERROR", msg);
        }

        public static void error(string msg, Exception e) {
            if (Level <= LogLevel.ERROR) 
                output("ERROR", msg, e);
        }

        /// <summary>
        /// Writes the message, then the exception's message and stack trace and one level of inner
        /// exception; deeper inner exceptions are not written.
        /// </summary>
        private static void output(string level, string msg, Exception e) {
            output(level, msg);
            output("Exception recieved:");
            output("Message: [" + e.Message + "]");
            output(e.StackTrace);
            if (e.InnerException != null) {
                output("Inner exception:");
                output("Message: [" + e.InnerException.Message + "]");
                output(e.InnerException.StackTrace);
            }
        }

        private static void output(string level, string msg) {
            output(level + ": " + msg);
        }

        private static void output(string msg) {
            if(Output == LogOutput.BOTH || Output == LogOutput.CONSOLE) {
                Console.WriteLine(msg);
            }
            if(Output == LogOutput.BOTH || Output == LogOutput.FILE) {
                Logger.OutputToFile(msg);
            }
        }

        private void OutputToFile(string message) {
            try {
                if(!closed) {
                    // Only file lines get the date and time prefix; console lines do not. Flushing
                    // each line keeps the file current.
                    DateTime now = DateTime.Now;
                    sw.Write(now.ToShortDateString() + " " + 
                             now.ToLongTimeString() + " - ");
                    sw.WriteLine(message);
                    sw.Flush();
                }
            }
            catch (Exception) {}
        }

        private void CloseLog() {
            try {
                // Marking closed first makes later writes skip even if closing the streams throws.
                closed = true;
                sw.Close();
                fs.Close();
            }
            catch (Exception) {}
        }
    }
}
