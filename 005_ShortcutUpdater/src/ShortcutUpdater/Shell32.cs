/*
 * Flag enumerations holding the shell's SHCNE_ event codes and SHCNF_ item-type and flush flags,
 * typed for the SHChangeNotify import in Program.
 */
using IWshRuntimeLibrary;
using System;
using System.Linq;

namespace ShortcutUpdater
{
    using System;

    /// <summary>
    /// Integer value of type SHCNE_ from .NET enumeration
    /// </summary>
    [Flags]
    public enum HChangeNotifyEventID
    {
        /// <summary>
        /// ALLEVENTS sets every bit below the sign bit, so it covers all other event values.
        /// </summary>
        SHCNE_ALLEVENTS = 0x7FFFFFFF,
        SHCNE_ASSOCCHANGED = 0x08000000,
        SHCNE_ATTRIBUTES = 0x00000800,
        SHCNE_CREATE = 0x00000002,
        SHCNE_DELETE = 0x00000004,
        SHCNE_DRIVEADD = 0x00000100,
        SHCNE_DRIVEADDGUI = 0x00010000,
        SHCNE_DRIVEREMOVED = 0x00000080,
        SHCNE_EXTENDED_EVENT = 0x04000000,
        SHCNE_FREESPACE = 0x00040000,
        SHCNE_MEDIAINSERTED = 0x00000020,
        SHCNE_MEDIAREMOVED = 0x00000040,
        SHCNE_MKDIR = 0x00000008,
        SHCNE_NETSHARE = 0x00000200,
        SHCNE_NETUNSHARE = 0x00000400,
        SHCNE_RENAMEFOLDER = 0x00020000,
        SHCNE_RENAMEITEM = 0x00000001,
        SHCNE_RMDIR = 0x00000010,
        SHCNE_SERVERDISCONNECT = 0x00004000,
        SHCNE_UPDATEDIR = 0x00001000,
        SHCNE_UPDATEIMAGE = 0x00008000,
    }

    [Flags]
    public enum HChangeNotifyFlags
    {
        /// <summary>
        /// The low values choose how dwItem1 and dwItem2 are read and are not independent bits;
        /// IDLIST is 0, meaning none are set. FLUSH and FLUSHNOWAIT are separate bits combined with
        /// one of them.
        /// </summary>
        SHCNF_DWORD = 0x0003,
        SHCNF_IDLIST = 0x0000,
        SHCNF_PATHA = 0x0001,
        SHCNF_PATHW = 0x0005,
        SHCNF_PRINTERA = 0x0002,
        SHCNF_PRINTERW = 0x0006,
        SHCNF_FLUSH = 0x1000,
        SHCNF_FLUSHNOWAIT = 0x2000,
    }
}
