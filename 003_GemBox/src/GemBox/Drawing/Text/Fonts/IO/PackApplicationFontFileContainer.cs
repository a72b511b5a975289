/*
 * Resolves pack-application paths to fonts in assemblies. A process-wide application assembly is
 * found once, or set explicitly, and mirrored into WPF when WPF is present. Each path is split by
 * AssemblyIdentifier into an assembly part and a name; an empty assembly part maps to the
 * application assembly's container, and other identities go through a cache that resolves and
 * loads the assembly and shares one container per actual assembly identity.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace GemBox.Drawing.Text.Fonts.IO {
	internal sealed class PackApplicationFontFileContainer : FontFileContainer {
		
		#region ApplicationAssembly
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly object applicationAssemblyLock = new object();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static Assembly applicationAssembly;
		
		internal static Assembly ApplicationAssembly {
			
			get {
				
				// Checked twice around the lock so that, after the first resolution, reads need no
				// lock.
				if(applicationAssembly == null) {
					lock(applicationAssemblyLock) {
						if(applicationAssembly == null) {
							
							var entryAssembly = Assembly.GetEntryAssembly();
							bool isMonoApp = false;
							
							if(entryAssembly != null) {
								var entryAssemblyName = new AssemblyName(entryAssembly.FullName);
								// Entry assemblies whose names end in ".iOS" or ".Android" are not
								// trusted as the application and go through the search below.
								isMonoApp = entryAssemblyName.Name.EndsWith(".iOS") || entryAssemblyName.Name.EndsWith(".Android");
							}
							
							if(entryAssembly == null | isMonoApp) {
								
								var entryAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where((a) => a.EntryPoint != null).ToArray();
								
								// A single assembly with an entry point is accepted outright,
								// except in the ".iOS" and ".Android" case.
								if(entryAssemblies.Length == 1 && !isMonoApp)
									entryAssembly = entryAssemblies[0];
								
								else {
									var currentAssembly = typeof(PackApplicationFontFileContainer).Assembly;
									var stackTrace = new StackTrace();
									// Walks the stack from the caller outward, skipping frames of
									// generic methods, generic types or methods without a
									// declaring type, and stops at the first assembly other than
									// this library's.
									for(int i = 1; i < stackTrace.FrameCount; i++) {
										var method = stackTrace.GetFrame(i).GetMethod();
										
										var type = method.DeclaringType;
										if(method.IsGenericMethod || type == null || type.IsGenericType)
											continue;
										
										entryAssembly = type.Assembly;
										if(entryAssembly != currentAssembly)
											break;
									}
									
									if(entryAssembly == null)
										entryAssembly = entryAssemblies[0];
								}
							}
							
							// An unresolved application assembly throws here instead of being
							// stored as null.
							applicationAssembly = entryAssembly ?? throw new NullReferenceException();
						}
					}
				}
				
				return applicationAssembly;
			}
			set {
				
				if(value == null)
					throw new ArgumentNullException(nameof(value));
				
				// The setter works only when there is no entry assembly; otherwise the resolved
				// value is fixed.
				if(Assembly.GetEntryAssembly() != null)
					throw new InvalidOperationException(GemBox.Messages.PropertyIsImmutable(nameof(ApplicationAssembly), nameof(PackApplicationFontFileContainer)));
				
				SetApplicationAssembly(value);
			}
		}
		
		internal static string ApplicationAssemblyLocation => AssemblyFontFileContainer.GetAssemblyLocation(ApplicationAssembly);
		
		/// <summary>
		/// The field is set before WPF is synced because SetWpfApplicationAssembly reads
		/// applicationAssembly, not its parameter; both run under the lock.
		/// </summary>
		internal static void SetApplicationAssembly(Assembly value) {
			lock(applicationAssemblyLock) {
				
				applicationAssembly = value;
				
				if(WpfInterop.HasWpf)
					SetWpfApplicationAssembly(value);
			}
		}
		
		private static void SetWpfApplicationAssembly(Assembly value) {
			// When WPF has no resource assembly yet, its public setter is used; once one is set,
			// the private static fields of Application and BaseUriHelper are overwritten by
			// reflection.
			if(System.Windows.Application.ResourceAssembly == null) {
				System.Windows.Application.ResourceAssembly = applicationAssembly;
				return;
			}
			
			typeof(System.Windows.Application).GetField("_resourceAssembly", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, applicationAssembly);
			typeof(System.Windows.Navigation.BaseUriHelper).GetField("_resourceAssembly", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, applicationAssembly);
		}
		
		#endregion
		
		internal AssemblyIdentifier ApplicationAssemblyIdentifier { get; }
		
		internal AssemblyFontFileContainer ApplicationAssemblyFontFileContainer { get; }
		/// <summary>
		/// Cache built with 50 as its size argument, keyed by identifiers that compare ignoring
		/// case.
		/// </summary>
		private readonly GemBox.Caching.ConcurrentCache<AssemblyIdentifier, AssemblyFontFileContainer> assemblyFontFileContainerCache = new GemBox.Caching.ConcurrentCache<AssemblyIdentifier, AssemblyFontFileContainer>(50);
		
		/// <summary>
		/// Reading ApplicationAssembly here can trigger its one-time resolution. The application
		/// container is given the empty identifier, matching what GetAssemblyFontFileContainer maps
		/// to it.
		/// </summary>
		internal PackApplicationFontFileContainer() {
			var assembly = ApplicationAssembly;
			this.ApplicationAssemblyIdentifier = AssemblyIdentifier.FromAssembly(assembly);
			this.ApplicationAssemblyFontFileContainer = new AssemblyFontFileContainer(this, default, assembly);
		}
		
		/// <summary>
		/// Returns null when the path names an assembly that cannot be resolved.
		/// </summary>
		internal override FontDirectory GetFiles(string path) {
			var assemblyIdentifier = AssemblyIdentifier.FromPartComponent(path, out string name);
			var assemblyFontFileContainer = this.GetAssemblyFontFileContainer(assemblyIdentifier);
			
			return assemblyFontFileContainer?.GetFiles(name);
		}
		
		internal override FontFile GetFile(string path) {
			var assemblyIdentifier = AssemblyIdentifier.FromPartComponent(path, out string name);
			var assemblyFontFileContainer = this.GetAssemblyFontFileContainer(assemblyIdentifier);
			
			return assemblyFontFileContainer?.GetFile(name);
		}
		
		/// <summary>
		/// The assembly argument is passed to the cache factory, letting
		/// FindAssemblyFontFileContainer skip loading when the caller already has the assembly.
		/// </summary>
		internal AssemblyFontFileContainer GetAssemblyFontFileContainer(AssemblyIdentifier assemblyIdentifier, Assembly assembly = null) {
			if(assemblyIdentifier.IsEmpty) {
				return this.ApplicationAssemblyFontFileContainer;
			}
			
			return this.assemblyFontFileContainerCache.GetOrAdd(assemblyIdentifier, (ai, al) => this.FindAssemblyFontFileContainer(ai, al), assembly);
		}
		
		private AssemblyFontFileContainer FindAssemblyFontFileContainer(AssemblyIdentifier assemblyIdentifier, Assembly assembly) {
			try {
				if(assembly == null) {
					assembly = assemblyIdentifier.GetLoadedAssembly();
				}
				
				var loadedAssemblyIdentifier = AssemblyIdentifier.FromAssembly(assembly);
				
				// A request that resolves to the application assembly reuses its container instead
				// of creating a second one.
				if(loadedAssemblyIdentifier.Equals(this.ApplicationAssemblyIdentifier)) {
					return this.ApplicationAssemblyFontFileContainer;
				}
				// The recursive call terminates because its identifier is built from the same
				// assembly and therefore equals loadedAssemblyIdentifier.
				if(!assemblyIdentifier.Equals(loadedAssemblyIdentifier)) {
					return this.GetAssemblyFontFileContainer(loadedAssemblyIdentifier, assembly);
				}
				
				return new AssemblyFontFileContainer(this, loadedAssemblyIdentifier, assembly);
			}
			catch(Exception ex) {
				// Non-critical failures, such as an assembly that cannot be loaded, produce null,
				// which GetFiles and GetFile pass on as null.
				if(ex.IsCritical())
					throw;
				
				return null;
			}
		}
		
	}
	
}
