/*
 * Abstract handler base whose constructor passes a new DefaultPolicy to SetPolicy before any
 * derived constructor body runs.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GemBox.Spreadsheet
{
	internal abstract class HandlerBase : ComponentBase
	{
		
		/// <summary>
		/// Private protected, so only subclasses in this assembly can call it.
		/// </summary>
		private protected HandlerBase()
		{
			SetPolicy(new DefaultPolicy());
		}
	}
}
