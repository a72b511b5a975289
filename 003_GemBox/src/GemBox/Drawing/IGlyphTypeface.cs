namespace GemBox.Drawing
{
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO.Compression;


    internal interface IGlyphTypeface : IEquatable<IGlyphTypeface> {

        // Public properties.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GemBox.Drawing.Text.GlyphTypefaceIdentifier _id {
            get;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        GemBox.Drawing.Text.CanonicalGlyphTypeface _canonical {
            get;
            set;
        }

        // Public properties.
        bool IsCanonical {
            get;
        }
    }
}
