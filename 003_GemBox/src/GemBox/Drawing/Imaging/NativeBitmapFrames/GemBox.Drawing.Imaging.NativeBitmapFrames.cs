/*
 * Declares a disposable, cloneable holder of a BitmapFrame that can try to return it as a given
 * NativeBitmapFrame subtype.
 */
namespace GemBox.Drawing.Imaging.NativeBitmapFrames {
    using System;

    internal interface IBitmapFrameContainer : IDisposable {

        // Public properties.
        BitmapFrame BitmapFrame {
            get;
        }

        // Public methods.
        IBitmapFrameContainer Clone();
        bool TryGetAs<TBitmapFrame>(out TBitmapFrame result) where TBitmapFrame : NativeBitmapFrame, new();
    }
}
