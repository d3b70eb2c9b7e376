/*
 * Declares a COM interop view of an image list object so managed code can call it through its
 * vtable. Shell.GetImageList asks SHGetImageList for an object using this interface's GUID and
 * wraps the result in SystemImageList. Each method returns the raw HRESULT, so callers must check
 * it themselves, as Shell does with Marshal.ThrowExceptionForHR.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace MISATIX.VELTADOR.Framework.WinShell
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the unmanaged-code permission stack walk on each call.
    /// InterfaceIsIUnknown makes the runtime map members to vtable slots after the three IUnknown
    /// slots, in declaration order, so adding, removing or reordering methods would call the wrong
    /// native function.
    /// </summary>
    [ComImport]
    [SuppressUnmanagedCodeSecurity]
	[SecurityCritical(SecurityCriticalScope.Everything)]
    [Guid("46EB5926-582E-4017-9FDF-E8998DAA0950")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImageList
    {
        /// <summary>
        /// PreserveSig keeps the HRESULT as the int return value instead of turning failures into
        /// exceptions, and the same holds for every method below.
        /// </summary>
        [PreserveSig]
        int Add(
            IntPtr hbmImage, 
            IntPtr hbmMask, 
            ref int pi);

        [PreserveSig]
        int ReplaceIcon(
            int i, 
            IntPtr hicon, 
            out int pi);

        [PreserveSig]
        int SetOverlayImage(
            int iImage, 
            int iOverlay);

        [PreserveSig]
        int Replace(
            int i, 
            IntPtr hbmImage, 
            IntPtr hbmMask);

        [PreserveSig]
        int AddMasked(
            IntPtr hbmImage, 
            int crMask, 
            ref int pi);

        /// <summary>
        /// The draw parameters structure is passed by reference, so its layout in Win32Native must
        /// match the native one.
        /// </summary>
        [PreserveSig]
        int Draw(
            ref Win32Native.IMAGELISTDRAWPARAMS pimldp);

        [PreserveSig]
        int Remove(
            int i);

        [PreserveSig]
        int GetIcon(
            int i, 
            int flags, 
            out IntPtr picon);

        [PreserveSig]
        int GetImageInfo(
            int i, 
            out Win32Native.IMAGEINFO pImageInfo);

        /// <summary>
        /// The source list is marshaled as a plain IUnknown pointer rather than as a typed
        /// interface.
        /// </summary>
        [PreserveSig]
        int Copy(
            int iDst, 
			[MarshalAs(UnmanagedType.IUnknown)]
            object punkSrc, 
            int iSrc, 
            int uFlags);

        [PreserveSig]
        int Merge(
            int i1, 
			[MarshalAs(UnmanagedType.IUnknown)]
			object punk2, 
            int i2, 
            int dx, 
            int dy, 
            out Guid riid, 
			[MarshalAs(UnmanagedType.Interface)]
            out object ppv);
        
        /// <summary>
        /// LPStruct passes the GUID by pointer, as a native interface identifier argument expects,
        /// while the Guid stays a by-value parameter in C#.
        /// </summary>
        [PreserveSig]
        int Clone(
			[MarshalAs(UnmanagedType.LPStruct)]
            Guid riid, 
			[MarshalAs(UnmanagedType.Interface)]
            out object ppv);
        
        [PreserveSig]
        int GetImageRect(
            int i, 
            out Win32Native.RECT prc);
        
        [PreserveSig]
        int GetIconSize(
            out int cx, 
            out int cy);
        
        [PreserveSig]
        int SetIconSize(
            int cx, 
            int cy);
        
        [PreserveSig]
        int GetImageCount(
            out int pi);
        
        [PreserveSig]
        int SetImageCount(
            int uNewCount);
        
        [PreserveSig]
        int SetBkColor(
            int clrBk, 
            out int pclr);
        
        [PreserveSig]
        int GetBkColor(
            out int pclr);
        
        [PreserveSig]
        int BeginDrag(
            int iTrack, 
            int dxHotspot, 
            int dyHotspot);
        
        [PreserveSig]
        int EndDrag();
        
        [PreserveSig]
        int DragEnter(
            IntPtr hwndLock, 
            int x, 
            int y);
        
        [PreserveSig]
        int DragLeave(
            IntPtr hwndLock);
        
        [PreserveSig]
        int DragMove(
            int x, 
            int y);
        
        [PreserveSig]
        int SetDragCursorImage(
			[MarshalAs(UnmanagedType.Interface)]
            object punk, 
            int iDrag, 
            int dxHotspot, 
            int dyHotspot);
        
        [PreserveSig]
        int DragShowNolock(
            int fShow);
        
        [PreserveSig]
        int GetDragImage(
            out Win32Native.POINT ppt, 
            out Win32Native.POINT pptHotspot, 
            out Guid riid, 
			[MarshalAs(UnmanagedType.Interface)]
			out object ppv);
        
        [PreserveSig]
        int GetItemFlags(
            int i, 
            out int dwFlags);
        
        [PreserveSig]
        int GetOverlayImage(
            int iOverlay, 
            out int piIndex);
    }
}
