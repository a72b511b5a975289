/*
 * Base for metafile records that draw a bitmap stretched from a source rectangle into a target
 * rectangle; subclasses supply the four sizes through abstract getters. The bitmap block is
 * decoded the first time it is drawn and the result is cached. WriteTo takes one of three paths: a
 * plain rectangle when there is no bitmap, the base record's handling when the raster operation is
 * not the one drawn here, and otherwise a cropped and possibly mirrored image draw.
 */
using System;
using System.IO;
using System.Numerics;

internal abstract class CroppedImageRecord : WmfRecord2
{
	public abstract short GetSourceWidth();

	public abstract short GetSourceHeight();

	public abstract short GetTargetWidth();

	public abstract short GetTargetHeight();

	public RasterOperation GetImageSource()
	{
		return this.rasterOperation;
	}

	public void SetImageSource(RasterOperation value)
	{
		this.rasterOperation = value;
	}

	public short GetCropTop()
	{
		return this.cropTop;
	}

	public void SetCropTop(short value)
	{
		this.cropTop = value;
	}

	public short GetCropLeft()
	{
		return this.cropLeft;
	}

	public void SetCropLeft(short value)
	{
		this.cropLeft = value;
	}

	public short GetY()
	{
		return this.y;
	}

	public void SetY(short value)
	{
		this.y = value;
	}

	public short GetX()
	{
		return this.x;
	}

	public void SetX(short value)
	{
		this.x = value;
	}

	public BitmapDataBlock GetImageData()
	{
		return this.imageData;
	}

	public void SetImageData(BitmapDataBlock value)
	{
		this.imageData = value;
	}

	/// <summary>
	/// Decodes the block as BMP once and caches it; later calls return the cached image even after
	/// SetImageData replaces the block.
	/// </summary>
	protected EncodedImage GetImage()
	{
		if (this.image == null)
		{
			MemoryStream stream = this.GetImageData().ToStream();
			this.image = new EncodedImage(stream, stream, ImageCodec.Bmp, stream, default(ClipPath), 0.0);
		}
		return this.image;
	}

	public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd e)
	{
		if (this.GetImageData() == null)
		{
			e.cxjg().DrawRectangle(e.cxik(), default(Pen), new ClipRegion((double)this.GetX(), (double)this.GetY(), (double)this.GetTargetWidth(), (double)this.GetTargetHeight()));
		}
		else if ((((int)this.GetImageSource() >> 16) & 255) != 204)
		{
			base.WriteTo(e);
		}
		else
		{
			ImageSource picture = this.GetImage();
			ImageSize value = new ImageSize((double)Math.Abs(this.GetSourceWidth()), (double)Math.Abs(this.GetSourceHeight()));
			// The stored bitmap's pixel size comes from whichever header type the block carries;
			// an unrecognised header leaves it zero, which skips cropping.
			object header = this.GetImageData().GetHeader();
			FileHeader3 fileHeader = header as FileHeader3;
			ImageSize size;
			if (fileHeader != null)
			{
				size = new ImageSize((double)fileHeader.Flags(), (double)fileHeader.Count());
			}
			else
			{
				jpa infoHeader = header as jpa;
				if (infoHeader != null)
				{
					size = new ImageSize((double)Math.Abs(infoHeader.cbtn()), (double)Math.Abs(infoHeader.cbtp()));
				}
				else
				{
					size = default(ImageSize);
				}
			}
			ImageSize imageSize = size;
			// Crops only when the bitmap size is known and the source window differs from the
			// whole bitmap. The four values are the fractions trimmed from each side: for a 100x50
			// bitmap with crop left 10, top 5 and a 80x40 source, left is 10/100 = 0.1, top 5/50 =
			// 0.1, right (100-10-80)/100 = 0.1 and bottom (50-5-40)/50 = 0.1.
			if (imageSize.anzn() > 0.0 && imageSize.anzp() > 0.0 && (this.GetCropLeft() != 0 || this.GetCropTop() != 0 || value.anzn() != imageSize.anzn() || value.anzp() != imageSize.anzp()))
			{
				picture = this.image.WithCrop(new ClipPath(
					(double)this.GetCropLeft() / imageSize.anzn(),
					(double)this.GetCropTop() / imageSize.anzp(),
					(imageSize.anzn() - (double)this.GetCropLeft() - value.anzn()) / imageSize.anzn(),
					(imageSize.anzp() - (double)this.GetCropTop() - value.anzp()) / imageSize.anzp()));
			}
			// A negative target width or height mirrors the image on that axis; the bounds use
			// absolute sizes and the signs become a scale transform.
			int num = Math.Sign(this.GetTargetWidth());
			int num2 = Math.Sign(this.GetTargetHeight());
			ClipRegion bounds = new ClipRegion((double)this.GetX(), (double)this.GetY(), (double)Math.Abs(this.GetTargetWidth()), (double)Math.Abs(this.GetTargetHeight()));
			// Push and Pop keep the mirror transform from affecting later records.
			e.cxjg().Push();
			if (num < 0 || num2 < 0)
			{
				e.cxjg().PrependTransform(Matrix3x2.CreateScale((float)num, (float)num2, new Vector2((float)bounds.zph().X, (float)bounds.zph().Y)));
			}
			e.cxjg().DrawImage(picture, bounds);
			e.cxjg().Pop();
		}
	}

	/// <summary>
	/// Cached decoded bitmap; null until GetImage first runs.
	/// </summary>
	private EncodedImage image;

	private RasterOperation rasterOperation;

	private short cropTop;

	private short cropLeft;

	private short y;

	private short x;

	private BitmapDataBlock imageData;
}
