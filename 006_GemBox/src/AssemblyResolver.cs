/*
 * Finds the application's entry assembly once per process and maps keyed lookups to per-assembly
 * AssemblyResolution contexts. The constructor takes the cached entry assembly and fixes its key
 * and its own context. ResolveFor returns that context for keys where byxf() holds, or for any key
 * whose loaded assembly turns out to be the entry assembly. Every other key goes through a
 * per-instance LRU cache that builds contexts with CreateResolution. The two overridden lookups
 * split a pose string into a key and a remaining segment, then forward the segment to the resolved
 * context.
 */
using System.Linq;

internal sealed class AssemblyResolver : AssemblyResolverBase {
	#region Constructors

	internal AssemblyResolver()
		: base() {
		// The key and context are fixed here, so a later SetEntryAssembly or SetCachedAssembly
		// call changes only resolvers built after it.
		var assembly = ResolveEntryAssembly();
		assemblyKey = AssemblyKey.byxg(assembly);
		assemblyContext = new AssemblyResolution(this, default, assembly);
	}

	#endregion

	#region Public Fields

	/// <summary>
	/// Process-wide and shared by every instance. It stays null until it is first resolved or set,
	/// and it is read outside the lock on the fast path.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static global::System.Reflection.Assembly cachedEntryAssembly;

	#endregion
	#region Internal Methods

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly object syncRoot = new object();

	/// <summary>
	/// Double-checked locking. The outer check skips the lock once a value is cached, and the inner
	/// check keeps a thread that waited on the lock from computing the value a second time.
	/// </summary>
	internal static global::System.Reflection.Assembly ResolveEntryAssembly() {
		if (cachedEntryAssembly == null) {
			lock (syncRoot) {
				if (cachedEntryAssembly == null) {
					var entryAssembly = global::System.Reflection.Assembly.GetEntryAssembly();

					var hasEntryAssemblyTestName = false;
					if (entryAssembly != null) {
						var entryAssemblyName = new global::System.Reflection.AssemblyName(entryAssembly.FullName);
						// The simple name is compared ordinally against two suffixes from the
						// resource table. A match forces the fallback search even though the
						// runtime reported an entry assembly.
						hasEntryAssemblyTestName = entryAssemblyName.Name.EndsWith(ResourceStrings.GetString(-1865146802), global::System.StringComparison.Ordinal) ||
												   entryAssemblyName.Name.EndsWith(ResourceStrings.GetString(-1865146701), global::System.StringComparison.Ordinal);
					}

					if (entryAssembly == null || hasEntryAssemblyTestName) {
						var assemblyWithEntryPoint = global::System.AppDomain.CurrentDomain.GetAssemblies()
							.Where(candidate => candidate.EntryPoint != null).ToArray();

						// One loaded assembly with an entry point is used directly only if no
						// suffix matched. Zero, several, or a suffix match lead to the stack walk.
						if (assemblyWithEntryPoint.Length == 1 && !hasEntryAssemblyTestName)
							entryAssembly = assemblyWithEntryPoint[0];
						else {
							var libraryAssembly = typeof(AssemblyResolver).Assembly;
							var stackTrace = new global::System.Diagnostics.StackTrace();
							int i;

							// Starts at frame 1 to skip this method. For each frame of a
							// non-generic method on a non-generic type, it records the declaring
							// assembly and stops at the first one that is not this library. If
							// every such frame belongs to this library, the library itself is what
							// remains.
							for (i = 1; i < stackTrace.FrameCount; i++) {
								var frameMethod = stackTrace.GetFrame(i).GetMethod();
								var declaringType = frameMethod.DeclaringType;

								if (!frameMethod.IsGenericMethod && declaringType != null && !declaringType.IsGenericType) {
									entryAssembly = declaringType.Assembly;

									if (entryAssembly != libraryAssembly)
										break;
								}
							}

							// If nothing was found, the first assembly with an entry point is
							// used; when there is none, this indexing throws.
							if (entryAssembly == null)
								entryAssembly = assemblyWithEntryPoint[0];
						}
					}

					// A null result throws instead of being cached, so the field never holds null
					// after this block.
					cachedEntryAssembly = entryAssembly ?? throw new global::System.NullReferenceException();
				}
			}
		}

		return cachedEntryAssembly;
	}

