namespace GemBox.Pdf {

internal interface IPathSequence : System.Collections.Generic.IEnumerable<DrawOptions>, System.Collections.IEnumerable {
    BoundsF GetContent();
    IPathSequence WithTransform(System.Numerics.Matrix3x2 transform);
}

} // root.GemBox.Pdf
