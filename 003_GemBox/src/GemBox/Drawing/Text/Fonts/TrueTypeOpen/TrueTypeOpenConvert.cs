/*
 * Holds static helpers that map a FontFormat to its preferred table order, to the table tags kept
 * in a PDF subset, and to its file tag, plus narrowing casts and a tag-to-text conversion. The tag
 * constants are four ASCII bytes packed big-endian into a uint, as the trailing comments show.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen
{
	internal static class TrueTypeOpenConvert
	{
		#region Table order

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly uint[] trueTypeOptimizedTableOrder = new[]
		{
			0x68656164U, // head
			0x62686564U, // bhed
			0x68686561U, // hhea
			0x6d617870U, // maxp
			0x4f532f32U, // OS/2

			0x686d7478U, // hmtx
			0x4c545348U, // LTSH
			0x56444d58U, // VDMX
			0x68646d78U, // hdmx
			0x636d6170U, // cmap

			0x6670676dU, // fpgm
			0x70726570U, // prep
			0x63767420U, // cvt
			0x6c6f6361U, // loca
			0x676c7966U, // glyf

			0x6b65726eU, // kern
			0x6e616d65U, // name
			0x706f7374U, // post
			0x67617370U, // gasp
			0x50434c54U, // PCLT

			0x44534947U  // DSIG
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly uint[] openTypeOptimizedTableOrder = new[]
		{
			0x68656164U, // head
			0x68686561U, // hhea
			0x6d617870U, // maxp
			0x4f532f32U, // OS/2
			0x6e616d65U, // name

			0x636d6170U, // cmap
			0x706f7374U, // post
			0x43464620U  // CFF
		};

		/// <summary>
		/// Returns null for every format other than TrueType and OpenType, including collections.
		/// </summary>
		internal static IEnumerable<uint> GetOptimizedTableOrder( this FontFormat fontFormat )
		{
			switch ( fontFormat )
			{
				case FontFormat.TrueType: return trueTypeOptimizedTableOrder;
				case FontFormat.OpenType: return openTypeOptimizedTableOrder;
				default: return null;
			}
		}

		#endregion Table order

		#region PDF subset

		/// <summary>
		/// Each tag is paired with a bool flag that is true for the first group of tags and false
		/// for cvt, fpgm, prep and OS/2; this list differs from the next only in also including
		/// cmap.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly KeyValuePair<uint, bool>[] trueTypeSimpleFontPdfSubsetTableTags = new[]
		{
			new KeyValuePair<uint, bool>(0x636d6170U, true),  // cmap
			new KeyValuePair<uint, bool>(0x676c7966U, true),  // glyf
			new KeyValuePair<uint, bool>(0x68656164U, true),  // head
			new KeyValuePair<uint, bool>(0x68686561U, true),  // hhea
			new KeyValuePair<uint, bool>(0x686d7478U, true),  // hmtx
			new KeyValuePair<uint, bool>(0x6c6f6361U, true),  // loca
			new KeyValuePair<uint, bool>(0x6d617870U, true),  // maxp
			new KeyValuePair<uint, bool>(0x63767420U, false), // cvt
			new KeyValuePair<uint, bool>(0x6670676dU, false), // fpgm
			new KeyValuePair<uint, bool>(0x70726570U, false), // prep
			new KeyValuePair<uint, bool>(0x4f532f32U, false)  // OS/2
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly KeyValuePair<uint, bool>[] trueTypePdfSubsetTableTags = new[]
		{
			new KeyValuePair<uint, bool>(0x676c7966U, true),  // glyf
			new KeyValuePair<uint, bool>(0x68656164U, true),  // head
			new KeyValuePair<uint, bool>(0x68686561U, true),  // hhea
			new KeyValuePair<uint, bool>(0x686d7478U, true),  // hmtx
			new KeyValuePair<uint, bool>(0x6c6f6361U, true),  // loca
			new KeyValuePair<uint, bool>(0x6d617870U, true),  // maxp
			new KeyValuePair<uint, bool>(0x63767420U, false), // cvt
			new KeyValuePair<uint, bool>(0x6670676dU, false), // fpgm
			new KeyValuePair<uint, bool>(0x70726570U, false), // prep
			new KeyValuePair<uint, bool>(0x4f532f32U, false)  // OS/2
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly KeyValuePair<uint, bool>[] openTypePdfSubsetTableTags = new[]
		{
			new KeyValuePair<uint, bool>(0x43464620U, true),  // CFF
			new KeyValuePair<uint, bool>(0x636d6170U, true),  // cmap
			new KeyValuePair<uint, bool>(0x68656164U, true),  // head
			new KeyValuePair<uint, bool>(0x68686561U, true),  // hhea
			new KeyValuePair<uint, bool>(0x686d7478U, true),  // hmtx
			new KeyValuePair<uint, bool>(0x6d617870U, true),  // maxp
			new KeyValuePair<uint, bool>(0x4f532f32U, false)  // OS/2
		};

		/// <summary>
		/// isSimpleFont only affects TrueType, choosing between a table list with cmap and one
		/// without; OpenType always gets the CFF list, and other formats get null.
		/// </summary>
		internal static IEnumerable<KeyValuePair<uint, bool>> GetPdfSubsetTableTags( this FontFormat fontFormat, bool isSimpleFont )
		{
			switch ( fontFormat )
			{
				case FontFormat.TrueType: return isSimpleFont ? trueTypeSimpleFontPdfSubsetTableTags : trueTypePdfSubsetTableTags;
				case FontFormat.OpenType: return openTypePdfSubsetTableTags;
				default: return null;
			}
		}

		#endregion PDF subset

		/// <summary>
		/// Any format not listed maps to the same tag as TrueType instead of failing.
		/// </summary>
		internal static FontFileTag ToFontFileTag( this FontFormat fontFormat )
		{
			switch ( fontFormat )
			{
				case FontFormat.TrueType: return FontFileTag._0x00010000;
				case FontFormat.OpenType: return FontFileTag.OTTO;
				case FontFormat.TrueTypeOpenCollection: return FontFileTag.ttcf;
				default: return FontFileTag._0x00010000;
			}
		}

		/// <summary>
		/// These casts drop high-order bits in an unchecked context rather than throwing; for
		/// example, ToUInt16(70000) gives 4464, and ToInt32(0xFFFFFFFFU) gives -1.
		/// </summary>
		internal static ushort ToUInt16( int value )
		{
			return (ushort) value;
		}

		internal static ushort ToUInt16( uint value )
		{
			return (ushort) value;
		}

		internal static int ToInt32( uint value )
		{
			return (int) value;
		}

		internal static int ToInt32( long value )
		{
			return (int) value;
		}

		internal static uint ToUInt32( long value )
		{
			return (uint) value;
		}

		/// <summary>
		/// Emits the most significant byte first, so 0x68656164U becomes "head", and a tag such as
		/// 0x63767420U keeps its trailing space as "cvt ".
		/// </summary>
		internal static string ToTagString( uint tag )
		{
			return new string( new[] { (char) (byte) ( tag >> 24 ), (char) (byte) ( tag >> 16 ), (char) (byte) ( tag >> 8 ), (char) (byte) tag } );
		}
	}
}
