/*
 * Writes one package part and records its relationships. Save first checks ShouldWrite. CreatePart
 * then splits the base name, asks the package for a part and keeps the name it returns. Next, a
 * DrawingTarget is filled with the URIs from GetParts. Finally a delegate is handed to cuuw; it
 * writes the part's XML through OnImageToSave and then passes the relations to cuup. The explicit
 * ChartOptionsProvider method turns drawing content into a relation entry on the same
 * DrawingTarget, so it relies on Save having set it.
 */
using System;
using System.IO;

abstract class ImagePartWriter: ChartOptionsProvider
{
    string packagePartUri;
    WorkbookWriter worksheetPart;
    DrawingTarget mediaPackageParts;

    protected ImagePartWriter(WorkbookWriter worksheetPart)
    {
        this.SetPackage(worksheetPart);
    }
    internal string PartName() => this.packagePartUri;
    private void SetPartName(string value) => this.packagePartUri = value;
    internal WorkbookWriter GetPackage() => this.worksheetPart;
    private void SetPackage(WorkbookWriter value) => this.worksheetPart = value;
    internal DrawingTarget GetRelations() => this.mediaPackageParts;
    private void SetRelations(DrawingTarget value) => this.mediaPackageParts = value;

    protected abstract bool ShouldWrite();
    protected abstract UniqueItemSet GetParts();
    protected abstract string GetBaseName();
    protected abstract string GetContentType();
    protected abstract void OnImageToSave(XmlWriter2 writer);

    /// <summary>
    /// Returns null without touching the package when ShouldWrite is false; otherwise returns the
    /// part name chosen by CreatePart.
    /// </summary>
    protected string Save()
    {
        if (!this.ShouldWrite())
        {
            return null;
        }

        var image = CreatePart();
        // Relations must exist before the delegate runs, because the delegate hands them to cuup.
        this.SetRelations(new DrawingTarget(image));

        // A null GetParts result simply adds no extra relations.
        if (this.GetParts() != null)
        {
            foreach (var imagePartUri in this.GetParts().GetItems())
            {
                this.GetRelations().Add(imagePartUri);
            }
        }

        this.GetPackage().cuuw(this.PartName(), delegate (Stream picStream)
        {
            var img = new XmlWriter2(picStream);
            try
            {
                OnImageToSave(img);
            }
            finally { ((IDisposable)img).Dispose(); }

            // Runs only after OnImageToSave returns and the writer has been disposed, so the
            // relations are passed once the XML has been written.
            this.GetPackage().cuup(this.PartName(), this.GetRelations());
        });

        return this.PartName();
    }

    ContentWriter CreatePart()
    {
        // The base name is split so that the trailing number becomes a separate key the package
        // can use when naming the part.
        SplitPartName(this.GetBaseName(), out var name, out var currMediaKey, out var ext);

        // The name the package returns may differ from the base name, which is why PartName is
        // read back from here.
        this.SetPartName(this.GetPackage().cuuv(name, currMediaKey, ext, this.GetContentType(), out ContentWriter image));

        return image;
    }

    /// <summary>
    /// Scans digits right to left, multiplying each by a growing power of ten. For example,
    /// "chart12.xml" gives ext ".xml", key 12 and name "chart". "image.png" has no trailing digits,
    /// so it gives key null and name "image".
    /// </summary>
    protected static void SplitPartName(string partUri, out string name, out int? key, out string ext)
    {
        ext = Path.GetExtension(partUri);
        var strWithoutExt = partUri.Substring(0, partUri.Length - ext.Length);

        key = null;

        int i = strWithoutExt.Length - 1, mult = 1, keyDigits = 0;
        while (i >= 0 && char.IsDigit(strWithoutExt, i))
        {
            if (key == null)
            {
                key = 0;
            }

            key += (strWithoutExt[i] - '0') * mult;

            i--;
            mult *= 10;
            keyDigits++;
        }

        name = strWithoutExt.Substring(0, strWithoutExt.Length - keyDigits);
    }

    string ChartOptionsProvider.__n510c508bef5c9712029b517f(GemBox.Spreadsheet.Drawing.Content content)
    {
        // External content is linked by a file URI built from its Link. Embedded content goes
        // through cuuq under this part's name.
        return this.GetRelations().azqa((string)null, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylo.bpbe(),
            content.IsExternal
                ? EnumMappings.ToFileUri(content.Link)
                : this.GetPackage().cuuq(this.PartName(), (ImageSource)new EmbeddedImageData(content.cqkp(), ImageDataConverter.afjs((IPackagePart)content), 0d, 0d, double.MaxValue), content),
            content.IsExternal).bsxz();
    }
}
