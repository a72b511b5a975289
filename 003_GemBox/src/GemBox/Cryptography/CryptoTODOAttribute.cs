/*
 * Attribute holding one message string; Conditional("DEBUG") keeps its applications only where the
 * using code defines DEBUG.
 */
using System;
using System.Diagnostics;

namespace GemBox.Cryptography
{
	[Conditional("DEBUG")]
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	internal class CryptoTODOAttribute : Attribute
	{
		public string Message { get; }


		public CryptoTODOAttribute(string message)
		{
			this.Message = message;
		}
	}
}
