using System;

namespace WelriRia
{
    /// <summary>
    /// Recommendation Track
    /// </summary>
    public class MSRecTrack : MSTrack
    {
        /// <summary>
        /// Type of SelteMex Recommendation
        /// </summary>
        private RecKind kind = RecKind.Regular;
        /// <summary>
        /// Defaults to Regular unless it is set.
        /// </summary>
        public RecKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        /// <summary>
        /// Constructor - ignored myStrdnsId automaltically calls constricutor with
        /// Shared set to false;
        /// </summary>
        public MSRecTrack() : base(false) {}

        /// <summary>
        /// Kinds of SelteMex Recomemndations
        /// </summary>
        public enum RecKind
        {
            /// <summary>
            /// The numbers are set explicitly, so the values stay stable if they are stored or
            /// compared as integers.
            /// </summary>
            Regular = 0,
            Historical = 1,
            Sponsored = 2
        }
    }
}
