/*
 * Keeps process-wide font state: the system and standard family lists, the default system family,
 * the default face and the standard family. All of them are built eagerly in volatile static
 * fields and rebuilt together by Reset. The getters fall back to building the value lazily with
 * Interlocked.CompareExchange if a field is null. The file also offers a lock-free FontSelection
 * event, raised with a reused PdfFontFaceSelectionEventArgs. There are helpers that turn directory
 * paths or assembly resource locations into URIs for listing families and faces, and lookups that
 * build a face from raw bytes, a registered name, a name with simulation, or a file name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace GemBox.Pdf.Content
{
    public static partial class PdfFonts
    {
        /// <summary>
        /// Only ever replaced by the compare-and-swap loops in the event accessors; null means no
        /// handlers.
        /// </summary>
        private static EventHandler<PdfFontFaceSelectionEventArgs> fontSelection = null!;
        private static volatile ReadOnlyCollection<PdfFontFamily>? systemFontFamilies = GetFamiliesFromUri(null, null, true);
        private static volatile ReadOnlyCollection<PdfFontFamily>? standardFontFamilies = CreateStandardFamilies();
        private static volatile PdfFontFamily? defaultSystemFamily = PdfFontFamily.FromRecord(SystemFontCatalog.GetDefaultFamilyRecord());
        /// <summary>
        /// Must stay after defaultSystemFamily, because static fields are set in declaration order
        /// and this reads that field.
        /// </summary>
        private static volatile PdfFontFace? defaultFace = new PdfFontFace(defaultSystemFamily!, PdfFontStyle.Normal, PdfFontWeight.Normal, PdfFontStretch.Normal);
        private static volatile PdfFontFamily? standardFamily = PdfFontFamily.FromRecord(SystemFontCatalog.GetStandardFamilyRecord());

        public static ICollection<PdfFontFamily> SystemFontFamilies
        {
            // If the field is null, a fresh list is built and published only if the field is still
            // null. CompareExchange returns the winner's list, or null when this call won, and the
            // final read then returns the list just stored. A losing call discards the list it
            // built.
            get { return systemFontFamilies ?? Interlocked.CompareExchange(ref systemFontFamilies, GetFamiliesFromUri(null, null, true), null) ?? systemFontFamilies; }
        }

        public static ICollection<PdfFontFamily> StandardFontFamilies
        {
            get { return standardFontFamilies ?? Interlocked.CompareExchange(ref standardFontFamilies, CreateStandardFamilies(), null) ?? standardFontFamilies; }
        }

        internal static PdfFontFamily GetDefaultSystemFamily()
        {
            return defaultSystemFamily ?? Interlocked.CompareExchange(ref defaultSystemFamily, PdfFontFamily.FromRecord(SystemFontCatalog.GetDefaultFamilyRecord()), null) ?? defaultSystemFamily;
        }

        internal static PdfFontFace GetDefaultFace()
        {
            return defaultFace ?? Interlocked.CompareExchange(ref defaultFace, new PdfFontFace(GetDefaultSystemFamily(), PdfFontStyle.Normal, PdfFontWeight.Normal, PdfFontStretch.Normal), null) ?? defaultFace;
        }

        internal static PdfFontFamily GetStandardFamily()
        {
            return standardFamily ?? Interlocked.CompareExchange(ref standardFamily, PdfFontFamily.FromRecord(SystemFontCatalog.GetStandardFamilyRecord()), null) ?? standardFamily;
        }

        public static ICollection<PdfFontFace> SystemFontFaces
        {
            // Flattens the faces of every system family; GetFaces is called for each family
            // through the delegate.
            get { return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(SystemFontFamilies, (PdfFontFamily a) => a.GetFaces()); }
        }

        public static ICollection<PdfFontFace> StandardFontFaces
        {
            get { return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(StandardFontFamilies, (PdfFontFamily a) => a.GetFaces()); }
        }

        /// <summary>
        /// Combines or removes the handler and retries until no other thread changed the delegate
        /// between reading and swapping it, so concurrent subscriptions are not lost.
        /// </summary>
        public static event EventHandler<PdfFontFaceSelectionEventArgs>? FontSelection
        {
            add
            {
                EventHandler<PdfFontFaceSelectionEventArgs> handler = fontSelection;

                EventHandler<PdfFontFaceSelectionEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<PdfFontFaceSelectionEventArgs> value2 = (EventHandler<PdfFontFaceSelectionEventArgs>)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref fontSelection, value2, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler<PdfFontFaceSelectionEventArgs> handler = fontSelection;

                EventHandler<PdfFontFaceSelectionEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<PdfFontFaceSelectionEventArgs> value2 = (EventHandler<PdfFontFaceSelectionEventArgs>)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref fontSelection, value2, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }

        internal static bool HasFontSelectionHandlers()
        {
            return !(fontSelection == null);
        }

        internal static void RaiseFontSelection(PdfFontFaceSelectionEventArgs a)
        {
            // Handlers receive a null sender; the shared args object is the only state passed.
            fontSelection?.Invoke(null, a);
        }

        public static ICollection<PdfFontFamily> GetFontFamilies(string location)
        {
            return GetFamiliesFromUri(ToDirectoryUri(location));
        }

        internal static Uri ToDirectoryUri(string a)
        {
            // Empty or null means the current directory, and a relative path is made absolute
            // against it, so a relative "fonts" under "/app" becomes "/app/fonts/".
            if (string.IsNullOrEmpty(a))
            {
                a = System.IO.Directory.GetCurrentDirectory();
            }
            else if (!System.IO.Path.IsPathRooted(a))
            {
                a = System.IO.Path.GetFullPath(a);
            }

            // The trailing separator makes the URI denote a directory, so relative lookups resolve
            // inside it rather than next to it.
            a += System.IO.Path.DirectorySeparatorChar.ToString();

            return UriFactory.CreateUri(a);
        }

        public static ICollection<PdfFontFamily> GetFontFamilies(string assemblyName, string location)
        {
            return GetFamiliesFromUri(ToAssemblyLocationUri(assemblyName, location));
        }

        internal static Uri ToAssemblyLocationUri(string a, string b)
        {
            // Builds a relative path of the form "/" + assembly name + resolved separator +
            // location + "/"; either part is skipped when empty, so two empty arguments give just
            // "/".
            StringBuilder sb = StringBuilders.Acquire(16);
            sb.Append('/');

            if (!string.IsNullOrEmpty(a))
                sb.Append(a).Append(StringTable.ResolveString(1898138500));

            if (!string.IsNullOrEmpty(b))
                sb.Append(b).Append('/');

            return UriHelper.CreateRelativeUri(StringBuilders.GetStringAndRelease(sb));
        }

        internal static ICollection<PdfFontFamily> GetFamiliesFromUri(Uri? a)
        {
            // The public entry points must supply a location; only the internal three-argument
            // form is called with a null URI, for the system families.
            ArgumentChecks.ThrowIfNull(a, StringTable.ResolveString(1898286080));

            return GetFamiliesFromUri(a, null);
        }

        internal static ICollection<PdfFontFamily> GetFamiliesFromUri(Uri? a, string? b)
        {
            return GetFamiliesFromUri(a, b, false);
        }

        public static ICollection<PdfFontFace> GetFontFaces(string location)
        {
            return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(GetFontFamilies(location), (PdfFontFamily a) => a.GetFaces());
        }

        public static ICollection<PdfFontFace> GetFontFaces(string assemblyName, string location)
        {
            return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(GetFontFamilies(assemblyName, location), (PdfFontFamily a) => a.GetFaces());
        }

        internal static PdfFontFace FromBytes(byte[] a)
        {
            ArgumentChecks.ThrowIfNull(a, StringTable.ResolveString(1898439247));

            FontFileReader c = new FontFileReader(a);
            // Uses the first face match without simulation; no match, or a match with no record,
            // gives null instead of an exception.
            FontFileMatch? b = c.GetAccessor().FindFace(FontSimulation.None);

            if (b == null || b.GetMatchedRecord() == null)
                return null;

            return new PdfFontFace(PdfFontFamily.FromRecord(b.GetMatchedRecord()), b.GetTraits(), b);
        }

        internal static ICollection<PdfFontFace> GetFacesFromUri(Uri a)
        {
            ArgumentChecks.ThrowIfNull(a, StringTable.ResolveString(1898286080));

            return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(GetFamiliesFromUri(a, null), b => b.GetFaces());
        }

        internal static ICollection<PdfFontFace> GetFacesFromUri(Uri a, string? b)
        {
            return new FamilyFaceSequence<PdfFontFamily, PdfFontFace>(GetFamiliesFromUri(a, b), c => c.GetFaces());
        }

        internal static void Reset()
        {
            // The catalog is cleared first so every field below is rebuilt from fresh data.
            SystemFontCatalog.Reset();

            systemFontFamilies = GetFamiliesFromUri(null, null, true);
            standardFontFamilies = CreateStandardFamilies();
            defaultSystemFamily = PdfFontFamily.FromRecord(SystemFontCatalog.GetDefaultFamilyRecord());
            // Reads the defaultSystemFamily just assigned above, so the default face always uses
            // the new family.
            defaultFace = new PdfFontFace(defaultSystemFamily, PdfFontStyle.Normal, PdfFontWeight.Normal, PdfFontStretch.Normal);
            standardFamily = PdfFontFamily.FromRecord(SystemFontCatalog.GetStandardFamilyRecord());
        }

        private static ReadOnlyCollection<PdfFontFamily> CreateStandardFamilies()
        {
            // Null catalog entries are skipped; each family gets a key from its source name with
            // no location, and its record is the candidate itself.
            return Array.AsReadOnly(Array.ConvertAll(SystemFontCatalog.GetStandardFamilies().Where(a => a != null).ToArray(),
                (FontCandidate a) => new PdfFontFamily(FamilyKey.From(null, a.GetSource().GetName(), null), (FamilyRecord)a)));
        }

        internal static PdfFontFace? GetFaceByName(string a)
        {
            NamedFontEntry? b = SystemFontCatalog.FindNamedFont(a);

            if (b == null)
                return null;

            return new PdfFontFace(PdfFontFamily.FromRecord(b.GetEntryRecord()), b.GetTraits(), b);
        }

        internal static PdfFontFace? GetFaceByNameAndSimulation(string a, FontSimulation b)
        {
            FontFileMatch? c = SystemFontCatalog.FindFont(a, b);

            if (c == null)
                return null;

            return new PdfFontFace(PdfFontFamily.FromRecord(c.GetMatchedRecord()), c.GetTraits(), c);
        }

        internal static PdfFontFace? GetFontFaceFromFile(string a)
        {
            PdfFontFace b = new PdfFontFace(a);
            FamilyRecord c = FontFaceOps.ResolveFont(b).GetFamilyRecord();

            // A name that resolves to the catalog's default or standard family is treated as not
            // found, so a fallback is never passed off as the requested font.
            if (c == SystemFontCatalog.GetDefaultFamilyRecord() || c == SystemFontCatalog.GetStandardFamilyRecord())
                return null;

            return b;
        }

        internal static void SetApplicationAssembly(Assembly? value)
        {
            // Forwards the assembly, even null, to AssemblyRegistry.
            AssemblyRegistry.SetResolvedAssembly(value!);
        }
    }
}
