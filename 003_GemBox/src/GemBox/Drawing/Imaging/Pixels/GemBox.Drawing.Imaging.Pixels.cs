namespace GemBox.Drawing.Imaging.Pixels {
    // Provides interface for classes dealing with individual pixels of a bitmap.
    internal interface IPixel {

        // Public properties.
        int Channel {
            get;
            set;
        }

        // Public methods.
        void MoveNext();
        void MovePrevious();
    }

    /// <summary>
    /// Extends IPixel with MovePad for layouts that have padding to step over.
    /// </summary>
    internal interface ISmallPixel : IPixel {

        // Public methods.
        void MovePad();
    }
}
