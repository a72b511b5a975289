using System;
using System.Numerics;

internal sealed class PixelWriter<T> : PixelScaler<T> where T : unmanaged, IUnmanagedElement<T> {
    public PixelWriter()
    {
    }
    /// <summary>
    /// Reads four source bytes per pixel in row order, and i carries on across rows without
    /// resetting, so source needs width*height*4 bytes: width 3 and height 2 consume 24 bytes.
    /// </summary>
    public override void ConvertPixels(ReadOnlySpan<byte> source, Buffer2D<T> destination, int offsetX, int offsetY, int width, int height)
    {
        int i;
        int currentRunOffset;
        LinearColor vColor;
        int currentOffsetY;
        T pixel;
        // One pixel value is reused; each FromVector4 overwrites it before it is stored into the
        // row.
        pixel = (default(T));
        i = 0;
        for (currentOffsetY = offsetY; currentOffsetY < (offsetY + height); currentOffsetY++)
        {
            // Slice throws if offsetX + width runs past the row's length.
            Span<T> row = destination.GetRowSpan(currentOffsetY).Slice(offsetX, width);
            for (currentRunOffset = 0; currentRunOffset < row.Length; currentRunOffset++)
            {
                // Multiplying by 0.003921569f maps byte 0 to 0 and byte 255 to about 1.0.
                RgbaVector vector = new RgbaVector(source[i] * 0.003921569f, source[i + 1] * 0.003921569f, source[i + 2] * 0.003921569f, source[i + 3] * 0.003921569f);
                vColor = ColorSpaceHelper.ToLinearRgba(in vector);
                // The stored alpha is always 1.0f, whatever the fourth source byte holds.
                pixel.FromVector4(new Vector4(vColor.R, vColor.G, vColor.B, 1.0f));
                row[currentRunOffset] = pixel;
                i += 4;
            }
        }
    }
}

internal sealed class VisitableNode : VisitableElement {
    private readonly NodeSource source;
    /// <summary>
    /// Starts false and changes only through SetFlagged.
    /// </summary>
    private bool flagged;

    public VisitableNode(NodeSource source, ParentNode parent = null)
    {
        this.source = source;
        SetParent(parent);
    }
    public NodeSource GetSource()
    {
        return (this.source);
    }
    public bool IsFlagged()
    {
        return (this.flagged);
    }
    public void SetFlagged(bool value)
    {
        this.flagged = value;
    }
    /// <summary>
    /// Routes the visitor to its VisitNode overload by passing this node.
    /// </summary>
    public override NodeVisitor.VisitResult Accept(NodeVisitor visitor)
    {
        return (visitor.VisitNode(this));
    }
    public override void VisitWith(NodeVisitor visitor, VisitArgs args)
    {
        visitor.VisitNodeWith(args, this);
    }
    public override double GetWeight(NodeVisitor visitor)
    {
        // This node always contributes zero weight.
        return 0.0;
    }
    public override bool Synchronize(Synchronizer synchronizer)
    {
        return false;
    }
}

internal sealed class ElementContainer : ElementBase, IElementHost {
    private readonly ElementCollection elements;

    public ElementContainer()
    {
        // The collection receives this container when it is constructed.
        this.elements = new ElementCollection(this);
    }
    public ElementCollection Elements
    {
        get
        {
            return (this.elements);
        }
    }
    public override ElementHandle CreateHandle()
    {
        // Each call builds a new handle for this container.
        return (new ContainerHandle(this));
    }
}
