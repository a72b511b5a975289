/*
 * A DrawableElement that also carries a FillSource; both constructors forward every other argument
 * to the base unchanged. __n226a170fa964be0eb32c50ef copies the element with a new Paint3,
 * rebuilding the rest from the base accessors and keeping the fill. The draw method scales
 * position and offset, then derives a pen size and a device bounds box. When the canvas's
 * __nccdb7f7afd544b372c54ea6b call accepts them, it paints the fill and calls srk; every path past
 * the first check ends with __n7cbc767867805ecee22eddc3.
 */
using System.Numerics;

internal sealed class TransformedShape : DrawableElement
{
    private FillSource fill;



    internal TransformedShape(
        ElementContext context,
        ushort index,
        CodePointSource codePoints,
        FillSource fill,
        ElementBounds2 bounds,
        ushort width,
        ushort height,
        short offsetX,
        short offsetY,
        ushort flags,
        ElementGeometry geometry,
        ElementSize size,
        RenderQuality quality = RenderQuality.Standard,
        ChannelTuple? channels = null
    ) : base(context, index, codePoints, bounds, width, height, offsetX, offsetY, flags, geometry, size, quality, channels)
    {
        this.fill = fill;
    }

    internal TransformedShape(
        ElementContext context,
        ushort index,
        CodePointSource codePoints,
        FillSource fill,
        ElementBounds2 bounds,
        ushort width,
        ushort height,
        short offsetX,
        short offsetY,
        ushort flags,
        Vector2 origin,
        Vector2 scale,
        Paint3 paint,
        RenderQuality quality = RenderQuality.Standard,
        ChannelTuple? channels = null
    ) : base(context, index, codePoints, bounds, width, height, offsetX, offsetY, flags, origin, scale, paint, quality, channels)
    {
        this.fill = fill;
    }



    private static readonly Vector2 flipY = new Vector2(1, -1);



    internal override DrawableElement __n226a170fa964be0eb32c50ef(Paint3 paint)
    {
        return new TransformedShape(sqi(), sqy(), sqj(), fill, sqs(), sqk(), sqm(), sqo(), sqq(), sqx(), sra(), sqz(), paint, sqv(), sqw());
    }

    internal override void __nb886cd4dae8e4f3a7659b058(Canvas2 canvas, Vector2 position, Vector2 offset, Canvas target, Context context)
    {
        if (DrawableElement.srl(sqj()))
        {
            return;
        }

        // Falls back to the context's kjg() value when src().amkd() returns null.
        float size = src().amkd()?.kjg() ?? context.xuz().kjg();
        float scale = context.xvd();

        // Both vectors are scaled before they are summed: position (10,0), offset (2,3) and scale
        // 2 give xy (24,6).
        position *= scale;
        offset *= scale;

        Vector2 xy = position + offset;

        float penSize = srn(size, scale);
        Matrix3x2 canvasToDevicePen = DrawableElement.sro(target);
        MatchHeader groundBoundsBoxInDevice = srj(target, xy, penSize);
        var renderContext = new ShapeRenderContext(this, src(), size, scale, target);

        if (canvas.__nccdb7f7afd544b372c54ea6b(groundBoundsBoxInDevice, renderContext))
        {
            if (!DrawableElement.srm(sqj()))
            {
                var opacityEffect = canvas as OpacityEffect;
                // Applied only when sqw() has a value and the canvas is an OpacityEffect.
                if ((sqw() != null) && (opacityEffect != null))
                {
                    opacityEffect.__n274490b210ec55270d9782b2(sqw().Value);
                }

                // The per-axis ratio of pen size to sqz(): a pen of 12 over (1000,1000) gives
                // 0.012, which also scales the sra() origin.
                var unitScale = new Vector2(penSize) / sqz();
                var scaledOrigin = sra() * unitScale;

                fill.ijb(canvas, xy, unitScale, scaledOrigin, canvasToDevicePen);
            }

            srk(canvas, position, target, canvasToDevicePen, penSize);
        }

        canvas.__n7cbc767867805ecee22eddc3();
    }
}
