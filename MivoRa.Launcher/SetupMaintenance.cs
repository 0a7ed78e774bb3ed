/*
 * Reports setup maintenance as under way only when a marker exists, has not been released, and its
 * owner is the LocalSystem or built-in Administrators SID.
 */
using System;

namespace MivoRa {
    internal static partial class SetupMaintenance {
        internal static bool InProgress() {
            return InProgress(Read);
        }

        /// <summary>
        /// A null marker gives false.
        /// </summary>
        internal static bool InProgress(Func<Marker?> read) {
            var marker = read();
            return marker is
            {
                OwnerSid: "S-1-5-18" or "S-1-5-32-544",
                Released: false
            };
        }

        internal readonly record struct Marker(string OwnerSid, bool Released);
    }
}
