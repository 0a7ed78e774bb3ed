/*
 * Declares the Win32 call that limits which directories later DLL loads search, plus its
 * search-location flags.
 */
using System;
using System.Runtime.InteropServices;

namespace MivoRa.Native.PInvoke;

public class Kernel32
{
    /// <summary>
    /// On a false return, the Win32 error code can be read with Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Auto,
        EntryPoint = "SetDefaultDllDirectories")]
    public static extern bool SetDefaultDllDirectories(SetDefaultDllDirectoriesFlags directoryFlags);

    /// <summary>
    /// Values combine with bitwise OR to allow several locations at once.
    /// </summary>
    [Flags]
    public enum SetDefaultDllDirectoriesFlags : uint
    {
        LOAD_LIBRARY_SEARCH_APPLICATION_DIR = 0x00000200,
        LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000,
        LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800,
        LOAD_LIBRARY_SEARCH_USER_DIRS = 0x00000400,
    }
}
