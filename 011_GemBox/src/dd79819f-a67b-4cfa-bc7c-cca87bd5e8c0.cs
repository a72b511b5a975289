/*
 * Three imaging and export pieces. SourceItemView writes one chart part for its key: inside an
 * element scope it writes the key's bdfb() value and adds index content only when nbt() yields an
 * EntryIndex. ColorBoundsSearch builds a temporary canvas around an image taken from cffl and runs
 * two processors over it. It then finds the smallest rectangle whose pixels' Z component differs
 * from zero and applies hwz with that rectangle to cffl before the base step runs. ShapeScanner
 * keeps its options and defines ScanContext, a read-only bundle of bounds, buffers, context and
 * two integers that forwards each index range to bfic.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class SourceItemView : PartWriterBase
{
    private readonly ChartKey key;

    public SourceItemView(PresentationExporter exporter, ChartKey key)
      : base(exporter, exporter.GetChartParts()[key])
    {
      this.key = key;
    }

    public override object Key() => this.key;

    public static NodeItem BuildOptions(SourceNode node)
    {
      return node.GetChildren().anfb(PresetStyleCatalog.PresetStyle1.blpc(), PresetStyleCatalog.PresetStyle1.blow(), true, true, false);
    }

    protected override void __n4566adbcecd4dc6d93a4fb75(XmlWriter2 writer) => this.WriteContent(writer);

    private void WriteContent(XmlWriter2 writer)
    {
      // The as-cast leaves index null for any other type, and then only the key value is written
      // inside the scope.
      EntryIndex index = this.key.nbt() as EntryIndex;
      // The using block closes the element scope after both writes, even if one of them throws.
      using (XmlWriter2.WriteScope scope = writer.rkg(PresetStyleCatalog.PresetStyle1.blpa(), StringTable.bvwc(-1060849004), StringTable.bvwc(-1060680867)))
      {
        writer.rkj<string>(StringTable.bvwc(-1060723753), this.key.bdfb());
        if (index != null)
          this.vts(writer, index);
      }
    }
}




internal sealed class ColorBoundsSearch<TPixel> : ScaleKernelBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    private readonly iig settings;

    public ColorBoundsSearch(RenderContext2 context, iig settings, Canvas3<TPixel> canvas, BoxRect bounds)
      : base(context, canvas, bounds)
    {
      this.settings = settings;
    }

    protected override void ExecuteCore()
    {
      // Declared outside the using block so the bounds outlive the temporary canvas.
      BoxRect contentBounds;
      // The two processors below run on this temporary canvas, not on cffl, and the canvas is
      // disposed before the bounds are applied.
      using (Canvas3<TPixel> canvas = new Canvas3<TPixel>(this.cffm, this.cffl.__nfc63896b4d76f9de7a754e00().__n47fdb6adf6e3df5c7c69d695(), new ImageSource2<TPixel>[] { this.cffl.cfxj.cezq.bhte() }))
      {
        RenderScheduler.avsm((FrameSequence) this.cffl);
        mh.ofu(new ImageProcessorFactory(exk.awtu(), false), this.cffm, canvas, this.ablb());
        mh.ofu(new iym(this.settings.btob()), this.cffm, canvas, this.ablb());
        // Content means pixels whose Z component differs from 0.0 by more than
        // NumericLimits.Tolerance, because ColorChannel.B selects DiffersZ.
        contentBounds = ColorBoundsSearch<TPixel>.FindBounds(canvas.cfxj.cezq, 0.0f, ColorChannel.B);
      }
      // Only after measuring does hwz run on cffl itself, with the found rectangle and the size of
      // cffl.
      mh.ofu(new hwz(contentBounds, GeometryExtensions.ToBoxSize(this.cffl)), this.cffm, this.cffl, this.ablb());
      base.ExecuteCore();
    }

    protected override void __ndb73e96df0c726952261adaf(ImageSource2<TPixel> image)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static BoxRect ToRect(Anchor2 topLeft, Anchor2 bottomRight) => new BoxRect(topLeft.wgn(), topLeft.wgp(), bottomRight.wgn() - topLeft.wgn(), bottomRight.wgp() - topLeft.wgp());

    /// <summary>
    /// The four scans share one SearchState. Top and left give the first matching row and column,
    /// and bottom and right are raised by one into exclusive edges. In a 10×10 image whose content
    /// spans rows 2 to 5 and columns 3 to 7, the edges are top 2, left 3, bottom 6 and right 8,
    /// which gives a region 5 wide and 4 high.
    /// </summary>
    private static BoxRect FindBounds(ImageSource2<TPixel> image, float target, ColorChannel channel)
    {
      ColorBoundsSearch<TPixel>.SearchState state;
      state.Target = target;
      state.Width = image.bzgr();
      state.Height = image.bzgt();
      Anchor2 topLeft = new Anchor2();
      Anchor2 bottomRight = new Anchor2();
      switch (channel)
      {
        case ColorChannel.R:
          // Each channel's delegate is created on first use and cached in a static field for later
          // searches. Any channel other than R, G or B falls to the W test.
          state.Test = ColorBoundsSearch<TPixel>.ChannelTests.RedTest ?? (ColorBoundsSearch<TPixel>.ChannelTests.RedTest = new Func<ImageSource2<TPixel>, int, int, float, bool>(ColorBoundsSearch<TPixel>.ChannelTests.Instance2.DiffersX));
          break;
        case ColorChannel.G:
          state.Test = ColorBoundsSearch<TPixel>.ChannelTests.GreenTest ?? (ColorBoundsSearch<TPixel>.ChannelTests.GreenTest = new Func<ImageSource2<TPixel>, int, int, float, bool>(ColorBoundsSearch<TPixel>.ChannelTests.Instance2.DiffersY));
          break;
        case ColorChannel.B:
          state.Test = ColorBoundsSearch<TPixel>.ChannelTests.BlueTest ?? (ColorBoundsSearch<TPixel>.ChannelTests.BlueTest = new Func<ImageSource2<TPixel>, int, int, float, bool>(ColorBoundsSearch<TPixel>.ChannelTests.Instance2.DiffersZ));
          break;
        default:
          state.Test = ColorBoundsSearch<TPixel>.ChannelTests.AlphaTest ?? (ColorBoundsSearch<TPixel>.ChannelTests.AlphaTest = new Func<ImageSource2<TPixel>, int, int, float, bool>(ColorBoundsSearch<TPixel>.ChannelTests.Instance2.DiffersW));
          break;
      }
      topLeft.wgq(ColorBoundsSearch<TPixel>.FindTop(image, ref state));
      topLeft.wgo(ColorBoundsSearch<TPixel>.FindLeft(image, ref state));
      // When no pixel matches, FindBottom returns Height, so Height + 1 goes to acyp with bounds 0
      // and Height. In the same case FindTop and FindLeft return 0.
      bottomRight.wgq(AlphaPremultiplier.acyp(ColorBoundsSearch<TPixel>.FindBottom(image, ref state) + 1, 0, state.Height));
      bottomRight.wgo(AlphaPremultiplier.acyp(ColorBoundsSearch<TPixel>.FindRight(image, ref state) + 1, 0, state.Width));
      return ColorBoundsSearch<TPixel>.ToRect(topLeft, bottomRight);
    }

    /// <summary>
    /// Scans row by row from the top and stops at the first row that holds any match, so a full
    /// miss costs Width × Height tests. The miss value 0 is the same as a match in row 0.
    /// </summary>
    private static int FindTop(ImageSource2<TPixel> image, ref ColorBoundsSearch<TPixel>.SearchState state)
    {
      for (int y = 0; y < state.Height; ++y)
      {
        for (int x = 0; x < state.Width; ++x)
        {
          if (state.Test(image, x, y, state.Target))
            return y;
        }
      }
      return 0;
    }

    /// <summary>
    /// Works like FindTop but upward from the last row. Its miss value is Height, one past the last
    /// row.
    /// </summary>
    private static int FindBottom(ImageSource2<TPixel> image, ref ColorBoundsSearch<TPixel>.SearchState state)
    {
      for (int y = state.Height - 1; y > -1; --y)
      {
        for (int x = 0; x < state.Width; ++x)
        {
          if (state.Test(image, x, y, state.Target))
            return y;
        }
      }
      return state.Height;
    }

    /// <summary>
    /// The column-wise counterpart of FindTop: it returns the first column with a match, or 0.
    /// </summary>
    private static int FindLeft(ImageSource2<TPixel> image, ref ColorBoundsSearch<TPixel>.SearchState state)
    {
      for (int x = 0; x < state.Width; ++x)
      {
        for (int y = 0; y < state.Height; ++y)
        {
          if (state.Test(image, x, y, state.Target))
            return x;
        }
      }
      return 0;
    }

    /// <summary>
    /// Scans columns leftward from the right edge and returns Width on a miss.
    /// </summary>
    private static int FindRight(ImageSource2<TPixel> image, ref ColorBoundsSearch<TPixel>.SearchState state)
    {
      for (int x = state.Width - 1; x > -1; --x)
      {
        for (int y = 0; y < state.Height; ++y)
        {
          if (state.Test(image, x, y, state.Target))
            return x;
        }
      }
      return state.Width;
    }

    /// <summary>
    /// Passed by ref, so all four scans read one instance without copying it.
    /// </summary>
    private struct SearchState
    {
      public Func<ImageSource2<TPixel>, int, int, float, bool> Test;
      public float Target;
      public int Width;
      public int Height;
    }

    [Serializable]
    private sealed class ChannelTests
    {
      public static readonly ColorBoundsSearch<TPixel>.ChannelTests Instance2;
      public static Func<ImageSource2<TPixel>, int, int, float, bool> RedTest;
      public static Func<ImageSource2<TPixel>, int, int, float, bool> GreenTest;
      public static Func<ImageSource2<TPixel>, int, int, float, bool> BlueTest;
      public static Func<ImageSource2<TPixel>, int, int, float, bool> AlphaTest;

      static ChannelTests()
      {
        ColorBoundsSearch<TPixel>.ChannelTests.Instance2 = new ColorBoundsSearch<TPixel>.ChannelTests();
      }

      public ChannelTests()
      {
      }

      /// <summary>
      /// True when the X component of the pixel's vector lies farther than NumericLimits.Tolerance
      /// from the target. The Y, Z and W tests below differ only in the component they check.
      /// </summary>
      internal bool DiffersX(ImageSource2<TPixel> image, int x, int y, float target) => MathF.Abs(image[x, y].__nafa0b46c0af26cfea84d2314().X - target) > NumericLimits.Tolerance;

      internal bool DiffersY(ImageSource2<TPixel> image, int x, int y, float target) => MathF.Abs(image[x, y].__nafa0b46c0af26cfea84d2314().Y - target) > NumericLimits.Tolerance;

      internal bool DiffersZ(ImageSource2<TPixel> image, int x, int y, float target) => MathF.Abs(image[x, y].__nafa0b46c0af26cfea84d2314().Z - target) > NumericLimits.Tolerance;

      internal bool DiffersW(ImageSource2<TPixel> image, int x, int y, float target) => MathF.Abs(image[x, y].__nafa0b46c0af26cfea84d2314().W - target) > NumericLimits.Tolerance;
    }
}





internal sealed partial class ShapeScanner<TPixel> : ScaleKernelBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    private readonly hlr options;

    public ShapeScanner(RenderContext2 context, hlr options, Canvas3<TPixel> canvas, BoxRect bounds)
      : base(context, canvas, bounds)
    {
      this.options = options;
    }

    private readonly partial struct ScanContext : IRangeAction
    {
      private readonly BoxRect bounds;
      private readonly ImageBuffer<TPixel> source;
      private readonly ImageBuffer<TPixel> target;
      private readonly RenderContext2 context;
      private readonly int first;
      private readonly int second;

      /// <summary>
      /// The struct is readonly, so its fields are set only here.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public ScanContext(BoxRect bounds, ImageBuffer<TPixel> source, ImageBuffer<TPixel> target, RenderContext2 context, int first, int second)
      {
        this.bounds = bounds;
        this.source = source;
        this.target = target;
        this.context = context;
        this.first = first;
        this.second = second;
      }

      /// <summary>
      /// Passes the range by in reference to bfic, so the IndexRange is not copied on each call.
      /// </summary>
      void IRangeAction.__n6d2b920ff2fed3779c7ad640(in IndexRange range) => this.bfic(in range);
    }
}
