/*
 * Builds the normal appearance form of a pencil-mark annotation from the annotation's subpaths.
 * Each build compares the current thickness with the one kept in lastThickness and also calls
 * apyc(false) on the annotation. When either reports a change and subpaths exist, the geometry is
 * stroked with round caps and the annotation bounds are reset to its extents. A form covering
 * those bounds then gets one stroked path and is stored as the normal appearance.
 */
namespace GemBox.Pdf.Annotations;

using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;

/// <summary>
/// Defines the pencil mark annotation appearance.
/// </summary>
public sealed class PdfPencilMarkAppearance : PdfAppearance
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfPencilMarkAnnotation annotation;

    /// <summary>
    /// Starts as NaN, so the first build always counts as a thickness change; later builds count
    /// only a different value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double lastThickness = double.NaN;

    internal PdfPencilMarkAppearance(PdfPencilMarkAnnotation annotation) : base(annotation.__n2384c7f37da8120dde579bc3())
    {
        this.annotation = annotation;
    }

    /// <summary>
    /// Gets or sets the pencil mark thickness.
    /// </summary>
    public double Thickness
    {
        get => this.apus();
        set
        {
            this.aput(value);
            this.ausm = null;
        }
    }

    /// <summary>
    /// Gets or sets the pencil mark stroke color.
    /// The default is <see cref="PdfColors.Black"/>.
    /// </summary>
    public PdfColor? Color
    {
        get => this.apuc();
        set => this.aptt(value);
    }

    /// <summary>
    /// Gets or sets the the pencil mark opacity (from <c>0.0</c> to <c>1.0</c>).
    /// The default is <c>1.0</c>.
    /// </summary>
    public double Opacity
    {
        get => this.apuf();
        set
        {
            this.aptw(value);
            this.aptt(value);
        }
    }

    private protected override void __n5840be94f1b220ca02066f28()
    {
        bool flag = false;
        double thickness = this.Thickness;
        if (double.IsNaN(this.lastThickness) || this.lastThickness != thickness)
        {
            flag = true;
            this.lastThickness = thickness;
        }

        if (this.annotation.apyc(false))
            flag = true;

        PdfSubpathCollection subpaths = this.annotation.Subpaths;
        doa? geometry = null;
        List<PdfSubpath>? subpathsClone;

        // With no subpaths nothing is measured or drawn: flag is cleared so the bounds stay as
        // they are, and an empty form is still stored.
        if (subpaths.Count == 0)
        {
            flag = false;
            subpathsClone = null;
        }
        else
        {
            // When apye() is true the subpaths are copied unchanged and geometry is built only if
            // the bounds must be recomputed. Otherwise geometry is always built and widened, and
            // the drawn subpaths come from that widened geometry.
            if (this.annotation.apye())
            {
                if (flag)
                    geometry = subpaths.areh(Matrix3x2.Identity, false);

                subpathsClone = subpaths.arej();
            }
            else
            {
                // Half the thickness, with 1 used for zero or negative values: thickness 4 gives
                // 2, thickness 0 gives 0.5.
                float thicknessOrOne = (float)(thickness > 0 ? thickness : 1) / 2f;

                geometry = subpaths
                    .areh(Matrix3x2.Identity, false)
                    .adqz(
                        true,
                        thicknessOrOne,
                        thicknessOrOne);

                subpathsClone = fcx.aknr(geometry);
            }
        }

        // geometry is non-null here, because flag survives only for non-empty subpaths and both
        // branches above build geometry whenever flag is set.
        if (flag)
        {
            this.BeginInit();
            // The width falls back to 1 the same way as the half-width above.
            na strokeProperties = new(
                dnd.abuc,
                thickness > 0 ? thickness : 1,
                apk.Round,
                ern.Miter,
                10,
                default(cnr));
            doy strokedGeometry = geometry!.adqz(in strokeProperties, true, 0.25);

            this.annotation.SetBounds(
                strokedGeometry.adxz(),
                strokedGeometry.adyc(),
                strokedGeometry.adyb(),
                strokedGeometry.adya());

            this.aput(false);
        }

        PdfRectangle bounds = this.annotation.Bounds;

        // The translation by minus the bounds' left and bottom maps page coordinates into the
        // form: with bounds starting at (100, 200), a subpath point at (100, 200) lands on the
        // form origin.
        PdfForm form = new(this.ausl, bounds.atol())
        {
            Transform = PdfMatrix.CreateTranslation(-bounds.Left, -bounds.Bottom),
        };

        if (subpathsClone is not null)
        {
            PdfContent content = form.Content;
            content.BeginEdit();

            PdfPathContent pathContent = content.Elements.aqoq(
                subpathsClone,
                flh.amdm,
                cih.Stroke,
                PdfFillRule.NonzeroWindingNumber,
                PdfFillRule.NonzeroWindingNumber);

            pathContent.__nc1869ba6d80e92440e926a33(thickness);
            // A null Color is drawn as black.
            pathContent.__n1eae646b7efd88266591d521(this.Color ?? PdfColors.Black);
            pathContent.__n1eae646b7efd88266591d521(this.Opacity);
            pathContent.__necbe55948e1227c77c0e1ab3(PdfLineCap.Round);

            content.EndEdit(false);
        }

        this.Set(PdfAppearanceTrigger.Normal, PdfAppearanceState.apvq, form);
    }
}
