/*
 * Exception that carries only a message and is internal to the assembly.
 */
using System;

namespace GemBox.Licensing;

internal class LicenseException : Exception
{
  internal LicenseException(string message)
    : base(message)
  {
  }
}
