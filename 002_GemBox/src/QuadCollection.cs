internal partial class QuadCollection : GemBox.Pdf.PdfCollection<GemBox.Pdf.Content.PdfQuad>
{
    /// <summary>
    /// Supplies the backing PDF array and is the target of the null reset when the last quad goes.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AnnotationHost host;

    /// <summary>
    /// When not null, bkjn is called on it after every change to the quads.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Annotations.PdfAnnotation annotation;

    /// <summary>
    /// No element info is passed to the base. Quads are kept as flat numbers rather than as PDF
    /// objects, which is why Source and both conversions throw NotSupportedException.
    /// </summary>
    internal QuadCollection(AnnotationHost owner, GemBox.Pdf.Annotations.PdfAnnotation parentAnnotation) : base(null)
    {
        host = owner;
        annotation = parentAnnotation;
    }

    internal sealed override AnnotationHost GetOwner()
    {
        return host;
    }

    internal sealed override GemBox.Pdf.Objects.PdfBasicCollection Source
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    internal sealed override GemBox.Pdf.Objects.PdfArray GetPdfArray()
    {
        return host.__n59a83cd41bb1dbf308bbd882();
    }

    /// <summary>
    /// Each quad takes eight numbers, x and y for each of four corners. The integer division drops
    /// a trailing partial group, so 17 values give 2 quads. With no values the count is 0.
    /// </summary>
    private protected sealed override int GetQuadCount()
    {
        ColorValues values = bjlh();
        if (values == null)
        {
            return 0;
        }
        return values.Count / 8;
    }

    /// <summary>
    /// Returns 0 when the host has no array.
    /// </summary>
    private protected sealed override int __nbcf65becd9c363ca6d9ca608()
    {
        return host.__n59a83cd41bb1dbf308bbd882()?.GetRefCount() ?? 0;
    }

    /// <summary>
    /// Valid indices run from 0 to count - 1.
    /// </summary>
    private protected sealed override GemBox.Pdf.Content.PdfQuad GetQuad(int index)
    {
        if (index < 0 || index >= GetQuadCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167774), (object)index, FormatHelpers.FormatPairValues((object)0, (object)(GetQuadCount() - 1)));
        }
        ColorValues values = bjlh();
        // Converts the quad index to its first number. Index 2 reads values[16] to values[23] as
        // corners 0 to 3, each x before y.
        index *= 8;
        GemBox.Pdf.Content.PdfQuad quad = new GemBox.Pdf.Content.PdfQuad(new GemBox.Pdf.Content.PdfPoint(values[index], values[index + 1]), new GemBox.Pdf.Content.PdfPoint(values[index + 2], values[index + 3]), new GemBox.Pdf.Content.PdfPoint(values[index + 4], values[index + 5]), new GemBox.Pdf.Content.PdfPoint(values[index + 6], values[index + 7]));
        // Derived classes may adjust the quad before it is returned. The base hook does nothing.
        OnQuadRead(ref quad);
        return quad;
    }

    private protected sealed override void SetQuad(int index, GemBox.Pdf.Content.PdfQuad quad)
    {
        if (index < 0 || index >= GetQuadCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167761), (object)index, FormatHelpers.FormatPairValues((object)0, (object)(GetQuadCount() - 1)));
        }
        // The hook runs before any number is written, so the stored coordinates are the adjusted
        // ones.
        OnQuadWrite(ref quad);
        ColorValues values = bjlh();
        index *= 8;
        values[index] = quad.Corner0.X;
        values[index + 1] = quad.Corner0.Y;
        values[index + 2] = quad.Corner1.X;
        values[index + 3] = quad.Corner1.Y;
        values[index + 4] = quad.Corner2.X;
        values[index + 5] = quad.Corner2.Y;
        values[index + 6] = quad.Corner3.X;
        values[index + 7] = quad.Corner3.Y;
        annotation?.bkjn();
    }

    /// <summary>
    /// index may equal the count, which appends the quad at the end.
    /// </summary>
    private protected sealed override void InsertQuad(int index, GemBox.Pdf.Content.PdfQuad quad)
    {
        if (index < 0 || index > GetQuadCount())
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898167748), (object)index, FormatHelpers.FormatPairValues((object)0, (object)GetQuadCount()));
        }
        OnQuadWrite(ref quad);
        ColorValues values = bjli();
        index *= 8;
        // Eight inserts at consecutive positions from index * 8 keep the corner order x0, y0 ...
        // x3, y3 that GetQuad reads back.
        values.Insert(index, quad.Corner0.X);
        values.Insert(index + 1, quad.Corner0.Y);
        values.Insert(index + 2, quad.Corner1.X);
        values.Insert(index + 3, quad.Corner1.Y);
        values.Insert(index + 4, quad.Corner2.X);
        values.Insert(index + 5, quad.Corner2.Y);
        values.Insert(index + 6, quad.Corner3.X);
        values.Insert(index + 7, quad.Corner3.Y);
        annotation?.bkjn();
    }

    private protected sealed override void RemoveQuadAt(int index)
    {
        // If there are no values, nothing is removed and no exception is raised.
        ColorValues values = bjlh();
        if (values != null)
        {
            // Called only for its bounds check, which throws ArgumentOutOfRangeException for a bad
            // index.
            GetQuad(index);
            index *= 8;
            // Removing from the highest offset down means each RemoveAt leaves the lower positions
            // of the same quad where they were.
            for (int offset = 7; offset >= 0; offset--)
            {
                values.RemoveAt(index + offset);
            }
            // Once the last quad is removed, the host is given null, as ClearQuads also does.
            if (values.Count == 0)
            {
                host.__n7d129f0be52527665bf647e3(null);
            }
            annotation?.bkjn();
        }
    }

    private protected sealed override void ClearQuads()
    {
        ColorValues values = bjlh();
        if (values != null)
        {
            values.Clear();
            GetOwner().__n7d129f0be52527665bf647e3(null);
            annotation?.bkjn();
        }
    }

    /// <summary>
    /// Linear scan through GetQuad, so each comparison uses the quad after OnQuadRead. Returns -1
    /// when no quad is equal.
    /// </summary>
    private protected sealed override int IndexOfQuad(GemBox.Pdf.Content.PdfQuad quad)
    {
        for (int index = 0; index < GetQuadCount(); index++)
        {
            if (quad.Equals(GetQuad(index)))
            {
                return index;
            }
        }
        return -1;
    }

    private protected sealed override GemBox.Pdf.Content.PdfQuad ConvertFromBasic(GemBox.Pdf.Objects.PdfBasicObject obj)
    {
        throw new System.NotSupportedException();
    }

    private protected sealed override GemBox.Pdf.Objects.PdfBasicObject ConvertToBasic(GemBox.Pdf.Content.PdfQuad quad)
    {
        throw new System.NotSupportedException();
    }

    private protected virtual void OnQuadRead(ref GemBox.Pdf.Content.PdfQuad quad)
    {
    }

    private protected virtual void OnQuadWrite(ref GemBox.Pdf.Content.PdfQuad quad)
    {
    }

    /// <summary>
    /// Works on the raw numbers, so OnQuadRead is not applied. Even indices are X and odd indices
    /// are Y. For example, [1,2, 5,0, 3,7] gives X from 1 to 5 and Y from 0 to 7, which is rect (1,
    /// 0, 4, 7). Fewer than two numbers give the default rect.
    /// </summary>
    internal GemBox.Pdf.Content.PdfRect GetBoundingRect()
    {
        double value;
        ColorValues values = bjlh();
        if (values == null || values.Count < 2)
        {
            return default(GemBox.Pdf.Content.PdfRect);
        }
        double minX;
        double minY;
        int xIndex;
        int yIndex;
        double maxX = minX = values[0];
        double maxY = minY = values[1];
        int count = values.Count;
        for (xIndex = 2; xIndex < count; xIndex += 2)
        {
            value = values[xIndex];
            if (value < minX)
            {
                minX = value;
            }
            if (value > maxX)
            {
                maxX = value;
            }
        }
        for (yIndex = 3; yIndex < count; yIndex += 2)
        {
            value = values[yIndex];
            if (value < minY)
            {
                minY = value;
            }
            if (value > maxY)
            {
                maxY = value;
            }
        }
        return new GemBox.Pdf.Content.PdfRect(minX, minY, maxX - minX, maxY - minY);
    }
}
