/*
 * Holds two unrelated internal types. NibbleImageDecoder unpacks 4-bit samples, two per byte with
 * the high nibble first, into a rectangle of the target matrix and widens each sample to 8 bits.
 * LayoutSlidePart writes a layout slide. Its WriteContent registers the relationships first, then
 * WriteLayout writes the root element, its attributes and child content through inherited helpers.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class NibbleImageDecoder<TPixel> : DecoderBase<TPixel> where TPixel : unmanaged, IConstraint<TPixel> {
	public override void DecodeNibbles(System.ReadOnlySpan<byte> source, PixelMatrix<TPixel> target, int x, int y,int width,int height)
	{
		int row;
		int column;
		int sourceIndex;
		TPixel pixel;
		pixel = default(TPixel);
		sourceIndex = 0;
		ColorBuffer color;
		bool hasOddWidth = (width & 1) == 1;
		color = default(ColorBuffer);
		// sourceIndex starts at 0 and keeps running across rows, so source must begin at the
		// rectangle's first packed byte.
		for (row = y;row < y + height;row++)
		{
			column = x;
			// Pairs are written while at least two columns remain. For width 5 at x = 0, the loop
			// fills columns 0 to 3 from two bytes and leaves column 4 to the odd-width step.
			while (column < x + width - 1)
			{
				byte packed = source[sourceIndex++];
				// Multiplying by 17 stretches 0 to 15 onto 0 to 255: 15 gives 255, 8 gives 136,
				// and 0 stays 0.
				byte high = (byte)(((packed & 240) >> 4) * 17);
				color.__n7894066e34a91df7fe362984(high);
				pixel.__n381b31fb667981b50a902576(color);
				target[column++, row] = pixel;
				byte low = (byte)((packed & 15) * 17);
				color.__n7894066e34a91df7fe362984(low);
				pixel.__n381b31fb667981b50a902576(color);
				target[column++, row] = pixel;
			}
			if (hasOddWidth)
			{
				// Only the high nibble of the row's last byte is used and its low nibble is
				// dropped, so each row consumes (width + 1) / 2 bytes and the next row starts on a
				// fresh byte.
				byte last = (byte)(((source[sourceIndex++] & 240) >> 4) * 17);
				color.__n7894066e34a91df7fe362984(last);
				pixel.__n381b31fb667981b50a902576(color);
				target[x + width - 1, row] = pixel;
			}
		}
	}
}

internal sealed class LayoutSlidePart : LayoutSlidePartBase {

    public LayoutSlidePart(ApplicationContext map, GemBox.Presentation.LayoutSlide source) : base(map, map.qln()[source], source)
		{
			uxk(source);
		}

	GemBox.Presentation.LayoutSlide GetLayout()
	{
			return (GemBox.Presentation.LayoutSlide)(object)uxj();
	}

		[SpecialName]
		public override object LayoutSlide()
		{
				return GetLayout();
		}
	public static PackagePart CreateLayoutState(dje_zHESZ2GE9DM547Q4VTZZSZ_ejd map)
	{
		return map.caez().axct(ContentTypes.abad.uwm(),ContentTypes.abad.uwg(),true,true,false);
	}
protected override void WriteContent(ContentWriter writer)
		{
			// The relationship to the HeaderFooterPart obtained from busl is registered only when
			// busl is set, and before the layout content is written.
			if(GetLayout().busl != null) {
				mab().arzc().amje(ContentTypes.aazz.uwe(),ajpg().xyk((HeaderFooterPart)GetLayout().busl.prj()));
			}
			WriteLayout(writer);
		}

	/// <summary>
		/// Writes the given Layout into the specified
		/// <see cref="ContentWriter"/> writer. Called from
		/// <see cref="WriteContent(ContentWriter)"/>.
		/// </summary>
	private void WriteLayout(ContentWriter writer)
		{
			// The link to the parent template's part, found through ajpg().qlm(), is registered
			// before the root element opens.
			mab().arzc().amje(ContentTypes.abac.uwe(),ajpg().qlm()[GetLayout().ParentTemplate]);
			using (writer.thj(ContentTypes.abaa.uwk(), StringTable.aowo(1961835156), StringTable.aowo(1961629009))) {
				writer.thq(StringTable.aowo(1961753078),StringTable.aowo(1961870936));
				writer.thq(StringTable.aowo(1961743832),StringTable.aowo(1961629142));
				writer.thm<GemBox.Presentation.SlideLayoutType>(StringTable.aowo(1961628212),GetLayout().LayoutType);
				writer.thm(StringTable.aowo(1961835108),1);
				// These attributes are written as 0 only when their flag is off. When the flag is
				// on, they are omitted.
				if(!GetLayout().ShowMasterShapes) {
					writer.thm(StringTable.aowo(1961834780),0);
				}
				if(!GetLayout().bvng()) {
					writer.thm(StringTable.aowo(1961583002),0);
				}
				uxn(writer);
				ValueFormatter.lkw(writer, GetLayout().bvne(), StringTable.aowo(1961629009));
				poq(writer);
				por(writer);
				// The uxg entries are placed directly before and after what aur.uzw writes, which
				// keeps their position around that content.
				if(uxg != null) {
					adhh(writer,uxg, StringTable.aowo(1961876895));
				}
				aur.uzw(writer,GetLayout());
				if(uxg != null) {
					adhh(writer, uxg, StringTable.aowo(1961412087));
				}
			}
		}
}
