/*
 * Holds two enums of Win32 flag values for the platform's sound and window calls. EnumPlaySound
 * flags combine with bitwise OR, while EnumShowWindow values are single commands, some sharing one
 * number.
 */
namespace Galvefen
{
    public enum EnumPlaySound
    {
        /// <summary>
        /// SND_SYNC is 0, so a bitwise test can't detect it; it is simply the absence of SND_ASYNC.
        /// </summary>
        SND_SYNC = 0x0000, // play synchronously (default) 
        SND_ASYNC = 0x0001, // play asynchronously 
        SND_NODEFAULT = 0x0002, // silence (!default) if sound not found 
        SND_MEMORY = 0x0004, // pszSound points to a memory file
        SND_LOOP = 0x0008, // loop the sound until next sndPlaySound 
        SND_NOSTOP = 0x0010, // don't stop any currently playing sound 

        SND_NOWAIT = 0x00002000, // don't wait if the driver is busy 
        SND_ALIAS = 0x00010000, // name is a registry alias 
        /// <summary>
        /// SND_ALIAS_ID includes the SND_ALIAS bit, and SND_RESOURCE includes the SND_MEMORY bit,
        /// so a mask test for those bits also matches these values.
        /// </summary>
        SND_ALIAS_ID = 0x00110000, // alias is a predefined ID
        SND_FILENAME = 0x00020000, // name is file name 
        SND_RESOURCE = 0x00040004, // name is resource name or atom 

        SND_PURGE = 0x0040, // purge non-static events for task
        SND_APPLICATION = 0x0080, // look for application specific association
    }

    #region not used
    public enum EnumShowWindow
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_NORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11,
        SW_MAX = 11,
    }
    #endregion
}
