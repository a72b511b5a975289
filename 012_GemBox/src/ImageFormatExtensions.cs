/*
 * Converts between ImageFormat2, ImageFileFormat, bjq and PixelFormat2, and picks a file format
 * from a path's extension. The two format enums map through position tables. Pixel formats map
 * only Rgb24 and Bgra32, and every other value goes to Default or Undefined.
 */
using System;
using System.IO;
using GemBox.Imaging;

internal static class ImageFormatExtensions
{
private static readonly ImageFileFormat[] fileFormats = new ImageFileFormat[] { ImageFileFormat.Unknown, ImageFileFormat.Gif, ImageFileFormat.Unknown, ImageFileFormat.Jpeg, ImageFileFormat.Png, ImageFileFormat.Tiff };
private static readonly ImageFormat2[] imageTypes = new ImageFormat2[] { ImageFormat2.Png, ImageFormat2.Jpeg, ImageFormat2.Gif, ImageFormat2.Tiff };
public static ImageFileFormat ToFileFormat(this ImageFormat2 format) {
// Value 1 maps to Unknown, 4 to Jpeg and 6 to Tiff; values below 1 or above 6 give Unknown.
int idx = (int) format - 1;
if (idx < 0 || idx >= fileFormats.Length)
return ImageFileFormat.Unknown;
return fileFormats[idx];
}
public static ImageFormat2 ToImageType(this ImageFileFormat format) {
if (format == ImageFileFormat.Unknown)
return ImageFormat2.Unknown;
// Maps by position: value 1 to Png, 2 to Jpeg, 3 to Gif and 4 to Tiff.
return imageTypes[(int) format - 1];
}
public static PixelFormat2 ToPixelFormat(this bjq format) {
PixelFormat2 result;
switch (format) {
case bjq.Rgb24:
result = PixelFormat2.Rgb24;
break;
case bjq.Bgra32:
result = PixelFormat2.Bgra32;
break;
default:
result = PixelFormat2.Default;
break;
}
return result;
}
public static bjq ToPixelType(this PixelFormat2 format) {
bjq result;
switch (format) {
case PixelFormat2.Bgra32:
result = bjq.Bgra32;
break;
case PixelFormat2.Rgb24:
result = bjq.Rgb24;
break;
default:
result = bjq.Undefined;
break;
}
return result;
}
public static bool TryGetFormatFromExtension(this string filePath, out ImageFileFormat format) {
format = ImageFileFormat.Unknown;
var ext = Path.GetExtension(filePath);
if (string.IsNullOrEmpty(ext))
return false;
// The match ignores case, so "photo.JpG" gives ".JPG" and therefore Jpeg. A missing or unlisted
// extension leaves Unknown and returns false.
switch (ext.ToUpperInvariant()) {
case ".PNG":
format = ImageFileFormat.Png;
break;
case ".JPEG":
case ".JPG":
format = ImageFileFormat.Jpeg;
break;
case ".GIF":
format = ImageFileFormat.Gif;
break;
case ".TIFF":
case ".TIF":
format = ImageFileFormat.Tiff;
break;
}
return format != ImageFileFormat.Unknown;
}
}
