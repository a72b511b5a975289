/*
 * Resolves the application's main assembly once into a static field shared by every instance,
 * which Initialize or SetAssembly can replace, also pushing it into WPF's resource-assembly
 * settings. Each instance takes that assembly's EntryOptions as its identity and builds a root
 * context for it. Plugin and font URIs are split into EntryOptions plus a remaining path and
 * routed through ResolveContext to a cached per-assembly context.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
internal sealed class AssemblyResolver : PathValidator {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static Assembly resolvedAssembly;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly object syncRoot = new object();

	private readonly CappedCache<EntryOptions, idc> contextCache = new CappedCache<EntryOptions, idc>(50, 0, 128, 128, null, null, null);

	private readonly EntryOptions identity;

	private readonly idc rootContext;

	internal AssemblyResolver() {
		Assembly assembly = AssemblyResolver.ResolveAssembly();
		identity = EntryOptions.aixg(assembly);
		rootContext = new idc(this, default(EntryOptions), assembly);
	}

	internal static Assembly ResolveAssembly() {
		if (AssemblyResolver.resolvedAssembly == null) {
			lock (AssemblyResolver.syncRoot) {
				// Rechecked under the lock so that threads racing past the first check resolve
				// only once.
				if (AssemblyResolver.resolvedAssembly == null) {
					Assembly assembly = Assembly.GetEntryAssembly();
					int i;
					bool isHosted = false;
					if (assembly != null) {
						AssemblyName assemblyName = new AssemblyName(assembly.FullName);
						// An entry assembly whose name ends with either string-table suffix counts
						// as hosted and is replaced by the search below.
						isHosted = assemblyName.Name.EndsWith(StringTable.bvwc(-1061014616), StringComparison.Ordinal) || assemblyName.Name.EndsWith(StringTable.bvwc(-1061014621), StringComparison.Ordinal);
					}
					if (assembly == null || isHosted) {
						Assembly[] entryAssemblies = (from candidate in AppDomain.CurrentDomain.GetAssemblies()
						where candidate.EntryPoint != null
						select candidate).ToArray<Assembly>();
						if (entryAssemblies.Length == 1 && !isHosted) {
							assembly = entryAssemblies[0];
						}
						else {
							Assembly ownAssembly = typeof(AssemblyResolver).Assembly;
							StackTrace stackTrace = new StackTrace();
							// Frame 0 is this method. The loop takes the first frame whose method
							// and declaring type are non-generic and outside this library; if only
							// this library's frames qualify, the last such one is kept.
							for (i = 1; i < stackTrace.FrameCount; i++) {
								MethodBase method = stackTrace.GetFrame(i).GetMethod();
								Type declaringType = method.DeclaringType;
								if (!method.IsGenericMethod && declaringType != null && !declaringType.IsGenericType) {
									assembly = declaringType.Assembly;
									if (assembly != ownAssembly) {
										break;
									}
								}
							}
							if (assembly == null) {
								assembly = entryAssemblies[0];
							}
						}
					}
					AssemblyResolver.resolvedAssembly = (assembly ?? throw new NullReferenceException());
				}
			}
		}
		return AssemblyResolver.resolvedAssembly;
	}

	internal static void Initialize(Assembly assembly) {
		Guard2.NotNull(assembly, StringTable.bvwc(-1060739002));
		// Permitted only when GetEntryAssembly returns null; otherwise an
		// InvalidOperationException is thrown.
		if (Assembly.GetEntryAssembly() != null) {
			throw new InvalidOperationException(RangeFormatter.bqld(StringTable.bvwc(-1061014606), StringTable.bvwc(-1061014636)));
		}
		AssemblyResolver.SetAssembly(assembly);
	}

	internal static string GetRootName() {
		return idc.bsja(AssemblyResolver.ResolveAssembly());
	}

	internal static void SetAssembly(Assembly assembly) {
		lock (AssemblyResolver.syncRoot) {
			AssemblyResolver.resolvedAssembly = assembly;
			// With rendering support the WPF settings are updated at once; otherwise, if fallback
			// is allowed, the update goes through ComputeBase.bnyi; with neither, only the static
			// field changes.
			if (WpfSupport.IsRenderingSupported()) {
				AssemblyResolver.ApplyResourceAssembly(assembly);
			}
			else if (WpfSupport.AllowFallback()) {
				ComputeBase.bnyi<Assembly>(new Action<Assembly>(AssemblyResolver.ApplyResourceAssembly), assembly, false);
			}
		}
	}

	private static void ApplyResourceAssembly(Assembly assembly) {
		// The public setter is used only while no resource assembly is set; after that, the
		// same-named non-public static field is overwritten by reflection on both Application and
		// BaseUriHelper, so both see the new assembly.
		if (System.Windows.Application.ResourceAssembly == null) {
			System.Windows.Application.ResourceAssembly = assembly;
			return;
		}
		typeof(System.Windows.Application).GetField(StringTable.bvwc(-1061014541), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, assembly);
		Type helperType = typeof(System.Windows.Navigation.BaseUriHelper);
		helperType.GetField(StringTable.bvwc(-1061014541), BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, assembly);
	}

	internal EntryOptions GetIdentity() {
		return identity;
	}

	internal idc GetRootContext() {
		return rootContext;
	}

	/// <summary>
	/// Splits the URI into an EntryOptions key and the rest, then asks the matching context; when
	/// there is no context the result is null.
	/// </summary>
	internal override PluginSource __n1b56a2313027eb02822dc893(string uri) {
		string packageUri;
		return ResolveContext(EntryOptions.aixh(uri, out packageUri), null)?.__n1b56a2313027eb02822dc893(packageUri);
	}

	internal override FontSource __n4e8ef29594cd8809c46546da(string uri) {
		string packageUri;
		return ResolveContext(EntryOptions.aixh(uri, out packageUri), null)?.__n4e8ef29594cd8809c46546da(packageUri);
	}
	/// <summary>
	/// Keys for which aixf is true go to the root context. Otherwise the cache factory loads the
	/// assembly from the key when none is passed and maps it to root if its identity matches. When
	/// the key differs from the assembly's own EntryOptions, it re-resolves under those, so variant
	/// keys for one assembly share a context. Non-fatal failures give null.
	/// </summary>
	internal idc ResolveContext(EntryOptions options, Assembly assembly) {
		if (options.aixf()) {
			return GetRootContext();
		}
		return contextCache.GetOrAdd<Assembly>(options, new Func<EntryOptions, Assembly, idc>((EntryOptions key, Assembly candidate) => {
			try {
				if (candidate == null) {
					candidate = key.aixj();
				}
				EntryOptions resolved = EntryOptions.aixg(candidate);
				if (resolved.Equals(GetIdentity())) {
					return GetRootContext();
				}
				if (!key.Equals(resolved)) {
					return ResolveContext(resolved, candidate);
				}
				return new idc(this, resolved, candidate);
			} catch (Exception ex) when (!ExceptionExtensions.IsFatal(ex)) {
				return null;
			}
		}), assembly);
	}
}
