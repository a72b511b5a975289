/*
 * Copies a Win32 DEVMODE block, referenced by a global memory handle, into a managed byte array.
 * ConvertDevModeToByteArray locks the handle with GlobalLock to get a pointer and marshals the
 * fixed DEVMODE header into the private DEVMODE class. It uses that header only to read the size
 * fields, then copies that many raw bytes. Finally it unlocks the handle and, if asked, frees it.
 * The kernel32 imports are private and serve only that method.
 */
using System.Runtime.InteropServices;

namespace External
{
	internal static class SafeNativeMethods
	{
		#region Win32 Native Structures

		/// <summary>
		/// Managed mirror of the fixed part of the Win32 DEVMODE structure, laid out sequentially
		/// so Marshal.PtrToStructure can fill it from native memory. Field order and field sizes
		/// must match the native layout, or every later field is read from the wrong offset. With
		/// CharSet.Auto, the two 32-character names marshal as wide strings on Unicode platforms.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		private sealed class DEVMODE
		{
			/// <summary>CCHDEVICENAME CCHDEVICENAME</summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName = null;

			/// <summary>short</summary>
			public short dmSpecVersion;

			/// <summary>short</summary>
			public short dmDriverVersion;

			/// <summary>short</summary>
			public short dmSize;

			/// <summary>short</summary>
			public short dmDriverExtra;

			/// <summary>DWORD->int</summary>
			public int dmFields;

			/// <summary>short</summary>
			public short dmOrientation;

			/// <summary>short</summary>
			public short dmPaperSize;

			/// <summary>short</summary>
			public short dmPaperLength;

			/// <summary>short</summary>
			public short dmPaperWidth;

			/// <summary>short</summary>
			public short dmScale;

			/// <summary>short</summary>
			public short dmCopies;

			/// <summary>short</summary>
			public short dmDefaultSource;

			/// <summary>short</summary>
			public short dmPrintQuality;

			/// <summary>short</summary>
			public short dmColor;

			/// <summary>short</summary>
			public short dmDuplex;

			/// <summary>short</summary>
			public short dmYResolution;

			/// <summary>short</summary>
			public short dmTTOption;

			/// <summary>short</summary>
			public short dmCollate;

			/// <summary>CCHFORMNAME CCHFORMNAME</summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName = null;

			/// <summary>WORD->unsigned short</summary>
			public short dmLogPixels;

			/// <summary>DWORD->int</summary>
			public int dmBitsPerPel;

			/// <summary>int</summary>
			public int dmPelsWidth;

			/// <summary>int</summary>
			public int dmPelsHeight;

			/// <summary>int</summary>
			public int dmDisplayFlags;

			/// <summary>int</summary>
			public int dmDisplayFrequency;

			/// <summary>DWORD->int</summary>
			public int dmICMMethod;

			/// <summary>DWORD->int</summary>
			public int dmICMIntent;

			/// <summary>DWORD->int</summary>
			public int dmMediaType;

			/// <summary>DWORD->int</summary>
			public int dmDitherType;

			/// <summary>DWORD->int</summary>
			public int dmReserved1;

			/// <summary>DWORD->int</summary>
			public int dmReserved2;

			/// <summary>DWORD->int</summary>
			public int dmPanningWidth;

			/// <summary>DWORD->int</summary>
			public int dmPanningHeight;

			/// <summary>
			/// Formats each field as a "name = value" line in declaration order; methods do not
			/// affect the marshaled layout.
			/// </summary>
			public override string ToString()
			{
				string result = "";
				result += "dmDeviceName = " + this.dmDeviceName + "\n";
				result += "dmSpecVersion = " + this.dmSpecVersion + "\n";
				result += "dmDriverVersion = " + this.dmDriverVersion + "\n";
				result += "dmSize = " + this.dmSize + "\n";
				result += "dmDriverExtra = " + this.dmDriverExtra + "\n";
				result += "dmFields = " + this.dmFields + "\n";
				result += "dmOrientation = " + this.dmOrientation + "\n";
				result += "dmPaperSize = " + this.dmPaperSize + "\n";
				result += "dmPaperLength = " + this.dmPaperLength + "\n";
				result += "dmPaperWidth = " + this.dmPaperWidth + "\n";
				result += "dmScale = " + this.dmScale + "\n";
				result += "dmCopies = " + this.dmCopies + "\n";
				result += "dmDefaultSource = " + this.dmDefaultSource + "\n";
				result += "dmPrintQuality = " + this.dmPrintQuality + "\n";
				result += "dmColor = " + this.dmColor + "\n";
				result += "dmDuplex = " + this.dmDuplex + "\n";
				result += "dmYResolution = " + this.dmYResolution + "\n";
				result += "dmTTOption = " + this.dmTTOption + "\n";
				result += "dmCollate = " + this.dmCollate + "\n";
				result += "dmFormName = " + this.dmFormName + "\n";
				result += "dmLogPixels = " + this.dmLogPixels + "\n";
				result += "dmBitsPerPel = " + this.dmBitsPerPel + "\n";
				result += "dmPelsWidth = " + this.dmPelsWidth + "\n";
				result += "dmPelsHeight = " + this.dmPelsHeight + "\n";
				result += "dmDisplayFlags = " + this.dmDisplayFlags + "\n";
				result += "dmDisplayFrequency = " + this.dmDisplayFrequency + "\n";
				result += "dmICMMethod = " + this.dmICMMethod + "\n";
				result += "dmICMIntent = " + this.dmICMIntent + "\n";
				result += "dmMediaType = " + this.dmMediaType + "\n";
				result += "dmDitherType = " + this.dmDitherType + "\n";
				result += "dmReserved1 = " + this.dmReserved1 + "\n";
				result += "dmReserved2 = " + this.dmReserved2 + "\n";
				result += "dmPanningWidth = " + this.dmPanningWidth + "\n";
				result += "dmPanningHeight = " + this.dmPanningHeight + "\n";
				return result;
			}
		}

