/*
 * Builds four codec chains once, at type initialization, and picks one per rendering mode.
 * ForRenderingMode returns these shared instances rather than new ones.
 */
using System.Runtime.CompilerServices;
using GemBox.Pdf;

internal sealed class RenderingProfile : EncoderChain
{
    internal RenderingProfile(ImageCodecBase[] codecs) : base(codecs) { }

    public static readonly EncoderChain Default = new RenderingProfile(EncoderChain.badw.GetCodecs());

    public static readonly EncoderChain Wpf = new RenderingProfile(EncoderChain.badx.GetCodecs());

    public static readonly EncoderChain Skia = new RenderingProfile(EncoderChain.badz.GetCodecs());

    public static readonly EncoderChain Internal = new RenderingProfile(EncoderChain.bady.GetCodecs());

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static EncoderChain ForRenderingMode(RenderingMode mode)
    {
        EncoderChain profile;
        switch (mode)
        {
            case RenderingMode.WPF: profile = Wpf; break;
            case RenderingMode.Skia: profile = Skia; break;
            case RenderingMode.Internal: profile = Internal; break;
            // Any mode without its own case, including values outside the named ones, falls back
            // to Default.
            default: profile = Default; break;
        }

        return profile;
    }
}
