/// <summary>
/// FullImage is zero and every other value is a distinct single bit, including 65536, so values
/// could be combined bitwise.
/// </summary>
internal enum RenderFlags : global::System.UInt32 {
  FullImage = 0u,

  Preview = 1u,

  SinglePage = 2u,

  TransparencyMask = 4u,

  AlternativePreview = 65536u,

  MixedRasterContent = 8u
}
