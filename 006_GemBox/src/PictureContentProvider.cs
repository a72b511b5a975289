using System;
using System.Diagnostics;

internal interface PictureContentProvider {
    CompressionKind GetPaint();
    IAttachmentContent GetTransform();
    System.Nullable<double> GetOpacity();
}
