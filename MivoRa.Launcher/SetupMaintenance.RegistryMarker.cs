using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace MivoRa {
    internal static partial class SetupMaintenance {
        /// <summary>
        /// The installer's marker is a key under HKLM that it creates (so the key's owner is the
        /// installer's account) and marks released when it is done. Off Windows there is none.
        /// </summary>
        private const string MarkerPath = @"SOFTWARE\MivoRa\SetupMaintenance";

        internal static Marker? Read() {
            if (!OperatingSystem.IsWindows()) return null;
            try {
                using var key = Registry.LocalMachine.OpenSubKey(MarkerPath);
                if (key is null) return null;
                var owner = key.GetAccessControl().GetOwner(typeof(SecurityIdentifier))?.Value;
                return owner is null ? null : new Marker(owner, key.GetValue("Released") is int released && released != 0);
            } catch (Exception) {
                return null; // an unreadable marker is no marker
            }
        }
    }
}
