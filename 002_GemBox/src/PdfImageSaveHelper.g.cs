using System;
using System.Buffers;
using System.IO;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal static class PdfImageEncoder
{
	public static void SaveImage(PdfImage image, Stream outputStream, ImageSaveOptions options, ImageFormat3[] imageFormats, TextAppearance renderer, ImageTransform viewTransform, PdfImageContent content, EncoderChain encoderChain, ArrayPool<byte> pool, RenderingMode renderingMode, out ImageFormat3 encodedImageFormat)
	{
		int imageCompression;
		
		ImageFormat3 initialImageFormat;
		
		bool requiresRender;
		
		bool blackIs1 = false;
		
		if (options != null)
		{
			int tiffCompression = 0;
			
			encodedImageFormat = ToImageFormat(options.Format);
			
			if (encodedImageFormat == ImageFormat3.Jpeg || encodedImageFormat == ImageFormat3.Tiff || encodedImageFormat == ImageFormat3.Png)
			{
				initialImageFormat = GetImageFormat(image, out tiffCompression, out blackIs1);
			}
			else
			{
				initialImageFormat = ImageFormat3.Unknown;
			}
			
			imageCompression = (int) options.TiffCompression;
			
			if (tiffCompression != 0)
			{
				if (imageCompression == 0)
				{
					imageCompression = tiffCompression;
				}
				else if (imageCompression != tiffCompression)
				{
					initialImageFormat = ImageFormat3.Unknown;
				}
			}
			
			requiresRender = LayoutHelpers.RequiresFullRender(options);
		}
		else
		{
			initialImageFormat = GetImageFormat(image, out imageCompression, out blackIs1);
			
			encodedImageFormat = imageFormats is null
				? initialImageFormat != ImageFormat3.Unknown ? initialImageFormat : TryGetPngColorantCount(image.ColorSpace, out _) ? ImageFormat3.Png : ImageFormat3.Tiff
				: Array.IndexOf(imageFormats, initialImageFormat) >= 0 ? initialImageFormat : imageFormats[0];
			
			requiresRender = false;
		}
		
		switch (encodedImageFormat)
		{
			case ImageFormat3.Jpeg:
				if (initialImageFormat == ImageFormat3.Jpeg && CanCopyJpeg(options, viewTransform, image, out var memoryStream))
				{
					SaveJpeg(image, memoryStream, outputStream);
				}
				else
				{
					Encode(image, outputStream, encodedImageFormat, imageCompression, requiresRender, renderer, viewTransform, content, encoderChain, pool, renderingMode);
				}
				break;
			
			case ImageFormat3.Tiff:
				if (initialImageFormat == ImageFormat3.Tiff && viewTransform == ImageTransform.RotateNoneFlipNone && (options is null || options.PixelFormat == default || options.PixelFormat == PixelFormat.BlackWhite))
				{
					SaveTiff(image, outputStream, imageCompression, blackIs1, pool);
				}
				else
				{
					Encode(image, outputStream, encodedImageFormat, imageCompression, requiresRender, renderer, viewTransform, content, encoderChain, pool, renderingMode);
				}
				break;
			
			case ImageFormat3.Png:
				if (initialImageFormat == ImageFormat3.Png && viewTransform == ImageTransform.RotateNoneFlipNone && !requiresRender)
				{
					SavePng(image, outputStream);
				}
				else
				{
					SavePng(image, outputStream, requiresRender, renderer, viewTransform, content, encoderChain, pool, renderingMode);
				}
				break;
			
			default:
				Encode(image, outputStream, encodedImageFormat, imageCompression, requiresRender, renderer, viewTransform, content, encoderChain, pool, renderingMode);
				break;
		}
	}
	
	private static ImageFormat3 GetImageFormat(PdfImage image, out int imageCompression, out bool blackIs1)
	{
		imageCompression = 0;
		
		blackIs1 = false;
		
		var compressionFilter = image.GetDictionary().Stream.Filters.GetCompressionFilter(out var filterCount);
		
		if (compressionFilter is null)
		{
			return ImageFormat3.Unknown;
		}
		
		var colorSpace = image.ColorSpace;
		
		var bitsPerComponent = image.BitsPerComponent ?? 0;
		
		switch (compressionFilter.FilterType)
		{
			case PdfFilterType.DCTDecode:
				var dctDecodeFilter = (PdfDCTDecodeFilter) compressionFilter;
				if (TryGetColorantCount(colorSpace, out var jpegColorantCount) && bitsPerComponent == 8 && !image.ImageMask && image.GetExplicitMaskObject() == null && DecodeIsIdentity(image.GetDecodeArray(), jpegColorantCount) && image.GetSoftMaskStream() == null)
				{
					var colorTransformation = jpegColorantCount == 3;
					if (colorTransformation == (GetExplicitColorTransform(image) ?? dctDecodeFilter.ColorTransform ?? colorTransformation))
					{
						return ImageFormat3.Jpeg;
					}
				}
				break;
			
			case PdfFilterType.CCITTFaxDecode:
				var ccittFaxDecodeFilter = (PdfCCITTFaxDecodeFilter) compressionFilter;
				if (image.Width == ccittFaxDecodeFilter.Columns && (ccittFaxDecodeFilter.Rows == 0 || ccittFaxDecodeFilter.Rows == image.Height) && image.BitsPerComponent == 1 && !image.ImageMask && image.GetExplicitMaskObject() == null && image.GetSoftMaskStream() == null && TryGetColorTransform(image.ColorSpace, ref blackIs1) && TryGetColorTransform(image.GetDecodeArray(), ref blackIs1))
				{
					imageCompression = ccittFaxDecodeFilter.K >= 0 ? 2 : 3;
					return ImageFormat3.Tiff;
				}
				break;
			
			case PdfFilterType.FlateDecode:
				var flateDecodeFilter = (PdfFlateDecodeFilter) compressionFilter;
				if (flateDecodeFilter.Predictor >= 10 && TryGetPngColorantCount(colorSpace, out var pngColorantCount) && flateDecodeFilter.Colors == pngColorantCount && flateDecodeFilter.BitsPerComponent == bitsPerComponent && flateDecodeFilter.Columns == image.Width && IsPngBitsPerComponentSupported(bitsPerComponent, colorSpace.Family, pngColorantCount) && !image.ImageMask && !(image.GetExplicitMaskObject() is PdfStream) && IsPngAlternateSupported(image.GetDecodeRanges(), colorSpace.Family, pngColorantCount) && IsPngDecodeSupported(image.GetDecodeArray(), colorSpace.Family, pngColorantCount, bitsPerComponent) && image.GetSoftMaskStream() == null)
				{
					return ImageFormat3.Png;
				}
				break;
			
			case PdfFilterType.JPXDecode:
				return ImageFormat3.Jpeg2000;
		}
		
		return ImageFormat3.Unknown;
	}
	
	private static bool TryGetColorantCount(PdfColorSpace colorSpace, out int colorantCount)
	{
		if (colorSpace is null)
		{
			colorantCount = 0;
			return false;
		}
		switch (colorSpace.Family)
		{
			case PdfColorSpaceFamily.DeviceGray:
			case PdfColorSpaceFamily.DeviceRGB:
			case PdfColorSpaceFamily.DeviceCMYK:
				colorantCount = colorSpace.ColorantCount;
				return true;
			
			case PdfColorSpaceFamily.ICCBased:
				var colorSpaceOutput = (IccBasedColorSpace) colorSpace;
				colorantCount = colorSpaceOutput.ColorantCount;
				var colorantCountOutput = colorantCount;
				if (colorantCountOutput == 1 || colorantCountOutput == 3 || colorantCountOutput == 4)
				{
					return true;
				}
				colorantCount = 0;
				return false;
			
			default:
				colorantCount = 0;
				return false;
		}
	}
	
	private static bool DecodeIsIdentity(ColorConstants[]? decodeArray, int colorantCount)
	{
		if (colorantCount == 4)
		{
			if (decodeArray is null)
			{
				return false;
			}
			
			var expectedDecodeArray = JpegFile.CmykDecode;
			
			if (decodeArray.Length != expectedDecodeArray.Length)
			{
				return false;
			}
			
			for (int i = 0; i < decodeArray.Length; i++)
			{
				if (decodeArray[i] != expectedDecodeArray[i])
				{
					return false;
				}
			}
			
			return true;
		}
		
		if (decodeArray is null)
		{
			return true;
		}
		
		if (decodeArray.Length != colorantCount)
		{
			return false;
		}
		
		for (int i = 0; i < decodeArray.Length; i++)
		{
			var decode = decodeArray[i];
			if (decode.Low != 0 || decode.High != 1)
			{
				return false;
			}
		}
		
		return true;
	}
	
	private static bool? GetExplicitColorTransform(PdfImage image)
	{
		var dataStream = image.GetDictionary().Stream;
		dataStream.DecodedFilterCount = dataStream.Filters.Count - 1;
		try
		{
			using (var dataInputStream = StreamExtensions3.MakeSeekable(dataStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default)))
			{
				foreach (var segment in JpegFile.EnumerateMarkers(dataInputStream, 0, dataInputStream.Length))
				{
					switch (segment.GetMarker())
					{
						case JpegMarker.APP14:
							if (StreamExtensions2.TryReadMatchingString(dataInputStream, ResourceStrings.ResolveString(1898293653), false))
							{
								dataInputStream.Position = dataInputStream.Position + 6;
								return dataInputStream.ReadByte() != 0;
							}
							break;
						
						case JpegMarker.SOF0:
						case JpegMarker.SOF1:
						case JpegMarker.SOF2:
						case JpegMarker.SOF3:
						case JpegMarker.SOF5:
						case JpegMarker.SOF6:
						case JpegMarker.SOF7:
						case JpegMarker.SOF9:
						case JpegMarker.SOF10:
						case JpegMarker.SOF11:
						case JpegMarker.SOF13:
						case JpegMarker.SOF14:
						case JpegMarker.SOF15:
							return null;
					}
				}
			}
			
			return null;
		}
		finally
		{
			dataStream.DecodedFilterCount = null;
		}
	}
	
	private static bool TryGetColorTransform(PdfColorSpace colorSpace, ref bool colorTransform)
	{
		if (colorSpace is null)
		{
			return false;
		}
		
		if (colorSpace.ColorantCount != 1)
		{
			return false;
		}
		
		var zeroIsBlack = colorSpace.IsBlack(ColorSpaceDefaults.Zero);
		var oneIsBlack = colorSpace.IsBlack(UnitValue.One);
		
		if (zeroIsBlack == true && oneIsBlack == false)
		{
			return true;
		}
		else if (zeroIsBlack == false && oneIsBlack == true)
		{
			colorTransform = !colorTransform;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	private static bool TryGetColorTransform(ColorConstants[]? decodeArray, ref bool colorTransform)
	{
		if (decodeArray is null)
		{
			return true;
		}
		
		if (decodeArray.Length != 1)
		{
			return false;
		}
		
		var decode = decodeArray[0];
		
		if (decode == ColorConstants.Identity)
		{
			return true;
		}
		else if (decode == ColorConstants.Inverted)
		{
			colorTransform = !colorTransform;
			return true;
		}
		else
		{
			return false;
		}
	}
	
	private static bool TryGetPngColorantCount(PdfColorSpace colorSpace, out int colorantCount)
	{
		if (colorSpace is null)
		{
			colorantCount = 0;
			return false;
		}
		switch (colorSpace.Family)
		{
			case PdfColorSpaceFamily.DeviceGray:
			case PdfColorSpaceFamily.DeviceRGB:
				colorantCount = colorSpace.ColorantCount;
				return true;
			
			case PdfColorSpaceFamily.ICCBased:
				return TryGetColorantCountForPng((IccBasedColorSpace) colorSpace, out colorantCount);
			
			case PdfColorSpaceFamily.Indexed:
				var colorSpaceBase = ((IndexedColorSpace) colorSpace).GetBaseSpace();
				switch (colorSpaceBase.Family)
				{
					case PdfColorSpaceFamily.DeviceGray:
					case PdfColorSpaceFamily.DeviceRGB:
						colorantCount = colorSpace.ColorantCount;
						return true;
					
					case PdfColorSpaceFamily.ICCBased:
						return TryGetColorantCountForPng((IccBasedColorSpace) colorSpaceBase, out colorantCount);
					
					default:
						colorantCount = 0;
						return false;
				}
			
			default:
				colorantCount = 0;
				return false;
		}
	}
	
	private static bool TryGetColorantCountForPng(IccBasedColorSpace colorSpace, out int colorantCount)
	{
		colorantCount = colorSpace.ColorantCount;
		var colorantCountOutput = colorantCount;
		if (colorantCountOutput == 1 || colorantCountOutput == 3)
		{
			return true;
		}
		colorantCount = 0;
		return false;
	}
	
	private static bool IsPngBitsPerComponentSupported(int bitsPerComponent, PdfColorSpaceFamily colorSpaceFamily, int colorantCount)
	{
		switch (colorSpaceFamily)
		{
			case PdfColorSpaceFamily.DeviceGray:
			case PdfColorSpaceFamily.ICCBased when colorantCount == 1:
				switch (bitsPerComponent)
				{
					case 1:
					case 2:
					case 4:
					case 8:
					case 16:
						return true;
					default:
						return false;
				}
			
			case PdfColorSpaceFamily.Indexed:
				if (bitsPerComponent == 1 || bitsPerComponent == 2 || bitsPerComponent == 4 || bitsPerComponent == 8)
				{
					return true;
				}
				return false;
			
			default:
				if (bitsPerComponent == 8 || bitsPerComponent == 16)
				{
					return true;
				}
				return false;
		}
	}
	
	private static bool IsPngAlternateSupported(ColorComponentRange[]? ranges, PdfColorSpaceFamily colorSpaceFamily, int colorantCount)
	{
		if (colorSpaceFamily == PdfColorSpaceFamily.Indexed)
		{
			return ranges is null;
		}
		
		if (ranges is null)
		{
			return true;
		}
		
		if (ranges.Length != colorantCount)
		{
			return false;
		}
		
		for (int i = 0; i < colorantCount; i++)
		{
			var range = ranges[i];
			if (range.Max != range.Min)
			{
				return false;
			}
		}
		
		return true;
	}
	
	private static bool IsPngDecodeSupported(ColorConstants[]? decodeArray, PdfColorSpaceFamily colorSpaceFamily, int colorantCount, int bitsPerComponent)
	{
		if (decodeArray is null)
		{
			return true;
		}
		else if (colorSpaceFamily == PdfColorSpaceFamily.Indexed)
		{
			return decodeArray.Length == 1 && decodeArray[0].Low == 0 && decodeArray[0].High == (1 << bitsPerComponent) - 1;
		}
		else
		{
			if (decodeArray.Length != colorantCount)
			{
				return false;
			}
			
			for (int i = 0; i < decodeArray.Length; i++)
			{
				var decode = decodeArray[i];
				if (decode.Low != 0 || decode.High != 1)
				{
					return false;
				}
			}
			
			return true;
		}
	}
	
	private static void SaveJpeg(PdfImage image, Stream inputStream, Stream outputStream)
	{
		int length, chunkLength;
		
		image.TryGetSizeInPoints(out var hDpi, out var vDpi);
		
		long bytesCopied = 0;
		
		using (var inputEnumerator = JpegFile.EnumerateMarkers(inputStream, 0, inputStream.Length).GetEnumerator())
		{
			inputEnumerator.MoveNext();
			inputEnumerator.MoveNext();
			
			var markerInfo = inputEnumerator.Current;
			
			switch (markerInfo.GetMarker())
			{
				case JpegMarker.APP0:
					if (!StreamExtensions2.TryReadMatchingString(inputStream, ResourceStrings.ResolveString(1898293536), true))
					{
						SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), -1);
						SaveJFifHeader(outputStream, hDpi, vDpi);
					}
					break;
				
				case JpegMarker.APP1:
					if (!StreamExtensions2.TryReadMatchingString(inputStream, ResourceStrings.ResolveString(1898136205), true))
					{
						SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), -1);
						SaveJFifHeader(outputStream, hDpi, vDpi);
					}
					break;
				
				default:
					SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), -1);
					SaveJFifHeader(outputStream, hDpi, vDpi);
					break;
			}
			
			var extraBytes = GetIccProfile(image.ColorSpace, false, out _);
			if (extraBytes is not null)
			{
				do
				{
					markerInfo = inputEnumerator.Current;
					if (markerInfo.GetMarker() == JpegMarker.APP0 || markerInfo.GetMarker() == JpegMarker.APP1)
					{
						SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), -1);
					}
					else if (markerInfo.GetMarker() == JpegMarker.APP2)
					{
						if (StreamExtensions2.TryReadMatchingString(inputStream, ResourceStrings.ResolveString(1898293611), true))
						{
							SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), markerInfo.GetLength() + 2);
						}
					}
					else
					{
						break;
					}
				}
				while (inputEnumerator.MoveNext());
				
				var iccProfile = ResourceStrings.ResolveString(1898136192);
				var iccOffset = 0;
				length = extraBytes.Length;
				var chunkCount = (length + 0xFFFF - iccProfile.Length - 4 - 1) / (0xFFFF - iccProfile.Length - 4);
				var chunkNumber = 0;
				while (length > 0)
				{
					outputStream.WriteByte(255);
					outputStream.WriteByte(226);
					chunkLength = Math.Min(length, 0xFFFF - iccProfile.Length - 4);
					StreamExtensions2.WriteUInt16BigEndian(outputStream, (ushort) (2 + iccProfile.Length + 2 + chunkLength));
					StreamExtensions2.WriteAsciiString(outputStream, iccProfile);
					outputStream.WriteByte((byte) ++chunkNumber);
					outputStream.WriteByte((byte) chunkCount);
					outputStream.Write(extraBytes, iccOffset, chunkLength);
					iccOffset += chunkLength;
					length -= chunkLength;
				}

				while (inputEnumerator.MoveNext())
				{
					markerInfo = inputEnumerator.Current;
					if (markerInfo.GetMarker() == JpegMarker.APP2 && StreamExtensions2.TryReadMatchingString(inputStream, ResourceStrings.ResolveString(1898293611), true))
					{
						SaveJpegCopy(inputStream, outputStream, ref bytesCopied, markerInfo.GetOffset(), markerInfo.GetLength() + 2);
					}
				}
			}
		}
		
		SaveJpegCopy(inputStream, outputStream, ref bytesCopied, inputStream.Length, -1);
	}
	
	private static void SaveTiff(PdfImage image, Stream outputStream, int compression, bool blackIs1, ArrayPool<byte> pool)
	{
		var dataStream = image.GetDictionary().Stream;
		dataStream.DecodedFilterCount = dataStream.Filters.Count - 1;
		try
		{
			using (var dataInputStream = StreamExtensions3.MakeSeekable(dataStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default)))
			{
				TiffEncoder tiffEncoder = new TiffEncoder(outputStream, compression);
				try
				{
					var ccittFaxDecodeFilter = (PdfCCITTFaxDecodeFilter) image.GetDictionary().Stream.Filters.GetCompressionFilter(out var _);
					bool twoDimensional = ccittFaxDecodeFilter.K > 0;
					bool byteAlignEncoding = ccittFaxDecodeFilter.EncodedByteAlign;
					bool blackIs1Parm = ccittFaxDecodeFilter.BlackIs1;
					int damagedRowsBeforeError = ccittFaxDecodeFilter.EndOfLine ? ccittFaxDecodeFilter.DamagedRowsBeforeError : 0;
					
					tiffEncoder.WriteTiff(twoDimensional, byteAlignEncoding, image.Width, image.Height, blackIs1 ^ blackIs1Parm, damagedRowsBeforeError, dataInputStream, image.TryGetSizeInPoints(out var hDpi, out var vDpi), hDpi, vDpi, pool);
				}
				finally
				{
					((IDisposable) tiffEncoder).Dispose();
				}
			}
		}
		finally
		{
			dataStream.DecodedFilterCount = null;
		}
	}
	
	private static void SavePng(PdfImage image, Stream outputStream)
	{
		var dataStream = image.GetDictionary().Stream;
		dataStream.DecodedFilterCount = dataStream.Filters.Count - 1;
		try
		{
			var colorSpace = image.ColorSpace;
			var extraBytes = GetIccProfile(colorSpace, true, out var iccFlag);
			image.TryGetSizeInPoints(out var hDpi, out var vDpi);
			var dataInputStream = dataStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
			try
			{
				var png = new PngImageWriter(outputStream);
				try
				{
					var pixelDescriptor = new PixelDescriptor(GetPngColorType(colorSpace, false), image.BitsPerComponent.GetValueOrDefault());
					var renderingIntent = extraBytes != null ? default(ColorKeyValue?) : PdfConversionExtensions.ToNullableIntent(image.GetFilterName());
					
					png.Write(image.Width, image.Height, pixelDescriptor, hDpi, vDpi, extraBytes, iccFlag, renderingIntent, colorSpace.Family == PdfColorSpaceFamily.Indexed ? ((IndexedColorSpace) colorSpace).GetPalette() : null, GetColorKey(image.GetDecodeRanges()), default(ArraySegment<byte>), dataInputStream, null);
				}
				finally
				{
					((IDisposable) png).Dispose();
				}
			}
			finally
			{
				dataInputStream?.Dispose();
			}
		}
		finally
		{
			dataStream.DecodedFilterCount = null;
		}
	}
	
	private static void SavePng(PdfImage image, Stream outputStream, bool requiresRender, TextAppearance renderer, ImageTransform viewTransform, PdfImageContent content, EncoderChain encoderChain, ArrayPool<byte> pool, RenderingMode renderingMode)
	{
	    using var decoder = new PdfImageDecoder(image, renderer.GetPosition().Normalize(), content, pool, renderingMode);
	    
	    decoder.ApplyOrientation(viewTransform);
	    
	    if (!decoder.SaveToStream(outputStream))
	    {
	        encoderChain.WriteSaveRequest(new EncodeJob(outputStream, ImageFormat3.Png, 0, requiresRender), (decoder, pool), static (source, arg) => source.Process(arg.decoder, null, PixelFormat3.Default, null, arg.pool));
	    }
	}
	
	private static void Encode(PdfImage image, Stream outputStream, ImageFormat3 imageFormat, int imageCompression, bool requiresRender, TextAppearance renderer, ImageTransform viewTransform, PdfImageContent content, EncoderChain encoderChain, ArrayPool<byte> pool, RenderingMode renderingMode)
	{
	    using var decoder = new PdfImageDecoder(image, renderer.GetPosition().Normalize(), content, pool, renderingMode);
	    
	    decoder.ApplyOrientation(viewTransform);
	    
	    encoderChain.WriteSaveRequest(new EncodeJob(outputStream, imageFormat, imageCompression, requiresRender), (decoder, pool), static (source, arg) => source.Process(arg.decoder, null, PixelFormat3.Default, null, arg.pool));
	}
	
	private static ImageFormat3 ToImageFormat(ImageSaveFormat format)
	{
		switch (format)
		{
			case ImageSaveFormat.Bmp:
				return ImageFormat3.Bmp;
			
			case ImageSaveFormat.Gif:
				return ImageFormat3.Gif;
			
			case ImageSaveFormat.Jpeg:
				return ImageFormat3.Jpeg;
			
			case ImageSaveFormat.Png:
				return ImageFormat3.Png;
			
			case ImageSaveFormat.Tiff:
				return ImageFormat3.Tiff;
			
			case ImageSaveFormat.Wmp:
				return ImageFormat3.Wmp;
			
			default:
				return ImageFormat3.Png;
		}
	}
	
	internal static byte[]? GetIccProfile(PdfColorSpace? colorSpace, bool isTransparency, out bool iccFlag)
	{
		if (colorSpace is null || colorSpace.Family != PdfColorSpaceFamily.ICCBased)
		{
			iccFlag = false;
			return null;
		}
		
		switch (colorSpace.Family)
		{
			case PdfColorSpaceFamily.ICCBased:
				return ((IccBasedColorSpace) colorSpace).ReadStreamData(isTransparency, out iccFlag);
			
			case PdfColorSpaceFamily.Indexed:
				var colorSpaceBase = ((IndexedColorSpace) colorSpace).GetBaseSpace();
				if (colorSpaceBase.Family == PdfColorSpaceFamily.ICCBased)
				{
					return ((IccBasedColorSpace) colorSpaceBase).ReadStreamData(isTransparency, out iccFlag);
				}
				break;
		}
		
		iccFlag = false;
		return null;
	}
	
	private static void SaveJpegCopy(Stream input, Stream output, ref long copiedCount, long currentCount, int extraCount)
	{
		if (copiedCount < currentCount)
		{
			input.Position = copiedCount;
			StreamExtensions3.CopyBytesTo(input, output, (int) (currentCount - copiedCount));
		}
		if (extraCount >= 0)
		{
			copiedCount = currentCount + extraCount;
		}
		else
		{
			copiedCount = currentCount;
		}
	}
	
	private static void SaveJFifHeader(Stream output, double hDpi, double vDpi)
	{
		output.WriteByte(255);
		output.WriteByte(224);
		
		StreamExtensions2.WriteUInt16BigEndian(output, 16);
		
		StreamExtensions2.WriteAsciiString(output, ResourceStrings.ResolveString(1898136243));
		StreamExtensions2.WriteUInt16BigEndian(output, 258);
		output.WriteByte(1);

		StreamExtensions2.WriteUInt16BigEndian(output, double.IsNaN(hDpi) ? (ushort) 72 : (ushort) (hDpi + 0.5));
		StreamExtensions2.WriteUInt16BigEndian(output, double.IsNaN(vDpi) ? (ushort) 72 : (ushort) (vDpi + 0.5));
		
		output.WriteByte(0);
		output.WriteByte(0);
	}
	
	internal static ColorType2 GetPngColorType(PdfColorSpace colorSpace, bool isTransparency)
	{
		switch (colorSpace.Family)
		{
			case PdfColorSpaceFamily.DeviceGray:
				return isTransparency ? ColorType2.GreyscaleWithAlpha : ColorType2.Greyscale;
			
			case PdfColorSpaceFamily.DeviceRGB:
				return isTransparency ? ColorType2.TruecolorWithAlpha : ColorType2.Truecolor;
			
			case PdfColorSpaceFamily.Indexed:
				return ColorType2.Indexed;
			
			case PdfColorSpaceFamily.ICCBased:
				switch (((IccBasedColorSpace) colorSpace).ColorantCount)
				{
					case 1:
						return isTransparency ? ColorType2.GreyscaleWithAlpha : ColorType2.Greyscale;
					
					case 3:
						return isTransparency ? ColorType2.TruecolorWithAlpha : ColorType2.Truecolor;
					
					default:
						return ColorType2.Truecolor;
				}
			
			default:
				return isTransparency ? ColorType2.TruecolorWithAlpha : ColorType2.Truecolor;
		}
	}
	
	private static int[]? GetColorKey(ColorComponentRange[]? ranges)
	{
		if (ranges is not null)
		{
			return Array.ConvertAll(ranges, range => range.Min);
		}
		return null;
	}
	
	private static bool CanCopyJpeg(ImageSaveOptions? options, ImageTransform viewTransform, PdfImage image, out MemoryStream inputStream)
	{
		inputStream = CopyCompressedJpegImage(image);
		
		if (options is null)
		{
			return true;
		}
		
		var canApply = ImageDecoder3.ApplyOrientation(inputStream, out _, viewTransform, true);
		
		return canApply != false;
	}
	
	private static MemoryStream CopyCompressedJpegImage(PdfImage image)
	{
		var compressedDataStream = image.GetDictionary().Stream;
		
		compressedDataStream.DecodedFilterCount = compressedDataStream.Filters.Count - 1;
		try
		{
			using (var compressedInputStream = compressedDataStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
			{
				return StreamExtensions3.ToMemoryStream(compressedInputStream, true);
			}
		}
		finally
		{
			compressedDataStream.DecodedFilterCount = null;
		}
	}
}
