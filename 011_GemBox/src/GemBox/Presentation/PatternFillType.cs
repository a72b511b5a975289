namespace GemBox.Presentation
{
    using System.ComponentModel;

    using Xml;

    /// <summary>
    /// Specifies the type of pattern that is used for fill.
    /// </summary>
    public enum PatternFillType
    {
        /// <summary>
        /// Nil.
        /// </summary>
        [Description("Nil"), XEnum("nil")]
        Nil = -1,

        /// <summary>
        /// Clear.
        /// </summary>
        [Description("Clear"), XEnum("clear")]
        Clear,

        /// <summary>
        /// Solid.
        /// </summary>
        [Description("Solid"), XEnum("solid")]
        Solid,

        /// <summary>
        /// <b>5%</b> dot pattern.
        /// </summary>
        [Description("5%"), XEnum("pct5")]
        Percent5,

        /// <summary>
        /// <b>10%</b> dot pattern.
        /// </summary>
        [Description("10%"), XEnum("pct10")]
        Percent10,

        /// <summary>
        /// <b>12%</b> dot pattern.
        /// </summary>
        [Description("12%"), XEnum("pct12")]
        Percent12,

        /// <summary>
        /// <b>15%</b> dot pattern.
        /// </summary>
        [Description("15%"), XEnum("pct15")]
        Percent15,

        /// <summary>
        /// <b>20%</b> dot pattern.
        /// </summary>
        [Description("20%"), XEnum("pct20")]
        Percent20,

        /// <summary>
        /// <b>25%</b> dot pattern.
        /// </summary>
        [Description("25%"), XEnum("pct25")]
        Percent25,

        /// <summary>
        /// <b>30%</b> dot pattern.
        /// </summary>
        [Description("30%"), XEnum("pct30")]
        Percent30,

        /// <summary>
        /// <b>35%</b> dot pattern.
        /// </summary>
        [Description("35%"), XEnum("pct35")]
        Percent35,

        /// <summary>
        /// <b>37%</b> dot pattern.
        /// </summary>
        [Description("37%"), XEnum("pct37")]
        Percent37,

        /// <summary>
        /// <b>40%</b> dot pattern.
        /// </summary>
        [Description("40%"), XEnum("pct40")]
        Percent40,

        /// <summary>
        /// <b>45%</b> dot pattern.
        /// </summary>
        [Description("45%"), XEnum("pct45")]
        Percent45,

        /// <summary>
        /// <b>50%</b> dot pattern.
        /// </summary>
        [Description("50%"), XEnum("pct50")]
        Percent50,

        /// <summary>
        /// <b>55%</b> dot pattern.
        /// </summary>
        [Description("55%"), XEnum("pct55")]
        Percent55,

        /// <summary>
        /// <b>60%</b> dot pattern.
        /// </summary>
        [Description("60%"), XEnum("pct60")]
        Percent60,

        /// <summary>
        /// <b>62%</b> dot pattern.
        /// </summary>
        [Description("62%"), XEnum("pct62")]
        Percent62,

        /// <summary>
        /// <b>65%</b> dot pattern.
        /// </summary>
        [Description("65%"), XEnum("pct65")]
        Percent65,

        /// <summary>
        /// <b>70%</b> dot pattern.
        /// </summary>
        [Description("70%"), XEnum("pct70")]
        Percent70,

        /// <summary>
        /// <b>75%</b> dot pattern.
        /// </summary>
        [Description("75%"), XEnum("pct75")]
        Percent75,

        /// <summary>
        /// <b>80%</b> dot pattern.
        /// </summary>
        [Description("80%"), XEnum("pct80")]
        Percent80,

        /// <summary>
        /// <b>85%</b> dot pattern.
        /// </summary>
        [Description("85%"), XEnum("pct85")]
        Percent85,

        /// <summary>
        /// <b>87%</b> dot pattern.
        /// </summary>
        [Description("87%"), XEnum("pct87")]
        Percent87,

        /// <summary>
        /// <b>90%</b> dot pattern.
        /// </summary>
        [Description("90%"), XEnum("pct90")]
        Percent90,

        /// <summary>
        /// <b>95%</b> dot pattern.
        /// </summary>
        [Description("95%"), XEnum("pct95")]
        Percent95,

        /// <summary>
        /// Dark horizontal.
        /// </summary>
        [Description("Dark Horizontal"), XEnum("dkHorz")]
        DarkHorizontal,

        /// <summary>
        /// Dark vertical.
        /// </summary>
        [Description("Dark Vertical"), XEnum("dkVert")]
        DarkVertical,

        /// <summary>
        /// Dark downward diagonal.
        /// </summary>
        [Description("Dark Downward Diagonal"), XEnum("dkDnDiag")]
        DarkDownwardDiagonal,

        /// <summary>
        /// Dark upward diagonal.
        /// </summary>
        [Description("Dark Upward Diagonal"), XEnum("dkUpDiag")]
        DarkUpwardDiagonal,

        /// <summary>
        /// Small checker board.
        /// </summary>
        [Description("Small Checker Board"), XEnum("smCheck")]
        SmallCheckerBoard,

        /// <summary>
        /// Trellis.
        /// </summary>
        [Description("Trellis"), XEnum("trellis")]
        Trellis,

        /// <summary>
        /// Light horizontal.
        /// </summary>
        [Description("Light Horizontal"), XEnum("ltHorz")]
        LightHorizontal,

        /// <summary>
        /// Light vertical.
        /// </summary>
        [Description("Light Vertical"), XEnum("ltVert")]
        LightVertical,

        /// <summary>
        /// Light downward diagonal.
        /// </summary>
        [Description("Light Downward Diagonal"), XEnum("ltDnDiag")]
        LightDownwardDiagonal,

        /// <summary>
        /// Light upward diagonal.
        /// </summary>
        [Description("Light Upward Diagonal"), XEnum("ltUpDiag")]
        LightUpwardDiagonal,

        /// <summary>
        /// Small grid.
        /// </summary>
        [Description("Small Grid"), XEnum("smGrid")]
        SmallGrid,

        /// <summary>
        /// Dotted diamond.
        /// </summary>
        [Description("Dotted Diamond"), XEnum("dotDmnd")]
        DottedDiamond,

        /// <summary>
        /// Wide downward diagonal.
        /// </summary>
        [Description("Wide Downward Diagonal"), XEnum("wdDnDiag")]
        WideDownwardDiagonal,

        /// <summary>
        /// Wide upward diagonal.
        /// </summary>
        [Description("Wide Upward Diagonal"), XEnum("wdUpDiag")]
        WideUpwardDiagonal,

        /// <summary>
        /// Dashed upward diagonal.
        /// </summary>
        [Description("Dashed Upward Diagonal"), XEnum("dashUpDiag")]
        DashedUpwardDiagonal,

        /// <summary>
        /// Dashed downward diagonal.
        /// </summary>
        [Description("Dashed Downward Diagonal"), XEnum("dashDnDiag")]
        DashedDownwardDiagonal,

        /// <summary>
        /// Narrow vertical.
        /// </summary>
        [Description("Narrow Vertical"), XEnum("narVert")]
        NarrowVertical,

        /// <summary>
        /// Narrow horizontal.
        /// </summary>
        [Description("Narrow Horizontal"), XEnum("narHorz")]
        NarrowHorizontal,

        /// <summary>
        /// Dashed vertical.
        /// </summary>
        [Description("Dashed Vertical"), XEnum("dashVert")]
        DashedVertical,

        /// <summary>
        /// Dashed horizontal.
        /// </summary>
        [Description("Dashed Horizontal"), XEnum("dashHorz")]
        DashedHorizontal,

        /// <summary>
        /// Large confetti.
        /// </summary>
        [Description("Large Confetti"), XEnum("lgConfetti")]
        LargeConfetti,

        /// <summary>
        /// Large grid.
        /// </summary>
        [Description("Large Grid"), XEnum("lgGrid")]
        LargeGrid,

        /// <summary>
        /// Horizontal brick.
        /// </summary>
        [Description("Horizontal Brick"), XEnum("horzBrick")]
        HorizontalBrick,

        /// <summary>
        /// Large checker board.
        /// </summary>
        [Description("Large Checker Board"), XEnum("lgCheck")]
        LargeCheckerBoard,

        /// <summary>
        /// Small confetti.
        /// </summary>
        [Description("Small Confetti"), XEnum("smConfetti")]
        SmallConfetti,

        /// <summary>
        /// Zig zag.
        /// </summary>
        [Description("Zig Zag"), XEnum("zigZag")]
        ZigZag,

        /// <summary>
        /// Solid diamond.
        /// </summary>
        [Description("Solid Diamond"), XEnum("solidDmnd")]
        SolidDiamond,

        /// <summary>
        /// Diagonal brick.
        /// </summary>
        [Description("Diagonal Brick"), XEnum("diagBrick")]
        DiagonalBrick,

        /// <summary>
        /// Outlined diamond.
        /// </summary>
        [Description("Outlined Diamond"), XEnum("openDmnd")]
        OutlinedDiamond,

        /// <summary>
        /// Plaid.
        /// </summary>
        [Description("Plaid"), XEnum("plaid")]
        Plaid,

        /// <summary>
        /// Sphere.
        /// </summary>
        [Description("Sphere"), XEnum("sphere")]
        Sphere,

        /// <summary>
        /// Weave.
        /// </summary>
        [Description("Weave"), XEnum("weave")]
        Weave,

        /// <summary>
        /// Dotted grid.
        /// </summary>
        [Description("Dotted Grid"), XEnum("dotGrid")]
        DottedGrid,

        /// <summary>
        /// Divot.
        /// </summary>
        [Description("Divot"), XEnum("divot")]
        Divot,

        /// <summary>
        /// Shingle.
        /// </summary>
        [Description("Shingle"), XEnum("shingle")]
        Shingle,

        /// <summary>
        /// Wave.
        /// </summary>
        [Description("Wave"), XEnum("wave")]
        Wave,

        /// <summary>
        /// Horizontal.
        /// </summary>
        [Description("Horizontal"), XEnum("horz")]
        Horizontal,

        /// <summary>
        /// Vertical.
        /// </summary>
        [Description("Vertical"), XEnum("vert")]
        Vertical,

        /// <summary>
        /// Cross.
        /// </summary>
        [Description("Cross"), XEnum("cross")]
        Cross,

        /// <summary>
        /// Downward diagonal.
        /// </summary>
        [Description("Downward Diagonal"), XEnum("dnDiag")]
        DownwardDiagonal,

        /// <summary>
        /// Upward diagonal.
        /// </summary>
        [Description("Upward Diagonal"), XEnum("upDiag")]
        UpwardDiagonal,

        /// <summary>
        /// Diagonal cross.
        /// </summary>
        [Description("Diagonal Cross"), XEnum("diagCross")]
        DiagonalCross,

        /// <summary>
        /// Horizontal cross.
        /// </summary>
        [Description("Horizontal Cross"), XEnum("horzCross")]
        HorizontalCross,

        /// <summary>
        /// Diagonal stripe.
        /// </summary>
        [Description("Diagonal Stripe"), XEnum("diagStripe")]
        DiagonalStripe,

        /// <summary>
        /// Reverse diagonal stripe.
        /// </summary>
        [Description("Reverse Diagonal Stripe"), XEnum("reverseDiagStripe")]
        ReverseDiagonalStripe,

        /// <summary>
        /// Horizontal stripe.
        /// </summary>
        [Description("Horizontal Stripe"), XEnum("horzStripe")]
        HorizontalStripe,

        /// <summary>
        /// Vertical stripe.
        /// </summary>
        [Description("Vertical Stripe"), XEnum("vertStripe")]
        VerticalStripe,

        /// <summary>
        /// Thin diagonal cross.
        /// </summary>
        [Description("Thin Diagonal Cross"), XEnum("thinDiagCross")]
        ThinDiagonalCross,

        /// <summary>
        /// Thin diagonal stripe.
        /// </summary>
        [Description("Thin Diagonal Stripe"), XEnum("thinDiagStripe")]
        ThinDiagonalStripe,

        /// <summary>
        /// Thin reverse diagonal stripe.
        /// </summary>
        [Description("Thin Reverse Diagonal Stripe"), XEnum("thinReverseDiagStripe")]
        ThinReverseDiagonalStripe,

        /// <summary>
        /// Thin horizontal cross.
        /// </summary>
        [Description("Thin Horizontal Cross"), XEnum("thinHorzCross")]
        ThinHorizontalCross,

        /// <summary>
        /// Thin horizontal stripe.
        /// </summary>
        [Description("Thin Horizontal Stripe"), XEnum("thinHorzStripe")]
        ThinHorizontalStripe,

        /// <summary>
        /// Thin vertical stripe.
        /// </summary>
        [Description("Thin Vertical Stripe"), XEnum("thinVertStripe")]
        ThinVerticalStripe
    }
}
