/*
 * Identifies a resource by its source string, resolved against a shared base address, and gives
 * lazy access to its bytes and font metadata. GetAccessor creates one ResourceAccessor per
 * instance. That accessor reads through the wrapped stream source and caches metadata and
 * per-style font descriptors. GetTransformedAccessor creates a TransformedResource, which serves
 * subset font bytes when they can be built. Instances made from a byte array get a generated
 * source name and read from memory, and equality between instances compares only the source
 * strings.
 */
#pragma warning disable CS0659 // Type overrides Object.Equals(object o) but does not override Object.GetHashCode().

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace GemBox.Spreadsheet
{
	internal sealed partial class PackageUri : Uri, IEquatable<PackageUri?>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Uri baseUri = UriFactory.Create(StringTable.GetLabel(-535394126));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string source;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool resolved;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly StreamSource2 streamSource;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ResourceAccessor? accessor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TransformedResource? transformedAccessor;

		internal PackageUri(string source, StreamSource2 streamSource) : base(UriFactory.Create(baseUri, source, null!)) {
			this.source = source;
			this.streamSource = streamSource;
		}

		/// <summary>
		/// Each call takes a freshly generated name, so separately created byte-array instances
		/// have distinct sources and compare unequal.
		/// </summary>
		internal PackageUri(byte[] data) : this(InlineResource.CreateUniqueUri(false), new InlineResource(data)) {
		}

		internal string GetSource() {
			return source;
		}

		internal bool IsResolved() {
			return resolved;
		}

		internal void SetResolved(bool value) {
			resolved = value;
		}

		internal ResourceAccessor GetAccessor() {
			return accessor ?? (accessor = new ResourceAccessor(this));
		}

		internal TransformedResource GetTransformedAccessor() {
			return transformedAccessor ?? (transformedAccessor = new TransformedResource(this));
		}

		/// <summary>
		/// After this, the next GetTransformedAccessor call builds a new TransformedResource and
		/// marks this instance resolved again. The new resource rebuilds its subset from whatever
		/// settings it is then given.
		/// </summary>
		internal void ClearTransformedAccessor() {
			transformedAccessor = null;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Another PackageUri is equal when the source strings match; any other object falls back
		/// to Uri equality.
		/// </summary>
		public override bool Equals(object? obj) {
			if (obj is not PackageUri other)
				return base.Equals(obj);

			return GetSource() == other.GetSource();
		}

		public bool Equals(PackageUri? other) {
			return GetSource() == other?.GetSource();
		}

		[DefaultMember("Item")]
		internal partial class ResourceAccessor : StreamSource2
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private Optional<ResourceMetadata> metadata;
			private readonly PackageUri owner;

			internal ResourceAccessor(PackageUri owner) {
				this.owner = owner;
			}

			internal PackageUri GetOwner() {
				return owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sealed override Uri GetUri() {
				return GetOwner();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal sealed override string GetName() {
				return System.IO.Path.GetExtension(GetOwner().GetSource());
			}

			/// <summary>
			/// For a byte-array instance this throws NotSupportedException, because InlineResource
			/// supports only OpenStream.
			/// </summary>
			[System.Runtime.CompilerServices.SpecialName]
			internal sealed override DateTime GetLastWriteTime() {
				return GetOwner().streamSource.GetLastWriteTime();
			}

			internal ResourceMetadata GetMetadata() {
				if (!metadata.GetHasValue())
					metadata = (Optional<ResourceMetadata>)LoadMetadata();

				return (ResourceMetadata)metadata;
			}

			private FontDescriptor[]? GetDescriptors() {
				if (descriptors == null)
					descriptors = LoadDescriptors(this);

				return descriptors;
			}

			/// <summary>
			/// Indexes the four-slot descriptor array by the simulation value, so that value must
			/// be 0 to 3. An empty slot is filled from valid metadata with a descriptor linked to
			/// this Uri and simulation, and is kept for later calls.
			/// </summary>
			internal FontDescriptor? GetSlot(FontStyleSimulation simulation) {
				var index = (int)simulation;
				var descriptor = GetDescriptors()[index];

				if (descriptor == null) {
					var resourceMetadata = GetMetadata();

					if (resourceMetadata != null && resourceMetadata.IsValid())
						descriptors[index] = descriptor = new FontDescriptor(new ResourceLink(GetUri(), simulation), -1, resourceMetadata);
				}

				return descriptor;
			}

			internal override Stream OpenStream() {
				return GetOwner().streamSource.OpenStream();
			}

			internal virtual void CopyContentTo(Stream target) {
				using Stream stream = OpenStream();
				stream.CopyTo(target);
			}

			/// <summary>
			/// Non-critical exceptions give null, so a resource that cannot be read yields no
			/// metadata instead of an error. ExceptionHelper.IsCritical decides which exceptions
			/// are rethrown.
			/// </summary>
			private protected virtual ResourceMetadata? LoadMetadata() {
				try {
					return MetadataLoader.Load(this);
				} catch (Exception exception) {
					if (ExceptionHelper.IsCritical(exception))
						throw;

					return null;
				}
			}

			/// <summary>
			/// Slots are indexed by each descriptor's link kind, so a later descriptor of the same
			/// kind replaces an earlier one, and kinds never seen stay null. Elements are read in
			/// order up to the first whose IsFormula is true; that element and all later ones are
			/// skipped.
			/// </summary>
			private static FontDescriptor[] LoadDescriptors(StreamSource2 source) {
				SlotEnumerable slots = new(new SlotSource[1] {
					new SlotSource(source.GetUri(), new StreamSource2[1] {
						source
					})
				});
				FontDescriptor[] array = new FontDescriptor[4];
				if (slots.Count > 0) {
					using (SlotEnumerable.Enumerator enumerator = slots.CreateEnumerator()) {
						ElementBase2 current;
						int index;
						while (enumerator.MoveNext()) {
							current = enumerator.Current;
							if (!current.IsFormula()) {
								foreach (FontDescriptor descriptor in current.GetChildCollection()) {
									index = (int)descriptor.GetLink().GetKind();
									array[index] = descriptor;
								}

								continue;
							}

							break;
						}
					}
				}

				return array;
			}
		}

		private sealed class InlineResource : StreamSource2
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private static int counter;
			private readonly byte[] data;

			internal InlineResource(byte[] data) {
				this.data = data;
			}

			/// <summary>
			/// Interlocked.Increment gives each call its own number, even across threads; alternate
			/// only chooses which suffix is appended.
			/// </summary>
			internal static string CreateUniqueUri(bool alternate) {
				return StringTable.GetLabel(-535394161) + System.Threading.Interlocked.Increment(ref counter) + (alternate ? StringTable.GetLabel(-535605398) : StringTable.GetLabel(-535605377));
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override Uri GetUri() {
				throw new NotSupportedException();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override string GetName() {
				throw new NotSupportedException();
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal override DateTime GetLastWriteTime() {
				throw new NotSupportedException();
			}

			internal override Stream OpenStream() {
				// The non-writable MemoryStream reads the array in place, so later changes to the
				// array change what is read.
				return new MemoryStream(data, false);
			}
		}

		/// <summary>
		/// Serves a font subset built from the owner's full metadata. RenderOptions, the render
		/// context and Pairs must be set before the first read or metadata load, because the subset
		/// is built once and then cached.
		/// </summary>
		internal sealed class TransformedResource : ResourceAccessor
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private byte[]? subsetData;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private IFieldSettings renderOptions;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private FontDataKind dataKind;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private IEnumerable<KeyValuePair<int, int>> pairs;

			internal TransformedResource(PackageUri owner) : base(owner) {
				owner.SetResolved(true);
			}

			internal IFieldSettings RenderOptions {
				get => renderOptions;
				set => renderOptions = value;
			}

			internal FontDataKind GetRenderContext() {
				return dataKind;
			}

			internal void SetRenderContext(FontDataKind value) {
				dataKind = value;
			}

			internal IEnumerable<KeyValuePair<int, int>> Pairs {
				get => pairs;
				set => pairs = value;
			}

			/// <summary>
			/// Reads metadata through the owner's plain accessor rather than this one, so the
			/// subset is cut from the full resource.
			/// </summary>
			private byte[] GetSubsetData() {
				if (subsetData == null)
					subsetData = CreateSubsetData(GetOwner().GetAccessor().GetMetadata(), renderOptions, dataKind, pairs);

				return subsetData;
			}

			/// <summary>
			/// An empty subset, as for metadata that is neither OpenTypeFont nor FontCollection,
			/// falls back to the owner's full stream; CopyContentTo follows the same rule.
			/// </summary>
			internal override Stream OpenStream() {
				byte[]? data = GetSubsetData();
				if (data.Length != 0)
					return new MemoryStream(data, false);

				return base.OpenStream();
			}

			internal override void CopyContentTo(Stream target) {
				byte[]? data = GetSubsetData();
				if (data.Length != 0)
					StreamHelper2.WriteBytes(target, data);
				else
					base.CopyContentTo(target);
			}

			/// <summary>
			/// A FontCollection is subset through its first font only.
			/// </summary>
			private static byte[] CreateSubsetData(ResourceMetadata metadata, IFieldSettings options, FontDataKind kind, IEnumerable<KeyValuePair<int, int>> mapping) {
				if (metadata is OpenTypeFont font)
					return font.CreateSubset(options, kind, mapping);

				if (metadata is FontCollection collection)
					return collection[0].CreateSubset(options, kind, mapping);

				return Array.Empty<byte>();
			}

			/// <summary>
			/// Builds the subset before the base loader runs against this accessor, so that load
			/// happens with the subset bytes already cached.
			/// </summary>
			private protected override ResourceMetadata? LoadMetadata() {
				if (subsetData == null)
					subsetData = CreateSubsetData(GetOwner().GetAccessor().GetMetadata(), renderOptions, dataKind, pairs);

				return base.LoadMetadata();
			}
		}
	}
}
