/*
 * Turns a document's pictures into a picture store. The constructors chain from document model to
 * a filtered picture sequence, then a best-fit index, then the base store with an encoder. The
 * stream hooks only pass data through: the output stream is selected and input streams stay
 * unchanged.
 */
using System;
using System.Linq;
using GemBox.Document;

internal sealed class DocumentPictureStore : PictureStoreBase<System.IO.Stream>
{
    public DocumentPictureStore(DocumentModel documentModel, ListItemMap listItemMap, Double designBaseUnit)
        : this(EnumeratePictures(documentModel, listItemMap), designBaseUnit)
    {
    }
    public DocumentPictureStore(System.Collections.Generic.IEnumerable<Picture> pictures, Double designBaseUnit)
        : this(new BestFitIndex<System.IO.Stream>(pictures.Cast<CachedResource>()), designBaseUnit, null)
    {
    }
    /// <summary>
    /// With no encoder given, ImageEncoder2.Default is passed, so the base never gets null.
    /// </summary>
    public DocumentPictureStore(BestFitIndex<System.IO.Stream> index, Double designBaseUnit, ImageEncoder2 readerWriter = null)
        : base(index, designBaseUnit, readerWriter ?? ImageEncoder2.Default)
    {
    }

    #region Convert

    private static System.Collections.Generic.IEnumerable<Picture> EnumeratePictures(DocumentModel documentModel, ListItemMap listItemMap)
    {
        // A null picture collection gives an empty sequence, and pictures without image data are
        // skipped.
        if (documentModel.Pictures != null)
            foreach (var picture in documentModel.Pictures)
                if (picture.ImageData != null)
                {
                    yield return picture;
                }
    }

    protected override System.IO.Stream SelectStream(System.IO.Stream inStream, System.IO.Stream outStream, Double designBaseUnit)
    {
        return outStream;
    }

    protected override System.IO.Stream TransformStream(System.IO.Stream inStream)
    {
        return inStream;
    }

    #endregion
}
