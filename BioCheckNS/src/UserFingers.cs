using System;
using System.Collections.Generic;

namespace BioCheckNS
{
    /// <summary>
    /// One employee's fingerprints: the JSON kept in the employee's file and in a server
    /// announcement, and a row of the editor.
    /// </summary>
    public class UserFingers
    {
        public Guid UserID { get; set; }

        public string Username { get; set; }

        public string UserRole { get; set; }

        public string UserCode { get; set; }

        public List<string> FingerHash { get; set; }

        /// <summary>
        /// The number of prints as text, or the "no prints" marker after a deletion.
        /// </summary>
        public string FingerCount { get; set; }

        /// <summary>
        /// The server announcement that holds this record.
        /// </summary>
        public Guid NewsID { get; set; }

        public DateTime Modified { get; set; }
    }
}
