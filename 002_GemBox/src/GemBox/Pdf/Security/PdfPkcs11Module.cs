/*
 * Loads a PKCS#11 library through TokenLibrary and exposes its library info, plus one
 * PdfPkcs11Token for each slot that holds a token. The token list is built on the first read of
 * Tokens and then cached, so tokens inserted later are not seen by the same instance. Dispose
 * simply calls Close, which closes the library.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace GemBox.Pdf.Security {
    public sealed class PdfPkcs11Module : IDisposable {

		#region [Fields]

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TokenLibrary module;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ReadOnlyCollection<PdfPkcs11Token> pdfTokens;

		#endregion

		#region [Constructors]

		public PdfPkcs11Module(string libraryPath, bool performLocking = true)
			=> module = new TokenLibrary(libraryPath, performLocking);

		#endregion

		#region [Properties]

		public string ModuleManufacturerId => module.LibraryInfo().ManufacturerId;
		public string ModuleDescription => module.LibraryInfo().LibraryDescription;
		public string LibraryVersion => module.LibraryInfo().LibraryVersion;
		public string CryptokiVersion => module.LibraryInfo().CryptokiVersion;
		public string LibraryPath => module.LibraryPath();

		public IList<PdfPkcs11Token> Tokens
			=> this.pdfTokens ?? (this.pdfTokens = new ReadOnlyCollection<PdfPkcs11Token>(getTokens()));

		/// <summary>
		/// Slots without a token are skipped, so the list can be shorter than the slot count.
		/// </summary>
		private PdfPkcs11Token[] getTokens() {
			IList<Slot> slots = module.Slots();
			List<PdfPkcs11Token> list = new List<PdfPkcs11Token>(slots.Count);

			for (int i = 0; i < slots.Count; i++)
				if (slots[i].GetToken() is Token token)
					list.Add(new PdfPkcs11Token(token));
			return list.ToArray();
		}

		#endregion

		#region [Methods]

		/// <summary>
		/// Formats the result as manufacturer, then "@", then the library path.
		/// </summary>
		public override string ToString() => $"{ModuleManufacturerId}@{LibraryPath}";

		public void Close() => this.module.Close();

		public void Dispose() => Close();

		#endregion
    }
}
