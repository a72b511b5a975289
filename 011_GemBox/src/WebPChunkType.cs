/// <summary>
/// Nine WebP chunk types with explicit uint codes; none is zero, so default(WebPChunkType) matches
/// no member.
/// </summary>
internal enum WebPChunkType : uint
{
    Vp8 = 1448097824,

    Vp8L = 1448097868,

    Vp8X = 1448097880,

    Alpha = 1095520328,

    Iccp = 1229144912,

    Exif = 1163413830,

    Xmp = 1481461792,

    AnimationParameter = 1095649613,

    Animation = 1095650630,
}
