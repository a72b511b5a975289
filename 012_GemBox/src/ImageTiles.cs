internal sealed partial class ImageTiles : SpectralBase
{
    private sealed partial class TileReader<T0> : TileReaderBase<T0> where T0 : unmanaged, IArithmetic<T0>
    {
        public TileReader(AudioDevice device, FilterContext context, BandSource<T0> layout, TileSource<T0> tiles, Viewport viewport, Viewport tileViewport, TileMetrics metrics, ColorSpace colorSpace, float? opacity, bool ownsTiles) : base(device, context, layout)
        {
            acut = tiles;
            acus = tiles.aehu.aecg;
            acuu = ownsTiles;
            acuz = colorSpace;
            acuy = acus.xdk();
            acuv = PixelLayout.ycz(PixelUtility.ots(tiles), PixelLayout.ydc(tileViewport));
            // True when the x (or y) metric spans an odd count of whole tile extents, e.g. 30 / 8
            // = 3.
            acva = (int)metrics.aauo() / acuv.ydb() % 2 == 1;
            acvb = (int)metrics.aaup() / acuv.ydc() % 2 == 1;
            // Start lies one extent before the viewport plus the remainder: viewport 100, metric
            // 30, extent 8 gives 100 + 6 − 8 = 98.
            acux = (int)(viewport.ljh() + metrics.aauo() % acuv.ydb() - acuv.ydb());
            acuw = (int)(viewport.lje() + metrics.aaup() % acuv.ydc() - acuv.ydc());
            acvc = opacity;
        }

        internal T0 GetPixel(int x, int y)
        {
            // Wraps the distance from the start by the extent and adds the layout origin: x = 109,
            // start 98, extent 8 gives column 3 plus ycz.
            int column = (x - acux) % acuv.ydb() + acuv.ycz(), row = (y - acuw) % acuv.ydc() + acuv.yda();
            return acus[column, row];
        }

        protected override void Dispose2(bool disposing)
        {
            // Runs once; the tiles are disposed only on explicit disposal when owned, but both
            // references are dropped either way.
            if (acvd) return;
            if (disposing && acuu) acut?.Dispose();
            acut = null;
            acus = null;
            acvd = true;
        }
    }
}
