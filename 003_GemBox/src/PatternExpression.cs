/*
 * Describes a pattern color space held as a two-entry array whose first entry names the pattern
 * kind and whose second holds the underlying color space. Count, size, corners, default values and
 * component names are all taken from that underlying space, which GetBase rebuilds from the array
 * on every call. TryConvert always reports failure, so no direct RGB result comes from here.
 * Values go to a canvas together with their number format, which IsValid requires to be present.
 */
using System.Diagnostics;

/// <summary>
/// Pattern color space whose color components come from an underlying color space.
/// </summary>
internal sealed class PatternExpression : ColorSpaceConverter
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PdfArray2 items;

    [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ClassDescriptor descriptor = new ClassDescriptor(
        ObjectType.ColorSpace, 186, PdfRequirement.Required, null);

    // ------------------------------------------------------------------------------------------ //
    // ---------------------------------------- INITIALIZE -------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    internal PatternExpression(PdfArray2 array) {
        // The array becomes this object's storage and is marked as belonging to it through Parent.
        items = array;
        items.Parent = this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ExpressionKind GetExpressionKind() {
        return ExpressionKind.Pattern;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetCount() {
        return GetBase().GetCount();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int GetSize() {
        return GetBase().GetSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Corner2[] GetCorners() {
        return GetBase().GetCorners();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override DoubleVector GetDefaultValues() {
        return GetBase().GetDefaultValues();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override Value2 GetValue() {
        return items;
    }

    internal override ObjectCollectionBase Source => items;

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------ OBJECT OVERRIDES ------------------------------------ //
    // ------------------------------------------------------------------------------------------ //

    /// <summary>
    /// Underlying color space.
    /// </summary>
    private ColorSpaceConverter GetBase() {
        // Reads entry 1 of the array, the slot Create fills with the base space, and builds a new
        // converter from it each time, so repeated calls repeat that work.
        return ColorSpaceFactory.Create(items.GetItem(1, descriptor));
    }

    internal static PatternExpression Create(ColorSpaceConverter baseSpace) {
        PdfArray2 obj = PdfArray2.Create(2);
        obj.Add(ColorConverter.ToName(ExpressionKind.Pattern));
        // Order matters: GetBase reads index 1, so the base space must come after the name.
        obj.Add(baseSpace.GetValue().ResolveLazy());

        return new PatternExpression(obj);
    }

    internal ColorValue2 CreateWrapper(DoubleVector values) {
        // The values must actually be a BoundView; any other DoubleVector makes this cast throw
        // InvalidCastException.
        return new ColorValue2(GetBase(), ((BoundView)(object)values).inner);
    }

    internal override bool TryConvert(DoubleVector values, out double red, out double green, out double blue) {
        // All three channels are set to NaN before returning false, so callers get no usable color
        // from this path.
        red = green = blue = double.NaN;
        return false;
    }

    internal override string GetComponentName(int index) {
        return GetBase().GetComponentName(index);
    }

    internal override bool IsValid(DoubleVector values) {
        return values.GetCount() == GetCount() && values.NumberFormat != null;
    }

    private protected override void InsertInto(IVectorCanvas canvas, DoubleVector values) {
        canvas.InsertValues(values, values.NumberFormat);
    }

    private protected override void AddTo(IVectorCanvas canvas, DoubleVector values) {
        canvas.AddValues(values, values.NumberFormat);
    }
}
