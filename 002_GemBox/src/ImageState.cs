/*
 * Holds per-image settings, metadata flags and attached data as plain fields behind Get/Set pairs,
 * and exposes some of them through explicit ImageMetadataBase members that forward to those
 * getters. Every setter only assigns its own field: none validates, clamps or updates a related
 * field. Keeping pairs such as frameCount and frames, or hasThumbnail and thumbnailBytes, in step
 * is left to callers. Because the constructor is empty, every field starts at its type default
 * until set.
 */
using System.Collections.Generic;

/// <summary>
/// ImageMetadataBase members are implemented explicitly, so they are reachable only through a
/// reference of that type, not through an ImageState variable.
/// </summary>
internal sealed class ImageState : ImageMetadataBase
{
	/// <summary>
	/// Starts at 0 rather than 1, so a caller that reads it before SetScale gets zero.
	/// </summary>
	private double scale;
	private SectionBreakType colorProfile;
	private int width;
	private int height;
	private SectionBreakKind tileGrid;
	private bool isTiled;
	private double offsetX;
	private double offsetY;
	/// <summary>
	/// Null means no transparent index was set, which stays distinct from a stored index of 0.
	/// </summary>
	private int? transparentIndex;
	private double xResolution;
	private double yResolution;
	private double marginLeft;
	private double marginTop;
	private bool hasAlpha;
	private bool isInterlaced;
	/// <summary>
	/// Like the other doubles here, gamma and brightness start at 0 until set.
	/// </summary>
	private double gamma;
	private double brightness;
	/// <summary>
	/// Only SetIsDirty changes this flag; changing any other field through its setter leaves it as
	/// it was.
	/// </summary>
	private bool isDirty;
	private ExtendedGraphicsState metadata;
	/// <summary>
	/// Both sets stay null until assigned, and the getters hand out the stored instance, so adding
	/// to a returned set changes this state directly.
	/// </summary>
	private HashSet<int> usedColors;
	private HashSet<int> pendingColors;
	private bool hasExif;
	private bool hasIptc;
	private bool hasXmp;
	/// <summary>
	/// frameCount, currentFrame and the frames array are independent fields: nothing checks
	/// currentFrame against either the count or the array length.
	/// </summary>
	private int frameCount;
	private int currentFrame;
	private double duration;
	private bool isAnimated;
	private ColumnSlot[] frames;
	private bool isLossy;
	private bool isCropped;
	private int quality;
	private bool hasThumbnail;
	private bool isFlipped;
	private int rotation;
	private int orientation;
	private ColorSpaceInfo colorSpace;
	private Brush4 decoderState;
	/// <summary>
	/// Null marks an absent exposure time, distinct from a stored 0.
	/// </summary>
	private double? exposureTime;
	private int bitsPerSample;
	private string creatorName;
	private string copyrightText;
	private byte[] thumbnailBytes;
	private object userTag;
	private int? sampleFormat;

	/// <summary>
	/// Leaves all fields at their defaults: numbers 0, flags false, references and nullables null.
	/// </summary>
	public ImageState() { }

