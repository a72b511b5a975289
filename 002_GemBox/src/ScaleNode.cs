/*
 * Codec whose matrix comes from ColorMatrices.Contrast with the given factor; the factor is kept
 * for GetScale.
 */
using System.Runtime.CompilerServices;

internal sealed class ScaleNode : BaseCodec {
    private readonly float scale;

    public ScaleNode(float border) : base(ColorMatrices.Contrast(border)) {
        scale = border;
    }

    public float GetScale() {
        return scale;
    }
}
