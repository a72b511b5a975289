#if !BROWSER

// ReSharper disable all

using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Represents an image which bitmap values are obtained from PDF XObject image.
/// </summary>
sealed partial class PdfImageDecoder : BitmapInfo, IDisposable
{
	#region Constructors (1)

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfImageDecoder"/> class.
	/// </summary>
	/// <param name="value">A source PDF image.</param>
	/// <param name="fillColor">A fill color used when <paramref name="value"/> is a stencil mask.</param>
	/// <param name="imageElement">An element that displays the image.</param>
	/// <param name="arrayPool">An array sharing and pooling.</param>
	/// <param name="objectSource">A source passed to the renderer of pattern fills.</param>
	public PdfImageDecoder(PdfImage value, ColorSpecification2 fillColor, ImageElement imageElement, ArrayPool<byte>? arrayPool = null, ObjectSource2 objectSource = ObjectSource2.Default)
	{
		this.imageElement = imageElement;
		this.arrayPool = arrayPool ?? ArrayPool<byte>.Shared;
		this.objectSource = objectSource;

		this.width = value.mif();
		this.height = value.mih();
		if (this.width < 0 || this.height < 0)
			throw new InvalidOperationException();
		value.mie(out this.horizontalResolution, out this.verticalResolution);
		this.renderingIntent = value.min();

		if (value.mip())
		{
			this.CreateSolidBitmap(fillColor);
			this.LoadStencilMask(value);
		}
		else
		{
			var isJpx = value.__n134d211ec1f5141df25a11ca().bikd().rry().akfw(out _)?.FilterType == FilterName.JPXDecode;
			int alphaInData = 0;
			this.colorSpace = value.cfaf;

			// If image is JPEG2000 encoded, the bits per component is dependent on JPEG2000 data.
			if (isJpx)
			{
				this.bitsPerComponent = 8;
				this.decodeArray = null;
				alphaInData = value.mja();
			}
			else
			{
				this.bitsPerComponent = value.mil() ?? throw new InvalidOperationException();
				this.decodeArray = value.mjf();
			}

			PdfImage? softMask = value.cfah;
			PdfImage? mask = value.cfag;
			SampleRange[]? keyRanges = value.miv();

			PdfImage? maskImage = softMask ?? mask;
			int maxWidth = Math.Max(this.width, maskImage?.mif() ?? 0);
			int maxHeight = Math.Max(this.height, maskImage?.mih() ?? 0);
			int pixelCount = checked(maxWidth * maxHeight);
			int maskBits = softMask != null ? (softMask.mil() ?? 8) : (mask != null || keyRanges != null ? 8 : 0);
			int numberOfComponents = (this.colorSpace?.GetSampleCount() ?? 4) + (maskBits > 0 ? 1 : 0);
			int segmentBytesPerPixel = (Math.Max(this.bitsPerComponent, maskBits) + 7) / 8;
			this.maskOffset = checked(numberOfComponents * segmentBytesPerPixel * pixelCount);
			this.bitmap = this.arrayPool.Rent(checked(this.maskOffset + segmentBytesPerPixel * pixelCount));

			int length;
			using (var segmentStream = value.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
			{
				// Read image stream bytes into buffer.
				length = BinaryIO.bijg(segmentStream, this.bitmap);
			}

			if (isJpx)
			{
				var factor = length / checked(this.width * this.height);

				if (this.colorSpace is null)
				{
					if (factor == 1)
					{
						this.colorSpace = ColorSpace.CreateGray();
					}
					else
					{
						this.colorSpace = ColorSpace.CreateRgb();
					}
				}
				else if (this.colorSpace is IndexedColorSpace indexed)
				{
					this.colorSpace = indexed.GetBaseSpace();
				}

				if (factor == 4 && this.colorSpace is DeviceRgbColorSpace)
				{
					if (alphaInData == 1 || alphaInData == 2)
					{
						// Move the alpha channel of RGBA samples into the mask area.
						SplitRgbaAlpha(this.bitmap, 0, this.width, this.height, this.maskOffset);
						this.maskWidth = this.width;
						this.maskHeight = this.height;
						this.maskBitsPerComponent = 8;
						this.maskDecodeArray = null;
						this.isStencilMask = false;
						this.colorKeyRanges = null;
						this.matte = alphaInData == 2 ? new double[3] : null;
						softMask = null;
						mask = null;
						keyRanges = null;
					}
					else
					{
						// Convert four-component samples to RGB values.
						Adjustment.aeoy.__nd2845ae1242f7ef45f787088(this.bitmap, 0, this.width, this.height);
					}
				}
			}

			if (softMask is not null)
			{
				this.LoadSoftMask(softMask);
			}
			else if (mask is not null && mask.mjq())
			{
				this.LoadStencilMask(mask);
			}
			else if (keyRanges is not null)
			{
				this.SetColorKeyMask(keyRanges);
			}
		}

		this.ProcessBitmap();
	}
	#endregion Constructors (1)

#line hidden
	#region Properties (9)

	#region SoftMask (1)

	public override AlphaDetector? SoftMask => null;

	#endregion SoftMask

	#region Width (1)

	public override int Width => this.width;

	#endregion Width

	#region Height (1)

	public override int Height => this.height;

	#endregion Height

	#region HorizontalResolution (1)

	public override double HorizontalResolution => this.horizontalResolution;

	#endregion HorizontalResolution

	#region VerticalResolution (1)

	public override double VerticalResolution => this.verticalResolution;

	#endregion VerticalResolution

	#region PixelFormat (1)

	public override PixelFormat2 PixelFormat
	{
		get
		{
			switch (GetEffectiveKind(this.colorSpace))
			{
				case ColorSpaceKind.DeviceGray:
				{
					switch (this.bitsPerComponent)
					{
						case 1: 
							return PixelFormat2.BlackWhite;

						case 2: 
							return PixelFormat2.Gray2;

						case 4: 
							return PixelFormat2.Gray4;

						case 8: 
							return this.maskBitsPerComponent == 0 ? PixelFormat2.Gray8 : PixelFormat2.Bgra32;

						case 16: 
							return this.maskBitsPerComponent == 0 ? PixelFormat2.Gray16 : PixelFormat2.Rgba64;

						default:
							return PixelFormat2.Default;
					}
				}

				case ColorSpaceKind.DeviceRGB:
				{
					switch (this.bitsPerComponent)
					{
						case 8: 
							return this.maskBitsPerComponent == 0 ? PixelFormat2.Rgb24 : PixelFormat2.Bgra32;
						case 16: 
							return this.maskBitsPerComponent == 0 ? PixelFormat2.Rgb48 : PixelFormat2.Rgba64;
						default:
							return PixelFormat2.Default;
					}
				}

				case ColorSpaceKind.DeviceCMYK:
				{
					return PixelFormat2.Cmyk32;
				}

				case ColorSpaceKind.Indexed:
				{
					switch (this.bitsPerComponent)
					{
						case 1: 
							return PixelFormat2.Indexed1;
						case 2: 
							return PixelFormat2.Indexed2;
						case 4: 
							return PixelFormat2.Indexed4;
						case 8: 
							return PixelFormat2.Indexed8;
						default:
							return PixelFormat2.Default;
					}
				}

				default:
					return PixelFormat2.Default;
			}
		}
	}

	#endregion PixelFormat

	#region ColorPalette (1)

	public override BackgroundType[]? ColorPalette =>
		this.colorSpace.GetValue() == ColorSpaceKind.Indexed ?
			((IndexedColorSpace)this.colorSpace).ToPalette() :
			null;

	#endregion ColorPalette

	#region IccProfileBytes (1)

	public override byte[]? IccProfileBytes
	{
		get
		{
			IccBasedColorSpace? iccBased;
			switch (this.colorSpace.GetValue())
			{
				case ColorSpaceKind.ICCBased:
					iccBased = (IccBasedColorSpace)this.colorSpace;
					break;
				case ColorSpaceKind.Indexed:
					iccBased = ((IndexedColorSpace)this.colorSpace).GetBaseSpace() as IccBasedColorSpace;
					break;
				default:
					iccBased = null;
					break;
			}

			return iccBased?.ReadDecodedBytes(false, out _);
		}
	}

	#endregion IccProfileBytes

	#region Metadata (1)

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ImageMetadata2? Metadata => null;

	#endregion Metadata
	#endregion Properties (9)

	#region Methods (43)

	/// <summary> 
	///  Exports image data via a delegate.
	/// </summary>
	/// <param name="action">Method to be called for each exported data segment.</param>
	/// <param name="format">Desired image format.</param>
	/// <param name="exporter">Image color exporter.</param>
	/// <param name="region">Region to be exported.</param>
	/// <param name="arrayPool">An array sharing and pooling.</param>
	public override void CopyPixels(Action<ArraySegment<byte>> action, PixelFormat2 format = PixelFormat2.Default, Adjustment? exporter = null, BlitOptions region = default, ArrayPool<byte>? arrayPool = null)
	{
		PixelFormat2 sourceFormat = this.PixelFormat;
		if (format == PixelFormat2.Default)
			format = sourceFormat;
		if (arrayPool is null)
			arrayPool = ArrayPool<byte>.Shared;

		exporter = Adjustment.aeql(Adjustment.aeqk(sourceFormat, format), exporter);
		if (exporter is not null)
			exporter.__nd1550a34c0095b8a19790e7c(this.ColorPalette);

		bool poolArray = false;
		byte[]? data = null;
		try
		{
			data = this.GetPixelData(arrayPool, (exporter?.__n4cbcabd0e78f596d36dae07e(this.width) * this.height) ?? 0, out poolArray);

			if (exporter is not null)
				exporter.__nd2845ae1242f7ef45f787088(data, 0, this.width, this.height);

			action(new ArraySegment<byte>(data, 0, PixelFormatExtensions.GetRowBytes(format, this.width) * this.height));
		}
		finally
		{
			if (poolArray && data is not null)
				arrayPool.Return(data);
		}
	}

	/// <summary>
	/// Returns the kind of the color space; ICC based color spaces are reported as their device equivalent.
	/// </summary>
	private static ColorSpaceKind GetEffectiveKind(ColorSpace colorSpace)
	{
		var kind = colorSpace.GetValue();
		if (kind == ColorSpaceKind.ICCBased)
		{
			switch (colorSpace.GetComponentCount())
			{
				case 1:
					return ColorSpaceKind.DeviceGray;
				case 3:
					return ColorSpaceKind.DeviceRGB;
				case 4:
					return ColorSpaceKind.DeviceCMYK;
			}
		}

		return kind;
	}

	private byte[] GetPixelData(ArrayPool<byte> arrayPool, int neededSize, out bool poolArray)
	{
		switch (GetEffectiveKind(this.colorSpace))
		{
			case ColorSpaceKind.DeviceGray:
			{
				switch (this.bitsPerComponent)
				{
					case 1:
					case 2:
					case 4:
					{
						if (neededSize == 0)
						{
							poolArray = false;
							return this.bitmap;
						}
						return this.CopyBitmap(PixelFormatExtensions.ComputeRowBytes(this.bitsPerComponent, this.width) * this.height, arrayPool, neededSize, out poolArray);
					}

					case 8:
					{
						if (this.maskBitsPerComponent == 0)
						{
							if (neededSize == 0)
							{
								poolArray = false;
								return this.bitmap;
							}
							return this.CopyBitmap(this.width * this.height, arrayPool, neededSize, out poolArray);
						}

						Adjustment bufferExporter = Adjustment.aepz;
						byte[] data2 = this.CopyBitmap(2 * this.width * this.height, arrayPool, Math.Max(neededSize, bufferExporter.__n4cbcabd0e78f596d36dae07e(this.width) * this.height), out poolArray);
						bufferExporter.__nd2845ae1242f7ef45f787088(data2, 0, this.width, this.height);
						return data2;
					}

					case 16:
					{
						if (this.maskBitsPerComponent == 0)
						{
							var data2 = this.CopyBitmap(2 * this.width * this.height, arrayPool, neededSize, out poolArray);
							Adjustment.aeqd.__nd2845ae1242f7ef45f787088(data2, 0, this.width, this.height);
							return data2;
						}

						Adjustment bufferExporter = Adjustment.aeql(Adjustment.aeqb, Adjustment.aeqg);
						byte[] data3 = this.CopyBitmap(4 * this.width * this.height, arrayPool, Math.Max(neededSize, bufferExporter.__n4cbcabd0e78f596d36dae07e(this.width) * this.height), out poolArray);
						bufferExporter.__nd2845ae1242f7ef45f787088(data3, 0, this.width, this.height);
						return data3;
					}

					default:
					{
						poolArray = false;
						return null;
					}
				}
			}

			case ColorSpaceKind.DeviceRGB:
			{
				switch (this.bitsPerComponent)
				{
					case 8:
					{
						if (this.maskBitsPerComponent == 0)
						{
							if (neededSize == 0)
							{
								poolArray = false;
								return this.bitmap;
							}
							return this.CopyBitmap(3 * this.width * this.height, arrayPool, neededSize, out poolArray);
						}

						byte[] data2 = this.CopyBitmap(4 * this.width * this.height, arrayPool, neededSize, out poolArray);
						Adjustment.aepq.__nd2845ae1242f7ef45f787088(data2, 0, this.width, this.height);
						return data2;
					}

					case 16:
					{
						if (this.maskBitsPerComponent == 0)
						{
							var data2 = this.CopyBitmap(6 * this.width * this.height, arrayPool, neededSize, out poolArray);
							Adjustment.aeqf.__nd2845ae1242f7ef45f787088(data2, 0, this.width, this.height);
							return data2;
						}

						byte[] data3 = this.CopyBitmap(8 * this.width * this.height, arrayPool, neededSize, out poolArray);
						Adjustment.aeqg.__nd2845ae1242f7ef45f787088(data3, 0, this.width, this.height);
						return data3;
					}

					default:
					{
						poolArray = false;
						return null;
					}
				}
			}

			case ColorSpaceKind.DeviceCMYK:
			{
				if (neededSize == 0)
				{
					poolArray = false;
					return this.bitmap;
				}
				return this.CopyBitmap(4 * this.width * this.height, arrayPool, neededSize, out poolArray);
			}

			case ColorSpaceKind.Indexed:
			{
				switch (this.bitsPerComponent)
				{
					case 1:
					case 2:
					case 4:
					case 8:
					{
						if (neededSize == 0)
						{
							poolArray = false;
							return this.bitmap;
						}
						return this.CopyBitmap(PixelFormatExtensions.ComputeRowBytes(this.bitsPerComponent, this.width) * this.height, arrayPool, neededSize, out poolArray);
					}
					default:
					{
						poolArray = false;
						return null;
					}
				}
			}

			default:
			{
				poolArray = false;
				return null;
			}
		}
	}

	private byte[] CopyBitmap(int size, ArrayPool<byte> arrayPool, int neededSize, out bool poolArray)
	{
		byte[] data = arrayPool.Rent(Math.Max(size, neededSize));
		poolArray = true;
		Buffer.BlockCopy(this.bitmap, 0, data, 0, size);
		return data;
	}

	/// <summary>
	/// Adjusts the bitmap and its values to hold a stencil mask image from the PDF image.
	/// </summary>
	/// <param name="value">A PDF image.</param>
	private void LoadStencilMask(PdfImage value)
	{
		this.maskWidth = value.mif();
		this.maskHeight = value.mih();
		this.maskBitsPerComponent = 1;
		this.maskDecodeArray = value.mjf();
		this.isStencilMask = true;
		this.colorKeyRanges = null;
		this.matte = null;

		using (var stream = value.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
		{
			var neededSize = PixelFormatExtensions.ComputeRowBytes(1, this.maskWidth) * this.maskHeight;
			BinaryIO.bijg(stream, this.bitmap, this.maskOffset, neededSize);
		}
	}

	/// <summary>
	/// Adjusts the bitmap and its values to hold a soft mask image from the PDF image.
	/// </summary>
	/// <param name="value">A PDF image.</param>
	private void LoadSoftMask(PdfImage value)
	{
		this.maskWidth = value.mif();
		this.maskHeight = value.mih();
		if (value.__n134d211ec1f5141df25a11ca().bikd().rry().akfw(out _)?.FilterType == FilterName.JPXDecode)
		{
			this.maskBitsPerComponent = 8;
			this.maskDecodeArray = null;
		}
		else
		{
			this.maskBitsPerComponent = value.mil() ?? throw new InvalidOperationException();
			this.maskDecodeArray = value.mjf();
		}

		this.isStencilMask = false;
		this.colorKeyRanges = null;
		this.matte = value.mjk();

		using (var stream = value.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
		{
			var neededSize = PixelFormatExtensions.ComputeRowBytes(this.maskBitsPerComponent, this.maskWidth) * this.maskHeight;
			BinaryIO.bijg(stream, this.bitmap, this.maskOffset, neededSize);
		}
	}

	/// <summary>
	/// Adjusts the bitmap and its values to hold a color key mask.
	/// </summary>
	/// <param name="segments">Color key ranges.</param>
	private void SetColorKeyMask(SampleRange[] segments)
	{
		this.maskWidth = width;
		this.maskHeight = height;
		this.maskBitsPerComponent = 0;
		this.maskDecodeArray = null;
		this.isStencilMask = false;
		this.colorKeyRanges = segments;
		this.matte = null;
	}

	/// <summary>
	/// Expands the image bitmap and its values if there is a mask or smask image.
	/// </summary>
	private void ProcessBitmap()
	{
		if (this.maskBitsPerComponent > 0)
		{
			bool isStencil = this.isStencilMask || this.maskBitsPerComponent == 1;

			ExpandMask(this.bitmap, this.maskOffset, this.maskWidth, this.maskHeight, ref this.maskBitsPerComponent, ref this.maskDecodeArray, ref this.isStencilMask);

			ExpandColors(this.bitmap, 0, this.width, this.height, ref this.colorSpace, ref this.bitsPerComponent, ref this.decodeArray);

			// Image and mask are scaled to a common size.
			int finalWidth = Math.Max(this.width, this.maskWidth), finalHeight = Math.Max(this.height, this.maskHeight);

			if (finalWidth > this.width || finalHeight > this.height)
			{
				Resize(this.bitmap, 0, ref this.width, ref this.height, finalWidth, finalHeight, this.colorSpace.GetComponentCount(), ref this.bitsPerComponent, this.arrayPool, false);
			}

			if (finalWidth > this.maskWidth || finalHeight > this.maskHeight)
			{
				Resize(this.bitmap, this.maskOffset, ref this.maskWidth, ref this.maskHeight, finalWidth, finalHeight, 1, ref this.maskBitsPerComponent, this.arrayPool, isStencil);
			}

			EqualizeBitDepth(this.bitmap, 0, this.width, this.height, this.colorSpace, ref this.bitsPerComponent, this.maskWidth, this.maskHeight, ref this.maskBitsPerComponent, this.maskOffset);

			if (this.matte != null)
			{
				ApplyMatte(this.bitmap, 0, this.width, this.height, this.colorSpace, this.bitsPerComponent, this.maskBitsPerComponent, this.matte, this.maskOffset);
				this.matte = null;
			}
		}
		else if(this.colorKeyRanges != null)
		{
			if (this.bitsPerComponent < 8)
			{
				UnpackSamples(this.bitmap, 0, this.width, this.height, this.colorSpace.GetComponentCount(), this.bitsPerComponent);
			}

			// Range is inclusive (from-to).
			if (this.bitsPerComponent == 16)
			{
				ApplyColorKey16(this.bitmap, 0, this.width * this.height, this.colorKeyRanges, this.maskOffset);
				this.maskBitsPerComponent = 16;
			}
			else
			{
				ApplyColorKey8(this.bitmap, 0, this.width * this.height, this.colorKeyRanges, this.maskOffset);
				this.maskBitsPerComponent = 8;
			}

			this.colorKeyRanges = null;

			if (this.bitsPerComponent < 8)
			{
				// Adjust color values to 8 bits per component.
				if (this.colorSpace.GetValue() != ColorSpaceKind.Indexed)
				{
					ScaleTo8Bit(this.bitmap, 0, this.width * this.height, this.colorSpace.GetComponentCount(), this.bitsPerComponent);
				}

				this.bitsPerComponent = 8;
			}

			ExpandColors(this.bitmap, 0, this.width, this.height, ref this.colorSpace, ref this.bitsPerComponent, ref this.decodeArray);
			EqualizeBitDepth(this.bitmap, 0, this.width, this.height, this.colorSpace, ref this.bitsPerComponent, this.maskWidth, this.maskHeight, ref this.maskBitsPerComponent, this.maskOffset);
		}

		ApplyDecodeArray(this.bitmap, 0, this.width, this.height, this.colorSpace, ref this.bitsPerComponent, ref this.decodeArray);

		ConvertColorSpace(this.bitmap, 0, this.width, this.height, ref this.colorSpace, ref this.bitsPerComponent);

		// Mask bit depth has to match the color bit depth.
		if (this.bitsPerComponent == 8 && this.maskBitsPerComponent == 16)
		{
			Narrow16To8(this.bitmap, this.maskOffset, this.maskWidth * this.maskHeight, 1);
			this.maskBitsPerComponent = 8;
		}

		InterleaveAlpha(this.width, this.height, ref this.colorSpace, this.bitsPerComponent, this.maskBitsPerComponent, ref this.maskOffset, this.bitmap);
	}

	public void Dispose()
	{
		if (this.bitmap is not null)
		{
			this.arrayPool.Return(this.bitmap);
			this.bitmap = null;
		}
	}

	/// <summary>
	/// Expands image with stencil mask.
	/// </summary>
	private static void ExpandMask(byte[] data, int offset, int width, int height, ref int bitsPerPixel, ref DecodeRange[]? colorValues, ref bool isMask)
	{
		if (isMask)
		{
			// Convert stencil mask samples to alpha values.
			ExpandStencilMask(data, offset, width, height, colorValues);
			bitsPerPixel = 8;
			colorValues = null;
			isMask = false;
		}

		// Change color values.
		ApplyMaskDecode(data, offset, width, height, ref bitsPerPixel, colorValues);
		colorValues = null;
	}

	private static void ExpandStencilMask(byte[] array, int offset, int width, int height, DecodeRange[]? decodeArray)
	{
		Unpack1Bit(array, offset, width, height, 1);

		int offsetEnd;
		if (decodeArray == null || decodeArray[0] == DecodeRange.bmev)
		{
			offsetEnd = 0;
			for (; offsetEnd < width * height; offsetEnd++, offset++)
			{
				array[offset] = array[offset] == byte.MinValue ? byte.MaxValue : byte.MinValue;
			}
		}
		else
		{
			offsetEnd = 0;
			for (; offsetEnd < width * height; offsetEnd++, offset++)
			{
				array[offset] = array[offset] == byte.MinValue ? byte.MinValue : byte.MaxValue;
			}
		}
	}

	private static void ApplyMaskDecode(byte[] array, int offset, int width, int height, ref int bitsPerPixel, DecodeRange[]? decodeArray)
	{
		if (bitsPerPixel < 8)
		{
			UnpackSamples(array, offset, width, height, 1, bitsPerPixel);
			ScaleTo8Bit(array, offset, width * height, 1, bitsPerPixel);
			bitsPerPixel = 8;
		}

		if (decodeArray != null && decodeArray[0] != DecodeRange.bmev)
		{
			switch (bitsPerPixel)
			{
				case 8:
				{
					ApplyDecode8(array, offset, width * height, bitsPerPixel, decodeArray, new[] { DecodeRange.bmev }, 255);
					break;
				}
				case 16:
				{
					ApplyDecode16(array, offset, width * height, decodeArray, new[] { DecodeRange.bmev }, 65535);
					break;
				}
			}
		}
	}

	private static void ExpandColors(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel, ref DecodeRange[]? decodeArray)
	{
		ApplyDecodeArray(array, offset, width, height, colorSpace, ref bitsPerPixel, ref decodeArray);

		if (bitsPerPixel < 8)
		{
			UnpackSamples(array, offset, width, height, colorSpace.GetComponentCount(), bitsPerPixel);
			if (colorSpace.GetValue() != ColorSpaceKind.Indexed)
			{
				ScaleTo8Bit(array, offset, width * height, colorSpace.GetComponentCount(), bitsPerPixel);
			}

			bitsPerPixel = 8;
		}

		if (colorSpace.GetValue() == ColorSpaceKind.Indexed)
		{
			ExpandPalette(array, offset, width, height, ref colorSpace, ref bitsPerPixel);
		}
	}

	private static void Resize(byte[] array, int offset, ref int width, ref int height, int finalWidth, int finalHeight, int components, ref int bitsPerComponent, ArrayPool<byte> arrayPool, bool isExportDataRegionCopy)
	{
		var dataLength = width * height;
		if (bitsPerComponent == 16)
		{
			Narrow16To8(array, offset, dataLength, components);
			bitsPerComponent = 8;
		}

		var dataLengthEnsured = width * (height + 1) * components;

		var mask = arrayPool.Rent(dataLengthEnsured);
		try
		{
			Buffer.BlockCopy(array, offset, mask, 0, dataLengthEnsured);

			if (isExportDataRegionCopy)
			{
				PixelScaler.ScaleNearest(components, mask, 0, width, height, array, offset, finalWidth, finalHeight);
			}
			else
			{
				PixelScaler.ScaleBilinear(components, mask, 0, width, height, array, offset, finalWidth, finalHeight);
			}
		}
		finally
		{
			arrayPool.Return(mask);
		}
		
		width = finalWidth;
		height = finalHeight;
	}

	private static void EqualizeBitDepth(byte[] array, int offset, int width, int height, ColorSpace data, ref int bitsPerPixel, int maxWidth, int maxHeight, ref int maskBitsPerPixel, int maskOffset)
	{
		// We have to make them equal.
		if (bitsPerPixel < maskBitsPerPixel)
		{
			// 8 to 16
			Widen8To16(array, offset, width * height, data.GetComponentCount());
			bitsPerPixel = maskBitsPerPixel;
		}
		else if (maskBitsPerPixel < bitsPerPixel)
		{
			// Color is 16 and mask is 8.
			Widen8To16(array, maskOffset, maxWidth * maxHeight, 1);
			maskBitsPerPixel = bitsPerPixel;
		}
	}

	private static void ConvertColorSpace(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel)
	{
		// Resource color space.
		switch (colorSpace.GetValue())
		{
			case ColorSpaceKind.Indexed:
				ConvertIndexed(array, offset, width, height, ref colorSpace, ref bitsPerPixel);
				break;
			case ColorSpaceKind.Separation:
			case ColorSpaceKind.DeviceN:
				ConvertSeparation(array, offset, width, height, ref colorSpace, ref bitsPerPixel);
				break;
			case ColorSpaceKind.CalGray:
			case ColorSpaceKind.CalRGB:
			case ColorSpaceKind.Lab:
				ConvertCalibrated(array, offset, width, height, ref colorSpace, ref bitsPerPixel);
				break;
			default:
				ConvertDevice(array, offset, width, height, colorSpace, ref bitsPerPixel);
				break;
		}
	}

	private static void ConvertIndexed(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel)
	{
		var indexed = (IndexedColorSpace)colorSpace;

		// Color space like [ /Indexed /DeviceN [ ... ] ]
		byte[] colors = indexed.ReadLookupData(out var colorsCount, out var indexedBaseColorSpace);
		int length = indexedBaseColorSpace.GetSampleCount() * colorsCount;

		if (colors.Length < length)
		{
			Array.Resize(ref colors, length);
		}

		var indexedColorSpace = 8;
		ConvertColorSpace(colors, 0, colorsCount, 1, ref indexedBaseColorSpace, ref indexedColorSpace);

		if (indexedBaseColorSpace.GetComponentCount() == 4)
		{
			ExpandPalette(array, offset, width, height, ref colorSpace, ref bitsPerPixel);
		}
		else if (!ReferenceEquals(indexedBaseColorSpace, indexed.GetBaseSpace()))
		{
			colorSpace = IndexedColorSpace.CreateFromLookup(indexedBaseColorSpace, colorsCount - 1, colors, indexedBaseColorSpace.GetComponentCount() * colorsCount);
		}
	}

	private static void ConvertDevice(byte[] array, int offset, int width, int height, ColorSpace data, ref int bitsPerPixel)
	{
		// Color space like DeviceRGB and DeviceCMYK.
		switch (GetEffectiveKind(data))
		{
			case ColorSpaceKind.Indexed:
			{
				if (bitsPerPixel != 16)
				{
					break;
				}

				Narrow16To8Clamped(array, 0, width * height, 1, (byte)((IndexedColorSpace)data).mel());
				bitsPerPixel = 8;
				break;
			}
			case ColorSpaceKind.DeviceRGB:
			{
				if (bitsPerPixel >= 8)
				{
					break;
				}

				UnpackSamples(array, offset, width, height, 3, bitsPerPixel);
				ScaleTo8Bit(array, offset, width * height, 3, bitsPerPixel);
				bitsPerPixel = 8;
				break;
			}
			case ColorSpaceKind.DeviceCMYK:
			{
				if (bitsPerPixel < 8)
				{
					UnpackSamples(array, offset, width, height, 4, bitsPerPixel);
					ScaleTo8Bit(array, offset, width * height, 4, bitsPerPixel);
					bitsPerPixel = 8;
					break;
				}

				if (bitsPerPixel != 16)
				{
					break;
				}

				Narrow16To8(array, offset, width * height, 4);
				bitsPerPixel = 8;
				break;
			}
			default:
				break;
		}
	}

	private static void InterleaveAlpha(int width, int height, ref ColorSpace colorSpace, int bitsPerPixel, int maskBitsPerPixel, ref int emptyFilterTokenLength, byte[] bitmap)
	{
		switch (GetEffectiveKind(colorSpace))
		{
			case ColorSpaceKind.DeviceGray:
			{
				switch (bitsPerPixel)
				{
					case 8:
					{
						if (maskBitsPerPixel == 0)
							return;

						var dataLength = width * height;
						var newEmptyFilterTokenLength = 2 * dataLength;

						// Move the mask behind the space needed for interleaved pixels.
						if (newEmptyFilterTokenLength != emptyFilterTokenLength)
						{
							Buffer.BlockCopy(bitmap, emptyFilterTokenLength, bitmap, newEmptyFilterTokenLength, dataLength);
							emptyFilterTokenLength = newEmptyFilterTokenLength;
						}

						// Interleave color and alpha values.
						Adjustment.aeoi.__nd2845ae1242f7ef45f787088(bitmap, 0, width, height);

						return;
					}

					case 16:
					{
						if (maskBitsPerPixel == 0)
							return;
						var dataLength = 2 * width * height;
						var newEmptyFilterTokenLength = 2 * dataLength;
						if (newEmptyFilterTokenLength != emptyFilterTokenLength)
						{
							Buffer.BlockCopy(bitmap, emptyFilterTokenLength, bitmap, newEmptyFilterTokenLength, dataLength);
							emptyFilterTokenLength = newEmptyFilterTokenLength;
						}

						Adjustment.aeom.__nd2845ae1242f7ef45f787088(bitmap, 0, width, height);
						return;
					}

					default:
						break;
				}

				return;
			}

			case ColorSpaceKind.DeviceRGB:
			{
				switch (bitsPerPixel)
				{
					case 8:
					{
						if (maskBitsPerPixel == 0)
							return;
						var dataLength = width * height;
						var newEmptyFilterTokenLength = 4 * dataLength;
						if (newEmptyFilterTokenLength != emptyFilterTokenLength)
						{
							Buffer.BlockCopy(bitmap, emptyFilterTokenLength, bitmap, newEmptyFilterTokenLength, dataLength);
							emptyFilterTokenLength = newEmptyFilterTokenLength;
						}

						Adjustment.aepa.__nd2845ae1242f7ef45f787088(bitmap, 0, width, height);
						return;
					}

					case 16:
					{
						if (maskBitsPerPixel == 0)
							return;
						var dataLength = 2 * width * height;
						var newEmptyFilterTokenLength = 4 * dataLength;
						if (newEmptyFilterTokenLength != emptyFilterTokenLength)
						{
							Buffer.BlockCopy(bitmap, emptyFilterTokenLength, bitmap, newEmptyFilterTokenLength, dataLength);
							emptyFilterTokenLength = newEmptyFilterTokenLength;
						}

						Adjustment.aepl.__nd2845ae1242f7ef45f787088(bitmap, 0, width, height);
						return;
					}

					default:
						break;
				}

				return;
			}

			case ColorSpaceKind.DeviceCMYK:
			{
				if (maskBitsPerPixel == 0 || colorSpace.GetValue() == ColorSpaceKind.ICCBased)
					return;

				var dataLength = width * height;
				var newEmptyFilterTokenLength = 4 * dataLength;

				// Move the mask behind the space needed for interleaved pixels.
				if (newEmptyFilterTokenLength != emptyFilterTokenLength)
				{
					Buffer.BlockCopy(bitmap, emptyFilterTokenLength, bitmap, newEmptyFilterTokenLength, dataLength);
					emptyFilterTokenLength = newEmptyFilterTokenLength;
				}

				Adjustment.aeql(Adjustment.aepo, Adjustment.aeoy, Adjustment.aepa).__nd2845ae1242f7ef45f787088(bitmap, 0, width, height);
				colorSpace = ColorSpace.CreateRgb();

				return;
			}

			default:
				break;
		}
	}

	public bool EncodeToStream(Stream output)
	{
		if (this.colorSpace.GetComponentCount() == 4)
		{
			// DeviceCMYK (N == 4) is not encoded.
			return false;
		}
		var pixelFormat = new EncodingSettings(ImageEncoder.GetPngColorType(this.colorSpace, this.maskBitsPerComponent != 0), this.bitsPerComponent);

		var color = ImageEncoder.GetIccProfileBytes(this.colorSpace, true, out var grayscaleInvert);

		using (var output2 = new ImageWriter(output))
		{
			output2.afoq(this.width, this.height, pixelFormat, this.horizontalResolution, this.verticalResolution, color, grayscaleInvert, color is null ? TypeConversionExtensions.ToRenderingIntent(this.renderingIntent) : null, this.colorSpace.GetValue() == ColorSpaceKind.Indexed ? ((IndexedColorSpace)this.colorSpace).ToPalette() : null, null, new ArraySegment<byte>(this.bitmap, 0, PixelFormatExtensions.ComputeRowBytes(pixelFormat.bkbz(), this.width) * this.height));
		}
		return true;
	}

	#region Fill (4)

	/// <summary>
	/// Returns the fill color values.
	/// </summary>
	/// <param name="value">A fill color specification.</param>
	/// <param name="colorSpace">An output image color space for which the values are applicable.</param>
	/// <returns>Color values of <paramref name="value"/> in <paramref name="colorSpace"/>.</returns>
	private static byte[] GetFillColor(ColorSpecification2 value, out ColorSpace colorSpace)
	{
		colorSpace = value.mkj();
		var color = value.mkk();
		var array = new byte[colorSpace.GetSampleCount()];
		var ranges = colorSpace.GetDefaultRanges();

		int index;
		DecodeRange range;
		for (index = 0; index < color.__n5a23ccf5a2f20b67433208c4(); index++)
		{
			range = ranges[index];
			array[index] = (byte)((color[index] - range.bmey) / range.bmfa() * 255d + .5d);
		}
		int bitsPerPixel = 8;
		ConvertColorSpace(array, 0, 1, 1, ref colorSpace, ref bitsPerPixel);
		return array;
	}

	/// <summary>
	/// Fills bitmap with equivalent values of color space data.
	/// </summary>
	/// <param name="values">Values of one color space data sample.</param>
	/// <param name="pixelSize">Byte length of one color space data sample.</param>
	private static void FillBitmap(byte[] bits, int offset, int width, int height, byte[] values, int pixelSize)
	{
		int index = 0;
		var count = width * height;
		while (index < count)
		{
			for (int index2 = 0; index2 < pixelSize; index2++)
			{
				bits[offset + index2] = values[index2];
			}
			index++;
			offset += pixelSize;
		}
	}

	/// <summary>
	/// Creates image bitmap with color space values.
	/// </summary>
	private void CreateSolidBitmap(ColorSpecification2 value)
	{
		this.bitsPerComponent = 8;
		this.decodeArray = null;
		if (value.mkj().GetValue() == ColorSpaceKind.Pattern)
		{
			this.CreatePatternBitmap(value);
		}
		else
		{
			this.CreateColorBitmap(value);
		}
	}

	private void CreateColorBitmap(ColorSpecification2 value)
	{
		var values = GetFillColor(value, out this.colorSpace);
		// Space for whole image.
		var imageSize = checked(this.width * this.height);
		this.maskOffset = checked((this.colorSpace.GetSampleCount() + 1) * imageSize);
		this.bitmap = this.arrayPool.Rent(checked(this.maskOffset + imageSize));
		FillBitmap(this.bitmap, 0, this.width, this.height, values, this.colorSpace.GetComponentCount());
	}

	#endregion Fill (4)

	private void CreatePatternBitmap(ColorSpecification2 value)
	{
		this.colorSpace = ColorSpace.CreateRgb();
		var count = checked(this.width * this.height);
		var tillingBitmapLength = (this.colorSpace.GetSampleCount()) + 1;
		this.maskOffset = checked(tillingBitmapLength * count);
		this.bitmap = this.arrayPool.Rent(checked(this.maskOffset + count));

		PdfImage tillingBitmapImage;
		var converter = this.imageElement?.aryc() ?? AffineTransform2.GetEmpty();
		if (!converter.IsInvertible())
		{
			return;
		}

		var tillingBitmap = value.cfaj.__n591a572a6c7e81ffa37c42d6();
		converter.AppendMatrix(tillingBitmap);
		using (var tillingBitmapStream = new MemoryStream())
		{
			using (var document = new PdfDocument())
			{
				var settings = document.aubh().ackk();
				settings.opd(1d, 1d);
				var page = settings.byyw().waj().bcxa(null).aoar(0d, 0d, 1d, 1d).arxy().vjy();
				page.SetVisible(true);
				page.SetTransform(value);
				page.GetTransform().cfaj.bwfc(converter);
				var options = new EncodeOptions(ImageFormat.Png);
				options.SetFixedWidth(this.width);
				options.SetFixedHeight(this.height);
				options.SetQuality(BitonalMode.Rgb24);
				options.SetRenderer(this.objectSource);
				document.SaveToWith(tillingBitmapStream, options);
			}

			tillingBitmapStream.Position = 0;
			tillingBitmapImage = PdfImage.mhx(tillingBitmapStream);
		}

		using (var valueStream = tillingBitmapImage.__n134d211ec1f5141df25a11ca().cfsb.rsa(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default))
		{
			int total = 0, read;
			while (total < 3 * count && (read = valueStream.Read(this.bitmap, total, 3 * count - total)) > 0)
			{
				total += read;
			}
		}
	}

	#region Unpacking (4)

	/// <summary>
	/// Unpacks samples with less than 8 bits to one byte per sample.
	/// </summary>
	/// <param name="offset">First byte of the samples.</param>
	/// <param name="width">Count of pixels in one scanline.</param>
	/// <param name="height">Number of scanlines.</param>
	/// <param name="components">Number of color components.</param>
	/// <param name="bitsPerComponent">Bits of one sample.</param>
	private static void UnpackSamples(byte[] bits, int offset, int width, int height, int components, int bitsPerComponent)
	{
		switch (bitsPerComponent)
		{
			case 1:
				Unpack1Bit(bits, offset, width, height, components);
				return;
			case 2:
				Unpack2Bit(bits, offset, width, height, components);
				return;
			case 4:
				Unpack4Bit(bits, offset, width, height, components);
				return;
			default:
				return;
		}
	}

	private static void Unpack1Bit(byte[] buffer, int offset, int width, int height, int components)
	{
		var rowBytes = PixelFormatExtensions.ComputeRowBytes(components, width);
		var index = offset + rowBytes * (height - 1) + Adjustment.aeqn(components, width - 1, out var remainderBits);
		var totalPixels = components * width;
		var outIndex = offset + totalPixels * height - 1;
		int y;
		for (y = 0; y < height; y++)
		{
			var readerBitsOnly = new BitCursor(buffer, index, remainderBits);
			for (int i = 0; i < totalPixels; i++)
			{
				buffer[outIndex] = (byte)readerBitsOnly.__n46aded4335e0f7c2dc2e5360();
				readerBitsOnly.Retreat();
				outIndex--;
			}
			index -= rowBytes;
		}
	}

	private static void Unpack2Bit(byte[] buffer, int offset, int width, int height, int components)
	{
		var bitsPerPixel = 2 * components;
		var rowBytes = PixelFormatExtensions.ComputeRowBytes(bitsPerPixel, width);
		var index = offset + rowBytes * (height - 1) + Adjustment.aeqn(bitsPerPixel, width - 1, out var remainderBits);
		var totalPixels = components * width;
		var outIndex = offset + totalPixels * height - 1;
		int y;
		for (y = 0; y < height; y++)
		{
			var readerBitsOnly = new Bit6Cursor(buffer, index, remainderBits);
			for (int i = 0; i < totalPixels; i++)
			{
				buffer[outIndex] = (byte)readerBitsOnly.__n46aded4335e0f7c2dc2e5360();
				readerBitsOnly.__n346a4dee0b001b87dd3f0677();
				outIndex--;
			}
			index -= rowBytes;
		}
	}

	private static void Unpack4Bit(byte[] buffer, int offset, int width, int height, int components)
	{
		var bitsPerPixel = 4 * components;
		var rowBytes = PixelFormatExtensions.ComputeRowBytes(bitsPerPixel, width);
		var index = offset + rowBytes * (height - 1) + Adjustment.aeqn(bitsPerPixel, width - 1, out var remainderBits);
		var totalPixels = components * width;
		var outIndex = offset + totalPixels * height - 1;
		int y;
		for (y = 0; y < height; y++)
		{
			var readerBitsOnly = new NibbleCursor(buffer, index, remainderBits);
			for (int i = 0; i < totalPixels; i++)
			{
				buffer[outIndex] = (byte)readerBitsOnly.__n46aded4335e0f7c2dc2e5360();
				readerBitsOnly.Retreat();
				outIndex--;
			}
			index -= rowBytes;
		}
	}

	#endregion Unpacking (4)

	#region Pixel Size Conversion (8)

	/// <summary>
	/// Makes 16-bit pixel data values 8-bit, limited to the given <paramref name="maximumValue"/>.
	/// </summary>
	/// <param name="data">Data to decrease.</param>
	/// <param name="offset">Start position in data.</param>
	/// <param name="length">Count of pixels.</param>
	/// <param name="currentLength">Count of samples in one pixel.</param>
	/// <param name="maximumValue">Maximum value of lower data pixel.</param>
	private static void Narrow16To8Clamped(byte[] data, int offset, int length, int currentLength, byte maximumValue)
	{
		for (int pixelIndex = 0, pixelCount = length * currentLength, index = offset, index2 = offset; pixelIndex < pixelCount; pixelIndex++, index += 2, index2++)
		{
			data[index2] = (byte)Math.Min(((data[index] << 8) | (data[index + 1])), maximumValue);
		}
	}

	/// <summary>
	/// Makes pixel data values bigger to fit full 8 bits; for example 1 bit makes 255 not 1.
	/// </summary>
	/// <param name="bits">Data to enlarge.</param>
	/// <param name="offset">Start position in data.</param>
	/// <param name="count">Count of pixels.</param>
	/// <param name="pixelSize">Count of samples in one pixel.</param>
	/// <param name="bitsPerPixel">Bits of one sample before unpacking.</param>
	private static void ScaleTo8Bit(byte[] bits, int offset, int count, int pixelSize, int bitsPerPixel)
	{
		int multiplier;
		switch (bitsPerPixel)
		{
			case 1:
				multiplier = byte.MaxValue;
				break;
			case 2:
				multiplier = 85;
				break;
			case 4:
				multiplier = 17;
				break;
			default:
				return;
		}

		for (int end = offset + count * pixelSize; offset < end; offset++)
		{
			bits[offset] = (byte)(bits[offset] * multiplier);
		}
	}

	/// <summary>
	/// Widens 8-bit samples to 16-bit samples.
	/// </summary>
	/// <param name="bits">Data to enlarge.</param>
	/// <param name="offset">Start position in data.</param>
	/// <param name="width">Count of pixels.</param>
	/// <param name="height">Count of samples in one pixel.</param>
	private static void Widen8To16(byte[] bits, int offset, int width, int height)
	{
		for (int pixelCount = 0, pixelLength = width * height, offsetLower = offset + pixelLength - 1, offset2 = offset + 2 * (pixelLength - 1); pixelCount < pixelLength; pixelCount++, offsetLower--, offset2 -= 2)
		{
			int currentValue = bits[offsetLower] * 257;
			bits[offset2] = (byte)(currentValue >> 8);
			bits[offset2 + 1] = (byte)currentValue;
		}
	}

	private static void Narrow16To8(byte[] bits, int offset, int width, int height)
	{
		for (int pixelCount = 0, pixelLength = width * height, current = offset, current2 = offset; pixelCount < pixelLength; pixelCount++, current += 2, current2++)
		{
			bits[current2] = (byte)((((bits[current] << 8) | (bits[current + 1])) / 257d) + 0.5);
		}
	}

	/// <summary>
	/// Makes 8-bit mask values from color key ranges; pixels with all samples in the ranges are masked.
	/// </summary>
	/// <param name="decodeArray">Inclusive ranges that the samples of a pixel in <paramref name="data"/> have to be in.</param>
	private static void ApplyColorKey8(byte[] data, int offset, int b, SampleRange[] decodeArray, int current)
	{
		var length = decodeArray.Length;
		for (int pixelCount = 0; pixelCount < b; pixelCount++)
		{
			data[current] = IsInColorKeyRange8(data, offset, decodeArray) ? byte.MinValue : byte.MaxValue;
			offset += length; // Change pixel region.
			current++; // Change target index.
		}
	}

	private static bool IsInColorKeyRange8(byte[] segment, int offset, SampleRange[] decodeArray)
	{
		for (int i = 0; i < decodeArray.Length; i++)
		{
			if (!decodeArray[i].aqqk(segment[offset + i])) return false;
		}
		return true;
	}

	/// <summary>
	/// Makes 16-bit mask values from color key ranges; pixels with all samples in the ranges are masked.
	/// </summary>
	/// <param name="decodeArray">Inclusive ranges that the samples of a pixel in <paramref name="data"/> have to be in.</param>
	private static void ApplyColorKey16(byte[] data, int offset, int b, SampleRange[] decodeArray, int current)
	{
		var length = decodeArray.Length * 2;
		for (int pixelCount = 0; pixelCount < b; pixelCount++)
		{
			data[current] = IsInColorKeyRange16(data, offset, decodeArray) ? byte.MinValue : byte.MaxValue;
			data[current + 1] = data[current];
			offset += length; // Change pixel region.
			current += 2; // Change target index.
		}
	}

	private static bool IsInColorKeyRange16(byte[] array, int offset, SampleRange[] decodeArray)
	{
		var reader = new BigEndianReader(array, offset);
		for (int i = 0; i < decodeArray.Length; i++)
		{
			if (!decodeArray[i].aqqk(reader.__n46aded4335e0f7c2dc2e5360())) return false;
			reader.Advance();
		}
		return true;
	}

	#endregion Pixel Size Conversion (8)

	#region Decode Array (6)

	/// <summary>
	/// Fills given image with converted values
	/// based on its color space, its pixel size and its decode array.
	/// </summary>
	private static void ApplyDecodeArray(byte[] array, int offset, int width, int height, ColorSpace data, ref int bitsPerPixel, ref DecodeRange[]? decodeArray)
	{
		DecodeRange[]? defaultDecodeArray;
		if (!IsDefaultDecodeArray(decodeArray, data, bitsPerPixel, out defaultDecodeArray))
		{
			switch (bitsPerPixel)
			{
				case 1:
				case 2:
				case 4:
					UnpackSamples(array, offset, width, height, data.GetComponentCount(), bitsPerPixel);
					ApplyDecode8(array, offset, width * height, bitsPerPixel, decodeArray, defaultDecodeArray, data.GetValue() != ColorSpaceKind.Indexed ? 255 : ((IndexedColorSpace)data).mel());
					bitsPerPixel = 8;
					break;
				case 8:
					ApplyDecode8(array, offset, width * height, bitsPerPixel, decodeArray, defaultDecodeArray, data.GetValue() != ColorSpaceKind.Indexed ? 255 : ((IndexedColorSpace)data).mel());
					break;
				case 16:
					ApplyDecode16(array, offset, width * height, decodeArray, defaultDecodeArray, data.GetValue() != ColorSpaceKind.Indexed ? 65535 : ((IndexedColorSpace)data).mel());
					break;
			}
		}

		decodeArray = null;
	}

	/// <summary>
	/// Indicates whether given decode array is the default one of the color space.
	/// </summary>
	/// <param name="decodeArray1">A decode range.</param>
	/// <param name="colorSpace">A color space.</param>
	/// <param name="bitsPerPixel">A bits per pixel.</param>
	/// <param name="defaultDecodeArray">Default decode array.</param>
	/// <returns>True when given range is default; otherwise false.</returns>
	private static bool IsDefaultDecodeArray(DecodeRange[]? decodeArray1, ColorSpace colorSpace, int bitsPerPixel, out DecodeRange[]? defaultDecodeArray)
	{
		if (decodeArray1 == null)
		{
			defaultDecodeArray = null;
			return true;
		}

		if (colorSpace.GetValue() == ColorSpaceKind.Indexed)
		{
			defaultDecodeArray = new[] { new DecodeRange(0d, ((1 << bitsPerPixel) - 1), true) };
			return decodeArray1[0] == defaultDecodeArray[0];
		}

		defaultDecodeArray = colorSpace.GetDefaultRanges();
		for (int i = 0; i < decodeArray1.Length; i++)
		{
			if (decodeArray1[i] != defaultDecodeArray[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// Makes array values of same type to fit given destination range pattern (inclusive minimum, maximum) from source pattern.
	/// </summary>
	/// <param name="pixelSize1">Size of given one sample in bits.</param>
	/// <param name="destination">From which range to where recalculate given range based on source value.</param>
	/// <param name="source">Source from which to recalculate given destination based on source range pattern .</param>
	/// <param name="uintMaximum">Maximum value of pixel depth in bits; for example for 8 bits per pixel this value is 255.</param>
	private static void ApplyDecode8(byte[] array, int offset, int width, int pixelSize1, DecodeRange[] destination, DecodeRange[] source, int uintMaximum)
	{
		var ranges = CreateConverters(pixelSize1, destination, source, uintMaximum);
		int width1 = ranges.Length;
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < width1; j++)
			{
				ranges[j].ConvertValue(ref array[offset + j]);
			}

			offset += width1;
		}
	}

	private static void ApplyDecode16(byte[] array, int offset, int width, DecodeRange[] destination, DecodeRange[] source, int uintMaximum)
	{
		var ranges = CreateConverters(16, destination, source, uintMaximum);

		var reader = new BigEndianReader(array, offset);

		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < ranges.Length; j++)
			{
				// 65535 max values etc.
				reader.SetCurrent(ranges[j].ConvertValue(reader.__n46aded4335e0f7c2dc2e5360()));
				reader.Advance();
			}
		}
	}

	private static ComponentConverter[] CreateConverters(int bits, DecodeRange[] destination, DecodeRange[] source, int uintMaximum)
	{
		var pixelDepth = new SampleRange(0, (1 << bits) - 1, true);
		var calculatorRange = new SampleRange(0, uintMaximum, true);
		var newRanges = new ComponentConverter[destination.Length];
		for (int i = 0; i < newRanges.Length; i++)
		{
			newRanges[i] = new ComponentConverter(pixelDepth, destination[i], source[i], calculatorRange);
		}
		return newRanges;
	}

	#endregion Decode Array (6)

	private static void ApplyMatte(byte[] array, int offset, int width, int height, ColorSpace data, int bitsPerPixel, int maskBitsPerPixel, double[] colorKeyMaski, int maskOffset)
	{
		switch (bitsPerPixel)
		{
			case 8:
				ApplyMatte8(array, 0, width * height, colorKeyMaski, data.GetDefaultRanges(), maskOffset);
				break;
			case 16:
				ApplyMatte16(array, 0, width * height, colorKeyMaski, data.GetDefaultRanges(), maskOffset);
				break;
		}
	}

	private static void ApplyMatte8(byte[] array, int offset, int width, double[] colorKeyMask, DecodeRange[] decodeArray, int maskOffset)
	{
		CreateRemappers(byte.MaxValue, colorKeyMask, decodeArray, out var channels, out var maskChannel);
		var channelsWidth = channels.Length;
		// For each pixel.
		int i;
		double maskValue;
		for (var index = 0; index < width; index++)
		{
			maskValue = maskChannel.bmff(array[maskOffset]);
			if (maskValue != 1d)
			{
				// for each channel
				for (i = 0; i < channelsWidth; i++)
				{
					channels[i].RemapValue(ref array[offset + i], maskValue);
				}
			}

			offset += channelsWidth;
			++maskOffset;
		}
	}

	private static void ApplyMatte16(byte[] array, int offset, int width, double[] colorKeyMask, DecodeRange[] decodeArray, int maskOffset)
	{
		// For each pixel and each channel.
		int i;
		double maskValue;
		CreateRemappers(65535, colorKeyMask, decodeArray, out ComponentRemapper[] channels, out DecodeRange maskChannel);
		var channelsWidth = channels.Length;

		var reader = new BigEndianReader(array, offset);
		var readerMask = new BigEndianReader(array, maskOffset);

		for (var index = 0; index < width; index++)
		{
			maskValue = maskChannel.bmff(readerMask.__n46aded4335e0f7c2dc2e5360());
			if (maskValue != 1d)
			{
				for (i = 0; i < channelsWidth; i++)
				{
					reader.SetCurrent(channels[i].RemapValue(reader.__n46aded4335e0f7c2dc2e5360(), maskValue));
					reader.Advance();
				}
			}
			else
			{
				for (i = 0; i < channelsWidth; i++)
				{
					reader.Advance();
				}
			}
			// Change the pixel.
			readerMask.Advance();
		}
	}

	private static void CreateRemappers(int bits, double[] colorKeyMask, DecodeRange[] decodeArray, out ComponentRemapper[] channels, out DecodeRange maskChannel)
	{
		var pixelDepth = new SampleRange(0, bits, true);
		channels = new ComponentRemapper[colorKeyMask.Length];
		for (int i = 0; i < channels.Length; i++)
		{
			channels[i] = new ComponentRemapper(pixelDepth, colorKeyMask[i], decodeArray[i]);
		}
		maskChannel = new DecodeRange(0d, 1d / bits, true);
	}

	/// <summary>
	/// Replaces palette indices of the image with the palette colors.
	/// </summary>
	private static void ExpandPalette(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel)
	{
		var indexed = (IndexedColorSpace)colorSpace;
		if (bitsPerPixel < 8)
		{
			UnpackSamples(array, offset, width, height, 1, bitsPerPixel);
			bitsPerPixel = 8;
		}
		else if (bitsPerPixel == 16)
		{
			Narrow16To8Clamped(array, offset, width * height, 1, (byte)indexed.mel());
			bitsPerPixel = 8;
		}

		byte[] colors = indexed.ReadLookupData(out var colorsCount, out colorSpace);
		var dataLength = width * height;
		var alpha = colorSpace.GetComponentCount();

		// Colors are written from the end so that indices are not overwritten.
		int index = 0, j = 0;
		var i1 = offset + dataLength - 1;
		var j1 = offset + (dataLength - 1) * alpha;

		while (index < dataLength)
		{
			var current = array[i1] * alpha;
			if (current + alpha <= colors.Length)
			{
				// Expand the color palette.
				for (j = 0; j < alpha; j++)
				{
					array[j1 + j] = colors[current + j];
				}
			}
			else
			{
				for (j = 0; j < alpha; j++)
				{
					array[j1 + j] = byte.MinValue;
				}
			}
			index++;
			i1--;
			j1 -= alpha;
		}
	}

	private static void ConvertSeparation(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel)
	{
		ColorSpace? newColorSpace = null;
		VectorOperation? icc = null;
		switch (colorSpace.GetValue())
		{
			case ColorSpaceKind.Separation:
				var separation = (SeparationSpace)colorSpace;
				newColorSpace = separation.akur();
				icc = separation.akus().bigx();
				break;

			case ColorSpaceKind.DeviceN:
				var deviceN = (DeviceNSpace)colorSpace;
				newColorSpace = deviceN.GetAlternateSpace();
				icc = deviceN.GetTintTransform().bigx();
				break;
		}

		if (newColorSpace != null)
		{
			if (bitsPerPixel < 8)
			{
				var numberOfComponents = colorSpace.GetComponentCount();
				UnpackSamples(array, offset, width, height, numberOfComponents, bitsPerPixel);
				ScaleTo8Bit(array, offset, width * height, numberOfComponents, bitsPerPixel);
				bitsPerPixel = 8;
			}

			if (bitsPerPixel == 16)
			{
				zew(array, offset, width * height, colorSpace.GetDefaultRanges(), newColorSpace.GetDefaultRanges(), new ColorTransform2(icc.ApplySpan));
			}
			else
			{
				zev(array, offset, width * height, colorSpace.GetDefaultRanges(), newColorSpace.GetDefaultRanges(), new ColorTransform2(icc.ApplySpan));
			}

			colorSpace = newColorSpace;
		}
	}

	private static void ConvertCalibrated(byte[] array, int offset, int width, int height, ref ColorSpace colorSpace, ref int bitsPerPixel)
	{
		ColorSpace? newColorSpace = null;
		ColorTransform2? converterMatrix = null;
		switch (colorSpace.GetValue())
		{
			case ColorSpaceKind.CalGray:
				newColorSpace = ColorSpace.CreateGray();
				converterMatrix = new ColorTransform2(((CalGrayColorSpace)colorSpace).azqz().__nd2845ae1242f7ef45f787088);
				break;

			case ColorSpaceKind.CalRGB:
				newColorSpace = ColorSpace.CreateRgb();
				converterMatrix = new ColorTransform2(((CalRgbColorSpace)colorSpace).GetCalibration().__nd2845ae1242f7ef45f787088);
				break;

			case ColorSpaceKind.Lab:
				newColorSpace = ColorSpace.CreateRgb();
				converterMatrix = new ColorTransform2(((LabColorSpace)colorSpace).GetConverter().__nd2845ae1242f7ef45f787088);
				break;
		}

		if (newColorSpace != null)
		{
			if (bitsPerPixel < 8)
			{
				var numberOfComponents = newColorSpace.GetValue() == ColorSpaceKind.DeviceGray ? 1 : 3;
				UnpackSamples(array, offset, width, height, numberOfComponents, bitsPerPixel);
				ScaleTo8Bit(array, offset, width * height, numberOfComponents, bitsPerPixel);
				bitsPerPixel = 8;
			}

			if (bitsPerPixel == 16)
			{
				zew(array, offset, width * height, colorSpace.GetDefaultRanges(), newColorSpace.GetDefaultRanges(), converterMatrix);
			}
			else
			{
				zev(array, offset, width * height, colorSpace.GetDefaultRanges(), newColorSpace.GetDefaultRanges(), converterMatrix);
			}
			
			colorSpace = newColorSpace;
		}
	}

	private static void SplitRgbaAlpha(byte[] array, int offset, int width, int height, int startIndex)
	{
		int pixelIndex = 0, pixels = width * height, index = offset, index2 = offset, index3 = startIndex;
		while (pixelIndex < pixels)
		{
			// Copy color data first so that alpha is read before it gets overwritten.
			array[index2] = array[index];
			array[index2 + 1] = array[index + 1];
			array[index2 + 2] = array[index + 2];
			array[index3] = array[index + 3];
			pixelIndex++;
			index += 4;
			index2 += 3;
			index3++;
		}
	}

	private static void CreateScaleConverters(int pixelDepth2, DecodeRange[] destination, DecodeRange[] source, out DecodeRangeScale[] newDestination, out ReverseComponentMap[] newSource)
	{
		var calculatorRange = new SampleRange(0, pixelDepth2, true);
		newDestination = new DecodeRangeScale[destination.Length];
		for (int i = 0; i < newDestination.Length; i++)
		{
			newDestination[i] = new DecodeRangeScale(calculatorRange, destination[i]);
		}
		newSource = new ReverseComponentMap[source.Length];
		for (int i = 0; i < newSource.Length; i++)
		{
			newSource[i] = new ReverseComponentMap(source[i], calculatorRange);
		}
	}

	/// <summary>
	/// Rotates, flips or does nothing to the image.
	/// </summary>
	/// <param name="orientation">Orientation rotate or flip type.</param>
	internal void ApplyOrientation(RotateFlipType orientation)
	{
		if (orientation == RotateFlipType.RotateNoneFlipNone)
			return;

		// Samples are expanded to 8 bits.
		if (this.bitsPerComponent < 8)
		{
			UnpackSamples(this.bitmap, 0, this.width, this.height, this.colorSpace.GetComponentCount(), this.bitsPerComponent);

			if (this.colorSpace.GetValue() != ColorSpaceKind.Indexed)
			{
				ScaleTo8Bit(this.bitmap, 0, this.width * this.height, this.colorSpace.GetComponentCount(), this.bitsPerComponent);
			}
			this.bitsPerComponent = 8;
		}

		byte[]? poolingBuffer = null;
		try
		{
			if (TransformBitmap(orientation, this.bitmap, 0, ref this.width, ref this.height, (this.colorSpace.GetComponentCount() + (this.maskBitsPerComponent > 0 && this.colorSpace.GetComponentCount() < 4 ? 1 : 0)) * this.bitsPerComponent / 8, this.arrayPool, ref poolingBuffer))
			{
				bool isXSet = !double.IsNaN(this.horizontalResolution);
				bool isYSet = !double.IsNaN(this.verticalResolution);

				// Swap dpi x and y properties.
				if (isXSet && isYSet)
				{
					TextHelpers.Swap(ref this.horizontalResolution, ref this.verticalResolution);
				}
				else if (isXSet)
				{
					this.horizontalResolution = this.horizontalResolution * this.width / this.height;
				}
				else if (isYSet)
				{
					this.verticalResolution = this.verticalResolution * this.height / this.width;
				}
			}
		}
		finally
		{
			if (poolingBuffer is not null)
				this.arrayPool.Return(poolingBuffer);
		}
	}

	private static bool TransformBitmap(RotateFlipType orientation, byte[] array, int offset, ref int width, ref int height, int bitsPerPixel, ArrayPool<byte> arrayPool, ref byte[]? bufferArray)
	{
		switch (orientation)
		{
			case RotateFlipType.RotateNoneFlipX:
				OrientationTransforms.rnx(array, offset, width, height, bitsPerPixel);
				return false;
			case RotateFlipType.RotateNoneFlipXY:
				OrientationTransforms.rnz(array, offset, width, height, bitsPerPixel);
				return false;
			case RotateFlipType.RotateNoneFlipY:
				OrientationTransforms.rny(array, offset, width, height, bitsPerPixel);
				return false;
			case RotateFlipType.Rotate90FlipY:
				bufferArray = RentCopy(array, offset, arrayPool, width * height * bitsPerPixel);
				OrientationTransforms.rod(bufferArray, 0, array, offset, bitsPerPixel, width, height);
				TextHelpers.Swap(ref width, ref height);
				return true;
			case RotateFlipType.Rotate90FlipNone:
				bufferArray = RentCopy(array, offset, arrayPool, width * height * bitsPerPixel);
				OrientationTransforms.roa(bufferArray, 0, array, offset, bitsPerPixel, width, height);
				TextHelpers.Swap(ref width, ref height);
				return true;
			case RotateFlipType.Rotate90FlipX:
				bufferArray = RentCopy(array, offset, arrayPool, width * height * bitsPerPixel);
				OrientationTransforms.roc(bufferArray, 0, array, offset, bitsPerPixel, width, height);
				TextHelpers.Swap(ref width, ref height);
				return true;
			case RotateFlipType.Rotate90FlipXY:
				bufferArray = RentCopy(array, offset, arrayPool, width * height * bitsPerPixel);
				OrientationTransforms.rob(bufferArray, 0, array, offset, bitsPerPixel, width, height);
				TextHelpers.Swap(ref width, ref height);
				return true;
			default:
				return false;
		}
	}

	private static byte[] RentCopy(byte[] array, int offset, ArrayPool<byte> arrayPool, int size)
	{
		var bufferArray = arrayPool.Rent(size);
		Buffer.BlockCopy(array, offset, bufferArray, 0, size);
		return bufferArray;
	}

	#endregion Methods (43)

	#region Nested Classes (4)

	private readonly struct DecodeRangeScale
	{
		// 1/((2^bits)-1) = divider
		// (currentValue*divider) + bottom = current destination ranges

		// Value range => [0 - (2^bits - 1)]
		// Ex. bits = 8, then range is [0-255] is scale multiplied with source ranges [0 - 1]

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange range;

		public DecodeRangeScale(SampleRange calculatorRange, DecodeRange destination)
		{
			this.range = new DecodeRange(destination.bmey, (destination.bmfa() / calculatorRange.aqqh()) + destination.bmey, true);
		}

		public double Map(int currentValue)
		{
			return this.range.bmff(currentValue);
		}
	}

	private readonly struct ComponentRemapper
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SampleRange pixelDepth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange decodeRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange toDecode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange toPixel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly double colorMask;

		public ComponentRemapper(SampleRange pixelDepth, double colorMask, DecodeRange decodeArray)
		{
			this.pixelDepth = pixelDepth;
			this.colorMask = colorMask;
			this.decodeRange = decodeArray;
			var divider = decodeArray.bmfa() / pixelDepth.aqqh();
			this.toDecode = new DecodeRange(decodeArray.bmey, divider + decodeArray.bmey, true);
			this.toPixel = new DecodeRange(pixelDepth.aqqf, (1d / divider) + pixelDepth.aqqf, true);
		}

		public int RemapValue(int currentValue, double maskValue)
		{
			return this.pixelDepth.aqqi((int)(this.toPixel.bmff(maskValue != 0.0 ? this.decodeRange.bmfc((decodeRange.bmfd(toDecode.bmff((double)pixelDepth.aqqj(currentValue))) - colorMask) / maskValue + colorMask) : decodeRange.bmey) + .5d));
		}

		public void RemapValue(ref byte array, double maskValue)
		{
			array = (byte)RemapValue(array, maskValue);
		}
	}

	private readonly struct ReverseComponentMap
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange sourceRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange scaleRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SampleRange calculatorRange;

		public ReverseComponentMap(DecodeRange sourceRange, SampleRange calculatorRange)
		{
			this.sourceRange = sourceRange;
			this.scaleRange = new DecodeRange(calculatorRange.aqqf, (calculatorRange.aqqh() / sourceRange.bmfa()) + calculatorRange.aqqf, true);
			this.calculatorRange = calculatorRange;
		}

		public int ReverseValue(double uintValue)
		{
			return calculatorRange.aqqi((int)(this.scaleRange.bmff(this.sourceRange.bmfc(uintValue)) + .5d));
		}
	}

	private readonly struct ComponentConverter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SampleRange pixelDepth;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SampleRange calculatorRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange sourceRange;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange destinationScale;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeRange sourceScale;

		public ComponentConverter(SampleRange pixelDepth, DecodeRange destination, DecodeRange source, SampleRange calculatorRange)
		{
			this.pixelDepth = pixelDepth;
			this.sourceRange = source;
			this.calculatorRange = calculatorRange;
			this.destinationScale = new DecodeRange(destination.bmey, destination.bmfa() / pixelDepth.aqqh() + destination.bmey, false);
			this.sourceScale = new DecodeRange(calculatorRange.aqqf, calculatorRange.aqqh() / source.bmfa() + calculatorRange.aqqf, true);
		}

		public int ConvertValue(int currentValue)
		{
			var result = this.calculatorRange.aqqi((int)(sourceScale.bmff(sourceRange.bmfc(destinationScale.bmff((double)pixelDepth.aqqj(currentValue)))) + .5d));
			return result;
		}

		public void ConvertValue(ref byte array)
		{
			array = (byte)ConvertValue(array);
		}
	}

	#endregion Nested Classes (4)

	#region Image and mask parameters.

	#region Fields (21)

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageElement imageElement;

	// Array pool for temporary bitmaps work.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ArrayPool<byte> arrayPool;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ObjectSource2 objectSource;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? bitmap;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int height;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int bitsPerComponent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int maskWidth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int maskHeight;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int maskBitsPerComponent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int maskOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorSpace? colorSpace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DecodeRange[]? decodeArray;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DecodeRange[]? maskDecodeArray;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SampleRange[]? colorKeyRanges;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isStencilMask;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double[]? matte;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double horizontalResolution;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double verticalResolution;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorIntentValue? renderingIntent;

	#endregion Fields (21)

	#endregion Image and mask parameters.
}
#endif
