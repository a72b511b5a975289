/*
 * Adapts RSA signing and verification to a certificate object, holds per-glyph font data with
 * validated setters, and turns high-level drawing calls into EmfRecord objects appended to a
 * document's record list. It also wraps numbers as integer or double values. In XpsDrawingContext
 * each drawing call first lets jcu.bypb adjust the brush and pen against the shape's bounds. The
 * shared DrawingContextCache then adds brush, pen, font and state commands and supplies the scale
 * that maps page coordinates to integer record coordinates. The shape's records come last, so
 * cache state must be pushed and popped in matched pairs, and Close runs after the final record.
 */
using System.Linq;

/// <summary>
/// RSA subclass that can only sign, verify, hash and export public parameters. Signing always goes
/// to the certificate, while verification goes to it or to the wrapped key.
/// </summary>
sealed class ProxyRsa : System.Security.Cryptography.RSA
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Certificate certificate;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Security.Cryptography.RSA rsa;
	
	internal ProxyRsa(Certificate certificate, System.Security.Cryptography.RSA rsa)
	{
		// Key size is copied from the wrapped key, and the legal sizes list holds only that one
		// size, so the proxy reports the same size as the key it wraps.
		this.KeySizeValue = rsa.KeySize;
		this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] {new System.Security.Cryptography.KeySizes(this.KeySizeValue, this.KeySizeValue, 0)};
		this.certificate = certificate;
		this.rsa = rsa;
	}
	
	public override byte[] SignHash(byte[] hash, System.Security.Cryptography.HashAlgorithmName hashAlgorithm, System.Security.Cryptography.RSASignaturePadding padding)
	{
		// A null padding is treated like PKCS#1. In either case, when the certificate's
		// __nd319a52e7b3d45e6b31d954b check is true, the hash is first transformed with the
		// algorithm name before the certificate signs it.
		if (padding == null || padding.Mode == System.Security.Cryptography.RSASignaturePaddingMode.Pkcs1)
			if (certificate.__nd319a52e7b3d45e6b31d954b())
				hash = CryptoHelpers.yna.__n7b08276cc5a9445cecbd9156(hashAlgorithm.Name, hash);

		// Every signature comes from the certificate, never from the wrapped rsa key.
		return certificate.__neefcce62f8a59543d607b55e(hash, hashAlgorithm.Name, padding);
	}

	public override bool VerifyHash(byte[] hash, byte[] signature, System.Security.Cryptography.HashAlgorithmName hashAlgorithm, System.Security.Cryptography.RSASignaturePadding padding)
	{
		// When the certificate's __n617b46c914b1efa97ba2415a check is true, verification uses the
		// certificate after the same hash transform that SignHash applies. Otherwise it falls
		// through to the wrapped key with the hash unchanged.
		if (certificate.__n617b46c914b1efa97ba2415a())
		{
			if (padding == null || padding.Mode == System.Security.Cryptography.RSASignaturePaddingMode.Pkcs1)
				if (certificate.__nd319a52e7b3d45e6b31d954b())
					hash = CryptoHelpers.yna.__n7b08276cc5a9445cecbd9156(hashAlgorithm.Name, hash);

			return certificate.__nbc3c3c30ac01e41f986bde99(hash, signature, hashAlgorithm.Name, padding);
		}

		return rsa.VerifyHash(hash, signature, hashAlgorithm, padding);
	}

	protected override byte[] HashData(byte[] data, int offset, int count, System.Security.Cryptography.HashAlgorithmName hashAlgorithm)
	{
		// Both HashData overloads pass the algorithm name to DigestAlgorithm2.oei, so the
		// available algorithms are whatever that method accepts by name.
		return DigestAlgorithm2.oei(hashAlgorithm.Name, data, offset, count);
	}

	protected override byte[] HashData(System.IO.Stream data, System.Security.Cryptography.HashAlgorithmName hashAlgorithm)
	{
		return DigestAlgorithm2.oei(hashAlgorithm.Name, data);
	}

	/// <summary>
	/// Encryption, decryption and parameter import always throw NotSupportedException.
	/// </summary>
	public override byte[] Decrypt(byte[] data, System.Security.Cryptography.RSAEncryptionPadding padding)
	{
		throw new System.NotSupportedException();
	}

	public override byte[] Encrypt(byte[] data, System.Security.Cryptography.RSAEncryptionPadding padding)
	{
		throw new System.NotSupportedException();
	}

	protected override void Dispose(bool disposing)
	{
		// Disposing the proxy also disposes the wrapped rsa, so the caller must not use that key
		// afterwards.
		if (disposing)
			rsa.Dispose();
		base.Dispose(disposing);
	}

	public override System.Security.Cryptography.RSAParameters ExportParameters(bool includePrivateParameters)
	{
		// Requests for private parameters throw. Only public parameters are exported, and they
		// come from the wrapped key.
		if (includePrivateParameters)
			throw new System.NotSupportedException();

		return rsa.ExportParameters(includePrivateParameters);
	}
	
	public override void ImportParameters(System.Security.Cryptography.RSAParameters parameters)
	{
		throw new System.NotSupportedException();
	}
}

