/*
 * Converts the internal Pen to and from WPF pens. ToWpf builds a WPF Pen from the pen's color, or
 * from a brush the caller supplies, and its width. It copies caps, join, miter limit and dash
 * style only when the pen's style data is not the shared default instance. The explicit operators
 * go through ToWpf in one direction and through the private From mappers in the other, which fold
 * values the internal enums lack into a nearby member.
 */
namespace GemBox.Drawing;

using System.Windows;
using System.Windows.Media.Animation;
using WindowsWpf = System.Windows.Media;

internal readonly partial struct Pen
{
    #region Windows WPF

    internal WindowsWpf::Pen ToWpf(WindowsWpf::Brush brush = null)
    {
        // An empty pen, meaning zero width or an empty color, yields null rather than an invisible
        // WPF pen.
        if (this.IsEmpty)
            return null;

        var result = new WindowsWpf::Pen(brush ?? (WindowsWpf::Brush)this.Color, this.Width);

        // This is a reference comparison with the shared default data. WPF's Pen defaults its
        // DashCap to Square, so only that property is changed to match the flat default.
        if (this.Data == defaultData)
        {
            result.DashCap = WindowsWpf::PenLineCap.Flat;
        }
        else
        {
            // One cap value drives the start, end and dash caps, because the internal pen stores a
            // single LineCap.
            result.EndLineCap = result.StartLineCap = result.DashCap = ToWpfLineCap(this.LineCap);
            result.LineJoin = ToWpfPenLineJoin(this.LineJoin);
            result.MiterLimit = this.MiterLimit;
            result.DashStyle = (WindowsWpf.DashStyle)this.DashStyle;
        }

        return result.AsFrozen();
    }

    private static WindowsWpf::PenLineCap ToWpfLineCap(PenLineCap value) => value switch
    {
        PenLineCap.Flat => WindowsWpf::PenLineCap.Flat,
        PenLineCap.Round => WindowsWpf::PenLineCap.Round,
        PenLineCap.Square => WindowsWpf::PenLineCap.Square,
        _ => WindowsWpf::PenLineCap.Flat,
    };

    /// <summary>
    /// WPF's Triangle cap has no internal counterpart and becomes Round. Unknown values become
    /// Flat.
    /// </summary>
    private static PenLineCap FromWpfLineCap(WindowsWpf::PenLineCap value) => value switch
    {
        WindowsWpf::PenLineCap.Flat => PenLineCap.Flat,
        WindowsWpf::PenLineCap.Square => PenLineCap.Square,
        WindowsWpf::PenLineCap.Round => PenLineCap.Round,
        WindowsWpf::PenLineCap.Triangle => PenLineCap.Round,
        _ => PenLineCap.Flat,
    };

    private static WindowsWpf::PenLineJoin ToWpfPenLineJoin(PenLineJoin value) => value switch
    {
        PenLineJoin.Miter => WindowsWpf::PenLineJoin.Miter,
        PenLineJoin.Round => WindowsWpf::PenLineJoin.Round,
        PenLineJoin.Bevel => WindowsWpf::PenLineJoin.Bevel,
        _ => WindowsWpf::PenLineJoin.Miter,
    };

    private static PenLineJoin FromWpfPenLineJoin(WindowsWpf::PenLineJoin value) => value switch
    {
        WindowsWpf::PenLineJoin.Miter => PenLineJoin.Miter,
        WindowsWpf::PenLineJoin.Round => PenLineJoin.Round,
        WindowsWpf::PenLineJoin.Bevel => PenLineJoin.Bevel,
        _ => PenLineJoin.Miter,
    };

    public static explicit operator WindowsWpf::Pen(Pen value)
    {
        return value.ToWpf();
    }

    public static explicit operator Pen(WindowsWpf::Pen value)
    {
        if (value == null)
            return Pen.Empty;

        // Only StartLineCap is read and EndLineCap and DashCap are dropped, so a WPF pen with
        // differing caps does not round-trip.
        return new Pen(
            (Color)value.Brush,
            value.Thickness,
            FromWpfLineCap(value.StartLineCap),
            FromWpfPenLineJoin(value.LineJoin),
            value.MiterLimit,
            (DashStyle)value.DashStyle
        );
    }
    #endregion
}
