/*
 * Wraps one PKCS#11 token. Label and token info are read through on every property access, and
 * Login and Logout pass straight to the token. DigitalIds lazily wraps each token object as a
 * PdfPkcs11DigitalId. The wrapper collection subscribes to the token's observable object list and
 * mirrors its additions and removals, so it keeps pace after first access. Disposing ends the
 * token session, and Clone wraps a clone of the token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;

namespace GemBox.Pdf.Security {
    public sealed class PdfPkcs11Token : IDisposable {

		#region [Fields]

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Token token;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DigitalIdCollection digitalIds;

		#endregion

		#region [Constructors]

		internal PdfPkcs11Token(Token token) => this.token = token;

		#endregion

		#region [Properties]

		public string TokenLabel => token.Label();

		public string ModuleManufacturerId => token.TokenInfo().ManufacturerId;
		public string Model => token.TokenInfo().Model;
		public string SerialNumber => token.TokenInfo().SerialNumber;


		public IList<PdfPkcs11DigitalId> DigitalIds
		{
			get {
				// The collection is built once; later changes to the token's objects arrive
				// through its change handler instead.
				if (this.digitalIds == null)
					this.digitalIds = new DigitalIdCollection(token.Objects());
				return this.digitalIds;
			}
		}

		#endregion
		#region [Methods]

		public void Login(string pin) => token.Login2(pin);

		public void Logout() => token.Logout();

		public PdfPkcs11Token Clone() => new PdfPkcs11Token(token.Clone());

		void IDisposable.Dispose() => token.DisposeSession();

		#endregion

		#region [Object Model]

		/// <summary>
		/// A trailing "*" marks a token that has a PIN stored.
		/// </summary>
		public override string ToString() => $"{TokenLabel}{(token.Pin() != null ? "*" : "")}";

		/// <exclude/>
		private sealed class DigitalIdCollection : ReadOnlyCollection<PdfPkcs11DigitalId> {

			internal DigitalIdCollection(ReadOnlyObservableCollection<EncryptionContext> source)
				: base(new List<PdfPkcs11DigitalId>()) {

				foreach (var item in source)
					Items.Add(new PdfPkcs11DigitalId(item));

				((INotifyCollectionChanged)source).CollectionChanged += OnSourceCollectionChanged;
			}

			private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {

				switch (e.Action) {

					case NotifyCollectionChangedAction.Add:
						// Only the first new item of the event is wrapped, and it is appended at
						// the end.
						if (e.NewItems != null && e.NewItems.Count > 0)
							Items.Add(new PdfPkcs11DigitalId((EncryptionContext)e.NewItems[0]));
						break;

					case NotifyCollectionChangedAction.Remove:
						// Removal is by index, so wrappers must sit at the same positions as their
						// source items; Reset, Replace and Move events change nothing.
						if (e.OldStartingIndex >= 0)
							Items.RemoveAt(e.OldStartingIndex);
						break;
				}
			}
		}

		#endregion
	}
}
