using System;
using System.ComponentModel;

#nullable disable annotations

namespace GemBox.Pdf.Html
{
    /// <summary>
    /// Specifies the CSS media type used for conversion of HTML.
    /// </summary>
    public enum CssMediaType
    {
        /// <summary>
        /// Screen renders the page as it appears in a browser; Print applies print media rules.
        /// </summary>
        Screen,
        Print
    }

    /// <summary>
    /// Defines at which resource the <see cref="P:GemBox.Pdf.Html.ResourceLoadingEventArgs.Type" /> enumeration represents.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// Document is the page itself; the other members are resources it references.
        /// </summary>
        Document,
        StyleSheet,
        Script,
        Image,
        Font,
        Other
    }

    /// <summary>
    /// Provides data for the <see cref="E:GemBox.Pdf.Html.ConversionOptions.ResourceLoading" /> event.
    /// </summary>
    public sealed class ResourceLoadingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the absolute URI of the resource being loaded.
        /// </summary>
        public Uri Uri { get; set; }

        /// <summary>
        /// Gets or sets the custom resource data.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets an enumeration member which represents the type of the resource being loaded.
        /// </summary>
        public ResourceType Type { get; }

        /// <summary>
        /// Type is fixed at construction, while Uri and Data stay settable so handlers can redirect
        /// a request or supply the resource content themselves.
        /// </summary>
        internal ResourceLoadingEventArgs(Uri uri, ResourceType type)
        {
            Uri = uri;
            Type = type;
        }
    }
}
