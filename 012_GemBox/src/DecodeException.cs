/*
 * Exception that carries only a message and is created through an internal constructor.
 */
using System;

sealed class DecodeException : Exception
{
   #region Methods

   internal DecodeException(string message) : base(message)
   {
   }
   #endregion
}