	public double GetScale()
	{
		return scale;
	}
	public void SetScale(double b) { scale = b; }
	public SectionBreakType GetColorProfile()
	{
		return colorProfile;
	}
	public void SetColorProfile(SectionBreakType b) { colorProfile = b; }
	public int GetWidth()
	{
		return width;
	}
	/// <summary>
	/// Accepts any int, including zero or negative sizes.
	/// </summary>
	public void SetWidth(int b) { width = b; }
	public int GetHeight()
	{
		return height;
	}
	public void SetHeight(int b) { height = b; }
	public SectionBreakKind GetTileGrid()
	{
		return tileGrid;
	}
	public void SetTileGrid(SectionBreakKind b) { tileGrid = b; }
	public bool GetIsTiled()
	{
		return isTiled;
	}
	public void SetIsTiled(bool b) { isTiled = b; }
	public double GetOffsetX()
	{
		return offsetX;
	}
	public void SetOffsetX(double b) { offsetX = b; }
	public double GetOffsetY()
	{
		return offsetY;
	}
	public void SetOffsetY(double b) { offsetY = b; }
	public int? GetTransparentIndex()
	{
		return transparentIndex;
	}
	public void SetTransparentIndex(int? b) { transparentIndex = b; }
	public double GetXResolution()
	{
		return xResolution;
	}
	public void SetXResolution(double b) { xResolution = b; }
	public double GetYResolution()
	{
		return yResolution;
	}
	public void SetYResolution(double b) { yResolution = b; }
	public double GetMarginLeft()
	{
		return marginLeft;
	}
	public void SetMarginLeft(double b) { marginLeft = b; }
	public double GetMarginTop()
	{
		return marginTop;
	}
	public void SetMarginTop(double b) { marginTop = b; }
	public bool GetHasAlpha()
	{
		return hasAlpha;
	}
	public void SetHasAlpha(bool b) { hasAlpha = b; }
	public bool GetIsInterlaced()
	{
		return isInterlaced;
	}
	public void SetIsInterlaced(bool b) { isInterlaced = b; }
	public double GetGamma()
	{
		return gamma;
	}
	public void SetGamma(double b) { gamma = b; }
	public double GetBrightness()
	{
		return brightness;
	}
	public void SetBrightness(double b) { brightness = b; }
	public bool GetIsDirty()
	{
		return isDirty;
	}
	public void SetIsDirty(bool b) { isDirty = b; }
	public ExtendedGraphicsState GetMetadata()
	{
		return metadata;
	}
	public void SetMetadata(ExtendedGraphicsState b) { metadata = b; }
	public HashSet<int> GetUsedColors()
	{
		return usedColors;
	}
	public void SetUsedColors(HashSet<int> b) { usedColors = b; }
	public HashSet<int> GetPendingColors()
	{
		return pendingColors;
	}
	public void SetPendingColors(HashSet<int> b) { pendingColors = b; }
	public bool GetHasExif()
	{
		return hasExif;
	}
	public void SetHasExif(bool b) { hasExif = b; }
	public bool GetHasIptc()
	{
		return hasIptc;
	}
	public void SetHasIptc(bool b) { hasIptc = b; }
	public bool GetHasXmp()
	{
		return hasXmp;
	}
	public void SetHasXmp(bool b) { hasXmp = b; }
	public int GetFrameCount()
	{
		return frameCount;
	}
	public void SetFrameCount(int b) { frameCount = b; }
	public int GetCurrentFrame()
	{
		return currentFrame;
	}
	public void SetCurrentFrame(int b) { currentFrame = b; }
	public double GetDuration()
	{
		return duration;
	}
	public void SetDuration(double b) { duration = b; }
	public bool GetIsAnimated()
	{
		return isAnimated;
	}
	public void SetIsAnimated(bool b) { isAnimated = b; }
	/// <summary>
	/// Returns the stored array itself, so element changes made by a caller are seen here.
	/// </summary>
	public ColumnSlot[] GetFrames()
	{
		return frames;
	}
	public void SetFrames(ColumnSlot[] b) { frames = b; }
	public bool GetIsLossy()
	{
		return isLossy;
	}
	public void SetIsLossy(bool b) { isLossy = b; }
	public bool GetIsCropped()
	{
		return isCropped;
	}
	public void SetIsCropped(bool b) { isCropped = b; }
	public int GetQuality()
	{
		return quality;
	}
	public void SetQuality(int b) { quality = b; }
	public bool GetHasThumbnail()
	{
		return hasThumbnail;
	}
	public void SetHasThumbnail(bool b) { hasThumbnail = b; }
	public bool GetIsFlipped()
	{
		return isFlipped;
	}
	public void SetIsFlipped(bool b) { isFlipped = b; }
	public int GetRotation()
	{
		return rotation;
	}
	/// <summary>
	/// Stores the value as given with no range normalization, so 450 stays 450 rather than becoming
	/// 90.
	/// </summary>
	public void SetRotation(int b) { rotation = b; }
	public int GetOrientation()
	{
		return orientation;
	}
	public void SetOrientation(int b) { orientation = b; }
	public ColorSpaceInfo GetColorSpace()
	{
		return colorSpace;
	}
	public void SetColorSpace(ColorSpaceInfo b) { colorSpace = b; }
	public Brush4 GetDecoderState()
	{
		return decoderState;
	}
	public void SetDecoderState(Brush4 b) { decoderState = b; }
	public double? GetExposureTime()
	{
		return exposureTime;
	}
	public void SetExposureTime(double? b) { exposureTime = b; }
	public int GetBitsPerSample()
	{
		return bitsPerSample;
	}
	public void SetBitsPerSample(int b) { bitsPerSample = b; }
	public string GetCreatorName()
	{
		return creatorName;
	}
	public void SetCreatorName(string b) { creatorName = b; }
	public string GetCopyrightText()
	{
		return copyrightText;
	}
	public void SetCopyrightText(string b) { copyrightText = b; }
	/// <summary>
	/// Returns the stored byte array by reference, not a copy.
	/// </summary>
	public byte[] GetThumbnailBytes()
	{
		return thumbnailBytes;
	}
	public void SetThumbnailBytes(byte[] b) { thumbnailBytes = b; }
	public object GetUserTag()
	{
		return userTag;
	}
	public void SetUserTag(object b) { userTag = b; }
	public int? GetSampleFormat()
	{
		return sampleFormat;
	}
	public void SetSampleFormat(int? b) { sampleFormat = b; }
	/// <summary>
	/// Each explicit ImageMetadataBase member returns the result of the matching public getter, so
	/// what that interface reports is whatever was last passed to the setters.
	/// </summary>
	object ImageMetadataBase.__nfa806bb2156c0b55b772eb9c()
	{
		return GetUserTag();
	}
	byte[] ImageMetadataBase.__nea1406f5e6403417a58e70ab()
	{
		return GetThumbnailBytes();
	}
	bool ImageMetadataBase.__ned94e690c47ec052a1e87546()
	{
		return GetIsCropped();
	}
	int ImageMetadataBase.__n04367a710abe1c36674c9980()
	{
		return GetQuality();
	}
	double ImageMetadataBase.__n8646ca3af91b37e1b0e78099()
	{
		return GetOffsetX();
	}
	double ImageMetadataBase.__n8a5a6fe74abd3f22f804889b()
	{
		return GetOffsetY();
	}
	bool ImageMetadataBase.__n595dc5d4dd4b96af56f9d345()
	{
		return GetHasThumbnail();
	}
	bool ImageMetadataBase.__n27ec9c5d41c2084efedb9cc5()
	{
		return GetIsFlipped();
	}
	int ImageMetadataBase.__n99b3a2d7c73288cf1c250141()
	{
		return GetRotation();
	}
	int ImageMetadataBase.__n5365c9684a9f92e2a44b81ba()
	{
		return GetOrientation();
	}
	/// <summary>
	/// Converts the stored ColorSpaceInfo with an explicit int cast to fit the int return type.
	/// </summary>
	int ImageMetadataBase.__n5a82aacaedc383ad9de10618()
	{
		return (int)GetColorSpace();
	}
	/// <summary>
	/// Passes null through when no sample format has been set.
	/// </summary>
	int? ImageMetadataBase.__n40dde0819f3f92f80a26d403()
	{
		return GetSampleFormat();
	}
}
