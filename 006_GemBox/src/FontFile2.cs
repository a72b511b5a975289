/// <summary>
/// Stands for one font inside a file: its header is read eagerly, and the full font object is
/// loaded only when it is first used. Almost every glyph and metric member forwards to a lazily
/// created Canvas4, which Canvas4.cgki builds from the stored path and offset, so the file is
/// opened again on the first such call. LoadFonts reads a collection header and creates one
/// instance per font at its recorded offset, reading each font header from the stream it already
/// has open.
/// </summary>
internal sealed class FontFile2 : GlyphContext
{
   private readonly System.Lazy<Canvas4> font;
   private readonly kau header;
   private readonly string filePath;

   /// <summary>
   /// An offset of 0 means the font starts at the beginning of the file.
   /// </summary>
   public FontFile2(string path)
      : this(path, 0L)
   {
   }

   public FontFile2(string path, long offset)
      : this(ReadHeader(path, offset), path, offset)
   {
   }

   /// <summary>
   /// With offset 0 the header is read straight from the path; otherwise the file is opened,
   /// positioned at the offset and read as a stream, and the stream is disposed before returning.
   /// </summary>
   private static kau ReadHeader(string path, long offset)
   {
      if (offset == 0L)
      {
         return kau.chuq(path);
      }
      using (var stream = System.IO.File.OpenRead(path))
      {
         stream.Position = offset;
         return kau.chuq(stream);
      }
   }

   /// <summary>
   /// The offset is captured only by the lazy factory and is not kept in a field. Lazy with a
   /// factory and no mode argument uses ExecutionAndPublication, so concurrent first calls create
   /// one Canvas4, and an exception from the factory is cached and rethrown on later accesses.
   /// </summary>
   internal FontFile2(kau header, string path, long offset)
   {
      this.header = header;
      filePath = path;
      font = new System.Lazy<Canvas4>(delegate
      {
         return Canvas4.cgki(filePath, offset);
      });
   }

   /// <summary>
   /// Returns the header read at construction, so it never forces the full font to load.
   /// </summary>
   [System.Runtime.CompilerServices.SpecialName]
   public override kau __ne064b2b66f85fffc5ded4a8d()
   {
      return header;
   }

   public string GetPath()
   {
      return filePath;
   }