	/// <summary>
	/// Only allowed while the runtime has no entry assembly of its own; otherwise it throws
	/// InvalidOperationException. It replaces any value already resolved.
	/// </summary>
	internal static void SetEntryAssembly(global::System.Reflection.Assembly executingAssembly) {
		ArgumentValidator.NotNull(executingAssembly, ResourceStrings.GetString(-1865273197));

		if (global::System.Reflection.Assembly.GetEntryAssembly() != null)
			throw new global::System.InvalidOperationException(StringFormatter.amet(ResourceStrings.GetString(-1865146716), ResourceStrings.GetString(-1865146726)));

		SetCachedAssembly(executingAssembly);
	}


	internal static string GetAssemblyText()
		=> AssemblyResolution.copb(ResolveEntryAssembly());

	/// <summary>
	/// The lock orders this write against the resolution block. If that block runs afterwards, it
	/// sees a non-null value and keeps it.
	/// </summary>
	internal static void SetCachedAssembly(global::System.Reflection.Assembly assembly) {
		lock (syncRoot)
			cachedEntryAssembly = assembly;
	}

	internal AssemblyKey GetAssemblyKey()
		=> assemblyKey;

	internal AssemblyResolution GetAssemblyContext()
		=> assemblyContext;

	/// <summary>
	/// AssemblyKey.byxh splits the pose into a key and the rest. The rest is forwarded to the
	/// context for that key, and the result is null when no context is produced.
	/// </summary>
	internal override ResolvedTypeInfo __n49c106ab25d12b13b301f2c4(string pose) {
		var pointerHandler = ResolveFor(AssemblyKey.byxh(pose, out var newPoseSegment), null);
		return pointerHandler?.__n49c106ab25d12b13b301f2c4(newPoseSegment);
	}

	internal override ResourceSource __nb6c101499d2f76d930bd41b1(string pose) {
		var pointerHandler = ResolveFor(AssemblyKey.byxh(pose, out var newPoseSegment), null);
		return pointerHandler?.__nb6c101499d2f76d930bd41b1(newPoseSegment);
	}

	/// <summary>
	/// Keys where byxf() is true map straight to the entry context without touching the cache.
	/// Others go to cache.boos, with CreateResolution as the factory and the given assembly,
	/// possibly null, passed along to it.
	/// </summary>
	internal AssemblyResolution ResolveFor(AssemblyKey name, global::System.Reflection.Assembly assembly) {
		if (name.byxf())
			return GetAssemblyContext();

		return cache.boos(name, CreateResolution, assembly);
	}

	/// <summary>
	/// When no assembly is given, it is obtained through name.byxj(). The key is then recomputed
	/// from the actual assembly. If the loaded assembly's key differs from the requested one, the
	/// context comes from ResolveFor under the actual key, so both keys end up with the same
	/// context.
	/// </summary>
	private AssemblyResolution CreateResolution(AssemblyKey name, global::System.Reflection.Assembly assembly) {
		try {
			if (assembly == null)
				assembly = name.byxj();

			var currentAssemblyName = AssemblyKey.byxg(assembly);

			if (currentAssemblyName.Equals(GetAssemblyKey()))
				return GetAssemblyContext();

			if (!name.Equals(currentAssemblyName))
				return ResolveFor(currentAssemblyName, assembly);

			return new AssemblyResolution(this, currentAssemblyName, assembly);
		} catch (global::System.Exception ex) {
			// Exceptions that ExceptionFilter.aptm selects are rethrown. Any other exception
			// yields null, which the lookup overrides pass on as a null result.
			if (ExceptionFilter.aptm(ex))
				throw;

			return null;
		}
	}
	#endregion
	#region Fields

	private readonly AssemblyKey assemblyKey;
	private readonly AssemblyResolution assemblyContext;
	/// <summary>
	/// Holds contexts for non-entry assemblies only; the entry assembly's context is kept in
	/// assemblyContext.
	/// </summary>
	private readonly LruCache<AssemblyKey, AssemblyResolution> cache = new LruCache<AssemblyKey, AssemblyResolution>(50, 0, 128, 128, null, null, null);
	#endregion
}
