/*
 * Maps the graphics state's origin between a nullable point and a two-number PDF array. ToPdfArray
 * builds [x y] when a point is set and returns null otherwise. SetPointFromArray does the reverse,
 * and a null array clears the point. AreEqual and HashPoint compare and hash the two numbers
 * through the same comparer, and ApplyState writes the origin to a content stream.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class PdfPointValueHandler : ContentFormatHandler
{
    public PdfPointValueHandler()
    {
    }

    public PdfEntryDescriptor Descriptor
    {
        get
        {
            return GraphicsStateResource.OriginKey;
        }
    }

    public void ApplyState(ContentStream stream, GraphicsStateResource state)
    {
        // A missing origin is written as the default point rather than skipped.
        GraphicsStateExtensions.SetHalftoneOrigin(stream, state.Origin().GetValueOrDefault(), true);
    }

    public PdfBasicObject ToPdfArray(PdfContentFormat format)
    {
        PdfPoint? point = format.GetObjectFormat().GetPoint();
        if (point.HasValue)
        {
            PdfPoint value = point.GetValueOrDefault();
            PdfArray array = PdfArray.Create(2);
            array.Add(PdfNumber.Create(value.X));
            array.Add(PdfNumber.Create(value.Y));
            return array;
        }
        return null;
    }

    public void SetPointFromArray(PdfContentFormat format, PdfBasicObject value)
    {
        // The cast makes any non-array value throw, and only elements 0 and 1 are read, each cast
        // to a number.
        PdfArray array = (PdfArray)value;
        PdfGraphicsState state = format.GetObjectFormat();
        PdfPoint? point;
        if (array == null)
            point = null;
        else
            point = new PdfPoint(((PdfNumber)array[0]).Value, ((PdfNumber)array[1]).Value);
        state.SetPoint(point);
    }

    public bool AreEqual(PdfBasicObject first, PdfBasicObject second)
    {
        return AreEqual((PdfArray)first, (PdfArray)second);
    }

    /// <summary>
    /// Uses the same comparer as AreEqual, so arrays that compare equal also hash alike.
    /// </summary>
    public int HashPoint(PdfBasicObject value)
    {
        PdfArray array = (PdfArray)value;
        return HashCode.Combine(Comparers.Comparer2.GetHashCode(((PdfNumber)array[0]).Value), Comparers.Comparer2.GetHashCode(((PdfNumber)array[1]).Value));
    }

    private static bool AreEqual(PdfArray first, PdfArray second)
    {
        return Comparers.Comparer2.Equals(((PdfNumber)first[0]).Value, ((PdfNumber)second[0]).Value) && Comparers.Comparer2.Equals(((PdfNumber)first[1]).Value, ((PdfNumber)second[1]).Value);
    }
}
