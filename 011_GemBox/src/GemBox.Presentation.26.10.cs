/*
 * Declares enumerations and interfaces with no executable logic. The enum sets cover font
 * features, PDF objects and actions, GDI drawing options, Unicode text properties and DrawingML
 * tokens. Most enums fix explicit numeric values, so other code depends on the numbers rather than
 * the declaration order. Several enums are bit sets whose members are combined with bitwise OR.
 * Attributes such as CMapInfo, XEnum, LineBreak and ContentTypeDescription tie members to text
 * held in the attribute rather than taken from the member name. The interfaces are small
 * contracts, mostly getter/setter pairs or single operations, with no state shared between them.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Presentation;
using GemBox.Xml;

/// <summary>
/// Members are identified by their fixed 32-bit values, not by their position. The list is not
/// sorted by value: PetiteCapitalsFromCapitals (1664249955) comes after CursivePositioning
/// (1668641395), so a new member must be given a value explicitly rather than placed by order.
/// </summary>
internal enum OpenTypeFeature2 : uint
{
  AccessAllAlternates = 1633774708,
  AboveBaseForms = 1633842790,
  AboveBaseMarkPositioning = 1633842797,
  AboveBaseSubstitutions = 1633842803,
  AlternativeFractions = 1634103907,
  Akhand = 1634429038,
  BelowBaseForms = 1651275622,
  BelowBaseMarkPositioning = 1651275629,
  BelowBaseSubstitutions = 1651275635,
  ContextualAlternates = 1667329140,
  CaseSensitiveForms = 1667330917,
  GlyphCompositionDecomposition = 1667460464,
  ConjunctFormAfterRo = 1667654002,
  ConjunctForms = 1667916660,
  ContextualLigatures = 1668049255,
  CenteredCjkPunctuation = 1668309876,
  CapitalSpacing = 1668313968,
  ContextualSwash = 1668511592,
  CursivePositioning = 1668641395,
  PetiteCapitalsFromCapitals = 1664249955,
  SmallCapitalsFromCapitals = 1664250723,
  Distances = 1684632436,
  DiscretionaryLigatures = 1684826471,
  Denominators = 1684959085,
  DotlessForms = 1685351539,
  ExpertForms = 1702391924,
  FinalGlyphOnLineAlternates = 1717660788,
  TerminalForm2 = 1718185522,
  TerminalForm3 = 1718185523,
  TerminalForms = 1718185569,
  FlattenedAscentForms = 1718378851,
  Fractions = 1718772067,
  FullWidths = 1719101796,
  HalfForms = 1751215206,
  HalantForms = 1751215214,
  AlternateHalfWidths = 1751215220,
  HistoricalForms = 1751741300,
  HorizontalKanaAlternates = 1751871073,
  HistoricalLigatures = 1751935335,
  Hangul = 1752065900,
  HojoKanjiForms = 1752132207,
  HalfWidths = 1752656228,
  InitialForms = 1768843636,
  IsolatedForms = 1769172844,
  Italics = 1769234796,
  JustificationAlternates = 1784769652,
  Jis78Forms = 1785739064,
  Jis83Forms = 1785739315,
  Jis90Forms = 1785739568,
  Jis2004 = 1785737268,
  Kerning = 1801810542,
  LeftBounds = 1818649188,
  Ligatures = 1818847073,
  LeadingJamoForms = 1818914159,
  LiningFigures = 1819178349,
  LocalizedForms = 1819239276,
  LeftToRightGlyphAlternates = 1819570785,
  LeftToRightMirroredForms = 1819570797,
  MarkPositioning = 1835102827,
  MedialForms2 = 1835361330,
  MedialForms = 1835361385,
  MathematicalGreek = 1835496043,
  MarkToMarkPositioning = 1835756907,
  Mset = 1836279156,
  AlternateAnnotationForms = 1851878516,
  NlcKanjiForms = 1852597099,
  NuktaForms = 1853188980,
  Numerators = 1853189490,
  OldstyleFigures = 1869509997,
  OpticalBounds = 1869636196,
  Ordinals = 1869767790,
  Ornaments = 1869770349,
  ProportionalAlternateWidths = 1885432948,
  PetiteCapitals = 1885561200,
  ProportionalKana = 1886088801,
  ProportionalFigures = 1886287213,
  PreBaseForms = 1886545254,
  PreBaseSubstitutions = 1886545267,
  PostBaseForms = 1886614630,
  PostBaseSubstitutions = 1886614643,
  ProportionalWidths = 1886873956,
  QuarterWidths = 1903651172,
  Randomize = 1918987876,
  RequiredContextualAlternates = 1919118452,
  RequiredLigatures = 1919707495,
  RakarForms = 1919644262,
  RephForm = 1919969382,
  RightBounds = 1920229988,
  RightToLeftAlternates = 1920232545,
  RightToLeftMirroredForms = 1920232557,
  RubyNotationForms = 1920295545,
  RequiredVariationAlternates = 1920365166,
  StylisticAlternates = 1935764596,
  ScientificInferiors = 1936289382,
  OpticalSize = 1936292453,
  SmallCapitals = 1936548720,
  SimplifiedForms = 1936552044,
  MathScriptStyleAlternates = 1936946297,
  StretchingGlyphDecomposition = 1937007464,
  Subscript = 1937072755,
  Superscript = 1937076339,
  Swash = 1937208168,
  Titling = 1953068140,
  TrailingJamoForms = 1953131887,
  TraditionalNameForms = 1953390957,
  TabularFigures = 1953396077,
  TraditionalForms = 1953653092,
  ThirdWidths = 1953982820,
  Unicase = 1970170211,
  AlternateVerticalMetrics = 1986096244,
  VattuVariants = 1986098293,
  VerticalAlternates = 1986359924,
  AlternateVerticalHalfMetrics = 1986552172,
  VowelJamoForms = 1986686319,
  VerticalKanaAlternates = 1986752097,
  VerticalKerning = 1986753134,
  ProportionalAlternateVerticalMetrics = 1987076460,
  VerticalAlternatesAndRotation = 1987212338,
  VerticalAlternatesForRotation = 1987212402,
  SlashedZero = 2053468783,
}

/// <summary>
/// Implicit numbering runs from StgInvalid at 0 to StgRoot at 5, so a zero-initialized field reads
/// as StgInvalid. Inserting a member would shift the value of every member after it.
/// </summary>
internal enum StorageKind
{
  StgInvalid,
  StgStorage,
  StgStream,
  StgLockbytes,
  StgProperty,
  StgRoot,
}

/// <summary>
/// Backed by a byte whose values 0 to 3 follow the ICC rendering intent order. Reordering the
/// members would change the stored byte values.
/// </summary>
internal enum RenderingIntent : byte
{
  Perceptual,
  RelativeColorimetric,
  Saturation,
  AbsoluteColorimetric,
}

internal enum TextAnnotationKind
{
  /// <summary>
  /// This is the only member and its value is 3, so default(TextAnnotationKind), which is 0,
  /// matches no named member.
  /// </summary>
  [CMapInfo("FreeTextTypewriter", false)] TextComment = 3,
}

internal interface IBindingSource
{
  /// <summary>
  /// GetBinding and SetBinding read and replace the same OwnedItemCollection2. GetKey and IsEnabled
  /// are separate queries.
  /// </summary>
  OwnedItemCollection2 GetBinding();

  void SetBinding(OwnedItemCollection2 p0);

  string GetKey();

  bool IsEnabled();
}

/// <summary>
/// Every value has bit 31 set: WHITE_BRUSH is 2147483648 (2^31), and each later member adds its
/// index, so BLACK_PEN is 2^31 + 7.
/// </summary>
internal enum StockObject : uint
{
  WHITE_BRUSH = 2147483648,
  LTGRAY_BRUSH = 2147483649,
  GRAY_BRUSH = 2147483650,
  DKGRAY_BRUSH = 2147483651,
  BLACK_BRUSH = 2147483652,
  NULL_BRUSH = 2147483653,
  WHITE_PEN = 2147483654,
  BLACK_PEN = 2147483655,
  NULL_PEN = 2147483656,
  /// <summary>
  /// The value 2^31 + 9, which falls between NULL_PEN and OEM_FIXED_FONT, has no name, so casting
  /// it produces an unnamed member.
  /// </summary>
  OEM_FIXED_FONT = 2147483658,
  ANSI_FIXED_FONT = 2147483659,
  ANSI_VAR_FONT = 2147483660,
  SYSTEM_FONT = 2147483661,
  DEVICE_DEFAULT_FONT = 2147483662,
  DEFAULT_PALETTE = 2147483663,
  SYSTEM_FIXED_FONT = 2147483664,
  DEFAULT_GUI_FONT = 2147483665,
  DC_BRUSH = 2147483666,
  DC_PEN = 2147483667,
}

internal interface IResourceOwner
{
  Document2 GetResources();
}

/// <summary>
/// Pairs a sequence of IPathShape items with a single FillStyle. TransformBy takes a Matrix3x2 and
/// returns the same interface type, so transforms can be chained.
/// </summary>
internal interface ITransformableSequence : IEnumerable<IPathShape>, IEnumerable
{
  FillStyle GetFillStyle();

  ITransformableSequence TransformBy(Matrix3x2 p0);
}

/// <summary>
/// Extends IDisposable, so whoever obtains a catalog is responsible for disposing it.
/// </summary>
internal interface IResourceCatalog : IDisposable
{
  ICollection<HeaderReader> GetImages();

  ICollection<HeaderReader> GetForms();

  ICollection<string> GetNames();

  ICollection<string> GetStorageNames();

  HeaderReader GetRoot();

  void Reset();

  OleStream GetItem(string p0);
}

internal interface IStyleProvider2
{
  PdfDocument GetStyle();
}

internal enum YuvColorMatrix
{
  Bt709,
  Bt601,
}

internal interface IValueSink
{
  void Convert<T>(T p0);
}

internal enum ButtonContentLayout
{
  TextOnly,
  IconOnly,
  TextBelowIcon,
  TextAboveIcon,
  TextRightOfIcon,
  TextLeftOfIcon,
  TextOverIcon,
}

internal enum ImageCompression2
{
  JPEG,
  TIFF,
}

internal interface IMetricsProvider
{
  int ReadIndex(jcy p0, out int p1);

  double Interpolate(FontDescriptor4 p0, int p1, int p2, out double p3);
}

/// <summary>
/// Values start at 1, so a zero-initialized value has no name. The same holds for BackgroundMode,
/// StretchMode, ThumbnailMode and NumericMode.
/// </summary>
internal enum GdiGraphicsMode
{
  GM_COMPATIBLE = 1,
  GM_ADVANCED = 2,
}

internal interface IBatchCommand
{
  void BeginBatch();

  void EndBatch();
}

internal enum AxisDirection2
{
  None,
  Horizontal,
  Vertical,
}

internal enum ThumbnailMode : ushort
{
  FullImage = 1,
  Preview = 2,
  SinglePage = 3,
}

internal enum ImplicitMode
{
  None,
  Explicit,
  Implicit,
}

internal enum PositionAnchor
{
  Undefined,
  Left,
  Right,
  Center,
  Top,
  Bottom,
  Inside,
  Outside,
}

internal interface IFlushable2
{
  void Flush();
}

internal enum ImagePredictor
{
  /// <summary>
  /// Unknown holds 0 and carries a null CMapInfo name, which keeps it apart from the real predictor
  /// values 1, 2 and 10 to 15.
  /// </summary>
  [CMapInfo(null, false)] Unknown,
  None,
  TIFF2,
  /// <summary>
  /// Values jump from 2 to 10. The numbers 1, 2 and 10 to 15 match the PDF Predictor codes for
  /// none, TIFF and the PNG variants, so they must stay exactly as written.
  /// </summary>
  PNGNoneOnAllRows = 10,
  PNGSubOnAllRows,
  PNGUpOnAllRows,
  PNGAverageOnAllRows,
  PNGPaethOnAllRows,
  PNGOptimum,
}

internal enum FontClipPrecision
{
  /// <summary>
  /// Values 0 to 2 are precision choices, while 16 and above are single bits. The enum has no
  /// [Flags] attribute, so a combination such as 16|32 = 48 has no name.
  /// </summary>
  CLIP_DEFAULT_PRECIS = 0,
  CLIP_CHARACTER_PRECIS = 1,
  CLIP_STROKE_PRECIS = 2,
  CLIP_LH_ANGLES = 16,
  CLIP_TT_ALWAYS = 32,
  CLIP_DFA_DISABLE = 64,
  CLIP_EMBEDDED = 128,
}

internal enum ColorUsage
{
  None = 0,
  Opacity = 1,
  Fill = 2,
  Stroke = 4,
  Text = 8,
  DeviceIndependent = 16,
  DeviceDependent = 32,
  /// <summary>
  /// Device is 16|32 = 48 and All is 48|8|4|2 = 62. All leaves out Opacity (1), so masking All with
  /// Opacity gives 0.
  /// </summary>
  Device = DeviceDependent | DeviceIndependent,
  All = Device | Text | Stroke | Fill,
}

internal enum LogicalOperator
{
  [CMapInfo(null, false)] Unknown,
  And,
  Or,
  Not,
}

internal enum ColorAxis
{
  Luminance,
  Saturation,
  MaxChroma,
}

internal enum LayoutFlags : int
{
  /// <summary>
  /// Each member is a single bit, so the values can be OR'd together; for example,
  /// LAYOUT_RTL|LAYOUT_BTT = 3.
  /// </summary>
  LAYOUT_RTL = 1,
  LAYOUT_BTT = 2,
  LAYOUT_VBH = 4,
  LAYOUT_BITMAPORIENTATIONPRESERVED = 8,
}

internal enum FunctionType
{
  Unknown,
  MultiplyDivide,
  AddSubtract,
  AddDivide,
  IfElse,
  AbsoluteValue,
  ArcTan,
  CosineArcTan,
  Cosine,
  MaximumValue,
  MinimumValue,
  Modulo,
  PinTo,
  SineArcTan,
  Sine,
  SquareRoot,
  Tangent,
  LiteralValue,
}

/// <summary>
/// Values 0 to 4 follow the OpenType platform ID order. The ushort backing matches the 16-bit field
/// width.
/// </summary>
internal enum CharacterEncodingPlatform : ushort
{
  Unicode,
  Macintosh,
  ISO,
  Windows,
  Custom,
}

internal enum LinkActionType
{
  /// <summary>
  /// Unknown carries a null CMapInfo name. The other attribute strings are PDF action type names.
  /// SubmitForm, ResetForm and GoTo3DView have no attribute.
  /// </summary>
  [CMapInfo(null, false)] Unknown,
  [CMapInfo("GoTo", false)] GoToPageView,
  [CMapInfo("Launch", false)] OpenFile,
  [CMapInfo("Thread", false)] ReadArticle,
  [CMapInfo("URI", false)] OpenWebLink,
  [CMapInfo("Sound", false)] PlaySound,
  [CMapInfo("Hide", false)] ShowHideField,
  [CMapInfo("Named", false)] ExecuteMenuItem,
  SubmitForm,
  ResetForm,
  [CMapInfo("ImportData", false)] ImportFormData,
  [CMapInfo("SetOCGState", false)] SetLayerVisibility,
  GoTo3DView,
  [CMapInfo("JavaScript", false)] RunJavaScript,
  [CMapInfo("RichMediaExecute", false)] MultimediaOperation,
}

internal enum FontFormat2
{
  Unknown,
  CompositeFamily,
  TrueTypeOpenCollection,
  TrueType,
  OpenType,
  Bitmap,
  BitmapApple,
  Type1,
  CFF,
}

/// <summary>
/// Four names share the value 0, so a 0 cannot tell them apart and converting it to text yields
/// only one of those names. A pen value packs a line style from 0 to 8, an end cap of 256 or 512, a
/// join of 4096 or 8192, and 65536 for geometric. For example, PS_DASH|PS_ENDCAP_FLAT|PS_GEOMETRIC
/// = 1 + 512 + 65536 = 66049.
/// </summary>
internal enum PenStyle : uint
{
  PS_COSMETIC = 0,
  PS_ENDCAP_ROUND = 0,
  PS_JOIN_ROUND = 0,
  PS_SOLID = 0,
  PS_DASH = 1,
  PS_DOT = 2,
  PS_DASHDOT = 3,
  PS_DASHDOTDOT = 4,
  PS_NULL = 5,
  PS_INSIDEFRAME = 6,
  PS_USERSTYLE = 7,
  PS_ALTERNATE = 8,
  PS_ENDCAP_SQUARE = 256,
  PS_ENDCAP_FLAT = 512,
  PS_JOIN_BEVEL = 4096,
  PS_JOIN_MITER = 8192,
  PS_GEOMETRIC = 65536,
}

internal enum PdfObjectType2
{
  /// <summary>
  /// None holds 0 and carries a null CMapInfo name. The other members have no attribute.
  /// </summary>
  [CMapInfo(null, false)] None,
  CryptFilterDecodeParms,
  ObjStm,
  XRef,
  Catalog,
  Pages,
  Page,
  Outlines,
  Metadata,
  XML,
  EmbeddedFile,
  Font,
  Type0,
  Type1,
  MMType1,
  Type3,
  TrueType,
  CIDFontType0,
  CIDFontType2,
  FontDescriptor,
  Type1C,
  CIDFontType0C,
  OpenType,
  Encoding,
  CMap,
  ExtGState,
  Pattern,
  XObject,
  Image,
  Form,
  PS,
  CryptFilter,
  Filespec,
  Sig,
  DocTimeStamp,
  OCG,
  OCMD,
  Transparency,
  Alpha,
  Luminosity,
}

internal interface IDocumentAnnotations
{
  PdfValue GetLeadingItems();

  void SetLeadingItems(PdfValue p0);

  PdfValue GetTrailingItems();

  void SetTrailingItems(PdfValue p0);

  ExplicitDestination Appearance { get; set; }

  ContentList GetEntries();
}

internal enum ColorGlyphKind
{
  Fallback,
  Standard,
  ColrLayer,
}

internal interface IUnmanagedBuffer<T0> : IMemoryOwner<T0>, IDisposable where T0 : struct
{
  /// <summary>
  /// The interface adds raw pointer access to IMemoryOwner. Under IMemoryOwner's contract the
  /// memory must not be used after Dispose, and that includes any pointer obtained from GetPointer.
  /// </summary>
  unsafe void* GetPointer();

  int GetLength();
}

internal enum UnderlineStyle3
{
  Single,
  Double,
  Wavy,
  WavyDouble,
}

internal enum ResamplingStrategy
{
  Global,
  AdaptiveTileInterpolation,
  AdaptiveSlidingWindow,
}

internal enum LineBreakClass : uint
{
  /// <summary>
  /// Values run densely from 0 (OP) to 42 (XX) in the order written, 43 members in all, so each
  /// value can serve as a zero-based index into a 43-slot array. The names are the Unicode line
  /// break class abbreviations.
  /// </summary>
  OP = 0,
  CL = 1,
  CP = 2,
  QU = 3,
  GL = 4,
  NS = 5,
  EX = 6,
  SY = 7,
  IS = 8,
  PR = 9,
  PO = 10,
  NU = 11,
  AL = 12,
  HL = 13,
  ID = 14,
  IN = 15,
  HY = 16,
  BA = 17,
  BB = 18,
  B2 = 19,
  ZW = 20,
  CM = 21,
  WJ = 22,
  H2 = 23,
  H3 = 24,
  JL = 25,
  JV = 26,
  JT = 27,
  RI = 28,
  EB = 29,
  EM = 30,
  ZWJ = 31,
  CB = 32,
  AI = 33,
  BK = 34,
  CJ = 35,
  CR = 36,
  LF = 37,
  NL = 38,
  SA = 39,
  SG = 40,
  SP = 41,
  XX = 42,
}

internal enum DibColorUsage : uint
{
  DIB_RGB_COLORS = 0,
  DIB_PAL_COLORS = 1,
  DIB_PAL_INDICES = 2,
}

internal enum BackgroundMode
{
  TRANSPARENT = 1,
  OPAQUE = 2,
}

/// <summary>
/// Offers one typed handle per fill kind (solid, pattern, gradient, picture) alongside the general
/// FillFormat2 handle it inherits.
/// </summary>
internal interface IFillFormatCollection : FillFormatHandle<FillFormat2>, IFormatSource<FillFormat2>, ICellBorderSource
{
  FillFormatHandle<GemBox.DrawingML.SolidFillFormatData> GetSolidFill();

  FillFormatHandle<GemBox.DrawingML.PatternFillFormatData> GetPatternFill();

  FillFormatHandle<GemBox.DrawingML.GradientFillFormatData> GetGradientFill();

  FillFormatHandle<GemBox.DrawingML.PictureFillFormatData> GetPictureFill();
}

internal enum ItemSelection
{
  All,
  First,
}

internal enum ErrorAction
{
  Execute,
  Postpone,
  Report,
  Skip,
}

internal interface IParagraphContainer : FillFormatHandle<GemBox.Presentation.TextParagraphFormatData>, IFormatSource<GemBox.Presentation.TextParagraphFormatData>, ICellBorderSource
{
  ISlideObjectFormat GetAlignment();

  ColorBase GetColor();

  Length GetIndent();

  FontSet GetBullet();

  SlideObject Slide { get; }
}

internal enum StretchMode
{
  BLACKONWHITE = 1,
  WHITEONBLACK = 2,
  COLORONCOLOR = 3,
  HALFTONE = 4,
}

internal enum TextDirection2
{
  Horizontal,
  Vertical,
  VerticalRotated,
}

internal enum PageElementKind
{
  Text,
  Path,
  Image,
  Form,
  Shading,
  Group,
  Mark,
}

internal enum LineCap2
{
  Butt,
  Round,
  Square,
}

internal enum EdgePosition
{
  Inside,
  Outside,
  OnEdge,
}

/// <summary>
/// The members are single bits 1, 2 and 4, so any combination from 0 to 7 is a valid value.
/// </summary>
[Flags]
internal enum PathPointFlags
{
  PC_RESERVED = 1,
  PC_EXPLICIT = 2,
  PC_NOCOLLAPSE = 4,
}

/// <summary>
/// Holds sixteen public fields, six ints followed by ten doubles, each hidden from the debugger's
/// variable view by DebuggerBrowsableState.Never. Because it is a struct, assignment copies it, so
/// writing to a copy leaves the original unchanged.
/// </summary>
internal struct RawLayoutState
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldOne;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldTwo;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldThree;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldFour;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldFive;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int IntFieldSix;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldOne;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldTwo;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldThree;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldFour;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldFive;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldSix;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldSeven;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldEight;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldNine;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double DoubleFieldTen;
}

internal enum EmbeddedContentType
{
  Unknown,
  /// <summary>
  /// Each member carries a relationship-type URI in its attribute. Package is marked not to be
  /// compressed, while Object adds a ".bin" extension and is marked for compression. Unknown, at 0,
  /// has no description.
  /// </summary>
  [ContentTypeDescription("http://schemas.openxmlformats.org/officeDocument/2006/relationships/package", ShouldCompress = false)] Package,
  [ContentTypeDescription("http://schemas.openxmlformats.org/officeDocument/2006/relationships/oleObject", ".bin", ShouldCompress = true)] Object,
}

internal enum AnnotationIcon3
{
  [CMapInfo(null, false)] Unknown,
  /// <summary>
  /// The attribute strings are crossed: the member Checkmark carries "Check", while
  /// InsertTextCheckmark carries "Checkmark". Swapping the two attributes would swap which text
  /// each member is tied to.
  /// </summary>
  [CMapInfo("Check", false)] Checkmark,
  [CMapInfo("Checkmark", false)] InsertTextCheckmark,
  Circle,
  Comment,
  Cross,
  CrossHairs,
  Help,
  [CMapInfo("Insert", false)] InsertText,
  Key,
  NewParagraph,
  [CMapInfo("Note", false)] TextNote,
  Paragraph,
  RightArrow,
  RightPointer,
  Star,
  UpArrow,
  UpLeftArrow,
}

/// <summary>
/// The values match PDF font descriptor flag bits: 1, 2, 4 and 8 for bits 1 to 4; 32 and 64 for
/// bits 6 and 7; and 65536, 131072 and 262144 for bits 17 to 19. Bit 5 (value 16) has no member,
/// and the enum has no [Flags] attribute.
/// </summary>
internal enum FontDescriptorFlags
{
  None = 0,
  FixedPitch = 1,
  Serif = 2,
  Symbolic = 4,
  Script = 8,
  Nonsymbolic = 32,
  Italic = 64,
  AllCap = 65536,
  SmallCap = 131072,
  ForceBold = 262144,
}

internal interface IFontNameResolver
{
  DataSource ResolveName(string p0);
}

internal enum TextDecoration
{
  /// <summary>
  /// Each member is a bit, so Underline|Strikeout = 3 is valid but has no name.
  /// </summary>
  None = 0,
  Underline = 1,
  Strikeout = 2,
  Overline = 4,
}

/// <summary>
/// Backed by a byte with implicit values from 0 (L) to 22 (PDI). The LineBreak attribute holds the
/// long Unicode bidi class name; here the member PDF means Pop_Directional_Format.
/// </summary>
internal enum BidiClass2 : byte
{
  [LineBreak("Left_To_Right")] L,
  [LineBreak("Right_To_Left")] R,
  [LineBreak("Arabic_Letter")] AL,
  [LineBreak("European_Number")] EN,
  [LineBreak("European_Separator")] ES,
  [LineBreak("European_Terminator")] ET,
  [LineBreak("Arabic_Number")] AN,
  [LineBreak("Common_Separator")] CS,
  [LineBreak("Nonspacing_Mark")] NSM,
  [LineBreak("Boundary_Neutral")] BN,
  [LineBreak("Paragraph_Separator")] B,
  [LineBreak("Segment_Separator")] S,
  [LineBreak("White_Space")] WS,
  [LineBreak("Other_Neutral")] ON,
  [LineBreak("Left_To_Right_Embedding")] LRE,
  [LineBreak("Left_To_Right_Override")] LRO,
  [LineBreak("Right_To_Left_Embedding")] RLE,
  [LineBreak("Right_To_Left_Override")] RLO,
  [LineBreak("Pop_Directional_Format")] PDF,
  [LineBreak("Left_To_Right_Isolate")] LRI,
  [LineBreak("Right_To_Left_Isolate")] RLI,
  [LineBreak("First_Strong_Isolate")] FSI,
  [LineBreak("Pop_Directional_Isolate")] PDI,
}

internal enum AnchorPosition
{
  /// <summary>
  /// Center is declared first, so default(AnchorPosition) is Center. The XEnum strings are the
  /// short DrawingML tokens.
  /// </summary>
  [XEnum("ctr")] Center,
  [XEnum("t")] Top,
  [XEnum("b")] Bottom,
  [XEnum("l")] Left,
  [XEnum("r")] Right,
  [XEnum("tl")] TopLeft,
  [XEnum("tr")] TopRight,
  [XEnum("bl")] BottomLeft,
  [XEnum("br")] BottomRight,
}

internal interface IFieldWriter
{
  void WriteRangeValue(int p0, int p1, string p2);

  void WriteValue(int p0, string p1);

  void Commit();
}

internal interface IByteTransform
{
  byte[] Transform(string p0, byte[] p1);
}

internal interface IGeometryHolder
{
  PdfArray GetGeometry();

  void SetGeometry(PdfArray p0);
}

[Flags]
internal enum TextOutputOptions : uint
{
  /// <summary>
  /// A [Flags] set of single bits that callers OR together; for example, ETO_OPAQUE|ETO_CLIPPED =
  /// 6.
  /// </summary>
  ETO_OPAQUE = 2,
  ETO_CLIPPED = 4,
  ETO_GLYPH_INDEX = 16,
  ETO_RTLREADING = 128,
  ETO_NO_RECT = 256,
  ETO_SMALL_CHARS = 512,
  ETO_NUMERICSLOCAL = 1024,
  ETO_NUMERICSLATIN = 2048,
  ETO_IGNORELANGUAGE = 4096,
  ETO_PDY = 8192,
  ETO_REVERSE_INDEX_MAP = 65536,
}

internal enum TextAlign
{
  Start,
  End,
  Center,
}

internal enum BitmapCompression
{
  BI_RGB,
  BI_RLE8,
  BI_RLE4,
  BI_BITFIELDS,
  /// <summary>
  /// Values 0 to 3 are implicit, then 4, 5 and 11 to 13 are explicit. The values 6 to 10 have no
  /// names.
  /// </summary>
  BI_JPEG = 4,
  BI_PNG = 5,
  BI_CMYK = 11,
  BI_CMYKRLE8 = 12,
  BI_CMYKRLE4 = 13,
}

internal enum UnicodeEncodingKind : ushort
{
  /// <summary>
  /// Implicit values from 0 to 6 follow the Unicode platform encoding ID order, stored as a ushort.
  /// </summary>
  Unicode1,
  Unicode11,
  ISO10646,
  Unicode2,
  Unicode2Plus,
  UnicodeVariationSequences,
  UnicodeFull,
}

internal interface IPlaceholderShape
{
  DrawingLayoutData GetLayout();

  void SetLayout(DrawingLayoutData p0);

  Length Left { get; set; }

  Length Top { get; set; }

  Length Width { get; set; }

  Length Height { get; set; }

  double GetRotation();

  void SetRotation(double p0);

  bool GetFlipHorizontal();

  void SetFlipHorizontal(bool p0);

  bool GetFlipVertical();

  void SetFlipVertical(bool p0);
}

internal enum ColorSpecification
{
  /// <summary>
  /// Each XEnum string is a DrawingML color element name. RgbPercent is first, so it is the default
  /// value.
  /// </summary>
  [XEnum("scrgbClr")] RgbPercent,
  [XEnum("srgbClr")] RgbHex,
  [XEnum("hslClr")] Hsl,
  [XEnum("sysClr")] System,
  [XEnum("schemeClr")] Scheme,
  [XEnum("prstClr")] Preset,
}

internal interface IPairComparer<T0, T1> where T0 : struct where T1 : struct
{
  /// <summary>
  /// The in modifier passes each struct by read-only reference, which avoids a copy on every
  /// comparison. The two type parameters let values of different struct types be compared.
  /// </summary>
  int Compare(in T0 p0, in T1 p1);
}

internal enum LineJoinStyle2
{
  Butt,
  Round,
  Square,
  Polygon,
  Joined,
}

internal enum NumericMode : ushort
{
  None = 1,
  Horizontal,
  FloatingPoint,
}

internal interface INullableSource
{
  /// <summary>
  /// Each getter returns a nullable struct, so callers must handle null as a possible result.
  /// </summary>
  DataEncoding? GetOptionalFill();

  ColorMode? GetOptionalLine();

  SampleSize? GetOptionalShape();
}

/// <summary>
/// The lowercase member names match PostScript error names. Unknown holds 0.
/// </summary>
internal enum PostScriptErrorKind
{
  Unknown,
  rangecheck,
  stackoverflow,
  stackunderflow,
  syntaxerror,
  typecheck,
  undefinedresult,
  unregistered,
}

internal interface IValueNode : IValueProvider<IValueNode>
{
  DataType GetParent();

  bool IsEmpty();

  CodeBase GetCode();

  object GetValue14();

  bool Matches(object p0);
}

internal interface IFlaggable
{
  bool IsSet();
}

internal interface IBinaryWriter
{
  uint GetCount();

  void WriteTo(cla p0);

  void Save(Stream p0);
}

internal enum GraphemeBreakProperty
{
  /// <summary>
  /// Declaration order differs from the values: ZWJ is 14 but is written after EX (4), and XX is 0
  /// though it is listed near the end. Together the members use every value from 0 to 21.
  /// </summary>
  [LineBreak("CR")] CR = 1,
  [LineBreak("LF")] LF = 2,
  [LineBreak("Control")] CN = 3,
  [LineBreak("Extend")] EX = 4,
  [LineBreak("ZWJ")] ZWJ = 14,
  [LineBreak("Regional_Indicator")] RI = 5,
  [LineBreak("Prepend")] PP = 6,
  [LineBreak("SpacingMark")] SM = 7,
  [LineBreak("L")] L = 8,
  [LineBreak("V")] V = 9,
  [LineBreak("T")] T = 10,
  [LineBreak("LV")] LV = 11,
  [LineBreak("LVT")] LVT = 12,
  /// <summary>
  /// EB through EBG (18 to 21) still hold their values, but the Obsolete attribute flags any
  /// reference to them.
  /// </summary>
  [Obsolete("This value is obsolete and unused.")] [LineBreak("E_Base")] EB = 18,
  [Obsolete("This value is obsolete and unused.")] [LineBreak("E_Modifier")] EM = 19,
  [Obsolete("This value is obsolete and unused.")] [LineBreak("Glue_After_Zwj")] GAZ = 20,
  [Obsolete("This value is obsolete and unused.")] [LineBreak("E_Base_GAZ")] EBG = 21,
  [LineBreak("Other")] XX = 0,
  /// <summary>
  /// These two members, sot and eot, have no LineBreak name. sot and eot (15 and 16) stand for the
  /// start-of-text and end-of-text positions used in Unicode segmentation rules.
  /// </summary>
  Extended_Pictographic = 13,
  Extended_Pictographic_Extend_star_ZWJ = 17,
  sot = 15,
  eot = 16,
}

internal interface IFormFieldSource
{
  DefaultSettings GetSettings();

  ScopeKind? GetScope();

  hup GetParentNode();
}

internal interface IPermissionSettings
{
  bool IsEnabled();

  ItemSelection GetScope();

  /// <summary>
  /// GetMask and SetMask read and replace the same 32-bit mask. GetScope returns an ItemSelection,
  /// which is All or First.
  /// </summary>
  uint GetMask();

  void SetMask(uint p0);
}

internal enum SignaturePermissionKind
{
  [CMapInfo(null, false)] Unknown,
  DocMDP,
  FieldMDP,
  UR,
  UR3,
  Identity,
}

internal interface IPendingOperation
{
  /// <summary>
  /// Takes an ExtendedBinaryReader for one item and a RecordWriter for a group, so each
  /// implementation handles both the read side and the write side.
  /// </summary>
  void ProcessItem(ExtendedBinaryReader p0);

  void ProcessGroup(RecordWriter p0);
}