#region Event args

/// <summary>
/// Event data describing one glyph. It holds its typeface source and typeface for its whole life,
/// while Initialize replaces the glyph info, simulation flags, synthetic flag, code point and
/// device font.
/// </summary>
internal sealed class GlyphEntry : System.EventArgs
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int codePoint;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontDescriptor2 deviceFont;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private jgm simulations;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PdfDocument typefaceSource;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly SaveFormat typeface;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontBase glyphInfo;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool synthetic;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool codePointSet;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool deviceFontSet;
	
	/// <summary>
	/// Glyph info starts null, so GetFamilyName, FamilyName and the style getters throw or return
	/// nothing useful until Initialize supplies a FontBase.
	/// </summary>
	internal GlyphEntry(PdfDocument typefaceSource, SaveFormat typeface)
	{
		this.typefaceSource = typefaceSource;
		this.typeface = typeface;
		this.SetGlyphInfo(null);
		this.deviceFont = null;
	}
	
	public PdfDocument GetTypeface()
	{
		return this.typefaceSource;
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public SaveFormat Typeface
	{
		get
		{
			return this.typeface;
		}
	}
	
	public FontBase GetGlyphInfo()
	{
		return this.glyphInfo;
	}

	private void SetGlyphInfo(FontBase glyphInfo)
	{
		this.glyphInfo = glyphInfo;
	}

	public bool IsBold()
	{
		// IsBold and IsItalic are bit tests on the simulations flags that Initialize passes in.
		return (this.simulations & jgm.BoldSimulation) != 0;
	}

	public bool IsItalic()
	{
		return (this.simulations & jgm.ItalicSimulation) != 0;
	}

	public string GetFamilyName()
	{
		// Reads the name through the font descriptor when one exists. When GetFontDescriptor
		// returns null it falls back to glyphInfo.adew().
		return this.GetGlyphInfo().GetFontDescriptor()?.aksj().uea().ToString() ?? this.GetGlyphInfo().adew().uea().ToString();
	}
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string FamilyName
	{
		get
		{
			return this.GetGlyphInfo().GetFontDescriptor()?.cfje;
		}
	}
	
	public FontSlant? GetStyle()
	{
		DocumentContext descriptor = this.GetGlyphInfo().GetFontDescriptor();
		// Italic is reported only when a descriptor exists and its flags include Italic. Every
		// other case returns null rather than a non-italic value.
		bool italic = descriptor != null && bbg.xec(descriptor.aksr(), FontDescriptorFlags.Italic);
		return italic ? FontSlant.Italic : (FontSlant?) null;
	}
	
	public FontStretch? GetWeight()
	{
		return this.GetGlyphInfo().GetFontDescriptor()?.aksp();
	}

	public FontStyle? GetStretch()
	{
		return this.GetGlyphInfo().GetFontDescriptor()?.aksn();
	}

	public bool IsSynthetic()
	{
		return this.synthetic;
	}

	private void SetSynthetic(bool synthetic)
	{
		this.synthetic = synthetic;
	}

	public int GetCodePoint()
	{
		return this.codePoint;
	}

	public void SetCodePoint(int codePoint)
	{
		// The code point must lie in 0 to 1114111 inclusive. For example, -1 and 1114112 both
		// throw ArgumentOutOfRangeException.
		if (codePoint < 0 || codePoint > 1114111)
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061096354), codePoint, RangeFormatter.bqkw(0, 1114111));
		// Once a device font has been set through SetDeviceFont, a new code point must be a
		// character that font reports through HasCharacter.
		if (this.IsDeviceFontSet() && !this.deviceFont.HasCharacter(codePoint))
			throw new System.ArgumentException(StringTable.bvwc(-1061096367), StringTable.bvwc(-1061095939));
		this.codePoint = codePoint;
		this.SetCodePointSet(true);
	}

	public FontDescriptor2 GetDeviceFont()
	{
		return this.deviceFont;
	}

	public void SetDeviceFont(FontDescriptor2 deviceFont)
	{
		// A device font with a DeviceFontName is rejected while HasNoTypefaceOverride is true,
		// which means while Typeface is not a bkj.
		Guard2.NotNull(deviceFont, StringTable.bvwc(-1060739002));
		if (deviceFont.DeviceFontName != null && this.HasNoTypefaceOverride())
			throw new System.ArgumentException(StringTable.bvwc(-1061095952), StringTable.bvwc(-1061096185));
		// Checks the existing code point against the new font, so the two setters keep the code
		// point and device font consistent in either order.
		if (GetCodePoint() >= 0 && !deviceFont.HasCharacter(this.GetCodePoint()))
			throw new System.ArgumentException(StringTable.bvwc(-1061096367), StringTable.bvwc(-1061096166));
		this.deviceFont = deviceFont;
		this.SetDeviceFontSet(true);
	}
	
	internal bool IsCodePointSet()
	{
		return this.codePointSet;
	}
	
	private void SetCodePointSet(bool codePointSet)
	{
		this.codePointSet = codePointSet;
	}
	
	internal bool IsDeviceFontSet()
	{
		return this.deviceFontSet;
	}
	
	private void SetDeviceFontSet(bool deviceFontSet)
	{
		this.deviceFontSet = deviceFontSet;
	}
	
	/// <summary>
	/// Fills every mutable field at once and clears both set flags. The setter checks only start to
	/// apply after later explicit SetCodePoint or SetDeviceFont calls.
	/// </summary>
	internal void Initialize(FontBase glyphInfo, jgm simulations, bool synthetic, int codePoint, FontDescriptor2 deviceFont)
	{
		this.SetGlyphInfo(glyphInfo);
		this.simulations = simulations;
		this.SetSynthetic(synthetic);
		this.codePoint = codePoint;
		this.deviceFont = deviceFont;
		this.SetCodePointSet(false);
		this.SetDeviceFontSet(false);
	}
	
	internal bool HasNoTypefaceOverride()
	{
		return !(this.Typeface is bkj);
	}
}

