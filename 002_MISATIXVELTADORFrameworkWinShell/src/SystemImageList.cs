/*
 * Wraps an IImageList COM object so its icons can be drawn onto a Graphics or read out as Bitmaps.
 * The constructor keeps an extra IUnknown pointer as the handle, then caches color depth and icon
 * size. The image count is not cached and is queried through ImageCollection.Count on every use.
 * GetBitmap copies raw pixels for 32-bit lists whose icons carry alpha and otherwise renders
 * through Draw, and ImageCollection returns a new Bitmap for each access.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.InteropServices;

namespace MISATIX.VELTADOR.Framework.WinShell
{
	public sealed class SystemImageList : IDisposable
	{
		private ShellColorDepth colorDepth;
		private IImageList comObject;
		private IntPtr handle;
		private ImageCollection images;
		private Size imageSize;
		private object userData;
		
		internal SystemImageList(IImageList imageList)
		{
			if (imageList == null) {
				throw new ArgumentNullException("imageList");
			}
			comObject = imageList;
			// GetIUnknownForObject adds a reference that Dispose balances with Marshal.Release;
			// comObject must be set before the next two calls, which query it.
			handle = Marshal.GetIUnknownForObject(imageList);
			colorDepth = GetColorDepth();
			imageSize = GetImageSize();
		}

		~SystemImageList()
		{
			Dispose(false);
		}
		
		/// <summary>
		/// Reports whether any pixel has a nonzero fourth byte, where Format32bppArgb keeps alpha;
		/// other formats return false. Rows start at i * Stride and j visits every fourth byte, so
		/// a width of 16 checks offsets 3, 7, ..., 63 of each row, returning at the first hit.
		/// </summary>
		private static unsafe bool BitmapHasAlpha(BitmapData bitmapData)
		{
			if ((bitmapData.PixelFormat != PixelFormat.Format32bppArgb) && (bitmapData.PixelFormat != PixelFormat.Format32bppRgb)) {
				return false;
			}
			for (int i = 0; i < bitmapData.Height; i++) {
				int num2 = i * bitmapData.Stride;
				for (int j = 3; j < (bitmapData.Width * 4); j += 4) {
					byte* ptr = ((byte*) bitmapData.Scan0.ToPointer()) + (num2 + j);
					if (*ptr != 0) {
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Copies targetData.Height rows of Math.Abs(targetData.Stride) bytes each, advancing
		/// source and target by their own strides so differing row padding is respected; ToInt32 or
		/// ToInt64 is chosen to match the pointer size. The source must hold at least that many
		/// rows and bytes per row.
		/// </summary>
		private void CopyBitmapData(BitmapData sourceData, BitmapData targetData)
		{
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < targetData.Height; i++) {
				IntPtr ptr;
				IntPtr ptr2;
				if (IntPtr.Size == 4) {
					ptr = new IntPtr(sourceData.Scan0.ToInt32() + num);
					ptr2 = new IntPtr(targetData.Scan0.ToInt32() + num2);
				} else {
					ptr = new IntPtr(sourceData.Scan0.ToInt64() + num);
					ptr2 = new IntPtr(targetData.Scan0.ToInt64() + num2);
				}
				Win32Native.CopyMemory(new HandleRef(this, ptr2), new HandleRef(this, ptr), Math.Abs(targetData.Stride));
				num += sourceData.Stride;
				num2 += targetData.Stride;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Clearing handle keeps a repeated Dispose from releasing the added reference twice,
			// and makes HandleCreated false.
			if (handle != IntPtr.Zero)
			{
				// Mono's wrapper of a managed image list (the stand-in off Windows) must not be released by the finalizer.
				if (disposing || Marshal.IsComObject(comObject)) Marshal.Release(handle);
				handle = IntPtr.Zero;
			}
			if (comObject != null)
			{
				if (Marshal.IsComObject(comObject)) Marshal.ReleaseComObject(comObject);
				comObject = null;
			}
		}
		
		public void Draw(Graphics g, Point pt, int index)
		{
			Draw(g, pt.X, pt.Y, index);
		}

		public void Draw(Graphics g, int x, int y, int index)
		{
			Size size = ImageSize;
			Draw(g, x, y, size.Width, size.Height, index);
		}

		public void Draw(Graphics g, int x, int y, int width, int height, int index)
		{
			if ((index < 0) || (index >= Images.Count)) {
				throw new ArgumentOutOfRangeException("index");
			}
			// The HDC is released in finally because the Graphics can't be used again until it is.
			IntPtr hdc = g.GetHdc();
			try
			{
				Draw(hdc, index, x, y, width, height, -1, -1, 1);
			}
			finally
			{
				g.ReleaseHdcInternal(hdc);
			}
		}
		
		private void Draw(IntPtr hdc, int index, int x, int y, int width, int height, int backColor, int foreColor, int style)
		{
			Win32Native.IMAGELISTDRAWPARAMS structure = new Win32Native.IMAGELISTDRAWPARAMS();
			// cbSize must hold the structure size before IImageList.Draw reads it; himl receives
			// the IUnknown pointer kept in handle.
			structure.cbSize = Marshal.SizeOf(structure.GetType());
			structure.cx = width;
			structure.cy = height;
			structure.fStyle = style;
			structure.hdcDst = hdc;
			structure.himl = handle;
			structure.i = index;
			structure.rgbBk = backColor;
			structure.rgbFg = foreColor;
			structure.x = x;
			structure.y = y;
			int num = this.comObject.Draw(ref structure);
			if (num != 0) {
				Marshal.ThrowExceptionForHR(num);
			}
		}

		private Bitmap GetBitmap(int index)
		{
			if ((index < 0) || (index >= Images.Count)) {
				throw new ArgumentOutOfRangeException("index");
			}
			Bitmap image = null;
			// For 32-bit lists the raw bytes are copied into a Format32bppArgb bitmap so the
			// fourth byte of each pixel is read as alpha.
			if (ColorDepth == ShellColorDepth.Depth32Bit)
			{
				Win32Native.IMAGEINFO structure = new Win32Native.IMAGEINFO();
				if (comObject.GetImageInfo(index, out structure) == 0)
				{
					Bitmap bitmap2 = null;
					BitmapData bitmapData = null;
					BitmapData bitmapData2 = null;
					try
					{
						bitmap2 = Image.FromHbitmap(structure.hbmImage);
						// Only the icon's rectangle rcImage is locked, so Scan0 points at the
						// icon's top-left pixel rather than at the start of the list's whole
						// bitmap.
						bitmapData = bitmap2.LockBits(structure.rcImage.ToRectangle(), ImageLockMode.ReadOnly, bitmap2.PixelFormat);
						if (BitmapHasAlpha(bitmapData))
						{
							image = new Bitmap(imageSize.Width, imageSize.Height, PixelFormat.Format32bppArgb);
							bitmapData2 = image.LockBits(new Rectangle(0, 0, imageSize.Width, imageSize.Height), 
							                             ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
							CopyBitmapData(bitmapData, bitmapData2);
						}
					}
					finally
					{
						// Unlocking and disposing run even when copying throws; image itself is
						// kept and returned.
						if (bitmap2 != null) {
							if (bitmapData != null) {
								bitmap2.UnlockBits(bitmapData);
							}
							bitmap2.Dispose();
						}
						if ((image != null) && (bitmapData2 != null)) {
							image.UnlockBits(bitmapData2);
						}
					}
				}
			}
			// Fallback when the list is not 32-bit, GetImageInfo fails or every fourth byte is
			// zero: the icon is drawn through the list onto a blank bitmap of ImageSize.
			if (image == null)
			{
				image = new Bitmap(imageSize.Width, imageSize.Height);
				Graphics graphics = Graphics.FromImage(image);
				try
				{
					IntPtr hdc = graphics.GetHdc();
					try
					{
						Draw(hdc, index, 0, 0, imageSize.Width, imageSize.Height, -1, -1, 1);
					}
					finally
					{
						graphics.ReleaseHdcInternal(hdc);
					}
				}
				finally
				{
					graphics.Dispose();
				}
			}
			return image;
		}
		
		/// <summary>
		/// Infers depth from the pixel format of the bitmap holding image 0; a failing GetImageInfo
		/// or an unlisted format leaves Depth8Bit. Example: Format24bppRgb gives Depth24Bit, while
		/// Format4bppIndexed is also reported as Depth8Bit.
		/// </summary>
		private ShellColorDepth GetColorDepth()
		{
			Win32Native.IMAGEINFO structure = new Win32Native.IMAGEINFO();
			ShellColorDepth colorDepth = ShellColorDepth.Depth8Bit;
			if (comObject.GetImageInfo(0, out structure) == 0)
			{
				Bitmap image = null;
				try
				{
					image = Image.FromHbitmap(structure.hbmImage);
					PixelFormat pixelFormat = image.PixelFormat;
					switch (pixelFormat)
					{
						case PixelFormat.Format4bppIndexed:
							colorDepth = ShellColorDepth.Depth8Bit;
							break;
						
						case PixelFormat.Format8bppIndexed:
							colorDepth = ShellColorDepth.Depth8Bit;
							break;
						
						case PixelFormat.Format16bppRgb555:
						case PixelFormat.Format16bppRgb565:
						case PixelFormat.Format16bppArgb1555:
						case PixelFormat.Format16bppGrayScale:
							colorDepth = ShellColorDepth.Depth16Bit;
							break;
						
						case PixelFormat.Format24bppRgb:
							colorDepth = ShellColorDepth.Depth24Bit;
							break;
						
						case PixelFormat.Format32bppRgb:
						case PixelFormat.Format32bppPArgb:
						case PixelFormat.Format32bppArgb:
							colorDepth = ShellColorDepth.Depth32Bit;
							break;
					}
				}
				finally
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
			}
			return colorDepth;
		}
		
		private int GetImageCount()
		{
			int pImage;
			int hr = comObject.GetImageCount(out pImage);
			if (hr != 0) {
				Marshal.ThrowExceptionForHR(hr);
			}
			return pImage;
		}
		
		private Size GetImageSize()
		{
			int cx;
			int cy;
			int num2 = comObject.GetIconSize(out cx, out cy);
			if (num2 != 0) {
				Marshal.ThrowExceptionForHR(num2);
			}
			return new Size(cx, cy);
		}

		public override string ToString()
		{
			string text = base.ToString();
			if (Images != null) {
				return text + " Images.Count: " + Images.Count.ToString(CultureInfo.CurrentCulture) + ", ImageSize: " + ImageSize.ToString();
			}
			return text;
		}
		
		
		public ShellColorDepth ColorDepth
		{
			get { return colorDepth; }
		}
		
		public IntPtr Handle
		{
			get { return handle; }
		}
		
		public bool HandleCreated
		{
			get { return handle != IntPtr.Zero; }
		}
		
		/// <summary>
		/// Created once on first read; the collection holds no images itself and reads everything
		/// through owner.
		/// </summary>
		public ImageCollection Images
		{
			get {
				if (images == null) {
					images = new ImageCollection(this);
				}
				return images;
			}
		}
		
		public Size ImageSize
		{
			get {return imageSize;}
		}
		
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get {return userData;}
			set {userData = value;}
		}
		
		public sealed class ImageCollection: System.Collections.ICollection
		{
			private SystemImageList owner;

			internal ImageCollection(SystemImageList owner)
			{
				if (owner == null) {
					throw new ArgumentNullException("owner");
				}
				this.owner = owner;
			}
			
			/// <summary>
			/// Reads Count once and builds every bitmap before enumeration starts, so a list of n
			/// icons renders n new Bitmaps up front.
			/// </summary>
			public System.Collections.IEnumerator GetEnumerator()
			{
				var images = new Image[Count];
				for (int i = 0; i < images.Length; i++) {
					images[i] = owner.GetBitmap(i);
				}
				return images.GetEnumerator();
			}
			
			/// <summary>
			/// The checks run in order: null array, rank other than 1, negative index, then too
			/// little room. Example: a 10-slot array at index 4 has room for 6 icons, so a list of
			/// 7 throws. Count is read again on each loop pass.
			/// </summary>
			void ICollection.CopyTo(Array array, int index)
			{
				if (array == null) {
					throw new ArgumentNullException("array");
				}
				if (array.Rank != 1)
				{
					throw new ArgumentException(SR.GetString("MultiDimArrayNotSupported"));
				}
				if (index < 0) {
					throw new ArgumentOutOfRangeException("index", SR.GetString("NonNegNumRequired"));
				}
				if ((array.Length - index) < Count) {
					throw new ArgumentException(SR.GetString("InvalidOffsetAndLength"));
				}
				for (int i = 0; i < Count; i++) {
					array.SetValue(owner.GetBitmap(i), index++);
				}
			}
			
			/// <summary>
			/// Not cached: each read calls IImageList.GetImageCount and throws on a failing
			/// HRESULT.
			/// </summary>
			public int Count
			{
				get {return owner.GetImageCount();}
			}
			
			public bool Empty
			{
				get {return Count == 0;}
			}
			
			bool ICollection.IsSynchronized
			{
				get {return false;}
			}
			
			object ICollection.SyncRoot
			{
				get {return this;}
			}
			
			public bool IsReadOnly
			{
				get {return true;}
			}
			
			/// <summary>
			/// Each read renders a new Bitmap that the caller owns and should dispose.
			/// </summary>
			public Image this[int index]
			{
				get
				{
					if ((index < 0) || (index >= Count))
					{
						throw new ArgumentOutOfRangeException("index");
					}
					return owner.GetBitmap(index);
				}
			}
		}
	}
}
