/*
 * Builds a case-insensitive index of named resources from an assembly, drawing on three sources in
 * turn: content files named by assembly attributes and found on disk, keys of two resource sets,
 * and manifest resource names. Each resource set and the index are built lazily, once, under
 * lockObject, using double-checked flags or null checks. When two sources give the same name, the
 * first source wins. FindResource uses the index once it exists; otherwise it scans the same
 * sources in the same order without building the index. Dispose releases the resource manager and
 * closes the invariant set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

internal sealed class AssemblyResourceProvider : ResourceProvider, IDisposable
{
	/// <summary>
	/// Supplies the root key name, used as the fallback base name, and the root context whose
	/// assembly location anchors content-file paths.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AssemblyResolver thisUse;

	/// <summary>
	/// Supplies the preferred resource base name and maps names to resource paths for
	/// GetResourceFiles.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AssemblyIdentity userUse;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Assembly resourceAssembly;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceManager? innerManager;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceSet? resourceSet;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ResourceSet? invariantResourceSet;

	/// <summary>
	/// These flags, not null checks, mark that a lookup was done, so a set that came back null is
	/// cached rather than fetched again on every access.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool resourceSetWasRetrieved;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool invariantResourceSetWasRetrieved;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<string, List<StreamSource>>? embeddedStreams;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object lockObject = new();

	internal AssemblyResourceProvider(AssemblyResolver thisUse, AssemblyIdentity userUse, Assembly resourceAssembly)
	{
		this.thisUse = thisUse;
		this.userUse = userUse;
		this.resourceAssembly = resourceAssembly;
	}

	private string GetResourceBaseName()
	{
		// Falls back to the root key's name only when userUse.GetName() returns null.
		return userUse.GetName() ?? thisUse.GetRootKey().GetName()!;
	}

	internal string GetAssemblyLocation()
	{
		return ResolveAssemblyLocation(resourceAssembly);
	}

	internal ResourceManager GetResourceManager()
	{
		// The outer check skips the lock once the manager exists, and the inner check stops two
		// threads from both creating it. For a base name "App", the manager reads
		// "App.PdfErrorMessages".
		if (innerManager is null)
		{
			lock (lockObject)
			{
				if (innerManager is null)
				{
					innerManager = new ResourceManager(GetResourceBaseName() + "." + "PdfErrorMessages", resourceAssembly);
				}
			}
		}

		return innerManager;
	}

	private ResourceSet? InnerResourceSet
	{
		get
		{
			if (resourceSetWasRetrieved)
				return resourceSet;

			lock (lockObject)
			{
				if (!resourceSetWasRetrieved)
				{
					// GetResourceSet is called with createIfNotExists true and tryParents false,
					// so only the exact neutral culture is read. resourceSet is null only when the
					// culture lookup gives null.
					CultureInfo? neutralCulture = GetNeutralResourcesLanguage(resourceAssembly);
					resourceSet = neutralCulture is null ? null : GetResourceManager().GetResourceSet(neutralCulture, true, false);

					resourceSetWasRetrieved = true;
				}
			}

			return resourceSet;
		}
	}

	internal ResourceSet GetInvariantResourceSet()
	{
		if (invariantResourceSetWasRetrieved)
			return invariantResourceSet!;

		lock (lockObject)
		{
			if (!invariantResourceSetWasRetrieved)
			{
				// This manager is not stored, so only its set is kept, and Dispose closes that set
				// directly.
				var resourceManager = new ResourceManager(GetResourceBaseName() + "." + "InvariantErrorMessages", resourceAssembly);
				invariantResourceSet = resourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false);

				invariantResourceSetWasRetrieved = true;
			}
		}

		return invariantResourceSet!;
	}

	private Dictionary<string, List<StreamSource>> Entries
	{
		get
		{
			if (embeddedStreams is null)
			{
				lock (lockObject)
				{
					if (embeddedStreams is null)
					{
						// The loops run in precedence order. The ContainsKey guards keep later
						// sources from overwriting a name, and they also stop PackageCreateEntry's
						// Add from throwing on a duplicate key.
						var entries = new Dictionary<string, List<StreamSource>>(StringComparer.OrdinalIgnoreCase);

						foreach (var r in GetResourceNames())
						{
							if (IsValidName(r) && !entries.ContainsKey(r))
								PackageCreateEntry(entries, r, new LinkedFileSource(thisUse, userUse, r));
						}

						foreach (var kvp in GetResourceSetEntries())
						{
							if (IsValidName(kvp.Key) && !entries.ContainsKey(kvp.Key))
								PackageCreateEntry(entries, kvp.Key, new EmbeddedResourceStream(thisUse, userUse, kvp.Key, kvp.Value));
						}

						foreach (var kvp in GetManifestEntries())
						{
							if (IsValidName(kvp.Key) && !entries.ContainsKey(kvp.Key))
								PackageCreateEntry(entries, kvp.Key, new EmbeddedResource(thisUse, userUse, kvp.Value));
						}

						// The dictionary is published only after it is fully built, so the
						// unlocked null check in FindResource or here never sees a half-filled
						// index.
						embeddedStreams = entries;
					}
				}
			}

			return embeddedStreams;
		}
	}

	internal override ResourceSequence GetResourceFiles(string name)
	{
		Uri uri = PackUriHelpers.CreateRelativeUri(userUse.ToResourcePath(name));
		// An unknown name gives an empty list rather than null, so callers can enumerate the
		// result without a check.
		IList<StreamSource> entries = Entries.TryGetValue(name, out var list) ? list : EmptyList<StreamSource>.GetInstance();
		return new ResourceSequence(uri, entries);
	}

	internal override StreamSource? FindResource(string name)
	{
		if (!IsValidName(name))
			return null;

		if (embeddedStreams is not null)
		{
			// A key holding zero entries, or more than one, yields null. Directory keys with
			// several entries therefore cannot be opened as a single resource.
			if (!embeddedStreams.TryGetValue(name, out var list) || list.Count != 1)
				return null;

			return list[0];
		}

		// Scans in the same source order as the index build, so the result matches what the index
		// would hold, without the cost of building it.
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;

		foreach (string resourceName in GetResourceNames())
		{
			if (comparer.Equals(resourceName, name))
				return new LinkedFileSource(thisUse, userUse, resourceName);
		}

		foreach (var kvp in GetResourceSetEntries())
		{
			if (comparer.Equals(kvp.Key, name))
				return new EmbeddedResourceStream(thisUse, userUse, kvp.Key, kvp.Value);
		}

		foreach (var kvp in GetManifestEntries())
		{
			if (comparer.Equals(kvp.Key, name))
				return new EmbeddedResource(thisUse, userUse, kvp.Value);
		}

		return null;
	}

	internal Stream? OpenManifestResource(string resourceName)
	{
		return resourceAssembly.GetManifestResourceStream(resourceName);
	}

	private IEnumerable<string> GetResourceNames()
	{
		string? prefix = thisUse.GetRootContext().GetAssemblyLocation();
		// If the root context has no assembly location, no content-file names are produced.
		if (string.IsNullOrEmpty(prefix))
			yield break;

		var baseUri = new Uri(prefix);

		var attributes = Attribute.GetCustomAttributes(resourceAssembly);

		foreach (var attribute in attributes)
		{
			string name = PackageGetAttributeName(attribute)!;
			if (name is null)
				continue;

			string location = new Uri(baseUri, name).LocalPath;

			if (File.Exists(location))
			{
				yield return name;
			}
			else if (Directory.Exists(location))
			{
				// Only the top-level files are listed, with no recursion. Each is named by
				// appending its file name to the attribute name, so "data/" plus "x.txt" becomes
				// "data/x.txt".
				var filePaths = Directory.GetFiles(location);

				foreach (string filePath in filePaths)
				{
					yield return name + Path.GetFileName(filePath);
				}
			}
		};
	}

	private IEnumerable<KeyValuePair<string, bool>> GetResourceSetEntries()
	{
		if (InnerResourceSet is ResourceSet innerResourceSet)
		{
			// The bool tells which set a key came from: true for the neutral-culture set, false
			// for the invariant set.
			foreach (DictionaryEntry dictionaryEntry in innerResourceSet)
			{
				if (dictionaryEntry.Key is string resourceKey)
					yield return new KeyValuePair<string, bool>(resourceKey, true);
			}
		}

		if (GetInvariantResourceSet() is ResourceSet invariantResourceSet)
		{
			foreach (DictionaryEntry dictionaryEntry in invariantResourceSet)
			{
				if (dictionaryEntry.Key is string resourceKey)
					yield return new KeyValuePair<string, bool>(resourceKey, false);
			}
		}
	}

	private IEnumerable<KeyValuePair<string, string>> GetManifestEntries()
	{
		string basename = GetResourceBaseName();

		foreach (string resourceName in resourceAssembly.GetManifestResourceNames())
		{
			// The key is the name mapped against the base name and is what gets looked up. The
			// value is the raw manifest name, used to open the stream.
			yield return new KeyValuePair<string, string>(EmbeddedResource.ToResourceName(resourceName, basename), resourceName);
		}
	}

	private static void PackageCreateEntry(Dictionary<string, List<StreamSource>> PackageGetResourceAndInternalLibrary, string name, ResourceEntry contat)
	{
		// The directory key is everything up to and including the last '/'. "img/a.png" goes under
		// "img/", and "a.png" goes under the empty string. Each resource is also stored alone
		// under its full name.
		int directoryIndex = name.LastIndexOf('/');
		string directoryName = directoryIndex == -1 ? string.Empty : name.Substring(0, directoryIndex + 1);

		if (!PackageGetResourceAndInternalLibrary.TryGetValue(directoryName, out var directory))
			PackageGetResourceAndInternalLibrary.Add(directoryName, directory = new List<StreamSource>(1));

		directory.Add((StreamSource)contat);
		PackageGetResourceAndInternalLibrary.Add(name, new List<StreamSource>(1) { (StreamSource)contat });
	}

	private static string? PackageGetAttributeName(Attribute attribute)
	{
		// Tries three ways in turn: the content-file interface, the WPF helper when WPF is
		// available, and finally reflection on an attribute with a specific type name and a string
		// property.
		if (attribute is IAssociatedContentFile associatedContentFile)
			return associatedContentFile.GetContentFilePath();

		if (WpfAvailability.IsAvailable && WpfAvailability.TryGetContentFile(attribute, out string contentFile))
			return contentFile;

		Type attributeType = attribute.GetType();

		if (attributeType.Name != ResourceStrings.ResolveString(1898188346))
			return null;

		PropertyInfo? nameProperty = attributeType.GetProperty(ResourceStrings.ResolveString(1898188367));
		if (nameProperty != null && nameProperty.PropertyType == typeof(string))
			return (string)nameProperty.GetValue(attribute, null);

		return null;
	}

	internal static string ResolveAssemblyLocation(Assembly assembly)
	{
		// Falls back through the assembly location, then the process path, then the first
		// command-line argument made absolute against AppContext.BaseDirectory.
		string? location = assembly.Location;
		if (string.IsNullOrEmpty(location))
			location = Environment.ProcessPath;
		if (string.IsNullOrEmpty(location))
		{
			location = Environment.GetCommandLineArgs()[0];

			if (!string.IsNullOrEmpty(location) && !Path.IsPathRooted(location))
				location = Path.Combine(AppContext.BaseDirectory, location);
		}

		// An absolute location is returned in URI string form. Otherwise, a location with no '/'
		// gets a resolved prefix.
		if (Uri.TryCreate(location, UriKind.Absolute, out var uri))
			return uri.ToString();

		if (location is not null && !location.Contains('/'))
			location = ResourceStrings.ResolveString(1898188397) + location;

		return location!;
	}

	private static CultureInfo? GetNeutralResourcesLanguage(Assembly assembly)
	{
		var attribute = Attribute.GetCustomAttribute(assembly, typeof(NeutralResourcesLanguageAttribute)) as NeutralResourcesLanguageAttribute;
		// With no attribute, the invariant culture is used, so InnerResourceSet reads the
		// invariant culture of PdfErrorMessages.
		if (attribute == null)
			return CultureInfo.InvariantCulture;

		return CultureTable.GetCultureByName(attribute.CultureName);
	}

	void IDisposable.Dispose()
	{
		// Locks so that disposal cannot interleave with lazy creation. resourceSet came from
		// innerManager, so releasing that manager's resources covers it.
		lock (lockObject)
		{
			innerManager?.ReleaseAllResources();
			invariantResourceSet?.Close();
		}
	}
}
