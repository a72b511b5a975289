/*
 * Base for saves that append an update section after an existing PDF file instead of rewriting it.
 * ShouldBuild decides whether anything must be written, either because content changed or because
 * the document was loaded from a section that is not the file's last. Initialize sorts the file
 * objects into removed, changed, added and other lists. A subclass's BuildSections uses these
 * lists for id assignment and free-list entries, and the same lists drive the temporary read-only
 * state. Ids for new objects come from four sources in fixed order: removed objects, the previous
 * free entries, undefined numbers, then numbers past the previous section's size.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal abstract class PdfFileIncrementalWriteBuilder : PdfFileWriteBuilder
	{
		protected bool HasChangedContent { get; private set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool ShouldTruncate => this.Document.FileObjects.FileSection != this.Document.FileObjects.FileSection.File.LastSection;

		/// <summary>
		/// The four lists stay null until Initialize runs with changed content, so members that
		/// read them either check HasChangedContent or are called only after that check.
		/// </summary>
		protected IList<PdfIndirectObject> RemovedObjects { get; private set; } = null!;

		protected IList<PdfIndirectObject> ChangedObjects { get; private set; } = null!;

		protected IList<PdfIndirectObject> AddedObjects { get; private set; } = null!;

		protected IList<PdfIndirectObject> OtherObjects { get; private set; } = null!;

		internal PdfFileIncrementalWriteBuilder(PdfDocument document, PdfFile file) : base(document, file)
		{ }

		protected sealed override bool ShouldBuild()
		{
			// HasChangedContent is set here and read later by Initialize and the read-only
			// methods, so ShouldBuild must run first. Truncation alone still makes the build
			// happen.
			this.HasChangedContent = PdfFileIncrementalWriteBuilder.IsContentChanged(this.Document);
			return (this.HasChangedContent || this.ShouldTruncate);
		}

		protected override void BeforeSignatureBuild()
		{
			// Before calculating byte ranges, update document version if needed.
			var sigPdfVersion = this.GetSignaturePdfVersion(out var extensionName, out int extensionLevel);

			// For example, a signature needing 1.7 on a 1.4 document raises the version and sets
			// the extension. An equal version sets only the extension, and a lower one changes
			// nothing.
			int comparison = sigPdfVersion.CompareTo(this.Document.Version);

			if(comparison > 0)
			{
				this.Document.Version = sigPdfVersion;
			}
			if(extensionName != null && comparison >= 0)
			{
				this.Document.SetExtensionLevel(extensionName, sigPdfVersion, extensionLevel);
			}

			base.BeforeSignatureBuild();
		}

		protected override void Initialize()
		{
			// Without changed content even base.Initialize and the modification date update are
			// skipped.
			if(this.HasChangedContent)
			{
				base.Initialize();

				if(this.Options.UpdateDateInformation)
				{
					this.Document.Info.ModificationDate = this.BuildTime;
				}

				this.CalculateRemovedChangedAddedObjects();
			}
		}

		private static bool FreeUnreachableObjects(PdfDocument document)
		{
			// Freeing applies when explicitly requested, or under the IfAllRead option only once
			// every file object has already been read.
			return document.SaveOptions.FreeUnreachableObjects || (document.FileObjects.AllRead && document.SaveOptions.FreeUnreachableObjectsIfAllRead);
		}

		private void CalculateRemovedChangedAddedObjects()
		{
			// Initialize added & changed & removed collections even if FreeUnreachableObjects option is off, because later we use them to set SetTemporaryReadOnly.
			if(PdfFileIncrementalWriteBuilder.FreeUnreachableObjects(this.Document))
			{
				// All objects are read so that every file object can be tested against the
				// reachable set.
				this.Document.FileObjects.ReadAll();

				using var reachableObjects = this.Document.Dictionary.GetDescendantIndirectObjects(includeCollectionObjects: true);

				var removed = new List<PdfIndirectObject>();
				var changed = new List<PdfIndirectObject>();
				var other = new List<PdfIndirectObject>();
				foreach(var obj in this.Document.FileObjects)
				{
					// An unreachable object counts as removed even if it is changed; only
					// reachable objects can be classed as changed.
					if(!reachableObjects.Contains(obj))
					{
						removed.Add(obj);
					}
					else if(obj.IsChanged)
					{
						changed.Add(obj);
					}
					else
					{
						other.Add(obj);
					}
				}

				this.RemovedObjects = removed.AsReadOnly();
				this.ChangedObjects = changed.AsReadOnly();
				// Added objects are taken from the reachable set, not from FileObjects.
				this.AddedObjects = reachableObjects.Where(obj => obj.IsNew).ToList().AsReadOnly();
				this.OtherObjects = other.AsReadOnly();
			}
			else
			{
				var changed = new List<PdfIndirectObject>();
				var other = new List<PdfIndirectObject>();
				// Without freeing, the walk from the trailer dictionary skips collection objects.
				// Each changed object's descendants are then added to the same set, so new objects
				// referenced from changed objects are still found. The removed list stays empty.
				using var reachableObjects = this.Document.Dictionary.GetDescendantIndirectObjects(includeCollectionObjects: false);

				foreach(var obj in this.Document.FileObjects)
				{
					if(obj.IsChanged)
					{
						changed.Add(obj);
						obj.GetDescendantIndirectObjects(reachableObjects, includeCollectionObjects: false);
					}
					else
					{
						other.Add(obj);
					}
				}

				this.RemovedObjects = Empty<PdfIndirectObject>.Collection;
				this.ChangedObjects = changed.AsReadOnly();
				this.AddedObjects = reachableObjects.Where(obj => obj.IsNew).ToList().AsReadOnly();
				this.OtherObjects = other.AsReadOnly();
			}
		}

		internal static bool IsContentChanged(PdfDocument document)
		{
			// First check direct changes of trailer dictionary.
			if(document.Dictionary.IsChanged)
			{
				return true;
			}

			if(PdfFileIncrementalWriteBuilder.FreeUnreachableObjects(document))
			{
				// Then check if all reachable objects are in document FileObjects, which would mean
				// that no objects would be removed and there would be no new objects; also check indirectly changed objects.
				// Read all file objects since we need object collection of the document.
				document.FileObjects.ReadAll();

				using var reachableObjects = document.Dictionary.GetDescendantIndirectObjects(includeCollectionObjects: true);

				// Any unreachable or changed file object means the update has content to write.
				if(document.FileObjects.Any(obj => !reachableObjects.Contains(obj) || obj.IsChanged))
				{
					return true;
				}
				// If some objects were removed or added, then there would be some new objects.
				else if(reachableObjects.Any(obj => obj.IsNew))
				{
					return true;
				}
			}
			// Then check if there are any direct or indirect changed objects.
			else if(document.FileObjects.Any(obj => obj.IsChanged))
			{
				return true;
			}

			return false;
		}

		protected int AssignIds(IEnumerable<PdfIndirectObject> addedFileObjects, PdfFileSection section, out int previousFreeObjectNumber)
		{
			return AssignIds(this.AddedObjects.Concat(addedFileObjects), this.RemovedObjects, section, this.Options, out previousFreeObjectNumber);
		}

		protected List<PdfFileObjectEntry> CreateFileObjectEntriesWithFreeList(int addedFileObjectsCount, int previousFreeObjectNumber, PdfFileSection previousSection)
		{
			// The list is sized for one entry per object in every list, plus one.
			var entries = new List<PdfFileObjectEntry>(1 + this.RemovedObjects.Count + this.ChangedObjects.Count + this.AddedObjects.Count + addedFileObjectsCount);

			// Only removed objects that were read from the file are dropped from the document's
			// objects. Their returned ids become the free-list entries.
			var allRemovedFileObjectIds = this.Document.FileObjects.Remove(this.RemovedObjects.Where(obj => !obj.IsNew));

			// A value of -1 means no previous free entry was reused, so the chain starts at the
			// previous section's first reusable free id, or at 0 if there is none. For example,
			// free ids 5 and 9 start the chain at 5.
			entries.AddRange(PdfFileObjectEntry.GetFreeListAndOthers(allRemovedFileObjectIds, previousFreeObjectNumber < 0 ? previousSection.GetFreeReusableFileObjectIds().FirstOrDefault()?.ObjectNumber ?? 0 : previousFreeObjectNumber));

			return entries;
		}

		protected void PositionAtEnd(PdfFileSection previousSection)
		{
			// New content is written starting exactly where the previous section ends.
			this.FileWriter.SetPosition(previousSection.EndPosition);
		}

		private static int AssignIds(IEnumerable<PdfIndirectObject> addedObjects, IEnumerable<PdfIndirectObject> removedObjects, PdfFileSection section, PdfSaveOptions options, out int previousFreeObjectNumber)
		{
			// Table sections never compress, so every new object may take a reused id; in stream
			// sections only objects with CanReuseId may.
			bool canObjectsCompress = section.CrossReferenceType != PdfCrossReferenceType.Table;

			// UseFreeUnreachableObjects
			if(options.UseFreeUnreachableObjects)
			{
				// Objects are paired in order until either sequence runs out. For example, three
				// new objects and two removed ones give the first two the removed ids.
				PdfFileIncrementalWriteBuilder.AssignRemovedObjectsIds(addedObjects.Where(obj => obj.IsNew && (!canObjectsCompress || obj.CanReuseId)), PdfFileIncrementalWriteBuilder.GetRemovedReusableObjects(removedObjects));
			}
			// UseFreeCrossReferenceEntries
			previousFreeObjectNumber = options.UseFreeCrossReferenceEntries ? PdfFileIncrementalWriteBuilder.AssignPreviousFreeEntriesIds(addedObjects.Where(obj => obj.IsNew && (!canObjectsCompress || obj.CanReuseId)), section.PreviousSection.GetFreeReusableFileObjectIds()) : -1;

			// UseUndefinedObjectNumbers
			if(options.UseUndefinedObjectNumbers)
			{
				PdfFileIncrementalWriteBuilder.AssignUndefinedObjectNumbers(addedObjects.Where(obj => obj.IsNew), section.PreviousSection.GetUndefinedObjectNumbers());
			}

			// Remaining new objects are numbered from the previous section's Size. The returned
			// value becomes the section's last file object index.
			return PdfFileWriteBuilder.AssignNewObjectNumbers(addedObjects.Where(obj => obj.IsNew), section.PreviousSection.Size);
		}

		private static IEnumerable<PdfIndirectObject> GetRemovedReusableObjects(IEnumerable<PdfIndirectObject> removedObjects)
		{
			// Objects whose generation number is 65534 or higher are excluded from reuse.
			return removedObjects.Where(obj => obj.Id.GenerationNumber < 65534);
		}

		private static void AssignRemovedObjectsIds(IEnumerable<PdfIndirectObject> addedObjects, IEnumerable<PdfIndirectObject> removedObjects)
		{
			using var enumerator1 = addedObjects.GetEnumerator();
			using var enumerator2 = removedObjects.GetEnumerator();
			while(enumerator1.MoveNext() && enumerator2.MoveNext())
			{
				var freeObj = enumerator1.Current;
				var removedObj = enumerator2.Current;

				removedObj.RootFileObjects!.MoveFreeId(removedObj, freeObj);
			}
		}

		private static int AssignPreviousFreeEntriesIds(IEnumerable<PdfIndirectObject> addedObjects, IEnumerable<PdfFileObjectIdentifier> freeFileObjectIds)
		{
			int nextFreeObjectNumber = -1;

			using var enumerator1 = addedObjects.GetEnumerator();
			using var enumerator2 = freeFileObjectIds.GetEnumerator();
			while(enumerator1.MoveNext() && enumerator2.MoveNext())
			{
				var obj = enumerator1.Current;
				var prevFree = enumerator2.Current;

				// The last value kept is the link that the new free list continues from.
				nextFreeObjectNumber = prevFree.NextFreeObjectNumber;

				// The entry is reset before the object is added under that id.
				prevFree.ResetEntry();
				obj.RootFileObjects!.Add(obj, prevFree);
			}

			return nextFreeObjectNumber;
		}

		private static void AssignUndefinedObjectNumbers(IEnumerable<PdfIndirectObject> addedObjects, IEnumerable<int> objectNumbers)
		{
			using var enumerator1 = addedObjects.GetEnumerator();
			using var enumerator2 = objectNumbers.GetEnumerator();
			while(enumerator1.MoveNext() && enumerator2.MoveNext())
			{
				var obj = enumerator1.Current;
				int objectNumber = enumerator2.Current;

				obj.RootFileObjects!.Add(obj, objectNumber);
			}
		}

		protected PdfFileSection TruncateIfNecessary() => this.ShouldTruncate ? this.Document.FileObjects.FileSection.Truncate() : this.File.LastSection;

		protected PdfIndirectObject? SetTrailerEncryption(PdfFileSection fileSection, out bool isNew)
		{
			var encryptionDictionary = this.File.EncryptionDictionary;
			if(encryptionDictionary != null)
			{
				// The previous trailer's encryption object is reused when it exists. Otherwise the
				// dictionary is cloned into a new indirect object and placed in this section's
				// Encrypt entry, with isNew set so the caller writes it.
				var encryptionObject = fileSection.PreviousSection.Trailer.Encrypt.IndirectParent;
				if(encryptionObject != null)
				{
					isNew = false;
					return encryptionObject;
				}

				isNew = true;
				encryptionObject = PdfIndirectObject.Create(encryptionDictionary.Clone(false));
				fileSection.Trailer.Source[PdfFileTrailer.EncryptEntryInfo] = encryptionObject;
				return encryptionObject;
			}

			isNew = false;
			return null;
		}

		protected sealed override void SetTemporaryReadOnly()
		{
			// Set Changed and Removed, since we could have changed a referenced object whose indirect parent changes also,
			// or if freeing unreachable objects feature is on, a referenced object could be removed and moved to a different collection.
			if(this.HasChangedContent)
			{
				this.RemovedObjects.Execute(obj => obj.SetShallowReadOnly());
				this.ChangedObjects.Execute(obj => obj.SetShallowReadOnly());
				this.AddedObjects.Execute(obj => obj.SetShallowReadOnly());
				this.OtherObjects.Execute(obj => obj.SetShallowReadOnly());
			}
		}

		protected sealed override void ResetTemporaryReadOnly()
		{
			if(this.HasChangedContent)
			{
				this.RemovedObjects.Execute(obj => obj.SetNoneReadOnly());
				// Changed and added objects are validated when released; removed and other objects
				// are only cleared.
				this.ChangedObjects.Execute(obj => obj.SetNoneReadOnlyAndValidate());
				this.AddedObjects.Execute(obj => obj.SetNoneReadOnlyAndValidate());
				this.OtherObjects.Execute(obj => obj.SetNoneReadOnly());
			}
		}

		/// <summary>
		/// Incremental saves create no reader and no header and keep the ones already in the file.
		/// </summary>
		protected sealed override PdfFileReader? CreateReader() => null;

		protected sealed override PdfFileHeader? BuildHeader() => null;
	}
}