		#endregion

		/// <summary>
		/// GlobalLock returns a pointer to the memory behind a movable global handle and must be
		/// paired with GlobalUnlock.
		/// </summary>
		[DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern System.IntPtr GlobalLock(System.Runtime.InteropServices.HandleRef hDevMode);
		[DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern bool GlobalUnlock(System.Runtime.InteropServices.HandleRef hDevMode);
		/// <summary>
		/// GlobalFree returns IntPtr.Zero on success; the caller ignores the return value.
		/// </summary>
		[DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
		private static extern System.IntPtr GlobalFree(System.Runtime.InteropServices.HandleRef hDevMode);

		/// <summary>
		/// Gets DEVMODE returned from Win32 into a byte array.
		/// </summary>
		public static byte[] ConvertDevModeToByteArray(System.IntPtr hDevMode, bool freeHandle)
		{
			// A HandleRef with a null wrapper just passes the raw handle; the returned pointer
			// stays usable only until the GlobalUnlock below.
			System.IntPtr lpGlobalMem = GlobalLock(new System.Runtime.InteropServices.HandleRef(null, hDevMode));
			// Only dmSize and dmDriverExtra are used from this copy, but PtrToStructure fills the
			// whole class.
			DEVMODE dm = (DEVMODE) Marshal.PtrToStructure(lpGlobalMem, typeof(DEVMODE));
			// dmSize covers the public part and dmDriverExtra the driver-private bytes after it,
			// so the array spans the whole block: for example, 220 and 100 give 320 bytes. A
			// negative sum makes the allocation throw.
			byte[] result = new byte[dm.dmSize + dm.dmDriverExtra];

			// Marshal.Copy is skipped for a zero-length result, which happens when the two size
			// fields add up to zero.
			if (result.Length > 0)
				Marshal.Copy(lpGlobalMem, result, 0, result.Length);

			// The byte array is an independent copy, so the locked memory is no longer needed once
			// the copy is done.
			GlobalUnlock(new System.Runtime.InteropServices.HandleRef(null, hDevMode));

			// With freeHandle false, the caller keeps ownership of hDevMode and must free it; with
			// true, the handle is invalid after return.
			if (freeHandle)
				GlobalFree(new System.Runtime.InteropServices.HandleRef(null, hDevMode));

			return result;
		}
	}
}
