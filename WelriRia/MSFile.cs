/*
 * Holds a file's name, kind, size and total time, using -1 for a size or time that is not set, and
 * compares two files by all four values.
 */
using System;

namespace WelriRia {
    public class MSFile {

        public const int NULL_ID = -1;

        private string name      = string.Empty;
        private string kind      = string.Empty;
        private long   size      = -1;
        private long   totalTime = -1;
        public string  Name      { get { return name;      } set { name      = value; } }
        public string  Kind      { get { return kind;      } set { kind      = value; } }
        public long    Size      { get { return size;      } set { size      = value; } }
        public long    TotalTime { get { return totalTime; } set { totalTime = value; } }

        public MSFile() {}

        public MSFile(string name, string kind, long size, long totalTime) {
            Name      = name;
            Kind      = kind;
            Size      = size;
            TotalTime = totalTime;
        }

        public MSFile(MSFile obj) {
            // A null source leaves the defaults: empty strings and -1 for size and time.
            if(obj != null) {
                kind      = obj.kind;
                name      = obj.name;
                size      = obj.size;
                totalTime = obj.totalTime;
            }
        }

        public bool Equals(MSFile file) {
            // A null argument gives false; otherwise all four fields must match, with name and
            // kind compared case-sensitively.
            if (file == null) return false;
            if (Name.Equals(file.Name) &&
                Kind.Equals(file.Kind) &&
                Size == file.Size && 
                TotalTime == file.TotalTime   ) return true;
            return false;
        }        

        public override string ToString() {
            return Name;
        }
    }
}
