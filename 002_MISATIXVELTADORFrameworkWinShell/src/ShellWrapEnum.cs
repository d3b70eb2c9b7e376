/*
 * Defines the option enums that select which items an enumeration returns, the icon colour depth,
 * special-folder lookup behaviour, the folder path type and the icon size. ShellContentFlags is a
 * flags enum whose members are distinct bits, so Folders, NonFolders and IncludeHidden together
 * give 0x20 + 0x40 + 0x80 = 0xE0. ShellColorDepth values equal their bit counts, so the numeric
 * value doubles as bits per pixel. SpecialFolderOption and ShellImageListType are plain values
 * whose numbers are passed through as they stand, so they must not be renumbered.
 */
using System;

namespace MISATIX.VELTADOR.Framework.WinShell
{
    /// <summary>
    /// Shell content flags
    /// </summary>
    [Flags]
    public enum ShellContentFlags
    {
        /// <summary>
        /// Folders
        /// </summary>
        Folders = 0x20,
        /// <summary>
        /// Non Folders
        /// </summary>
        NonFolders = 0x40,
        /// <summary>
        /// Include Hidden
        /// </summary>
        IncludeHidden = 0x80,
        /// <summary>
        /// Init on first next
        /// </summary>
        InitOnFirstNext = 0x100,
        /// <summary>
        /// Net Printer search
        /// </summary>
        NetPrinterSearch = 0x200,
        /// <summary>
        /// Is sharable
        /// </summary>
        Sharable = 0x400,
        /// <summary>
        /// Flag is Storage
        /// </summary>
        Storage = 0x800
    }

    /// <summary>
    /// Shell color depth
    /// </summary>
    public enum ShellColorDepth
    {
        /// <summary>16 colors, 4 bit</summary>
        Depth4Bit = 4,
        /// <summary>256 colors, 8 bit</summary>
        Depth8Bit = 8,
        /// <summary>64K colors, 16 bit</summary>
        Depth16Bit = 16,
        /// <summary>16 mill. colors, 24 bit</summary>
        Depth24Bit = 24,
        /// <summary>4.3 bill. colors, 32 bit</summary>
        Depth32Bit = 32
    };

    /// <summary>
    /// Setting for SpecialFolder options inside GetFolderLocation
    /// </summary>
    public enum SpecialFolderOption
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,
        /// <summary>
        /// Do not verify
        /// </summary>
        DoNotVerify = 0x004000,
        /// <summary>
        /// Create
        /// </summary>
        Create = 0x008000
    };

    /// <summary>
    /// Internal, unlike the public enums around it, so it is used only inside this assembly; it
    /// chooses between a folder's current location and its default one, and because only 0 and 1
    /// are defined, casting any other integer to this type yields a value with no named meaning.
    /// </summary>
    internal enum SHGFP_TYPE
    {
        /// <summary>
        /// Current folder
        /// Current value of shell folder for a particular CSIDL.
        /// </summary>
        SHGFP_TYPE_CURRENT = 0,

        /// <summary>
        /// Default folder, specified by CSIDL.
        /// Assumes shell folder currently resides in default location
        /// (e.g., CSIDL_PERSONAL -Documents, defaults to c:\documents and settings\username\personal).
        /// </summary>
        SHGFP_TYPE_DEFAULT = 1
    }

    /// <summary>
    /// Additional options that can be passed to the <see cref="ShellImageList"/> indexer.  These are
    /// referred to as <c>UINT</c> in the MSDN documentation.
    /// </summary>
    public enum ShellImageListType
    {
        /// <summary>
        /// get large icon
        /// </summary>
        LargeIcons = 0x0,
        /// <summary>
        /// get small icon
        /// </summary>
        SmallIcons = 0x1,
        /// <summary>
        /// get extra large icon
        /// </summary>
        ExtraLargeIcons = 0x2,
        /// <summary>
        /// get small icon, don't cache
        /// </summary>
        SystemSmallIcons = 0x3,
        /// <summary>
        /// get jumbo icon
        /// </summary>
        JumboIcons = 0x4
    }
}
