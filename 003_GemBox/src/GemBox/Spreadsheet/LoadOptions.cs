namespace GemBox.Spreadsheet
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Provides a common base for all load options.
    /// </summary>
    public abstract class LoadOptions
    {
        /// <summary>
        /// When overridden in a derived class, loads a file read from a specified <see cref="Stream"/> into a new <see cref="ExcelFile"/>. 
        /// Parameter path is an alternative to stream and it allows the load method to write some additional information into <see cref="ExcelFile.FileName"/>. 
        /// The <see cref="ExcelFile"/> will be loaded using options specified by the current <see cref="LoadOptions"/>.
        /// </summary>
        /// <param name="excelFile">An <see cref="ExcelFile"/> used as a target for parsing.</param>
        /// <param name="stream">A <see cref="Stream"/> that contains the file.</param>
        /// <param name="path">An alternative to stream.</param>
        protected abstract void LoadCore(ExcelFile excelFile, Stream stream, string path);

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadOptions"/> class.
        /// </summary>
        internal LoadOptions()
        {
        }

        /// <summary>
        /// Gets a <see cref="XlsxLoadOptions"/> instance with default values.
        /// </summary>
        public static XlsxLoadOptions XlsxDefault
        {
            // Each of these getters returns a new instance, so a caller changing one result never
            // affects later defaults.
            get { return new XlsxLoadOptions(); }
        }

        /// <summary>
        /// Gets a <see cref="XlsbLoadOptions"/> instance with default values.
        /// </summary>
        public static XlsbLoadOptions XlsbDefault
        {
            get { return new XlsbLoadOptions(); }
        }

        /// <summary>
        /// Gets a <see cref="XlsLoadOptions"/> instance with default values.
        /// </summary>
        public static XlsLoadOptions XlsDefault
        {
            get { return new XlsLoadOptions(); }
        }

        /// <summary>
        /// Gets a <see cref="OdsLoadOptions"/> instance with default values.
        /// </summary>
        public static OdsLoadOptions OdsDefault
        {
            get { return new OdsLoadOptions(); }
        }

        /// <summary>
        /// Gets a <see cref="CsvLoadOptions"/> instance with default values.
        /// </summary>
        public static CsvLoadOptions CsvDefault
        {
            // CSV and TXT share one options type and differ only in the delimiter type.
            get { return new CsvLoadOptions(CsvType.CommaDelimited); }
        }

        /// <summary>
        /// Gets a <see cref="CsvLoadOptions"/> instance with default values.
        /// </summary>
        public static CsvLoadOptions TxtDefault
        {
            get { return new CsvLoadOptions(CsvType.TabDelimited); }
        }

        /// <summary>
        /// Gets a <see cref="HtmlLoadOptions"/> instance with default values.
        /// </summary>
        public static HtmlLoadOptions HtmlDefault
        {
            get { return new HtmlLoadOptions(); }
        }

        /// <summary>
        /// Gets a <see cref="XmlLoadOptions"/> instance with default values.
        /// </summary>
        public static XmlLoadOptions XmlDefault
        {
            get { return new XmlLoadOptions(); }
        }

        internal static LoadOptions GetLoadOptionsForFile(string fileName)
        {
            // A null name throws here, before Path.GetExtension is reached.
            ArgumentGuard.ThrowIfNull(fileName, "fileName");

            var extension = Path.GetExtension(fileName);

            // A name with no extension is rejected, since the reader is chosen only by its
            // extension.
            if (string.IsNullOrEmpty(extension))
                throw new ArgumentException(StringTable.GetLabel(-535100164), StringTable.GetLabel(-535100317));

            // Extensions are compared in invariant upper case, so matching ignores case and does
            // not depend on culture.
            var upperExtension = extension.ToUpperInvariant();

            switch (upperExtension)
            {
                case ".XLSX":
                case ".XLSM":
                case ".XLTX":
                case ".XLTM":
                    return XlsxDefault;

                case ".XLSB":
                    return XlsbDefault;

                case ".XLS":
                case ".XLT":
                    // For these extensions the extension alone does not pick the reader. The file
                    // content is read to detect it, and the stream is closed before returning.
                    using (Stream stream = StreamCopier.OpenRead(fileName, false))
                        return FileFormatDetector.DetectLoadOptions(stream);

                case ".ODS":
                case ".OTS":
                    return OdsDefault;

                case ".CSV":
                    return CsvDefault;

                case ".TXT":
                    return TxtDefault;

                case ".HTM":
                case ".HTML":
                    return HtmlDefault;

                case ".XML":
                    return XmlDefault;

                default:
                    // One more extension maps to tab-delimited text. It is compared here because
                    // it comes from the string table and cannot be a constant case label.
                    if (upperExtension == StringTable.GetLabel(-535491362))
                        return TxtDefault;

                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, StringTable.GetLabel(-535099490), extension), StringTable.GetLabel(-535099646));
            }
        }

        /// <summary>
        /// Converts this <see cref="LoadOptions"/> to an instance of <see cref="ExcelFile"/> 
        /// by reading a file from a specified <paramref name="stream"/>. The <see cref="LoadOptions"/> 
        /// will be used for loading the whole <see cref="ExcelFile"/>. The <see cref="ExcelFile.FileName"/> 
        /// of the returned <see cref="ExcelFile"/> will be set to <see langword="null"/> since the <paramref name="stream"/> 
        /// can not provide such information.
        /// </summary>
        /// <param name="stream">A <see cref="Stream"/> that contains the file.</param>
        /// <returns>The <see cref="ExcelFile"/> instance.</returns>
        internal ExcelFile LoadFromStream(Stream stream)
        {
            // There is no path, so the loader receives null and ExcelFile.FileName stays null.
            return Load(new ExcelFile(), stream, null, false);
        }

        /// <summary>
        /// Converts this <see cref="LoadOptions"/> to an instance of <see cref="ExcelFile"/> 
        /// by reading a file from the specified <paramref name="fileName"/>. The <see cref="LoadOptions"/> 
        /// will be used for loading the whole <see cref="ExcelFile"/>.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>The <see cref="ExcelFile"/> instance.</returns>
        internal ExcelFile LoadFromFile(string fileName)
        {
            ArgumentGuard.ThrowIfNull(fileName, "fileName");

            return Load(new ExcelFile(), null, fileName, false);
        }

        private ExcelFile Load(ExcelFile target, Stream stream, string fileName, bool reset)
        {
            // A new ExcelFile is passed in by both shown callers with reset set to false, so no
            // reset happens on these paths.
            if (reset)
                target.PerformReset();

            // The file name takes precedence. When it is given, the stream argument is ignored and
            // replaced by a stream opened on the file.
            if (fileName == null)
            {
                ArgumentGuard.ThrowIfNull(stream, "stream");

                LoadFromStreamCore(target, stream, null);
            }
            else
            {
                // FileShare.ReadWrite lets the file be read even while another process has it open
                // for writing. The stream is disposed once loading ends, including when it fails.
                using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    stream = fileStream;
                    LoadFromStreamCore(target, stream, fileName);
                }
            }

            return target;
        }

        private void LoadFromStreamCore(ExcelFile target, Stream stream, string fileName)
        {
            // Parsing runs while the target is locked, and the lock is released even if LoadCore
            // throws.
            using (target.Lock())
                LoadCore(target, stream, fileName);

            // Chart finalization runs only after every worksheet has been parsed and the lock is
            // released. If LoadCore throws, this step never runs.
            EndLoadWorkbook(target);
        }

        private static void EndLoadWorkbook(ExcelFile target)
        {
            foreach (var worksheet in target.Worksheets)
                foreach (var chart in worksheet.Charts)
                    chart.PerformEndLoad();
        }
    }
}
