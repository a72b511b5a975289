using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// A workbook: its worksheets and named cell styles; loaded and saved as XLSX through the
    /// XlsxReadDirector and XlsxWriteDirector.
    /// </summary>
    public sealed class ExcelFile
    {
        public ExcelFile()
        {
            SpreadsheetInfo.CheckLicense();
            Worksheets = new ExcelWorksheetCollection(this);
            Styles = new CellStyleCollection();
            preservedXlsx = MemoryPackage.CreateBlankWorkbook();
        }

        public ExcelWorksheetCollection Worksheets { get; }

        public CellStyleCollection Styles { get; }

        public bool Use1904DateSystem { get; set; }

        public string DefaultFontName { get => Styles.Normal.Font.Name; set => Styles.Normal.Font.Name = value; }

        public int DefaultFontSize { get => Styles.Normal.Font.Size; set => Styles.Normal.Font.Size = value; }

        /// <summary>Data kept by a loader for the writer (parts this model does not hold).</summary>
        public object Tag { get; set; }

        public DocumentProperties DocumentProperties { get; } = new DocumentProperties();

        public DefinedNameCollection DefinedNames { get; } = new DefinedNameCollection();

        internal CellStyleCache CellStyleCache { get; } = new CellStyleCache();

        /// <summary>The package the workbook came from (a blank workbook when created); the writer copies the parts it does not write from it.</summary>
        internal PackageBuilderBase preservedXlsx;

        public static bool SupportsType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(string) || type == typeof(bool) || type == typeof(DateTime) || type == typeof(TimeSpan) ||
                type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr) || type == typeof(decimal) || type.IsEnum ||
                type == typeof(SpreadsheetHyperlink);
        }

        public static ExcelFile Load(string path) => Load(path, LoadOptions.GetLoadOptionsForFile(path));

        public static ExcelFile Load(string path, LoadOptions options)
        {
            using (var stream = File.OpenRead(path))
                return Load(stream, options);
        }

        public static ExcelFile Load(Stream stream, LoadOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            var file = new ExcelFile();
            options.LoadCore(file, stream);
            return file;
        }

        public void Save(string path) => Save(path, SaveOptions.GetSaveOptionsForFile(path));

        public void Save(string path, SaveOptions options)
        {
            // Written to memory first, so that a refused save (free limit, bad data) leaves no file behind.
            var stream = new MemoryStream();
            Save(stream, options);
            File.WriteAllBytes(path, stream.ToArray());
        }

        public void Save(Stream stream, SaveOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            options.SaveCore(this, stream);
        }
    }

    public abstract class LoadOptions
    {
        internal LoadOptions() { }

        public static XlsxLoadOptions XlsxDefault => new XlsxLoadOptions();

        internal static LoadOptions GetLoadOptionsForFile(string fileName)
        {
            switch (Path.GetExtension(fileName ?? throw new ArgumentNullException(nameof(fileName))).ToUpperInvariant())
            {
                case ".XLSX": case ".XLSM": case ".XLTX": case ".XLTM": return XlsxDefault;
                default: throw new ArgumentException("File format '" + Path.GetExtension(fileName) + "' is not supported for loading.", nameof(fileName));
            }
        }

        internal abstract void LoadCore(ExcelFile file, Stream stream);
    }

    public abstract class SaveOptions
    {
        internal SaveOptions() { }

        public static XlsxSaveOptions XlsxDefault => new XlsxSaveOptions();

        internal static SaveOptions GetSaveOptionsForFile(string fileName)
        {
            switch (Path.GetExtension(fileName ?? throw new ArgumentNullException(nameof(fileName))).ToUpperInvariant())
            {
                case ".XLSX": case ".XLSM": case ".XLTX": case ".XLTM": return XlsxDefault;
                default: throw new ArgumentException("File format '" + Path.GetExtension(fileName) + "' is not supported for saving.", nameof(fileName));
            }
        }

        internal abstract void SaveCore(ExcelFile file, Stream stream);
    }
}
