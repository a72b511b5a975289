/*
 * Converts the PDF object model into plain values: booleans, numbers, strings, and this
 * namespace's Array and Dictionary containers. The public Convert(PdfItem) unwraps direct items
 * and follows references, and hands whole objects to the private overload. That overload builds
 * the containers and fills them by recursing back into Convert. Indirect objects are remembered in
 * objectVersions, so an object reached twice yields the same converted instance. A reference cycle
 * also ends, because each container is registered before its children are converted. Stream bytes
 * are stored under the empty key, which DictionaryEntry.ToString shows as a stream length.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using External.Pdf.Advanced;

namespace External.Pdf.Fixed
{
    /// <summary>
    /// Represents a single dictionary entry.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    internal struct DictionaryEntry
    {
        /// <summary>
        /// An empty or null key marks a stream entry whose value is a byte array.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string key;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly object value;

        public DictionaryEntry(string key, object value)
        {
            this.key = key;
            this.value = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string Key
        {
            get { return this.key; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
        public object Value
        {
            get { return this.value; }
        }

        public override string ToString()
        {
            // The empty-key case casts the value to byte[], so such an entry must hold stream
            // bytes or the cast throws InvalidCastException.
            if (String.IsNullOrEmpty(this.key))
                return String.Format(CultureInfo.InvariantCulture, "Metadata Stream [{0}]", ((byte[])this.value).Length);
            else if (this.value is string)
                return String.Format(CultureInfo.InvariantCulture, "{0} = \"{1}\"", this.key, this.value);
            else return String.Format(CultureInfo.InvariantCulture, "{0} = {1}", this.key, this.value);
        }
    }

    /// <summary>
    /// Converts PDF items to standard .NET objects.
    /// </summary>
    internal sealed class PdfConvert
    {
        /// <summary>
        /// Keyed only by indirect objects; maps each to its converted value so repeated or cyclic
        /// references resolve to one shared result.
        /// </summary>
        readonly IDictionary<PdfObject, object> objectVersions = new Dictionary<PdfObject, object>();

        /// <summary>
        /// Converts the specified PDF item.
        /// </summary>
        public object Convert(PdfItem pdfItem)
        {
            if (pdfItem == null) return null;

            switch (pdfItem.ItemType)
            {
                case PdfItemType.Null:
                    return null;

                case PdfItemType.Boolean:
                    return ((PdfBoolean)pdfItem).Value;

                case PdfItemType.Integer:
                    return ((PdfInteger)pdfItem).Value;

                case PdfItemType.Real:
                    return ((PdfReal)pdfItem).Value;

                case PdfItemType.Name:
                    // Substring(1) drops the first character, the leading solidus of PDF name
                    // syntax, e.g. "/Type" becomes "Type".
                    return ((PdfName)pdfItem).Value.Substring(1);

                case PdfItemType.String:
                    return ((PdfString)pdfItem).Value;

                case PdfItemType.Reference:
                    var reference = (PdfReference)pdfItem;
                    // A reference that resolves to no object converts to null instead of
                    // recursing.
                    if (reference.Value == null) return null;
                    return this.Convert(reference.Value);

                case PdfItemType.Object:
                    return this.Convert((PdfObject)pdfItem);

                default:
                    return null;
            }
        }

        object Convert(PdfObject pdfObject)
        {
            object version = null;
            // Direct objects are never cached, so each occurrence converts to a new value.
            if (pdfObject.IsIndirect &&
                this.objectVersions.TryGetValue(pdfObject, out version))
                return version;

            Array array = null;
            Dictionary dictionary = null;

            switch (pdfObject.ObjectType)
            {
                case PdfObjectType.Null:
                    return null;

                case PdfObjectType.Boolean:
                    version = ((PdfBooleanObject)pdfObject).Value;
                    break;

                case PdfObjectType.Integer:
                    version = ((PdfIntegerObject)pdfObject).Value;
                    break;

                case PdfObjectType.Real:
                    version = ((PdfRealObject)pdfObject).Value;
                    break;

                case PdfObjectType.Name:
                    version = ((PdfNameObject)pdfObject).Value.Substring(1);
                    break;

                case PdfObjectType.String:
                    version = ((PdfStringObject)pdfObject).Value;
                    break;

                case PdfObjectType.Array:
                    // Containers are created empty here and filled after registration below.
                    version = array = new Array();
                    break;

                case PdfObjectType.Dictionary:
                    version = dictionary = new Dictionary();
                    break;
            }

            // Object types not matched above leave version null and convert to null.
            if (version == null) return null;

            // Registering before the children are converted means a child that refers back to this
            // object gets this same, partly filled container rather than recursing forever.
            if (pdfObject.IsIndirect)
                this.objectVersions.Add(pdfObject, version);

            if (array != null)
            {
                foreach (var item in (PdfArray)pdfObject)
                {
                    array.Add(this.Convert(item));
                }
            }
            else if (dictionary != null)
            {
                var objectDictionary = (PdfDictionary)pdfObject;
                if (objectDictionary.Stream != null)
                    dictionary.Add(String.Empty, objectDictionary.Stream.UnfilteredValue);

                foreach (var entry in objectDictionary)
                {
                    // Keys lose their first character exactly like name values, so "/Kids" is
                    // stored as "Kids".
                    dictionary.Add(entry.Key.Substring(1), this.Convert(entry.Value));
                }
            }

            return version;
        }
    }
}
