/*
 * Executes one bitmap-drawing record read through a Jbig2SegmentReader. Execute runs the base step
 * and reads an object index into _bitmapInfo. It then takes the source bitmap from one previously
 * decoded segment, or, when there are no images, from a region of the current page. From that
 * source it builds a BlockDecoder of size adkj by adkk. When _getBits is set, the result is
 * composited onto the page; otherwise it is registered as a new decoded segment. More than one
 * image ends the record before anything is drawn.
 */
using System;
using System.Drawing;
using External.Wmf;

internal sealed class ImageOperation :
    DecoderBase
{
private bool _getBits;
private int _imageCount;
private int[] _images;
private dq _bitmapInfo = new dq();
public ImageOperation(Jbig2SegmentReader wmf_file, bool getbits, int[] images, int imgCount) : base( wmf_file)
                        {
                            _getBits = getbits;
                            _images = images;
                            _imageCount = imgCount;
                        }
public override void Execute()
            {
                if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine("DIBBITSTRETCHBLT");
                
                base.Execute();
                
                ReadImageObject();

                BlockDecoder sourceBitmap;
                short[] mj = new short[2];
                short[] mi = new short[2];
                int iwidth = _bitmapInfo.IndexOf(ResourceStrings.ResolveString(1898385549));

                // The four shorts are read only when iwidth is 0 and go alternately into mj and
                // mi; otherwise both arrays stay zero.
                if (iwidth == 0)
                {
                    mj[0] = lkx();
                    mi[0] = lkx();
                    mj[1] = lkx();
                    mi[1] = lkx();
                }

                // Grows the page target when Height() is -1 and adkm + adkk runs past aeth(). This
                // step comes before the multiple-image check, so it also runs for records that are
                // then skipped.
                if (_imageCount == 0 || _getBits)
                {
                    var p = lkw.GetPageSegment(lks.bcdr());
                    var sourceRectangle = p.Generator();

                    if (p.Height() == -1 && adkm + adkk > sourceRectangle.aeth())
                        sourceRectangle.aetm(adkm + adkk, p.GetRandomSource().IndexOf(FlagState.FirstFlagKey));
                }

                if (_imageCount > 1)
                {
                    if (Jbig2SegmentReader.DebugEnabled) Console.WriteLine("Not processing multiple images with DIBBITSTRETCHBLT function");
                    return;
                }
                
                if (_imageCount == 1)
                    sourceBitmap = lkw.FindDecodedSegment(_images[0]);
                else
                    sourceBitmap = lkw.GetPageSegment(lks.bcdr()).Generator().aetj(adkl, adkm, adkj, adkk);
                
                lku.ayzz(iwidth, null);
                lku.azaa();
                bool usePaletteOrRGB = _bitmapInfo.IndexOf(ResourceStrings.ResolveString(1898389467)) != 0;
                var img = new BlockDecoder(adkj, adkk, lku, lkt, lkv);
                img.aeta(iwidth, usePaletteOrRGB, sourceBitmap, 0, 0, mj, mi);

                // In this branch the built image is drawn onto the page with the mode taken from
                // adkn, and it is not registered as a segment.
                if (_getBits)
                {
                    var cm = lkw.GetPageSegment(lks.bcdr()).Generator();
                    int mode = adkn.IndexOf(ImageTags.qlu);
                    cm.aete(img, adkl, adkm, mode);
                    return;
                }

                img.aetn(lky().bcdm());
                lkw.RegisterDecodedSegment(img);
            }
/// <summary>
        /// Reads the index of the bitmap object that will be drawn and stores it.
        /// </summary>
        private void ReadImageObject()
        {
            var ia = lkw.ReadShort();
            _bitmapInfo.SetPosition(ia);
            if(Jbig2SegmentReader.DebugEnabled)
                Console.WriteLine("Image object: " + ia.ToString());
        }

        public dq GetReader() => _bitmapInfo;
}
