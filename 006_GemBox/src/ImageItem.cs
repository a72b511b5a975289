/*
 * An image marker placed by bounds through OrderedItem that carries a DisposableMeasure target.
 * Kind is always Image and Description is always empty.
 */
using System;
using System.Diagnostics;
using System.Globalization;

internal sealed class ImageItem(Bounds bounds, DisposableMeasure measure) : OrderedItem(bounds), IComparable<ImageItem>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DisposableMeasure target = measure;
    public DisposableMeasure GetTarget() => target;
    public override MarkerKind Kind() => MarkerKind.Image;
    public override string Description() => string.Empty;
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865252078), Kind(), __n6bd29240b28e685670d75ea6());
    /// <summary>
    /// Ordering ignores the target: only the base OrderedItem comparison decides.
    /// </summary>
    public int CompareTo(ImageItem other) => base.CompareTo(other);
}
