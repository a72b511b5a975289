/*
 * Wraps a PDF destination array and gives typed access to its slots: element 0 holds the target
 * page, element 1 the view type, and the elements after it hold the numeric parameters that view
 * type uses. FromObject, Lookup and Wrap give wrappers for existing arrays, reusing the one
 * already recorded as the array's owner, while CreateNew builds a fresh two-element array. Every
 * coordinate read or write first asks GetIndex where the current view type keeps that coordinate,
 * so the view type has to be set before coordinates, which SetView does in that order.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

sealed partial class ExplicitDestination : ObjectBase
{
    /// <summary>
    /// The array holds all of the destination's values; every getter reads it directly rather than
    /// a cached copy.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray Underlying;

    /// <summary>
    /// Recording this instance as the array's owner makes Wrap hand back this same wrapper for the
    /// array later instead of creating another.
    /// </summary>
    internal ExplicitDestination(PdfArray source)
    {
        this.Underlying = source;
        this.Underlying.Owner = this;
    }

    /// <summary>
    /// Slot descriptors passed to the array accessors: page reference and page number for element
    /// 0, view type name for element 1, and number-or-null for the coordinate slots.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry pageEntry = new(PdfObjectType.Dictionary, 374, ReferenceFlags.Indirect, (ReferenceFlags?)null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry pageNumberEntry = new(PdfObjectType.Number, 374, ReferenceFlags.Required, (ReferenceFlags?)null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry pageIndexEntry = new(PdfObjectType.Integer, 374, ReferenceFlags.Required, (ReferenceFlags?)null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry typeEntry = new(PdfObjectType.Name, 374, ReferenceFlags.Required, (ReferenceFlags?)null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly TypedEntry numberEntry = new(PdfObjectType.NumberOrNull, 374, ReferenceFlags.Required, (ReferenceFlags?)null);

    /// <summary>
    /// FromObject uses this entry to pull the destination array out of the dictionary form of a
    /// destination.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly VersionedName destinationEntry = new(StringTable.GetString(-1060730258), PdfObjectType.Array, 375, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);

    internal override ObjectSource Source { get => Underlying; }

    internal override PdfDictionary GetNativeDictionary() => null;

    /// <summary>
    /// The array starts with two elements, page and view type; 6 matches the longest layout here,
    /// two leading elements plus FitRectangle's four coordinates.
    /// </summary>
    internal static ExplicitDestination CreateNew()
    {
        var pdfArray = PdfArray.Create(6);
        pdfArray.SetCount(2);

        var destination = new ExplicitDestination(pdfArray);
        destination.InitializeDefault();

        return destination;
    }

    /// <summary>
    /// A bare array is wrapped directly; a dictionary is wrapped only if it carries an array under
    /// destinationEntry, and any other kind gives null.
    /// </summary>
    internal static ExplicitDestination FromObject(PdfValue pdfBase)
    {
        return pdfBase.GetKind() switch
        {
            ValueKind.Array => Wrap((PdfArray)pdfBase),
            ValueKind.Dictionary => (PdfArray)((PdfDictionary)pdfBase).GetValue(destinationEntry) is { } array ? Wrap(array) : null,
            _ => null
        };
    }

    /// <summary>
    /// A string is looked up in the page tree's named destinations and a name through FindEntry; a
    /// null argument or any other kind gives null, and a found destination has its array resolved
    /// before it is returned.
    /// </summary>
    internal static ExplicitDestination Lookup(PdfValue dest, PdfDocument doc)
    {
        if (dest == null || doc == null)
        {
            return null;
        }

        ExplicitDestination destination = dest?.GetKind() switch
        {
            ValueKind.String => doc.GetPageTree().GetNamedDestinations()[(PdfString)dest],
            ValueKind.Name => doc.FindEntry((BinarySequence)dest),
            _ => null
        };

        destination?.Underlying.Resolve();

        return destination;
    }

    /// <summary>
    /// Returns the wrapper already recorded as the array's owner, or creates one, whose constructor
    /// records itself.
    /// </summary>
    internal static ExplicitDestination Wrap(PdfArray pdfArray) => (ExplicitDestination)pdfArray.Owner ?? new(pdfArray);

    public ImageContext Page
    {
        [param: DisallowNull]
        set
        {
            Guard2.NotNull(value, nameof(value));
            // Element 0 receives the page's own dictionary, stored as an indirect reference.
            Underlying.SetIndirect(0, pageEntry, value.GetNativeDictionary());
        }
    }

    public int? GetPageIndex()
    {
        // Gives null whenever element 0 is not a PdfInteger, for example when it holds a page
        // dictionary set through Page.
        return (Underlying.GetValue(0, pageIndexEntry) as PdfInteger)?.ToInt32();
    }

    /// <summary>
    /// Null and negative values throw; a valid index replaces whatever element 0 held, including a
    /// page reference.
    /// </summary>
    public void SetPageIndex(int? value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        if (value < 0)
        {
            throw new ArgumentOutOfRangeException("value", value, $"{nameof(value)} cannot be negative.");
        }

        Underlying[0, pageNumberEntry] = PdfInteger.Create(value.Value);
    }

    /// <summary>
    /// Only element 1 changes here; SetView resizes the array right after so the coordinate slots
    /// match the new type.
    /// </summary>
    void SetViewType(DestinationViewType type)
    {
        Underlying[1, typeEntry] = EnumMapper.ToInvCode(type);
    }

    public double? GetLeft()
    {
        return GetCoordinate(Coordinate.Left);
    }

    public void SetLeft(double? value)
    {
        SetCoordinate(Coordinate.Left, value);
    }

    public double? GetTop()
    {
        return GetCoordinate(Coordinate.Top);
    }

    public void SetTop(double? value)
    {
        SetCoordinate(Coordinate.Top, value);
    }

    public double? GetRight()
    {
        return GetCoordinate(Coordinate.Right);
    }

    public void SetRight(double? value)
    {
        SetCoordinate(Coordinate.Right, value);
    }

    public double? GetBottom()
    {
        return GetCoordinate(Coordinate.Bottom);
    }

    public void SetBottom(double? value)
    {
        SetCoordinate(Coordinate.Bottom, value);
    }

    public double? GetZoom()
    {
        return GetCoordinate(Coordinate.Zoom);
    }

    public void SetZoom(double? value)
    {
        SetCoordinate(Coordinate.Zoom, value);
    }

    /// <summary>
    /// Checks args against the count the view type needs, then sets the type, resizes the array to
    /// 2 plus that count and writes each argument to its slot. The type goes first because each
    /// setter finds its slot through the current view type, and the resize must come before the
    /// writes so the slots exist. Example: LeftTopZoom with {10, 20, null} gives five elements with
    /// 10 at 2, 20 at 3 and a PDF null at 4. Types taking no arguments accept only null or an empty
    /// array.
    /// </summary>
    public void SetView(DestinationViewType type, double?[] args)
    {
        int count = GetArgumentCount(type);
        if (count > 0)
        {
            Guard2.NotNull(args, nameof(args));
            if (args.Length != count)
            {
                throw new ArgumentException(MessageFormatter2.InvalidViewArguments(type), nameof(args));
            }

            SetViewType(type);
            Underlying.SetCount(2 + count);

            switch (type)
            {
                case DestinationViewType.LeftTopZoom:
                    SetLeft(args[0]);
                    SetTop(args[1]);
                    SetZoom(args[2]);
                    break;
                case DestinationViewType.FitPageHorizontal:
                case DestinationViewType.FitContentHorizontal:
                    SetTop(args[0]);
                    break;
                case DestinationViewType.FitPageVertical:
                case DestinationViewType.FitContentVertical:
                    SetLeft(args[0]);
                    break;
                case DestinationViewType.FitRectangle:
                    SetLeft(args[0]);
                    SetBottom(args[1]);
                    SetRight(args[2]);
                    SetTop(args[3]);
                    break;
            }
        }
        else if (args != null && args.Length != 0)
        {
            throw new ArgumentException(MessageFormatter2.InvalidViewArguments(type), nameof(args));
        }
        else
        {
            SetViewType(type);
            Underlying.SetCount(2);
        }
    }

    /// <summary>
    /// Builds text such as PageNo = 3, Type = LeftTopZoom, Left = 10, Top = 20, Zoom = 1.5; the
    /// page part appears only when GetPageIndex is non-null, and unlisted view types show only
    /// their type.
    /// </summary>
    public override string ToString()
    {
        string result = string.Empty;
        if (GetPageIndex() != null)
        {
            result = RangeFormatter.Format("PageNo = {0}, ", new object[] { GetPageIndex() });
        }

        result += RangeFormatter.Format("Type = {0}", new object[] { GetViewType() });
        switch (GetViewType())
        {
            case DestinationViewType.FitRectangle:
                return result + RangeFormatter.Format(", Left = {0}, Bottom = {1}, Right = {2}, Top = {3}", new object[] { GetLeft(), GetBottom(), GetRight(), GetTop() });
            case DestinationViewType.LeftTopZoom:
                return result + RangeFormatter.Format(", Left = {0}, Top = {1}, Zoom = {2}", new object[] { GetLeft(), GetTop(), GetZoom() });
            case DestinationViewType.FitPageVertical:
            case DestinationViewType.FitContentVertical:
                return result + RangeFormatter.Format(", Left = {0}", new object[] { GetLeft() });
            case DestinationViewType.FitPageHorizontal:
            case DestinationViewType.FitContentHorizontal:
                return result + RangeFormatter.Format(", Top = {0}", new object[] { GetTop() });
            default:
                return result;
        }
    }

    /// <summary>
    /// Gives null when the current view type has no slot for this coordinate or the slot holds
    /// anything that is not a NumericValue.
    /// </summary>
    double? GetCoordinate(Coordinate index)
    {
        var itx = GetIndex(GetViewType(), index);
        if (itx < 0)
        {
            return null;
        }
        if (Underlying.GetValue(itx, numberEntry) is not NumericValue value)
        {
            return null;
        }

        return value.GetDouble();
    }

    /// <summary>
    /// Throws InvalidOperationException when the current view type has no slot for the coordinate;
    /// null is stored as a PDF null except under FitRectangle, where it throws
    /// ArgumentNullException naming the coordinate.
    /// </summary>
    void SetCoordinate(Coordinate index, double? value)
    {
        int itx = GetIndex(GetViewType(), index);
        if (itx >= 0)
        {
            if (GetViewType() == DestinationViewType.FitRectangle && value == null)
            {
                throw new ArgumentNullException(GetName(index));
            }

            Underlying[itx, numberEntry] = value != null ? NumericValue.Create(value.Value) : PdfValue.CreateNull();
        }
        else
        {
            throw new InvalidOperationException(MessageFormatter2.NotSupportedForView(GetName(index), GetViewType()));
        }
    }

    /// <summary>
    /// SetView uses this count both to check args and to size the array; every view type not listed
    /// takes 0.
    /// </summary>
    static int GetArgumentCount(DestinationViewType type)
    {
        switch (type)
        {
            case DestinationViewType.LeftTopZoom:
                return 3;
            case DestinationViewType.FitPageHorizontal:
            case DestinationViewType.FitPageVertical:
            case DestinationViewType.FitContentHorizontal:
            case DestinationViewType.FitContentVertical:
                return 1;
            case DestinationViewType.FitRectangle:
                return 4;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Example: FitRectangle with Top gives 5, FitPageHorizontal with Top gives 2, and LeftTopZoom
    /// with Bottom gives -1, meaning that view has no such slot.
    /// </summary>
    static int GetIndex(DestinationViewType type, Coordinate index)
    {
        switch (type)
        {
            case DestinationViewType.LeftTopZoom:
                switch (index)
                {
                    case Coordinate.Left:
                        return 2;
                    case Coordinate.Top:
                        return 3;
                    case Coordinate.Zoom:
                        return 4;
                }

                break;
            case DestinationViewType.FitPageHorizontal:
            case DestinationViewType.FitContentHorizontal:
                if (index == Coordinate.Top)
                {
                    return 2;
                }

                break;
            case DestinationViewType.FitPageVertical:
            case DestinationViewType.FitContentVertical:
                if (index == Coordinate.Left)
                {
                    return 2;
                }

                break;
            case DestinationViewType.FitRectangle:
                switch (index)
                {
                    case Coordinate.Left:
                        return 2;
                    case Coordinate.Bottom:
                        return 3;
                    case Coordinate.Right:
                        return 4;
                    case Coordinate.Top:
                        return 5;
                }

                break;
        }

        return -1;
    }

    static string GetName(Coordinate index)
    {
        switch (index)
        {
            case Coordinate.Left:
                return "Left";
            case Coordinate.Bottom:
                return "Bottom";
            case Coordinate.Right:
                return "Right";
            case Coordinate.Top:
                return "Top";
            case Coordinate.Zoom:
                return "Zoom";
            default:
                return index.ToString();
        }
    }

    /// <summary>
    /// These values are only keys; GetIndex supplies the real array positions.
    /// </summary>
    enum Coordinate
    {
        Left,
        Bottom,
        Right,
        Top,
        Zoom
    }
}
