using System;

namespace GemBox.Drawing.Imaging;

/// <summary>
///   The exception that is thrown when unknown imaging problem has occurred.
/// </summary>
internal class ImagingExceptionContainer : Exception
{
  /// <summary>
  ///   Initializes a new instance of the <see cref="ImagingExceptionContainer"/> class.
  /// </summary>
  public ImagingExceptionContainer(string message, Exception innerException)
    : base(message, innerException)
  {}
}
