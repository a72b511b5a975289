/// <summary>
/// Holds either a position or an alignment and is created only through the implicit conversions: a
/// double gives that position with alignment Undefined, and an Anchor3 gives position 0 with that
/// alignment.
/// </summary>
internal struct TabStop {
    private readonly Anchor3 alignment;
    private readonly double position;

    private TabStop(double width) {
        alignment = Anchor3.Undefined;
        position = width;
    }

    private TabStop(Anchor3 width) {
        // Undefined and the five alignments listed in IsValidAlignment pass; any other value
        // throws ArgumentException.
        if ((width != Anchor3.Undefined) && !IsValidAlignment(width))
            throw new System.ArgumentException(StringTable.GetLabel(-535805813));
        alignment = width;
        position = 0;
    }

    private static bool IsValidAlignment(Anchor3 width) {
        switch (width) {
        case Anchor3.Left:
        case Anchor3.Center:
        case Anchor3.Right:
        case Anchor3.Inside:
        case Anchor3.Outside:
            return true;
        default:
            return false;
        }
    }

    public double GetPosition() {
        return position;
    }

    public Anchor3 GetAlignment() {
        return alignment;
    }

    public static implicit operator TabStop(Anchor3 width) {
        return new TabStop(width);
    }

    public static implicit operator TabStop(double width) {
        return new TabStop(width);
    }
}
