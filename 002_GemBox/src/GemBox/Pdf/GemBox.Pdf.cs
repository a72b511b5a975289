using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf
{
	/// <summary>
	/// Specifies embedded file name tree of a PDF document.
	/// </summary>
	public sealed class PdfEmbeddedFileSpecificationTree : PdfTree<Objects.PdfString, PdfFileSpecification>
	{
		internal PdfEmbeddedFileSpecificationTree(CollectionStorage storage)
			: base(storage)
		{
		}

		private protected override Objects.PdfBasicObject WriteValue(PdfFileSpecification value)
		{
			return value.GetDictionary();
		}

		/// <summary>
		/// Adds an empty file specification to a PDF document.
		/// </summary>
		/// <param name="fileSpecificationName">The name of the file specification.</param>
		/// <returns>The key-value pair containing the newly added file specification and its name key.</returns>
		public KeyValuePair<Objects.PdfString, PdfFileSpecification> AddEmpty(string fileSpecificationName)
		{
			var fileSpec = PdfFileSpecification.CreateWithName(fileSpecificationName);
			fileSpec.SetEmbeddedFile();

			// Counter 0 means the name is used as it is; no uniqueness check is made here, so a
			// clash with an existing key is left to Add.
			var nameKey = CreateKey(fileSpecificationName, 0);

			this.Add(nameKey, fileSpec);
			return new KeyValuePair<Objects.PdfString, PdfFileSpecification>(nameKey, fileSpec);
		}

		/// <summary>
		/// Adds a file specification from the specified file path to a PDF document.
		/// </summary>
		/// <param name="filePath">The path of a file to be embedded to a PDF document.</param>
		/// <returns>The key-value pair containing the newly added file specification and its name key.</returns>
		public KeyValuePair<Objects.PdfString, PdfFileSpecification> Add(string filePath)
		{
			var fileSpec = PdfFileSpecification.Create(filePath, this, false, 0, out var nameKey);

			this.Add(nameKey, fileSpec);
			return new KeyValuePair<Objects.PdfString, PdfFileSpecification>(nameKey, fileSpec);
		}

		/// <summary>
		/// Every value in this tree must carry an embedded file, so a specification that only
		/// refers to an external file is rejected.
		/// </summary>
		private protected override void ValidateValue(PdfFileSpecification value)
		{
			base.ValidateValue(value);

			if (value.EmbeddedFile == null)
				throw new ArgumentException(ResourceStrings.ResolveString(1898108754), ResourceStrings.ResolveString(1898108820));
		}

		/// <summary>
		/// Compares by reference, so this finds only the very instance stored in the tree and not
		/// an equal copy; the cost grows with the size of the tree.
		/// </summary>
		internal bool FindKey(PdfFileSpecification value, out Objects.PdfString key)
		{
			foreach (var pair in this)
			{
				if (pair.Value == value)
				{
					key = pair.Key;
					return true;
				}
			}

			key = null;
			return false;
		}

		internal static Objects.PdfString CreateKey(string fileSpecificationName, int nameKeyCounter)
		{
			// Counter 0 keeps the bare name; any other counter puts a numeric prefix before the
			// name, which ParseIndex and StripIndex later read back.
			var fullName = nameKeyCounter == 0 ? fileSpecificationName
				: ResourceStrings.ResolveString(1898152115) + nameKeyCounter.ToString(System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898152182) + fileSpecificationName;

			return Objects.PdfString.Create(fullName, Text.PdfEncoding.UTF16BE, Objects.PdfStringForm.Literal);
		}

		/// <summary>
		/// Returns the name that was actually used, which may differ from the input, and the key
		/// built from it; the counter prefix is applied to every candidate, so uniqueness is
		/// checked on the full prefixed key.
		/// </summary>
		internal string MakeUniqueKey(string fileSpecificationName, bool isUrl, int nameKeyCounter, out Objects.PdfString nameKey)
		{
			nameKey = CreateKey(fileSpecificationName, nameKeyCounter);

			if (ContainsKey(nameKey))
			{
				string name;
				string extension;

				// A URL is not split at a dot, so the suffix goes at its end rather than before
				// something that only looks like an extension.
				if (isUrl)
				{
					name = fileSpecificationName;
					extension = string.Empty;
				}
				else
				{
					name = Path.GetFileNameWithoutExtension(fileSpecificationName);
					extension = Path.GetExtension(fileSpecificationName) ?? string.Empty;
				}

				int nameCounter = 0;
				// Tries suffixes 1, 2, 3 and so on until the key is free; "a.pdf" becomes "a" +
				// separator + "1" + ".pdf" on the first clash. The loop ends only because the tree
				// holds a finite number of keys.
				do
				{
					nameCounter++;
					fileSpecificationName = name + ResourceStrings.ResolveString(1898377685) + nameCounter.ToString(System.Globalization.CultureInfo.InvariantCulture) + extension;
					nameKey = CreateKey(fileSpecificationName, nameKeyCounter);
				}
				while (ContainsKey(nameKey));
			}

			return fileSpecificationName;
		}

		internal static int ParseIndex(Objects.PdfString nameKey)
		{
			var value = nameKey.ToString();

			if (TryParseNameKeyValue(value, out int numberStartIndex))
			{
				int number = 0;

				// Walks the digits right to left, from the one just before '>' down to index 1, so
				// a key "<42>x" gives 2*1 + 4*10 = 42.
				for (int i = numberStartIndex, digitsRatio = 1; i >= 1; i--)
				{
					number += (value[i] - '0') * digitsRatio;
					digitsRatio *= 10;
				}

				return number;
			}

			return 0;
		}

		internal static Objects.PdfString StripIndex(Objects.PdfString nameKey)
		{
			var value = nameKey.ToString();

			if (!TryParseNameKeyValue(value, out var numberStartIndex))
				return nameKey;

			// The name starts two characters after the last digit, skipping the closing '>';
			// "<42>report.pdf" strips to "report.pdf" with no index.
			return CreateKey(value.Substring(numberStartIndex + 2), 0);
		}

		private static bool TryParseNameKeyValue(string value, out int numberStartIndex)
		{
			var length = value.Length;

			// A key counts as indexed only when it begins with '<', then one or more ASCII digits,
			// then '>'; anything else yields index 0.
			if (length == 0 || value[0] != '<')
			{
				numberStartIndex = -1;
				return false;
			}

			var i = 1;
			for (; i < length; i++)
			{
				var character = value[i];

				if (character == '>')
					break;

				if (character < '0' || character > '9')
				{
					numberStartIndex = -1;
					return false;
				}
			}

			// Rejects "<>" with no digits (i is still 1) and a string that never reaches '>' (i
			// ran to the end); in both cases the key has no index prefix.
			if (i == 1 || i == length)
			{
				numberStartIndex = -1;
				return false;
			}

			numberStartIndex = i - 1;
			return true;
		}
	}

	/// <summary>
	/// Specifies a file.
	/// </summary>
	public sealed partial class PdfFileSpecification : PdfObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor FileSystemEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898168181), PdfObjectType2.Name, 110,
			PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor FileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417161), PdfObjectType2.TextString, 110,
			PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor UnicodeFileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108873), PdfObjectType2.TextString, 110,
			PdfVersion.PDF_1_7, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor DosFileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108866), PdfObjectType2.TextString, 110,
			PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor MacFileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108916), PdfObjectType2.TextString, 110,
			PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor UnixFileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108910), PdfObjectType2.TextString, 110,
			PdfVersion.PDF_1_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor VolatileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417305), PdfObjectType2.Boolean, 111,
			PdfVersion.PDF_1_2, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor EmbeddedFileEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898108897), PdfObjectType2.Dictionary, 111,
			PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor RelatedFilesEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898107930), PdfObjectType2.Dictionary, 111,
			PdfVersion.PDF_1_3, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor DescriptionEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898107923), PdfObjectType2.String, 111,
			PdfVersion.PDF_1_6, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor ThumbnailEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898107910), PdfObjectType2.Stream, 0,
			PdfVersion.PDF_2_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor AssociatedRelationshipEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898107962), PdfObjectType2.Name, 0,
			PdfVersion.PDF_2_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor EncryptedPayloadEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898107943), PdfObjectType2.Dictionary, 0,
			PdfVersion.PDF_2_0, PdfRequirement.Optional, (PdfRequirement?)null);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Objects.PdfName UrlName = Objects.PdfName.CreateCached(ResourceStrings.ResolveString(1898107992));
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfEntryDescriptor[] FileEntries = CreateFileEntryOrder();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFileSpecification.RelatedFileCollection relatedFiles;

		static PdfFileSpecification()
		{
			Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfFileSpecification>(new Func<Objects.PdfDictionary, PdfFileSpecification>(static dict => new PdfFileSpecification(dict))));
		}

		private PdfFileSpecification(Objects.PdfDictionary dict)
		{
			dictionary = dict;
			dictionary.State = this;
		}

		internal override Objects.PdfBasicCollection Source => dictionary;

		internal override Objects.PdfDictionary GetDictionary()
		{
			return dictionary;
		}

		internal static PdfFileSpecification CreateWithName(string fileSpecificationName)
		{
			var fileSpec = new PdfFileSpecification(Objects.PdfDictionary.CreateIndirect(0));
			fileSpec.Initialize();

			fileSpec.Name = fileSpecificationName;
			return fileSpec;
		}

		internal static PdfFileSpecification CreateUrl(string url)
		{
			var fileSpec = CreateWithName(url);
			fileSpec.IsUrl = true;
			return fileSpec;
		}

		/// <summary>
		/// An empty path throws. With no tree, nameKey is null. When isUrlNameUsed is set the name
		/// is made unique against the tree; otherwise the key is built from the name as given.
		/// </summary>
		internal static PdfFileSpecification Create(string filePath, PdfEmbeddedFileSpecificationTree specificationTree,
			bool isUrlNameUsed, int nameKeyCounter, out Objects.PdfString nameKey)
		{
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898107986), ResourceStrings.ResolveString(1898153510));

			PdfFileSpecification fileSpec;

			var embeddedFile = PdfEmbeddedFile.Create(filePath, out var uri);

			string name;
			bool isUrl;

			// A local file stores only its file name, without the directory. Any other URI keeps
			// the full string and is marked as a URL.
			if (uri.IsFile)
			{
				name = Path.GetFileName(filePath);
				isUrl = false;
			}
			else
			{
				name = filePath;
				isUrl = true;
			}

			if (specificationTree != null)
			{
				if (isUrlNameUsed)
				{
					name = specificationTree.MakeUniqueKey(name, isUrl, nameKeyCounter, out nameKey);
				}
				else
				{
					nameKey = PdfEmbeddedFileSpecificationTree.CreateKey(name, nameKeyCounter);
				}
			}
			else
			{
				nameKey = null;
			}

			fileSpec = CreateWithName(name);

			if (isUrl)
				fileSpec.IsUrl = true;

			fileSpec.EmbeddedFile = embeddedFile;
			return fileSpec;
		}

		internal static PdfFileSpecification CreateFromFile(FileInfo file)
		{
			var embeddedFile = PdfEmbeddedFile.Create(file);

			var fileSpec = CreateWithName(file.Name);
			fileSpec.EmbeddedFile = embeddedFile;
			return fileSpec;
		}

		internal override void Initialize()
		{
			SetState2(PdfObjectType.Filespec);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfDocument OwnerDocument => (PdfDocument)dictionary.ContainingDictionary?.State;

		internal override PdfObjectType GetState2()
		{
			return this.GetFlagValue(false, PdfObjectType.Filespec);
		}

		internal override void SetState2(PdfObjectType entryType)
		{
			this.SetFlagValue(entryType, false, PdfObjectType.Filespec);
		}

		/// <summary>
		/// Gets or sets a value that indicates whether this file specification is a Uniform Resource Locator (URL).
		/// </summary>
		public bool IsUrl
		{
			get => UrlName.Equals(dictionary.GetEntry(FileSystemEntry));
			set => dictionary.SetEntry(FileSystemEntry, value ? UrlName : null);
		}

		/// <summary>
		/// Gets or sets the name or path of the file in this file specification.
		/// </summary>
		public string Name
		{
			get
			{
				var name = (Objects.PdfString)GetFileEntry(dictionary, out var nameKey);

				if (name != null)
				{
					// Only the Unicode entry is decoded as a text string; the other entries are
					// read byte for byte.
					if (nameKey != UnicodeFileEntry)
					{
						return name.ToString(Text.PdfEncoding.Byte);
					}
					else
					{
						return name.ToString();
					}
				}

				return null;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentNullException(ResourceStrings.ResolveString(1898107973), ResourceStrings.ResolveString(1898153510));

				// Writes both the Unicode and the ASCII form and removes the platform-specific
				// forms, so no stale name can win in GetFileEntry.
				dictionary.SetEntry(UnicodeFileEntry, Objects.PdfString.Create(value));
				dictionary.SetEntry(FileEntry, Objects.PdfString.Create(value, Text.PdfEncoding.ASCII, Objects.PdfStringForm.Literal));
				dictionary.Remove(DosFileEntry.GetPdfName());
				dictionary.Remove(MacFileEntry.GetPdfName());
				dictionary.Remove(UnixFileEntry.GetPdfName());

				var dict = (Objects.PdfDictionary)dictionary.GetEntry(EmbeddedFileEntry);

				// Rewrites the embedded-file dictionary under the plain file key unless it already
				// holds just that one key, which keeps it in step with the new name.
				Objects.PdfBasicObject embeddedFile = GetFileEntry(dict, out var efKey);
				if (embeddedFile != null && (efKey != FileEntry || dict.Count != 1))
				{
					SetFileEntry(EmbeddedFileEntry, (Objects.PdfBasicContainer)embeddedFile);
				}

				dict = (Objects.PdfDictionary)dictionary.GetEntry(RelatedFilesEntry);

				embeddedFile = GetFileEntry(dict, out efKey);
				if (embeddedFile != null && (efKey != FileEntry || dict.Count != 1))
				{
					SetFileEntry(RelatedFilesEntry, (Objects.PdfBasicContainer)embeddedFile);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether this file specification can be different than the embedded file.
		/// </summary>
		public bool IsVolatile
		{
			get => dictionary.GetEntry(VolatileEntry) == Objects.PdfBoolean.True;
			set => dictionary.SetEntry(VolatileEntry, value ? Objects.PdfBoolean.True : null);
		}

		/// <summary>
		/// Gets or sets the embedded file of this file specification.
		/// </summary>
		public PdfEmbeddedFile EmbeddedFile
		{
			get
			{
				return umz.abif(this, () => default(PdfEmbeddedFile));
			}

			private set
			{
				if (value != null)
				{
					SetFileEntry(EmbeddedFileEntry, value.GetDictionary().Stream);

					var dict = (Objects.PdfDictionary)dictionary.GetEntry(RelatedFilesEntry);

					Objects.PdfBasicObject embeddedFile = GetFileEntry(dict, out var efKey);
					// The related-files dictionary is normalized to the same single-key shape as
					// the embedded file.
					if (embeddedFile != null && (efKey != FileEntry || dict.Count != 1))
					{
						SetFileEntry(RelatedFilesEntry, (Objects.PdfBasicContainer)embeddedFile);
					}

					// An embedded file requires the specification to have the Filespec type and to
					// be indirect. It is wrapped through its parent collection when it has one.
					EnsureIndirect();
				}
				else
				{
					// Clearing the embedded file also drops the related files, because they cannot
					// exist without it.
					dictionary.Remove(EmbeddedFileEntry.GetPdfName());
					dictionary.Remove(RelatedFilesEntry.GetPdfName());
				}
			}
		}

		/// <summary>
		/// Sets an embedded file to this file specification.
		/// </summary>
		/// <returns>The embedded file that is set.</returns>
		public PdfEmbeddedFile SetEmbeddedFile()
		{
			var embeddedFile = PdfEmbeddedFile.Create();
			this.EmbeddedFile = embeddedFile;
			return embeddedFile;
		}

		/// <summary>
		/// Sets an embedded file from a specified file path to this file specification.
		/// </summary>
		/// <param name="filePath">The path of a file to be embedded to a PDF document.</param>
		/// <returns>The embedded file that is set.</returns>
		public PdfEmbeddedFile SetEmbeddedFile(string filePath)
		{
			var embeddedFile = PdfEmbeddedFile.Create(filePath, out _);
			this.EmbeddedFile = embeddedFile;
			return embeddedFile;
		}

		/// <summary>
		/// Gets the collection of related embedded files.
		/// </summary>
		public PdfCollection<KeyValuePair<Objects.PdfString, PdfEmbeddedFile>> RelatedFiles
		{
			get
			{
				return relatedFiles ?? (relatedFiles = new RelatedFileCollection(this));
			}
		}

		/// <summary>
		/// Adds an empty embedded file to this file specification.
		/// </summary>
		/// <param name="key">The key of the related file array.</param>
		/// <returns>The embedded file that is added.</returns>
		public PdfEmbeddedFile AddRelatedFile(Objects.PdfString key)
		{
			Guard.ThrowIfNull(key, ResourceStrings.ResolveString(1898127597));

			var embeddedFile = PdfEmbeddedFile.Create();

			this.RelatedFiles.Add(new KeyValuePair<Objects.PdfString, PdfEmbeddedFile>(key, embeddedFile));
			return embeddedFile;
		}

		/// <summary>
		/// Gets or sets the description of this file specification.
		/// </summary>
		public string Description
		{
			get => dictionary.GetEntry(DescriptionEntry)?.ToString();
			set => dictionary.SetEntry(DescriptionEntry, Objects.PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets the dictionary containing the portfolio's custom schema field values.
		/// </summary>
		public Portfolios.PdfPortfolioFieldValueDictionary PortfolioFieldValues
		{
			get
			{
				return portfolioFieldValues ?? (portfolioFieldValues = new Portfolios.PdfPortfolioFieldValueDictionary(dictionary));
			}
		}

		/// <summary>
		/// Gets the folder of the portfolio that references this file specification.
		/// </summary>
		public Portfolios.PdfPortfolioFolder PortfolioFolder
		{
			get
			{
				var document = OwnerDocument;
				if (document == null)
					return null;

				var portfolio = document.Portfolio;
				if (portfolio == null)
					return null;

				if (!document.EmbeddedFiles.FindKey(this, out var nameKey))
					return null;

				// The portfolio folder number comes from the index prefix of the name key. A
				// missing folder, or the root folder, both yield null.
				var folder = portfolio.GetRootFolder().FindFolderByNumber(PdfEmbeddedFileSpecificationTree.ParseIndex(nameKey));
				if (folder == null || folder.IsPortfolioRoot())
					return null;

				return folder;
			}
		}

		/// <summary>
		/// Gets or sets the thumbnail image of this file specification.
		/// </summary>
		public Content.PdfImage Thumbnail
		{
			get
			{
				return umz.abif(this, () => default(Content.PdfImage));
			}
			
			set => dictionary.SetEntry(ThumbnailEntry, value != null ? value.GetDictionary().Stream : null);
		}

		/// <summary>
		/// Sets a value that indicates the relationship of the referenced file to the PDF document.
		/// </summary>
		public PdfAssociatedFileRelationshipType AssociatedRelationshipType
		{
			// Unspecified removes the entry rather than writing a name for it.
			set => dictionary.SetEntry(AssociatedRelationshipEntry, value != PdfAssociatedFileRelationshipType.Unspecified ? EnumHelper.ToPdfName(value) : null);
		}

		internal bool HasAssociatedRelationship()
		{
			return dictionary.ContainsKey(AssociatedRelationshipEntry.GetPdfName());
		}

		internal void SetAssociatedRelationship(PdfAssociatedFileRelationshipType value)
		{
			dictionary.SetEntry(AssociatedRelationshipEntry, EnumHelper.ToPdfName(value));
		}

		/// <summary>
		/// Gets or sets an encrypted payload of this file specification.
		/// </summary>
		public Security.PdfEncryptedPayload EncryptedPayload
		{
			get
			{
				return umz.abif(this, () => default(Security.PdfEncryptedPayload));
			}

			private set => dictionary.SetEntry(EncryptedPayloadEntry, value != null ? value.GetDictionary().GetWritable(true) : null);
		}

		/// <summary>
		/// Sets an encrypted payload of a specified cryptographic filter name to this file specification.
		/// </summary>
		/// <param name="cryptographicFilterName">The name of the cryptographic filter which will be used to decrypt the payload.</param>
		/// <returns>The encrypted payload that is set.</returns>
		public Security.PdfEncryptedPayload SetEncryptedPayload(string cryptographicFilterName)
		{
			var encryptedPayload = Security.PdfEncryptedPayload.CreateWithFilterName(cryptographicFilterName);
			this.EncryptedPayload = encryptedPayload;
			return encryptedPayload;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return Name ?? base.ToString();
		}

		/// <summary>
		/// Returns the first file entry found in FileEntries order, so the Unicode entry wins over
		/// the plain entry, and the plain entry over the platform-specific ones.
		/// </summary>
		private static Objects.PdfBasicObject GetFileEntry(Objects.PdfDictionary dict, out PdfEntryDescriptor key)
		{
			if (dict == null)
			{
				key = null;
				return null;
			}

			for (int i = 0; i < FileEntries.Length; i++)
			{
				key = FileEntries[i];
				var value = dict.GetEntry(key);
				if (value != null)
					return value;
			}

			key = null;
			return null;
		}

		/// <summary>
		/// When fileValue is null the entry is removed, but the code still goes on to build a new
		/// dictionary.
		/// </summary>
		private void SetFileEntry(PdfEntryDescriptor key, Objects.PdfBasicContainer fileValue)
		{
			if (fileValue == null)
			{
				dictionary.Remove(key.GetPdfName());
			}

			var dict = (Objects.PdfDictionary)dictionary.GetEntry(key);

			// A dictionary that is shared through an indirect reference is replaced rather than
			// edited, so other holders of it are not changed. Otherwise all file keys are cleared
			// and only the plain one is kept.
			if (dict == null || dict.HasIndirect())
			{
				dictionary.SetEntry(key, dict = Objects.PdfDictionary.Create(1));
			}
			else
			{
				for (int i = 0; i < FileEntries.Length; i++)
				{
					dict.Remove(FileEntries[i].GetPdfName());
				}
			}

			dict.SetEntry(FileEntry, fileValue.GetWritable(true));
		}

		private void EnsureIndirect()
		{
			if (GetState2() != PdfObjectType.Filespec)
				SetState2(PdfObjectType.Filespec);

			if (!dictionary.HasIndirect())
			{
				var collection = (Objects.PdfBasicCollection)dictionary.Parent;
				if (collection != null)
				{
					collection.WrapInIndirectObject(dictionary);
					return;
				}

				Objects.PdfIndirectObject.Create(dictionary);
			}
		}

		/// <summary>
		/// The Unicode and plain entries always come first; after them the entry for the current OS
		/// is preferred, and Windows order is the fallback.
		/// </summary>
		private static PdfEntryDescriptor[] CreateFileEntryOrder()
		{
			if (PdfPlatform.IsWindows())
			{
				return new PdfEntryDescriptor[] { UnicodeFileEntry, FileEntry, DosFileEntry, MacFileEntry, UnixFileEntry };
			}
			else if (PdfPlatform.IsLinux())
			{
				return new PdfEntryDescriptor[] { UnicodeFileEntry, FileEntry, UnixFileEntry, DosFileEntry, MacFileEntry };
			}
			else if (PdfPlatform.IsMacOS())
			{
				return new PdfEntryDescriptor[] { UnicodeFileEntry, FileEntry, MacFileEntry, DosFileEntry, UnixFileEntry };
			}
			else
			{
				return new PdfEntryDescriptor[] { UnicodeFileEntry, FileEntry, DosFileEntry, MacFileEntry, UnixFileEntry };
			}
		}

		private sealed class RelatedFileCollection : PdfCollection<KeyValuePair<Objects.PdfString, PdfEmbeddedFile>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfFileSpecification fileSpecification;

			internal RelatedFileCollection(PdfFileSpecification fileSpec)
				: base(null)
			{
				fileSpecification = fileSpec;
			}

			private Objects.PdfArray GetArray()
			{
				return (Objects.PdfArray)PdfFileSpecification.GetFileEntry((Objects.PdfDictionary)fileSpecification.dictionary.GetEntry(PdfFileSpecification.RelatedFilesEntry), out _);
			}

			private Objects.PdfArray GetOrCreateArray()
			{
				var array = GetArray();

				if (array == null)
				{
					fileSpecification.SetFileEntry(PdfFileSpecification.RelatedFilesEntry, array = Objects.PdfArray.Create(2));
				}

				return array;
			}

			internal override Objects.PdfBasicCollection Source
			{
				get
				{
					return GetArray();
				}
			}

			internal override Objects.PdfArray GetSource()
			{
				return GetArray();
			}

			internal override CollectionStorage GetContainer()
			{
				throw new NotSupportedException();
			}

			internal override AnnotationHost GetOwnerContext()
			{
				throw new NotSupportedException();
			}

			private protected override int GetItemCount()
			{
				var array = GetArray();
				return array != null ? array.GetRefCount() : 0;
			}

			private protected override int GetCountOverride()
			{
				return GetPairCount();
			}

			/// <summary>
			/// The array holds key/stream pairs one after another, so the pair count is half its
			/// length; an odd trailing element is ignored.
			/// </summary>
			private int GetPairCount()
			{
				var array = GetArray();
				return array != null ? array.Count / 2 : 0;
			}

			private protected override KeyValuePair<Objects.PdfString, PdfEmbeddedFile> GetItemUnsupported(Objects.PdfBasicObject itemValue)
			{
				throw new NotSupportedException();
			}

			private protected override Objects.PdfBasicObject ToObjectUnsupported(KeyValuePair<Objects.PdfString, PdfEmbeddedFile> item)
			{
				throw new NotSupportedException();
			}

			private protected override void SetItem(int index, KeyValuePair<Objects.PdfString, PdfEmbeddedFile> value)
			{
				if (value.Key == null || value.Value == null)
					throw new ArgumentNullException(ResourceStrings.ResolveString(1898108802));

				var count = GetPairCount();

				if (index < 0 || index >= count)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108853), index, FormatHelpers.FormatPairValues(0, count - 1));

				var array = GetArray();

				// Converts the pair index to an array index, where pair 2 starts at element 4.
				index *= 2;

				// Overwrite existing related file.
				array[index] = value.Key;
				array[index + 1] = value.Value.GetDictionary().Stream.GetIndirect();
			}

			private protected override void InsertItem(int index, KeyValuePair<Objects.PdfString, PdfEmbeddedFile> value)
			{
				if (value.Key == null || value.Value == null)
					throw new ArgumentNullException(ResourceStrings.ResolveString(1898108840));

				int count = GetPairCount();

				// Insertion at index == count is allowed and appends at the end.
				if (index < 0 || index > count)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108835), index, FormatHelpers.FormatPairValues(0, GetPairCount()));

				// The first related file may be added only when an embedded file exists, which
				// mirrors the rule in ValidateValue.
				if (count == 0 && fileSpecification.EmbeddedFile == null)
					throw new InvalidOperationException(ResourceStrings.ResolveString(1898108754));

				var array = GetOrCreateArray();
				
				index *= 2;

				array.Insert(index, value.Key);
				array.Insert(index + 1, value.Value.GetDictionary().Stream.GetIndirect());
			}

			private protected override void RemoveItemAt(int index)
			{
				var count = GetPairCount();

				if (index < 0 || index >= count)
					throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898108886), index, FormatHelpers.FormatPairValues(0, count - 1));

				var array = GetArray();

				index *= 2;

				// Remove a pair of related file.
				array.RemoveAt(index + 1);
				array.RemoveAt(index);

				// An empty array leaves no empty related-files entry behind.
				if (array.Count == 0)
				{
					fileSpecification.dictionary.Remove(PdfFileSpecification.RelatedFilesEntry.GetPdfName());
				}
			}

			private protected override void ClearItems()
			{
				fileSpecification.dictionary.Remove(PdfFileSpecification.RelatedFilesEntry.GetPdfName());
			}

			private protected override int IndexOf(KeyValuePair<Objects.PdfString, PdfEmbeddedFile> pair)
			{
				base.IndexOf(pair);

				for (int i = 0, count = GetPairCount(); i < count; i++)
				{
					var current = GetItemAt(i);

					// Keys are compared by value, but files are compared by reference.
					if (current.Key.Equals(pair.Key) && current.Value == pair.Value)
						return i;
				}

				return -1;
			}
		}
	}

	/// <summary>
	/// Represents a language of a given PDF element.
	/// </summary>
	public struct PdfLanguage : IEquatable<PdfLanguage>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfLanguage Undefined;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Objects.PdfString value;

		internal PdfLanguage(Objects.PdfString value) { this.value = value; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLanguage"/> structure using the specified value.
		/// </summary>
		/// <param name="value">The string that represents a language in the RFC 3066 format.</param>
		public PdfLanguage(string value) : this(Objects.PdfString.CreateOrNull(value)) { }

		/// <summary>
		/// A missing value reads as an empty string, so Undefined equals a language built from an
		/// empty string.
		/// </summary>
		internal Objects.PdfString GetString() { return value ?? Objects.PdfString.Empty; }
		private string GetText() { return GetString().ToString(); }

		/// <summary>
		/// Returns the string that represents a language in the RFC 3066 format.
		/// </summary>
		/// <returns>The string that represents a language in the RFC 3066 format.</returns>
		public override string ToString() { return GetText(); }

		/// <summary>
		/// Indicates whether the current instance is equal to the specified language.
		/// </summary>
		/// <param name="other">The language to compare with this instance.</param>
		/// <returns>
		/// true if <paramref name="other"/> is equal to the current instance; otherwise, false.
		/// </returns>
		public bool Equals(PdfLanguage other) => string.Equals(GetText(), other.GetText(), StringComparison.OrdinalIgnoreCase);

		/// <summary>
		/// Indicates whether the current instance is equal to a specified object.
		/// </summary>
		/// <param name="obj">The object to compare with this instance.</param>
		/// <returns>
		/// true if <paramref name="obj"/> is a <see cref="PdfLanguage"/> and is equal to the current instance; otherwise, false.
		/// </returns>
		public override bool Equals(object obj) => obj is PdfLanguage other && Equals(other);

		/// <summary>
		/// Returns the hash code for the current instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(GetText());

		/// <summary>
		/// Determines whether two specified instances of <see cref="PdfLanguage"/> are equal.
		/// </summary>
		/// <param name="first">The first object to compare.</param>
		/// <param name="second">The second object to compare.</param>
		/// <returns>
		/// true if <paramref name="first"/> and <paramref name="second"/> are equal; otherwise, false.
		/// </returns>
		public static bool operator ==(PdfLanguage first, PdfLanguage second) => first.Equals(second);

		/// <summary>
		/// Determines whether two specified instances of <see cref="PdfLanguage"/> are not equal.
		/// </summary>
		/// <param name="first">The first object to compare.</param>
		/// <param name="second">The second object to compare.</param>
		/// <returns>
		/// true if <paramref name="first"/> and <paramref name="second"/> are not equal; otherwise, false.
		/// </returns>
		public static bool operator !=(PdfLanguage first, PdfLanguage second) => !(first == second);
	}
}
