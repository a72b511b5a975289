using System;
using GemBox.Licensing;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Licence state of the component. Only a validated key opens it; the free key "FREE-LIMITED-KEY" runs
    /// in free mode: 5 worksheets and 150 rows per worksheet are read and written, beyond that the
    /// <see cref="FreeLimitReached"/> event decides (default: throw).
    /// </summary>
    public static class SpreadsheetInfo
    {
        internal const int FreeSheetLimit = 5;
        internal const int FreeRowLimit = 150;
        private const string ProductIdentifier = "SN";
        private const string ReleaseDate = "2024Jan01";

        private static readonly LicenseValidator validator = new LicenseValidator();
        private static bool licenseSet;
        private static bool isPro;
        internal static int HashFactorA, HashFactorB, HashFactorC;

        public static event EventHandler<FreeLimitEventArgs> FreeLimitReached;

        public static bool IsPro => isPro;


        public static void SetLicense(string serialKey)
        {
            if (serialKey == null)
                throw new ArgumentNullException(nameof(serialKey));
            validator.SetLicense(serialKey);
            licenseSet = validator.ValidateLicense(ProductIdentifier, ReleaseDate, v => isPro = v, ref HashFactorA, ref HashFactorB, ref HashFactorC);
        }

        internal static void CheckLicense()
        {
            if (!licenseSet)
                throw new LicenseException("Please use SpreadsheetInfo.SetLicense method with a valid serial key (or \"FREE-LIMITED-KEY\") before using this component.");
        }

        /// <summary>Raises <see cref="FreeLimitReached"/> and returns the action chosen by its handlers.</summary>
        internal static FreeLimitReachedAction OnLimitReached(ExcelFile file)
        {
            var args = new FreeLimitEventArgs(file);
            FreeLimitReached?.Invoke(null, args);
            return args.FreeLimitReachedAction;
        }

        internal static void ThrowLimitReachedException()
        {
            throw new FreeLimitReachedException("Free version limit reached: only " + FreeSheetLimit + " worksheets with " + FreeRowLimit +
                " rows each are allowed. Set a licence key or handle SpreadsheetInfo.FreeLimitReached.");
        }

        /// <summary>Applies the free limit to a workbook about to be read or written; returns true when rows/sheets beyond it must be left out.</summary>
        internal static bool ApplyFreeLimit(ExcelFile file, int sheetCount, int maxRowCount)
        {
            CheckLicense();
            if (isPro || (sheetCount <= FreeSheetLimit && maxRowCount <= FreeRowLimit))
                return false;
            switch (OnLimitReached(file))
            {
                // This reader/writer has no trial marking, so trial mode stops at the limit as well.
                case FreeLimitReachedAction.Stop:
                case FreeLimitReachedAction.ContinueAsTrial: return true;
                default: ThrowLimitReachedException(); return true;
            }
        }
    }

    public sealed class FreeLimitEventArgs : EventArgs
    {
        internal FreeLimitEventArgs(ExcelFile file) { ExcelFile = file; }

        public ExcelFile ExcelFile { get; }

        public FreeLimitReachedAction FreeLimitReachedAction { get; set; } = FreeLimitReachedAction.ThrowException;
    }

    public sealed class FreeLimitReachedException : Exception
    {
        internal FreeLimitReachedException(string message) : base(message) { }
    }
}
