/*
 * Implements the resolver base as a lookup that finds nothing. Each TryFindIndex overload sets the
 * index to -1 and returns false, and both resolve methods set the result to null and return false.
 * Normalize hands back the writer it was given, unchanged. Callers that are given this lookup
 * therefore always take their not-found path.
 */
#nullable disable
using System.Diagnostics.CodeAnalysis;
using GemBox.Document;


/// <summary>
/// A null/dummy <see cref="ObjectResolverBase"/>.
/// </summary>
internal sealed class NullLookup : ObjectResolverBase
{
    #region Constructors.

    /// <summary>
    /// Initializes a new instance of the <see cref="NullLookup"/> class.
    /// </summary>
    public NullLookup()
    {
    }

    #endregion

    #region Internal Members Implementation.

    public override bool TryFindIndex(TextFont box, out int column)
    {
        // -1 is the not-found index; callers should rely on the false return rather than this
        // value.
        column = -1;
        return false;
    }

    public override bool TryFindIndex(IStringResolver.CacheKey boxes, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryFindIndex(ChildDrawing[] boxes, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryFindIndex(ImageSource2 pda, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryFindIndex(ColorValue2 tableColumn, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryFindIndex(Pen2 range, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryFindIndex(ListSlice<byte> cellArray, out int column)
    {
        column = -1;
        return false;
    }

    public override bool TryResolve(object refId, out TransformedDrawingSource style)
    {
        style = null;
        return false;
    }

    /// <summary>
    /// Returning false keeps the NotNullWhen(true) contract, because style is null only on the
    /// false path.
    /// </summary>
    public override bool TryResolveWith(object refId, SizeD fileFormat, DrawOptions target, [NotNullWhen(true)] out TransformedDrawingSource style)
    {
        style = null;
        return false;
    }

    #region Miscellaneous.

    public override ContentWriter Normalize(ContentWriter target)
    {
        return target;
    }

    #endregion

    #endregion
}
