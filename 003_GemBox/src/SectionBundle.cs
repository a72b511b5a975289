/*
 * Holds a PenStyle, a DataSection and an ArgbColor made through Create, and writes them to a
 * stream in that fixed order.
 */
using System.IO;

internal sealed class SectionBundle
{
    private readonly PenStyle primary;

    private readonly DataSection secondary;

    private readonly ArgbColor trailer;

    private SectionBundle(PenStyle primaryValue, DataSection secondaryValue, ArgbColor trailerValue)
    {
        this.primary = primaryValue;
        this.secondary = secondaryValue;
        this.trailer = trailerValue;
    }

    public PenStyle GetPrimary()
    {
        return primary;
    }

    public DataSection GetSecondary()
    {
        return secondary;
    }

    public ArgbColor GetTrailer()
    {
        return trailer;
    }

    public static SectionBundle Create(PenStyle primaryValue, DataSection secondaryValue, ArgbColor trailerValue)
    {
        return new SectionBundle(primaryValue, secondaryValue, trailerValue);
    }

    public void WriteTo(Stream stream)
    {
        // The order primary, secondary, trailer is the stream layout, so a reader must expect the
        // same order; Create does not check for null, and a null section fails when its WriteTo is
        // called here.
        StreamExtensions.WriteObject<PenStyle>(stream, this.GetPrimary());
        GetSecondary().WriteTo(stream);
        GetTrailer().WriteRgba(stream);
    }
}
