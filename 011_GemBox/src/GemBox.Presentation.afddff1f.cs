internal sealed class BitmapCodec : ebz {
    private sealed partial class PixelFormatDecoder : dam<System.Windows.Media.PixelFormat> {
        internal PixelFormatDecoder(System.IO.Stream stream, eqi imageFormat, System.Collections.Generic.IList<System.Windows.Media.Imaging.BitmapFrame> frames) : base(stream, imageFormat) {
            // The shared initialisation runs before the frame list is stored.
            auy.oiy();
            sbb = frames;
        }

        static PixelFormatDecoder() {
            // Container format GUIDs and decoder types map to the same format values, so either
            // can be used to identify a decoder.
            saw = new System.Collections.Generic.Dictionary<System.Guid, eqi>() { { new System.Guid(ebf.afmt(-693351512)), eqi.Bmp }, { new System.Guid(ebf.afmt(-693351565)), eqi.Gif }, { new System.Guid(ebf.afmt(-693351586)), eqi.Icon }, { new System.Guid(ebf.afmt(-693351639)), eqi.Jpeg }, { new System.Guid(ebf.afmt(-693351692)), eqi.Png }, { new System.Guid(ebf.afmt(-693351713)), eqi.Tiff }, { new System.Guid(ebf.afmt(-693351766)), eqi.Wmp } };
            sax = new System.Collections.Generic.Dictionary<System.Type, eqi>() { { typeof(System.Windows.Media.Imaging.BmpBitmapDecoder), eqi.Bmp }, { typeof(System.Windows.Media.Imaging.GifBitmapDecoder), eqi.Gif }, { typeof(System.Windows.Media.Imaging.IconBitmapDecoder), eqi.Icon }, { typeof(System.Windows.Media.Imaging.JpegBitmapDecoder), eqi.Jpeg }, { typeof(System.Windows.Media.Imaging.PngBitmapDecoder), eqi.Png }, { typeof(System.Windows.Media.Imaging.TiffBitmapDecoder), eqi.Tiff }, { typeof(System.Windows.Media.Imaging.WmpBitmapDecoder), eqi.Wmp } };
            // Formats without an exact match are widened or narrowed, e.g. Bgr555, Bgr565 and
            // Bgr32 go to Rgb24 and Rgb128Float goes to Rgb48, while Gray32Float goes to Gray16.
            // The reverse map therefore lists one WPF format for each value and cannot restore the
            // source format.
            say = new System.Collections.Generic.Dictionary<System.Windows.Media.PixelFormat, anp>() { { System.Windows.Media.PixelFormats.BlackWhite, anp.BlackWhite }, { System.Windows.Media.PixelFormats.Gray2, anp.Gray2 }, { System.Windows.Media.PixelFormats.Gray4, anp.Gray4 }, { System.Windows.Media.PixelFormats.Gray8, anp.Gray8 }, { System.Windows.Media.PixelFormats.Gray16, anp.Gray16 }, { System.Windows.Media.PixelFormats.Gray32Float, anp.Gray16 }, { System.Windows.Media.PixelFormats.Indexed1, anp.Indexed1 }, { System.Windows.Media.PixelFormats.Indexed2, anp.Indexed2 }, { System.Windows.Media.PixelFormats.Indexed4, anp.Indexed4 }, { System.Windows.Media.PixelFormats.Indexed8, anp.Indexed8 }, { System.Windows.Media.PixelFormats.Bgr555, anp.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr565, anp.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr24, anp.Rgb24 }, { System.Windows.Media.PixelFormats.Rgb24, anp.Rgb24 }, { System.Windows.Media.PixelFormats.Bgr101010, anp.Rgb48 }, { System.Windows.Media.PixelFormats.Bgr32, anp.Rgb24 }, { System.Windows.Media.PixelFormats.Bgra32, anp.Bgra32 }, { System.Windows.Media.PixelFormats.Pbgra32, anp.Pbgra32 }, { System.Windows.Media.PixelFormats.Rgb48, anp.Rgb48 }, { System.Windows.Media.PixelFormats.Rgba64, anp.Rgba64 }, { System.Windows.Media.PixelFormats.Prgba64, anp.Prgba64 }, { System.Windows.Media.PixelFormats.Rgb128Float, anp.Rgb48 }, { System.Windows.Media.PixelFormats.Rgba128Float, anp.Rgba64 }, { System.Windows.Media.PixelFormats.Prgba128Float, anp.Prgba64 }, { System.Windows.Media.PixelFormats.Cmyk32, anp.Cmyk32 } };
            dyj<anp, System.Windows.Media.PixelFormat> reversedMap = new dyj<anp, System.Windows.Media.PixelFormat>();
            reversedMap.aeyp(anp.BlackWhite, System.Windows.Media.PixelFormats.BlackWhite);
            reversedMap.aeyp(anp.Gray2, System.Windows.Media.PixelFormats.Gray2);
            reversedMap.aeyp(anp.Gray4, System.Windows.Media.PixelFormats.Gray4);
            reversedMap.aeyp(anp.Gray8, System.Windows.Media.PixelFormats.Gray8);
            reversedMap.aeyp(anp.Gray16, System.Windows.Media.PixelFormats.Gray16);
            reversedMap.aeyp(anp.Indexed1, System.Windows.Media.PixelFormats.Indexed1);
            reversedMap.aeyp(anp.Indexed2, System.Windows.Media.PixelFormats.Indexed2);
            reversedMap.aeyp(anp.Indexed4, System.Windows.Media.PixelFormats.Indexed4);
            reversedMap.aeyp(anp.Indexed8, System.Windows.Media.PixelFormats.Indexed8);
            reversedMap.aeyp(anp.Rgb24, System.Windows.Media.PixelFormats.Rgb24);
            reversedMap.aeyp(anp.Bgra32, System.Windows.Media.PixelFormats.Bgra32);
            reversedMap.aeyp(anp.Pbgra32, System.Windows.Media.PixelFormats.Pbgra32);
            reversedMap.aeyp(anp.Rgb48, System.Windows.Media.PixelFormats.Rgb48);
            reversedMap.aeyp(anp.Rgba64, System.Windows.Media.PixelFormats.Rgba64);
            reversedMap.aeyp(anp.Prgba64, System.Windows.Media.PixelFormats.Prgba64);
            reversedMap.aeyp(anp.Cmyk32, System.Windows.Media.PixelFormats.Cmyk32);
            saz = reversedMap;
            sba = new System.Collections.Generic.HashSet<dam<System.Windows.Media.PixelFormat>.dan>();
        }

        /// <summary>
        /// Only the reference to the frames is dropped; the frames themselves are not disposed
        /// here.
        /// </summary>
        public override void Dispose() {
            if (sbb != null) {
                sbb = null;
            }

            base.Dispose();
        }

        internal sealed partial class FrameEnumerator : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, object>>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<object, object>>, System.IDisposable, System.Collections.IEnumerator {
            /// <summary>
            /// Records the creating thread so enumeration can tell whether the same instance is
            /// being reused on another thread.
            /// </summary>
            [System.Diagnostics.DebuggerHidden]
            public FrameEnumerator(int state) {
                sbe = state;
                sbg = System.Environment.CurrentManagedThreadId;
            }
        }
    }
}