#endregion

/// <summary>
/// Render target that records drawing as EmfRecord objects in emfDocument's list. It scales page
/// coordinates by cache.GetScale() into integer points and rectangles.
/// </summary>
sealed class XpsDrawingContext : RenderTarget
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly EmfDocument emfDocument;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DrawingContextCache cache;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Matrix3x2 transform;
	
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Matrix3x2 initialTransform;

	/// <summary>
	/// Remembers the bounds each PageDrawing was last drawn with, so DrawImage can tell whether the
	/// group stored in ExtraState still matches.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.Dictionary<PageDrawing, Bounds3> drawingBounds = new System.Collections.Generic.Dictionary<PageDrawing, Bounds3>();

	public XpsDrawingContext(EmfDocument emfDocument, DrawingContextCache cache)
	{
		this.emfDocument = emfDocument;
		this.cache = cache;
		this.initialTransform = this.transform = System.Numerics.Matrix3x2.Identity;
	}
	
	private System.Collections.Generic.List<EmfRecord> GetRecords()
	{
		return emfDocument.GetRecords();
	}
	
	private void AddRecord(EmfRecord record)
	{
		this.GetRecords().Add(record);
	}
	
	public override int PageNumber
	{
		get
		{
			return cache.ykp();
		}
	}
	
	public override int LineNumber
	{
		get
		{
			return cache.ykr();
		}
		set
		{
			cache.yks(value);
		}
	}
	
	public override void Close()
	{
		// Updates the document header counts from the records collected so far, so it must come
		// after the last drawing call.
		emfDocument.UpdateHeaderCounts();
	}

	public override void Clear(BackgroundType brush)
	{
		cgn clipPath = cache.GetClipPath();
		// Clears by painting a rectangle from the origin sized to the clip path's two extents,
		// using a default pen.
		IntRect bounds = IntRect.Create(0, 0, clipPath.aerl(), clipPath.aerm());
		
		DrawRectangleRecords(brush, default(Bounds), bounds);
	}

	// Draws a line.
	public override void DrawLine(Bounds pen, System.Numerics.Vector2 start, System.Numerics.Vector2 end)
	{
		// Lets jcu.bypb adjust the pen against the line's own bounds before the pen commands are
		// emitted.
		yv lineBounds = new yv(start, end, in pen);
		jcu.bypb(ref pen, ref lineBounds, BoundsContext.Absolute);

		// Lines have no fill, so the fixed BackgroundType.zkv is sent as the brush.
		cache.AddBrushCommands(BackgroundType.zkv, GetRecords());
		cache.AddPenCommands(pen, GetRecords());

		// Endpoints are multiplied by the scale and then cast to IntPoint. With scale (2,2), start
		// (1.4,3) becomes (2.8,6) before the cast.
		System.Numerics.Vector2 scale = cache.GetScale();
		this.AddRecord(cxs.ajwj());
		this.AddRecord(gic.bgal((IntPoint) (start * scale)));
		this.AddRecord(cth.aiwq((IntPoint) (end * scale)));
		this.AddRecord(igi.btdo());
		this.AddRecord(bnv.aaop(IntRect.Create(new Bounds3(start, end), scale)));
	}

	// Draws a rectangle.
	public override void DrawRectangle(BackgroundType brush, Bounds pen, Bounds3 rectangle)
	{
		// Each of brush and pen is adjusted against the rectangle bounds only when its own test,
		// zlc or aegr, is false.
		if (!brush.zlc())
		{
			eln brushBounds = new eln(in rectangle);
			jcu.bypb(ref brush, ref brushBounds, BoundsContext.Absolute);
		}

		if (!pen.aegr())
		{
			cjf penBounds = new cjf(in rectangle, pen.aegq());
			jcu.bypb(ref pen, ref penBounds, BoundsContext.Absolute);
		}

		DrawRectangleRecords(brush, pen, IntRect.Create(rectangle, cache.GetScale()));
	}

	/// <summary>
	/// Shared record order for rectangles: brush and pen commands, an opening record, the shape, a
	/// closing record, then the paint record chosen by CreatePaintRecord.
	/// </summary>
	private void DrawRectangleRecords(BackgroundType brush, Bounds pen, IntRect rectangle)
	{
		cache.AddBrushCommands(brush, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		this.AddRecord(cxs.ajwj());
		this.AddRecord(brj.abex(rectangle));
		this.AddRecord(igi.btdo());
		this.AddRecord(CreatePaintRecord(brush, pen, rectangle));
	}

	// Draws a rectangle with rounded corners.
	public override void DrawRoundedRectangle(BackgroundType brush, Bounds pen, Bounds3 rectangle, PageSize radius)
	{
		if (!brush.zlc())
		{
			eln brushBounds = new eln(in rectangle);
			jcu.bypb(ref brush, ref brushBounds, BoundsContext.Absolute);
		}

		if (!pen.aegr())
		{
			cjf penBounds = new cjf(in rectangle, pen.aegq());
			jcu.bypb(ref pen, ref penBounds, BoundsContext.Absolute);
		}

		// Both the rectangle and the corner radius are scaled with the same cache scale, so
		// corners stay in proportion when the scale changes.
		IntRect scaledRectangle = IntRect.Create(rectangle, cache.GetScale());
		IntPoint scaledRadius = IntPoint.Create(radius, cache.GetScale());

		cache.AddBrushCommands(brush, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		this.AddRecord(cxs.ajwj());
		this.AddRecord(fiu.azrg(scaledRectangle, scaledRadius));
		this.AddRecord(igi.btdo());
		this.AddRecord(CreatePaintRecord(brush, pen, scaledRectangle));
	}

	// Draws an ellipse.
	public override void DrawEllipse(BackgroundType brush, Bounds pen, System.Numerics.Vector2 center, PageSize radius)
	{
		// One fsv object serves both the brush adjustment and the scaled bounds of the ellipse
		// record.
		fsv ellipseBounds = new fsv(center, radius);

		if (!brush.zlc())
			jcu.bypb(ref brush, ref ellipseBounds, BoundsContext.Absolute);

		if (!pen.aegr())
		{
			abx penBounds = new abx(center, radius, pen.aegq(), ellipseBounds.bckv());
			jcu.bypb(ref pen, ref penBounds, BoundsContext.Absolute);
		}

		// The ellipse record uses the bounding box of ellipseBounds after any brush adjustment has
		// passed it by ref.
		IntRect scaledBounds = IntRect.Create(ellipseBounds.__ndefb53d45c90311eca0c3602(), cache.GetScale());

		cache.AddBrushCommands(brush, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		this.AddRecord(cxs.ajwj());
		this.AddRecord(idz.bsoa(scaledBounds));
		this.AddRecord(igi.btdo());
		this.AddRecord(CreatePaintRecord(brush, pen, scaledBounds));
	}

	// Draws an unfilled polygon.
	public override void DrawPolygon(Bounds pen, System.Numerics.Vector2[] points)
	{
		if (!pen.aegr())
		{
			CachedPathFill penBounds = new CachedPathFill(points, in pen);
			jcu.bypb(ref pen, ref penBounds, BoundsContext.Absolute);
		}

		System.Numerics.Vector2 scale = cache.GetScale();
		// Points are scaled one by one. The array must hold at least one point, since
		// scaledPoints[0] opens the figure.
		IntPoint[] scaledPoints = System.Array.ConvertAll(points, point => IntPoint.Create(point, scale));

		cache.AddBrushCommands(BackgroundType.zkv, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		this.AddRecord(cxs.ajwj());
		this.AddRecord(gic.bgal(scaledPoints[0]));
		this.AddRecord(hut.bqfr(scaledPoints));
		this.AddRecord(igi.btdo());
		// The final record covers the bounding box of the unscaled points, scaled afterwards.
		this.AddRecord(bnv.aaop(IntRect.Create(new PointSetGeometry(points).__ndefb53d45c90311eca0c3602(), scale)));
	}

	// Draws a filled or unfilled polygon.
	public override void __ne6758ac67b68f26c9e5dcadf(BackgroundType brush, Bounds pen, System.Numerics.Vector2[] points, PathFillRule fillRule)
	{
		// Unlike DrawPolygon, this overload sends the given brush and finishes with
		// CreatePaintRecord. The fillRule argument is not used in the records.
		PointSetGeometry geometry = new PointSetGeometry(points);

		if (!brush.zlc())
			jcu.bypb(ref brush, ref geometry, BoundsContext.Absolute);

		if (!pen.aegr())
		{
			CachedPathFill penBounds = new CachedPathFill(points, in pen);
			jcu.bypb(ref pen, ref penBounds, BoundsContext.Absolute);
		}

		System.Numerics.Vector2 scale = cache.GetScale();

		IntPoint[] scaledPoints = System.Array.ConvertAll(points, point => IntPoint.Create(point, scale));

		cache.AddBrushCommands(brush, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		this.AddRecord(cxs.ajwj());
		this.AddRecord(gic.bgal(scaledPoints[0]));
		this.AddRecord(gtz.bjjt(scaledPoints));
		this.AddRecord(igi.btdo());
		this.AddRecord(CreatePaintRecord(brush, pen, IntRect.Create(geometry.__ndefb53d45c90311eca0c3602(), scale)));
	}

	/// <summary>
	/// Geometry records come from Geometry2.ascy at the current scale, and the paint record uses
	/// the geometry's asch bounds.
	/// </summary>
	private protected override void DrawPathCore(BackgroundType brush, Bounds pen, Geometry2 geometry)
	{
		cache.AddBrushCommands(brush, GetRecords());
		cache.AddPenCommands(pen, GetRecords());
		AddPath(geometry);
		this.AddRecord(CreatePaintRecord(brush, pen, IntRect.Create(geometry.asch(), cache.GetScale())));
	}

	// Draws a glyph run.
	public override void DrawGlyphRun(GlyphPositions glyphRun, System.Numerics.Vector2 origin)
	{
		DrawGlyphRun(glyphRun, System.Numerics.Matrix3x2.CreateTranslation(origin), default(Bounds));
	}

	public override void DrawGlyphRun(GlyphPositions glyphRun, System.Numerics.Matrix3x2 transform, Bounds pen)
	{
		// Keeps only the linear part of the transform so a pure translation can be detected.
		System.Numerics.Matrix3x2 linearPart = transform;
		linearPart.Translation = default;
		
		// Falls back to drawing outlines as a path when any character is U+FFFD, when the
		// transform rotates, scales or skews, or when pen.aegr() is false. Only unrotated runs
		// with an aegr pen become text records.
		if (System.Linq.Enumerable.Any((System.Collections.Generic.IEnumerable<char>) glyphRun.angz(), ch => ch == '\uFFFD') || !linearPart.IsIdentity || !pen.aegr())
		{
			DrawPath(glyphRun.cfkc.bpmk(), pen, glyphRun.anhh(transform));
			return;
		}

		DrawGlyphText(glyphRun, transform.Translation);
	}

	private void DrawGlyphText(GlyphPositions glyphRun, System.Numerics.Vector2 origin)
	{
		// The run origin is scaled into record coordinates, and every later glyph position is
		// derived from it.
		System.Numerics.Vector2 runOrigin = origin * cache.GetScale();

		hkj alignment = hkj.TA_BASELINE;

		// Right-to-left runs add right alignment and RTL reading flags to the baseline alignment.
		if (glyphRun.cfkc.bpmm() == TextDirection3.RightToLeft)
			alignment |= hkj.TA_RIGHT | hkj.TA_RTLREADING;

		hsf format = glyphRun.cfkc;
		BackgroundType brush = format.bpmk();

		if (!brush.zlc())
		{
			System.Numerics.Matrix3x2 translation = System.Numerics.Matrix3x2.CreateTranslation(origin);
			akt glyphBounds = new akt(in glyphRun, in translation, cfkd);
			jcu.bypb(ref brush, ref glyphBounds, BoundsContext.Absolute);
		}

		fvd font = format.bpmg();
		cache.AddFontCommands(font, GetRecords());
		cache.AddGradientCommands(alignment, GetRecords());
		cache.AddShadingCommands(eno.TRANSPARENT, GetRecords());
		cache.AddFillCommands(brush, GetRecords());

		CharBuffer<char> characters = glyphRun.angz();
		CharBuffer<ahf> offsets = glyphRun.anhe();

		// Direction makes the pen position move left for right-to-left runs, for example by -10
		// instead of +10 for an advance of 10.
		int direction = format.bpmm() == TextDirection3.RightToLeft ? -1 : 1;
		// Glyph advances and offsets are font-relative, so they are multiplied by font.bdbq() and
		// the horizontal scale.
		float fontScale = (float) font.bdbq() * cache.GetScale().X;

		int charIndex = 0;
		int glyphIndex = 0;
		System.Numerics.Vector2 position = runOrigin;

		System.Text.StringBuilder text = new System.Text.StringBuilder();
		System.Collections.Generic.List<uint> advances = new System.Collections.Generic.List<uint>();

		bool separate;

		using GlyphPositions.PositionEnumerator enumerator = glyphRun.angx().anhw();
		while (enumerator.MoveNext())
		{
			GlyphSpan span = enumerator.Current;
			CharBuffer<char> spanCharacters = characters.bcek(charIndex, span.altw());
			
			// A glyph that spans several characters or has a vertical offset is isolated: pending
			// text is flushed before it and after it, so it gets its own record and origin.
			separate = spanCharacters.Count > 1 || offsets[glyphIndex].rwr() != 0;
			if (separate)
			{
				FlushGlyphRun(text, advances, runOrigin);
			}

			ahf offset = glyphRun.anhe()[glyphIndex];
			// The vertical offset is negated before the vector is scaled and added to the current
			// position.
			System.Numerics.Vector2 offsetVector = new System.Numerics.Vector2((float) offset.rwq(), (float) (-offset.rwr()));
			System.Numerics.Vector2 glyphOrigin = position + offsetVector * fontScale;
			// The first glyph of each pending text sets the origin that FlushGlyphRun will use for
			// the whole batch.
			if (text.Length == 0)
			{
				runOrigin = glyphOrigin;
			}

			float advance = glyphRun.anhd()[glyphIndex] * fontScale;
			position.X += direction * advance;
			
			// The rounded advance is split evenly across the span's characters, and the last one
			// takes the remainder. For example, 10.6 rounds to 11, and 3 characters get 3, 3 and
			// 5.
			uint remaining = (uint) System.Math.Round((double) advance);
			if (spanCharacters.Count > 0)
			{
				uint share = remaining / (uint) spanCharacters.Count;

				for (int i = 0; i < spanCharacters.Count - 1; i++)
				{
					advances.Add(share);
					remaining -= share;
				}
			}

			// Runs even for a span with no characters, so that span still adds one width entry.
			advances.Add(remaining);
			using (CharBuffer<char>.fro charEnumerator = spanCharacters.bcer())
			{
				while (charEnumerator.MoveNext())
				{
					text.Append(charEnumerator.Current);
				}
			}

			if (separate)
			{
				FlushGlyphRun(text, advances, runOrigin);
			}

			// Characters and glyphs advance independently, because a span can map different counts
			// of each.
			charIndex += span.altw();
			glyphIndex += span.altx();
		}
		
		// Emits any text still pending after the final glyph.
		if (text.Length > 0)
		{
			FlushGlyphRun(text, advances, runOrigin);
		}
	}

	public override void DrawImage(IContentBox image, Bounds3 bounds)
	{
		if (image is PageDrawing drawing)
		{
			// The image record group is built once and stored on the drawing, so later draws reuse
			// it. It is rebuilt when a later call passes different bounds.
			if (drawing.ExtraState == null || !drawingBounds.TryGetValue(drawing, out Bounds3 cachedBounds) || !cachedBounds.Equals(bounds))
			{
				fsm group = fsm.bcka();
				byte objectIndex = 1;
				ibg imageObject = ibg.bryq(apf.twv(drawing.Canvas));
				adt header = adt.rdy(apy.Image, imageObject, objectIndex);
				// The header and the placement record share objectIndex 1, which links the
				// placement to the image object.
				group.bcjz().Add((bl) header);
				dmi placement = dmi.anlp(bounds, objectIndex);
				group.bcjz().Add((bl) placement);
				group.ujn();
				drawing.ExtraState = group;
				drawingBounds[drawing] = bounds;
			}
			// The same group instance is appended on each draw of that drawing.
			this.AddRecord(drawing.ExtraState);
		}
		else if (image is ImageItem imageItem)
		{
			// Other images are handed to the cache together with the current transform. Any other
			// IContentBox type adds nothing.
			System.Numerics.Matrix3x2 currentTransform = cache.GetTransform();
			cache.AddImageCommands(imageItem, bounds, currentTransform, GetRecords());
		}
	}

	private void AddPath(Geometry2 geometry)
	{
		this.AddRecord(cxs.ajwj());
		foreach (EmfRecord record in geometry.ascy(cache.GetScale()))
			this.AddRecord(record);
		this.AddRecord(igi.btdo());
	}

	private static EmfRecord CreatePaintRecord(BackgroundType brush, Bounds pen, IntRect bounds)
	{
		// Chooses one of four records from the two tests: both true, pen only, brush only, or
		// neither.
		return pen.aegr()
			? brush.zlc() ? dgz.amgr() : eqo.avck(bounds)
			: brush.zlc() ? bnv.aaop(bounds) : afb.rkv(bounds);
	}

	public override void Push()
	{
		// Every Pop must follow a matching Push, because both the cache state stack and the record
		// stream are paired.
		cache.PushState();
		this.AddRecord(apg.twx());
	}
	
	public override void Pop()
	{
		cache.PopState();
		this.AddRecord(duo.aphp(-1));
	}
	
	// Prepends the specified transformation to this drawing context.
	public override void PrependTransform(System.Numerics.Matrix3x2 matrix)
	{
		// An identity matrix adds no record and leaves the cache unchanged.
		if (matrix.IsIdentity)
			return;

		// Only the translation is scaled. With scale (2,3), a translation of (5,4) becomes
		// (10,12), while the linear part stays as given.
		matrix.M31 *= cache.GetScale().X;
		matrix.M32 *= cache.GetScale().Y;

		cache.SetTransform(matrix);
		this.AddRecord(eie.asxv((AffineTransform) matrix, fqa.MWT_LEFTMULTIPLY));
	}

	public override void IntersectClip(Bounds3 clip)
	{
		// Builds a scaled rectangle path and combines it with the current clip using AND, so clips
		// only ever shrink.
		this.AddRecord(cxs.ajwj());
		this.AddRecord(brj.abex((IntRect) new Bounds3(clip.caky() * cache.GetScale(), new PageSize(clip.caks() * cache.GetScale().X, clip.caku() * cache.GetScale().Y))));
		this.AddRecord(igi.btdo());
		this.AddRecord(asc.unn(RegionCombineMode.RGN_AND));
	}

	public override void IntersectClip(Geometry2 geometry)
	{
		AddPath(geometry);
		this.AddRecord(asc.unn(RegionCombineMode.RGN_AND));
	}

	public override void IntersectClip(System.Collections.Generic.IEnumerable<System.ValueTuple<GlyphPositions, System.Numerics.Matrix3x2>> glyphRuns)
	{
		// Glyph runs are turned into one combined outline geometry and clipped through the
		// geometry overload.
		Geometry2 geometry = GlyphPositions.anhh(glyphRuns);
		IntersectClip(geometry);
	}
	
	/// <summary>
	/// Hyperlinks, bookmarks, signatures and comments have no records in this target, so these
	/// members do nothing or return null or false.
	/// </summary>
	public override void BeginHyperlink(string uri, bool isExternal, int page, string text) { }
	
	public override void EndHyperlink(Bounds3 bounds) { }
	
	public override bool IsSignatureAnnotation(object annotation) { return false; }

	public override RenderTarget CreateSignatureDrawingContext(Bounds3 bounds) { return null; }

	public override object SignatureDetached { get { return null; } }

	public override bool CreateBookmarksUsingHeadings
	{
		get
		{
			return false;
		}
	}

	public override bool CreateBookmarksUsingBookmarks
	{
		get
		{
			return false;
		}
	}
	
	public override void AddBookmark(int level, string title) { }
	
	/// <summary>
	/// Image sources are looked up in the cache, but CreateImageSourceCore never creates one.
	/// </summary>
	public override IContentBox GetImageSource(object key) { return cache.GetCachedObject(key); }

	protected override RenderTarget CreateImageSourceCore(object key, PageSize size, out IContentBox imageSource)
	{
		imageSource = null;
		return null;
	}
	
	public override void WriteComment(string comment) { }

	private void FlushGlyphRun(System.Text.StringBuilder text, System.Collections.Generic.List<uint> advances, System.Numerics.Vector2 origin)
	{
		// Nothing is written for empty text, so repeated flushes are harmless.
		if (text.Length == 0)
			return;

		// Keeps only as many widths as there are characters, dropping extra entries such as those
		// added by spans with no characters.
		uint[] widths = advances.Take(text.Length).ToArray();

		aco record = aco.qwz(text.ToString(), (IntPoint) origin, default(TextOutputOptions), widths);
		this.AddRecord(record);

		// Clears both buffers so the next batch starts fresh with its own origin.
		text.Length = 0;
		advances.Clear();
	}
}

#region Other

/// <summary>
/// Base for numeric values. GetKind is sealed to Number, and Create picks an integer or double
/// representation.
/// </summary>
internal abstract class NumericValue : ValueBase
{
	public abstract bool IsInteger();
	
	private protected abstract double GetDoubleValue();
	
	private protected NumericValue() { }
	
	public double GetDouble()
	{
		return GetDoubleValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sealed override ValueKind GetKind()
	{
		return ValueKind.Number;
	}

	public static NumericValue Create(double value)
	{
		// NaN is rejected, and the value is rounded to 15 decimal places away from zero. For
		// example, 0.1 + 0.2 becomes 0.3.
		value = System.Math.Round(ValidateDouble(value), 15, System.MidpointRounding.AwayFromZero);
		
		int integer = (int) value;
		
		// Values equal to their int conversion become PdfInteger, so 2.0000000000000004 is stored
		// as integer 2 after rounding. Any other value stays a DoubleValue.
		if (value != integer)
			return new DoubleValue(value);
		
		return PdfInteger.bqgf(integer);
	}
	
	internal static NumericValue Create(double? value)
	{
		// A null input gives a null result instead of throwing.
		return value != null ? Create(value.Value) : null;
	}

	internal static double ValidateDouble(double value)
	{
		// Only NaN throws here. Infinities pass through unchanged.
		if (double.IsNaN(value))
			throw new System.ArgumentException(StringTable.bvwc(-1061133679), StringTable.bvwc(-1061133624));

		return value;
	}

	/// <summary>
	/// Holds values that Create found to be non-integral, which is why IsInteger always returns
	/// false.
	/// </summary>
	private sealed class DoubleValue : NumericValue
	{
		private readonly double value;

		internal DoubleValue(double value)
		{
			this.value = value;
		}

		public double GetValue()
		{
			return this.value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private protected override double GetDoubleValue()
		{
			return GetValue();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool IsInteger()
		{
			return false;
		}

		public override bool Equals(object obj)
		{
			// Equality holds only between two DoubleValue instances with equal doubles, and never
			// with a PdfInteger.
			return obj is DoubleValue other && EqualsCore(other);
		}

		private bool EqualsCore(DoubleValue other)
		{
			return other != null && GetValue() == other.GetValue();
		}

		public override int GetHashCode()
		{
			// The hash comes from the same double that Equals compares, so equal values hash
			// alike.
			return GetValue().GetHashCode();
		}

		public override string ToString()
		{
			// Formats with invariant culture, so the text does not depend on the machine's locale.
			return GetValue().ToString(StringTable.bvwc(-1061133687), System.Globalization.NumberFormatInfo.InvariantInfo);
		}
	}
}

#endregion
