/*
 * Identifies a package resource by a path resolved against a fixed base URI, and gives it two
 * lazily created views over its data. The file view streams the raw content of the ResourceSource
 * given at construction, and loads font metadata and per-slot cmap tables on demand. The data view
 * serves bytes produced from that metadata with its settings, family and mappings. When that
 * output is empty, it falls back to the raw stream. Byte-array content is named from a shared
 * counter. Two PackageUri values are equal when their path text matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed partial class PackageUri : Uri, IEquatable<PackageUri>
{
	private sealed class ByteArrayUri : ResourceSource
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static int s_counter = 0;

		private readonly byte[] _content;

		internal ByteArrayUri(byte[] content)
		{
			_content = content;
		}

		internal static string NextUniqueName(bool accessSafe)
		{
			// Interlocked.Increment gives each call a distinct number even across threads, so
			// byte-array packages get different paths until the counter wraps. The flag only
			// chooses which suffix string is appended.
			return ResourceStrings.GetString(-1865151426) + Interlocked.Increment(ref s_counter).ToString() + (accessSafe ? ResourceStrings.GetString(-1865260581) : ResourceStrings.GetString(-1865260586));
		}

		[SpecialName]
		internal override Uri GetUri()
		{
			// Name, URI and the date member all throw NotSupportedException, so callers of a
			// byte-array source must use OpenStream.
			throw new NotSupportedException();
		}

		[SpecialName]
		internal override string GetName()
		{
			throw new NotSupportedException();
		}

		[SpecialName]
		internal override DateTime __n6ea531eabe4618f94b39d4db()
		{
			throw new NotSupportedException();
		}

		internal override Stream OpenStream()
		{
			return new MemoryStream(_content, writable: false);
		}
	}

	internal partial class ResourceUri : ResourceSource
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedResult<FontFile> _metadata;

		private readonly PackageUri _owner;

		internal ResourceUri(PackageUri linkUri)
		{
			_owner = linkUri;
		}

		internal PackageUri GetOwner()
		{
			return _owner;
		}

		[SpecialName]
		internal sealed override Uri GetUri()
		{
			return GetOwner();
		}

		[SpecialName]
		internal sealed override string GetName()
		{
			// Only the extension of the path text is returned; for example, "fonts/a.ttf" gives
			// ".ttf".
			return Path.GetExtension(GetOwner().GetPathText());
		}

		[SpecialName]
		internal sealed override DateTime __n6ea531eabe4618f94b39d4db()
		{
			return GetOwner()._source.__n6ea531eabe4618f94b39d4db();
		}

		internal FontFile GetMetadata()
		{
			if (!_metadata.bmfx())
			{
				_metadata = (CachedResult<FontFile>)LoadMetadata();
			}
			return (FontFile)_metadata;
		}

		private CmapTable[] GetCmapTables()
		{
			// The four-slot array is built on the first call and kept in uln, so later lookups
			// reuse it.
			return uln ?? (uln = LoadCmapTables(this));
		}

		internal CmapTable GetItem(FontSimulation wellKnownPart)
		{
			// The enum value is used directly as the array index, so it must lie between 0 and 3.
			// An empty slot is filled only when the metadata loads and reports a subset. The new
			// table is stored back, so later calls return the same instance; otherwise null is
			// returned.
			int index = (int)wellKnownPart;
			CmapTable table = GetCmapTables()[index];
			if (table == null)
			{
				FontFile fontFile = GetMetadata();
				if (fontFile != null && fontFile.IsSubset())
				{
					uln[index] = (table = new CmapTable(new auq(GetUri(), wellKnownPart), -1, (FontNameSource)fontFile));
				}
			}
			return table;
		}

		internal override Stream OpenStream()
		{
			return GetOwner()._source.OpenStream();
		}

		internal virtual void CopyContentTo(Stream targetStream)
		{
			using (Stream stream = OpenStream())
			{
				stream.CopyTo(targetStream);
			}
		}

		private protected virtual FontFile LoadMetadata()
		{
			try
			{
				// Exceptions for which ExceptionFilter.aptm returns true are rethrown with their
				// original stack. Any other exception makes the metadata null instead of failing.
				return HandlerRegistry.CreateFor(this);
			}
			catch (Exception ex)
			{
				if (ExceptionFilter.aptm(ex))
				{
					throw;
				}
				return null;
			}
		}

		private static CmapTable[] LoadCmapTables(ResourceSource packageProvider)
		{
			buw collections = new buw(new ResolvedTypeInfo[1]
			{
				new ResolvedTypeInfo(packageProvider.GetUri(), new ResourceSource[1] { packageProvider })
			});
			// Tables are placed in slots by the value each one reports. Only the first collection
			// is read, and slots it does not fill stay null.
			CmapTable[] array = new CmapTable[4];
			if (collections.Count > 0)
			{
				buw.bux enumerator = collections.afsf();
				try
				{
					if (enumerator.MoveNext())
					{
						FontCollection collection = enumerator.Current;
						if (!collection.__ne4c9f39985a42c116d745629())
						{
							foreach (CmapTable table in collection.apma())
							{
								array[(int)table.mjk().ysn()] = table;
							}
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			return array;
		}
	}

	internal sealed class MappedResourceUri : ResourceUri
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] _content;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ISettingsSource _settings;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private FontFamily _metadataInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerable<KeyValuePair<int, int>> _mappings;

		internal MappedResourceUri(PackageUri link)
			: base(link)
		{
			// Creating the data view marks the owning package as ready.
			link.SetReady(true);
		}

		internal ISettingsSource Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}

		internal FontFamily GetMetadataInfo()
		{
			return _metadataInfo;
		}

		internal void SetMetadataInfo(FontFamily value)
		{
			_metadataInfo = value;
		}

		internal IEnumerable<KeyValuePair<int, int>> Mappings
		{
			get
			{
				return _mappings;
			}
			set
			{
				_mappings = value;
			}
		}

		private byte[] GetContent()
		{
			if (_content == null)
			{
				// The bytes are built once from the file view's metadata and the settings, family
				// and mappings current at that moment. Later changes to those do not alter the
				// cached bytes; ResetDataView lets the next GetDataView start again.
				_content = CreateContent(GetOwner().GetFileView().GetMetadata(), _settings, _metadataInfo, _mappings);
			}
			return _content;
		}

		internal override Stream OpenStream()
		{
			byte[] array = GetContent();
			// An empty array means the metadata was neither an ElementLink nor a
			// TrueTypeFontCollection, or that the conversion produced nothing. In that case the
			// owner's raw stream is used.
			if (array.Length != 0)
			{
				return new MemoryStream(array, writable: false);
			}
			return base.OpenStream();
		}

		internal override void CopyContentTo(Stream targetStream)
		{
			byte[] array = GetContent();
			if (array.Length != 0)
			{
				BigEndianReader2.axkf(targetStream, array);
			}
			else
			{
				base.CopyContentTo(targetStream);
			}
		}

		private static byte[] CreateContent(FontFile resource, ISettingsSource modification, FontFamily encryptionSource, IEnumerable<KeyValuePair<int, int>> alternateObjectNumbers)
		{
			ElementLink elementLink = resource as ElementLink;
			if (elementLink != null)
			{
				return elementLink.cvfl(modification, encryptionSource, alternateObjectNumbers);
			}
			TrueTypeFontCollection fontCollection = resource as TrueTypeFontCollection;
			if (fontCollection != null)
			{
				return fontCollection[0].cvfl(modification, encryptionSource, alternateObjectNumbers);
			}
			return Array.Empty<byte>();
		}

		private protected override FontFile LoadMetadata()
		{
			if (_content == null)
			{
				_content = CreateContent(GetOwner().GetFileView().GetMetadata(), _settings, _metadataInfo, _mappings);
			}
			return base.LoadMetadata();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string _pathText;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool _isReady;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceSource _source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceUri _fileView;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MappedResourceUri _dataView;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Uri BaseUri = UriHelper2.BuildUri(ResourceStrings.GetString(-1865151445));

	internal PackageUri(string filePath, ResourceSource whenLoaded)
		: base(UriHelper2.BuildUri(BaseUri, filePath, null))
	{
		_pathText = filePath;
		_source = whenLoaded;
	}

	internal PackageUri(byte[] content)
		: this(ByteArrayUri.NextUniqueName(accessSafe: false), new ByteArrayUri(content))
	{
	}

	internal string GetPathText()
	{
		return _pathText;
	}

	internal bool IsReady()
	{
		return _isReady;
	}

	internal void SetReady(bool isAccessSafe)
	{
		_isReady = isAccessSafe;
	}

	internal ResourceUri GetFileView()
	{
		return _fileView ?? (_fileView = new ResourceUri(this));
	}

	internal MappedResourceUri GetDataView()
	{
		return _dataView ?? (_dataView = new MappedResourceUri(this));
	}

	internal void ResetDataView()
	{
		_dataView = null;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// Two PackageUri values compare by path text only. Any other object falls back to Uri
		// equality.
		if (!(obj is PackageUri other))
		{
			return base.Equals(obj);
		}
		return GetPathText() == other.GetPathText();
	}

	public bool Equals(PackageUri other)
	{
		return GetPathText() == other?.GetPathText();
	}
}
