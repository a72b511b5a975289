using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;

namespace External.Rendering.DocumentObjectModel.TablesOld
{
    /// <summary>
    /// Represents a class that groups a cell icon data.
    /// </summary>
    internal class CellIcon {
        /// <summary>
        /// A distance between the icon and text (add this margin for width only).
        /// </summary>
        const int IconRightMargin = 2;

        /// <summary>
        /// The icon size comes from the bitmap each time it is read, so the bitmap source must not
        /// be null.
        /// </summary>
        public CellIcon(GemBox.Drawing.Imaging.IBitmapSource bitmapSource) {
            BitmapSource = bitmapSource;
        }

        /// <summary>
        /// Gets the icon image.
        /// </summary>
        public GemBox.Drawing.Imaging.IBitmapSource BitmapSource { get; }

        /// <summary>
        /// Gets the icon width.
        /// </summary>
        public double Width {
            get { return BitmapSource.Width; }
        }

        /// <summary>
        /// Gets the icon width with a margin.
        /// </summary>
        public double WidthWithMargin {
            // The margin is added to the width only; for example, a 16-point icon reserves 18
            // points before the text, while its height stays 16.
            get { return Width + IconRightMargin; }
        }

        /// <summary>
        /// Gets the icon height.
        /// </summary>
        public double Height {
            get { return BitmapSource.Height; }
        }
    }
}
