/*
 * Draws a shape's path parts with fill and stroke, and reports their bounds. GetTransformedParts
 * and BuildFillGeometry each build their result once and cache it in rql and rqm. InvalidateCache
 * clears both caches, and SetStrokeEnabled calls it because the stroke state changes the bounds
 * used for the transform. DrawGeometry sends a single part to DrawPathPart and several parts to
 * DrawParts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class PathDrawer<TShape> : fvy<TShape> where TShape : fnl
{
    protected PathDrawer(TShape shape)
      : base(shape, ((fnl) shape).bfqj())
    {
    }

    protected override void InvalidateCache()
    {
      base.InvalidateCache();
      this.rql = (n6[]) null;
      this.rqm = (n6) null;
    }

    private hqy GetOutline() => ((fnl) this.bhrz()).bfqd();

    protected bool IsStrokeEnabled() => this.rqk;

    protected void SetStrokeEnabled(bool enabled)
    {
      this.rqk = enabled;
      this.InvalidateCache();
    }

    /// <summary>
    /// Zero when the outline's btsr() is true, otherwise btsq(); bounds are only inflated for a
    /// positive result.
    /// </summary>
    protected double GetStrokeWidth() => !this.GetOutline().btsr() ? this.GetOutline().btsq() : 0.0;

    protected virtual System.Nullable<gkf> GetOverrideColor() => new System.Nullable<gkf>();

    private bool IsPathEmpty() => this.cdpb().bfuw();

    private n6[] GetTransformedParts()
    {
      if (this.rql == null)
      {
        abu bounds;
        bool adjusted = false;
        bounds = this.cdpo();
        // Only an enabled stroke with a positive width adjusts bounds, passing half the width to
        // abu.sam: a width of 4 passes 2.
        if (this.IsStrokeEnabled() && this.GetStrokeWidth() > 0.0)
        {
          adjusted = true;
          bounds = abu.sam(bounds, this.GetStrokeWidth() / 2.0);
        }
        System.Nullable<gkf> overrideValue = this.GetOverrideColor();
        System.Numerics.Matrix3x2 transform;
        if (overrideValue.HasValue)
        {
          adjusted = true;
          bounds = abu.sao(bounds, overrideValue.GetValueOrDefault());
        }
        // When bounds were adjusted, the transform maps them against the unadjusted cdpo() bounds
        // and is then combined with the cdqj matrix; otherwise cdpu() is used as is.
        if (adjusted)
        {
          transform = jco.cdqi(bounds, this.cdpo());
          System.Numerics.Matrix3x2 matrix = jco.cdqj(bounds, this.cdpq(), this.cdpr(), this.cdps(), this.cdom(), this.cdon());
          fvc.bhmp(ref transform, in matrix);
        }
        else
          transform = this.cdpu();
        List<n6> parts = new List<n6>();
        foreach (n6 part in this.cdpb().bfuv())
        {
          System.Nullable<bool> filled;
          System.Nullable<bool> stroked;
          part.cuif(out filled, out stroked);
          // A part whose filled and stroked flags are both false or null is left out of the cached
          // array.
          if (filled == true || stroked == true)
            parts.Add(part.cuie(transform));
        }
        this.rql = parts.ToArray();
      }
      return this.rql;
    }

    protected n6 BuildFillGeometry()
    {
      if (this.rqm == null)
      {
        n6[] parts = this.cdpb().bfuv();
        // Unlike GetTransformedParts, the fill geometry always uses cdpu() and ignores the stroke
        // and override adjustments.
        if (parts.Length == 1)
        {
          this.rqm = parts[0].cuie(this.cdpu());
        }
        else
        {
          foreach (n6 part in parts)
          {
            System.Nullable<bool> filled;
            System.Nullable<bool> stroked;
            part.cuif(out filled, out stroked);
            // With several parts, the first part that is neither filled nor stroked (false or null
            // for both) is used alone.
            if (filled != true && stroked != true)
            {
              this.rqm = part.cuie(this.cdpu());
              break;
            }
          }
          // When no such part exists, all parts are merged under the Nonzero rule; an empty part
          // list gives the builder's result with nothing added.
          if (this.rqm == null)
          {
            n6.koo builder = new n6().cuhr();
            builder.__n4ad705d33fb398448b81e48d(aub.Nonzero);
            foreach (n6 part in parts)
              builder.cupe(part.cuie(this.cdpu()));
            this.rqm = builder.__n4948efb1c79b6d0327fe521f();
          }
        }
      }
      return this.rqm;
    }

    protected sealed override abu ComputeBounds() => abu.saq(((IEnumerable<n6>) this.GetTransformedParts()).Select<n6, abu>(new Func<n6, abu>(this.GetPartBounds)));

    protected void DrawGeometry(gkr canvas, bool stroke, bool fill)
    {
      // The parts cache is filled even when the path turns out empty and nothing is drawn.
      n6[] parts = this.GetTransformedParts();
      if (this.IsPathEmpty())
        return;
      int length = parts.Length;
      if (length == 0)
        return;
      if (length == 1)
      {
        n6 part = parts[0];
        System.Nullable<bool> filled;
        System.Nullable<bool> stroked;
        part.cuif(out filled, out stroked);
        // A lone part is stroked only when its stroked flag is true, but it is filled unless its
        // filled flag is explicitly false.
        this.DrawPathPart(canvas, part, stroke && stroked == true, fill && filled != false);
      }
      else
        this.DrawParts(canvas, stroke, fill);
    }

    private void DrawParts(gkr canvas, bool stroke, bool fill)
    {
      n6[] parts = this.GetTransformedParts();
      canvas.Push();
      abu fillBounds = abu.ryw;
      abu strokeBounds = abu.ryw;
      // First pass: starting from abu.ryw, unions the cuhx bounds of parts not explicitly unfilled
      // into fillBounds and of parts not explicitly unstroked into strokeBounds.
      foreach (n6 part in parts)
      {
        System.Nullable<bool> filled;
        System.Nullable<bool> stroked;
        part.cuif(out filled, out stroked);
        if (filled != false)
          fillBounds = fillBounds.sar(part.cuhx());
        if (stroked != false)
          strokeBounds = strokeBounds.sar(part.cuhx());
      }
      foreach (n6 part in parts)
      {
        System.Nullable<bool> filled;
        System.Nullable<bool> stroked;
        part.cuif(out filled, out stroked);
        bool unused;
        gsv brush = gsv.bnur;
        if (filled != false && fill)
        {
          // A part with cuhp() true takes the outline's btsp() brush instead of the shape's
          // bfqf().
          brush = part.cuhp() ? ((fnl) this.bhrz()).bfqd().btsp() : ((fnl) this.bhrz()).bfqf();
          brush = brush.bnvo(part.cuhn());
          dpy paint = brush.bnuz();
          // When the check succeeds, the paint is remapped over the shared fillBounds, so every
          // part is painted against the union from the first pass.
          if (paint.__n3e240467b964bf286cf63b90(true, out unused))
          {
            System.Numerics.Matrix3x2 identity = System.Numerics.Matrix3x2.Identity;
            brush = brush.bnvj(paint.__neea01e0631a26e672953ca85(in fillBounds, default (ato), in identity));
          }
        }
        hqy pen = default (hqy);
        if (stroked == true && stroke)
        {
          pen = ((fnl) this.bhrz()).bfqd();
          dpy strokePaint = pen.btsp().bnuz();
          if (strokePaint.__n3e240467b964bf286cf63b90(true, out unused))
          {
            // Stroke paint is mapped over strokeBounds grown by half the pen width.
            abu inflated = abu.sam(strokeBounds, pen.btsq() / 2.0);
            System.Numerics.Matrix3x2 identity = System.Numerics.Matrix3x2.Identity;
            pen = pen.btsy(strokePaint.__neea01e0631a26e672953ca85(in inflated, default (ato), in identity));
          }
        }
        // Each part is drawn even when the brush stays gsv.bnur and the pen stays default.
        canvas.DrawPath(brush, pen, part);
      }
      canvas.Pop();
    }

    protected void DrawPathPart(gkr canvas, n6 part, bool stroke, bool fill)
    {
      // An empty path passes null, which makes DrawPart return without drawing.
      n6 target = this.IsPathEmpty() ? (n6) null : part;
      hqy pen;
      if (!stroke)
        pen = default (hqy);
      else
        pen = ((fnl) this.bhrz()).bfqd();
      gsv brush;
      if (!fill)
      {
        brush = gsv.bnur;
      }
      else
      {
        brush = !part.cuhp() ? ((fnl) this.bhrz()).bfqf() : ((fnl) this.bhrz()).bfqd().btsp();
        brush = brush.bnvo(part.cuhn());
      }
      PathDrawer<TShape>.DrawPart(canvas, target, pen, brush);
    }

    private static void DrawPart(gkr canvas, n6 part, hqy pen, gsv brush)
    {
      // Nothing is drawn for a null part, when cuhi() is true, or when brush.bnuy() and pen.btsr()
      // are both true.
      if (part == null || part.cuhi() || brush.bnuy() && pen.btsr())
        return;
      canvas.Push();
      canvas.DrawPath(brush, pen, part);
      canvas.Pop();
    }

    private abu GetPartBounds(n6 part) => part.cuia(this.GetOutline(), true, 0.25);
}