   /// <summary>
   /// This member and the glyph and metric members below all read font.Value, so whichever runs
   /// first triggers the file read, and every later call reuses the same Canvas4.
   /// </summary>
   [System.Runtime.CompilerServices.SpecialName]
   public override ushort __n4d2780aced1d875f9cd3c3c1()
   {
      return font.Value.__n4d2780aced1d875f9cd3c3c1();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override float __n440419352c8b5cbfebc7370f()
   {
      return font.Value.__n440419352c8b5cbfebc7370f();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override xg __n30979e100b17d02da5bca7ce()
   {
      return font.Value.__n30979e100b17d02da5bca7ce();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override MetricsRecord __n9cf310bd6b130878341a7b56()
   {
      return font.Value.__n9cf310bd6b130878341a7b56();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n14d40bee60b900908777b7f0()
   {
      return font.Value.__n14d40bee60b900908777b7f0();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n1c38090f687737d71cb8873e()
   {
      return font.Value.__n1c38090f687737d71cb8873e();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n00f398f4b3a07e5315ce1b06()
   {
      return font.Value.__n00f398f4b3a07e5315ce1b06();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n341b0b26dd30eb86d2e37c80()
   {
      return font.Value.__n341b0b26dd30eb86d2e37c80();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n8bde51213b5acc2b569683f5()
   {
      return font.Value.__n8bde51213b5acc2b569683f5();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n6e10c1fb9c2face9505fe1ab()
   {
      return font.Value.__n6e10c1fb9c2face9505fe1ab();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n4f5903b16d576d5d5fe354f5()
   {
      return font.Value.__n4f5903b16d576d5d5fe354f5();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n5172bca98ea58357df0ef4e7()
   {
      return font.Value.__n5172bca98ea58357df0ef4e7();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n0b633cdecec5efb7928b6bd1()
   {
      return font.Value.__n0b633cdecec5efb7928b6bd1();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n1264cb0cc955fb51a7b006cf()
   {
      return font.Value.__n1264cb0cc955fb51a7b006cf();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n8d6e480a5dfdb79645a71b6a()
   {
      return font.Value.__n8d6e480a5dfdb79645a71b6a();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override short __n2814b4cbda0417d24b5f8b17()
   {
      return font.Value.__n2814b4cbda0417d24b5f8b17();
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override float __n14f720d96552b78517a2f623()
   {
      return font.Value.__n14f720d96552b78517a2f623();
   }

   /// <summary>
   /// The out glyph comes straight from the loaded font, as do the out parameters of the forwarding
   /// members that follow.
   /// </summary>
   internal override bool __n62e53826a3210e09fc685d45(FontMetrics2 metrics, out ushort glyph)
   {
      return font.Value.__n62e53826a3210e09fc685d45(metrics, out glyph);
   }

   internal override bool __n62e53826a3210e09fc685d45(FontMetrics2 metrics, System.Nullable<FontMetrics2> next, out ushort glyph, out bool combined)
   {
      return font.Value.__n62e53826a3210e09fc685d45(metrics, next, out glyph, out combined);
   }

   internal override bool __nd6342d128926d88d913d9e45(ushort glyph, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Nullable<GlyphClass> glyphClass)
   {
      return font.Value.__nd6342d128926d88d913d9e45(glyph, out glyphClass);
   }

   internal override bool __n7bc79b89e3aa33ff7913f5a8(ushort glyph, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Nullable<GlyphClass> glyphClass)
   {
      return font.Value.__n7bc79b89e3aa33ff7913f5a8(glyph, out glyphClass);
   }

   public override bool __n4affda4f278ad687924a07cf(FontMetrics2 metrics, GuideBounds bounds, FillMode4 fillMode, FormulaSource source, FormulaValue value, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Collections.Generic.IReadOnlyList<DrawableBase> drawables)
   {
      return font.Value.__n4affda4f278ad687924a07cf(metrics, bounds, fillMode, source, value, out drawables);
   }

   internal override System.Collections.Generic.IReadOnlyList<DrawableBase> __n662284bfccd3d3d944290317(FontMetrics2 metrics, ushort glyph, GuideBounds bounds, FillMode4 fillMode, FormulaSource source, FormulaValue value)
   {
      return font.Value.__n662284bfccd3d3d944290317(metrics, glyph, bounds, fillMode, source, value);
   }

   internal override System.Collections.Generic.IReadOnlyList<FontMetrics2> __n27ff9518d4a92771074de9b6()
   {
      return font.Value.__n27ff9518d4a92771074de9b6();
   }

   internal override bool __nc4799b7441fb77a386caf16a([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out GlyphLayoutReader layoutReader)
   {
      return font.Value.__nc4799b7441fb77a386caf16a(out layoutReader);
   }

   internal override void __n7f81a32c41e16dfeaea670b8(GlyphSequence sequence)
   {
      font.Value.__n7f81a32c41e16dfeaea670b8(sequence);
   }

   internal override bool __n80dc0c0ac9d0a69dca0e64f3(ushort first, ushort second, out System.Numerics.Vector2 adjustment)
   {
      return font.Value.__n80dc0c0ac9d0a69dca0e64f3(first, second, out adjustment);
   }

   internal override void __ne820b11b7f4415a31c9febf0(RenderOptions2 options)
   {
      font.Value.__ne820b11b7f4415a31c9febf0(options);
   }

   /// <summary>
   /// Every font in the collection shares this path and keeps only its offset, so the stream is
   /// closed after the loop and each font reopens the file when it loads.
   /// </summary>
   public static FontFile2[] LoadFonts(string path)
   {
      using (var stream = System.IO.File.OpenRead(path))
      {
         // The position is 0 right after OpenRead, so the seek target position plus bskr()[i]
         // equals the raw offset stored in each instance.
         long position = stream.Position;
         var collection = hss.bskv(new BigEndianReader(stream, true));
         // The array length comes from bskq, so a count of 0 returns an empty array without
         // reading any font header.
         var fonts = new FontFile2[collection.bskq()];
         for (int i = 0; i < (long)(ulong)collection.bskq(); i++)
         {
            stream.Position = position + collection.bskr()[i];
            kau fontHeader = kau.chuq(stream);
            fonts[i] = new FontFile2(fontHeader, path, (long)collection.bskr()[i]);
         }
         return fonts;
      }
   }
}
