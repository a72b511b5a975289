/*
 * Picture shape that keeps image settings in private fields behind plain getter/setter pairs: data
 * key, format, stream, a double, tag, crop, effects, title, caption and an optional integer.
 * Effects start as BitmapEffects.None. CreateContext wraps the item in a new djj, and the
 * IContentBox width and height come from bkoc().
 */
using GemBox.Drawing.Imaging;
using System;
using System.IO;

internal sealed partial class PictureItem : LineShape, ImageItem, IContentBox {

    public PictureItem() {
        lvj = BitmapEffects.None;
    }

    public object DataKey => lvd;

    public void SetDataKey(object dataKey) {
        lvd = dataKey;
    }

    public ImageFormat3 GetBrush() => lve;

    public void SetFrameSource(ImageFormat3 format) {
        lve = format;
    }

    public Stream OpenStream() => lvf;

    public void SetOutputStream(Stream stream) {
        lvf = stream;
    }

    /// <summary>
    /// Returns lvg, the field that SetBlurRadius writes.
    /// </summary>
    public double GetDepth() => lvg;

    public void SetBlurRadius(double radius) {
        lvg = radius;
    }

    public object GetTag() => lvh;

    public void SetTag(object tag) {
        lvh = tag;
    }

    public Padding Crop => lvi;

    public void SetCrop(Padding crop) {
        lvi = crop;
    }

    public BitmapEffects GetBitmapEffects() => lvj;

    public void SetEffects(BitmapEffects effects) {
        lvj = effects;
    }

    public string Title {
        get {
            return lvk;
        }
        set {
            lvk = value;
        }
    }

    public string Caption {
        get {
            return lvm;
        }
        set {
            lvm = value;
        }
    }

    /// <summary>
    /// Returns lvn, the value that SetLimit stores.
    /// </summary>
    public Int32? GetZOrder() => lvn;

    public void SetLimit(Int32? limit) {
        lvn = limit;
    }

    public override Annotation4 CreateContext() => new djj(this);

    /// <summary>
    /// Width and height are read through bkoc() on every call rather than stored.
    /// </summary>
    double IContentBox.GetWidth() => bkoc().arej();

    double IContentBox.GetHeight() => bkoc().arel();
}
