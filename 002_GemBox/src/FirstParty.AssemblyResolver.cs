/*
 * Decides which assembly counts as the application's own, caches it in a static field, and hands
 * out per-assembly resource providers. ResolveAssembly resolves lazily under syncRoot. SetAssembly
 * or SetResolvedAssembly can replace the choice and also push it into WPF's resource assembly.
 * FindType and FindMember parse a name into an assembly identity and a resource path, then query
 * the provider that GetContext returns from rootContext or a bounded cache.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;

internal sealed class AssemblyResolver: cod {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private static readonly object syncRoot = new object();
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private static Assembly resolvedAssembly;
            private readonly AssemblyIdentity rootKey;
            private readonly AssemblyResourceProvider rootContext;
            /// <summary>
            /// Providers keyed by identity, filled lazily through CreateContext.
            /// </summary>
            private readonly BoundedCache<AssemblyIdentity, AssemblyResourceProvider> contexts = new BoundedCache<AssemblyIdentity, AssemblyResourceProvider>(50, 0, 128, 128, null, null, null);

            /// <summary>
            /// rootKey is the real identity of the resolved assembly; CreateContext compares loaded
            /// assemblies against it, so a name that loads the resolved assembly gets rootContext
            /// back.
            /// </summary>
            internal AssemblyResolver() {
                var assembly = ResolveAssembly();
                rootKey = AssemblyIdentity.FromAssembly(assembly);
                rootContext = new AssemblyResourceProvider(this, default(AssemblyIdentity), assembly);
            }

            internal static Assembly ResolveAssembly() {
                // This is double-checked locking. The unlocked test skips the lock once an
                // assembly is set, and the second test stops two threads from both resolving.
                if (resolvedAssembly == null) {
                    lock (syncRoot) {
                        if (resolvedAssembly == null) {
                            var assembly = Assembly.GetEntryAssembly();
                            var isHostProcess = false;
                            if (assembly != null) {
                                var assemblyName = new AssemblyName(assembly.FullName);
                                // Entry assemblies whose name ends with either of two resource
                                // strings are treated as host processes and not taken as the
                                // answer.
                                isHostProcess = assemblyName.Name.EndsWith(ResourceStrings.ResolveString(1898188737), StringComparison.Ordinal) || assemblyName.Name.EndsWith(ResourceStrings.ResolveString(1898188788), StringComparison.Ordinal);
                            }
                            if (assembly == null | isHostProcess) {
                                var candidates = AppDomain.CurrentDomain.GetAssemblies().Where(candidate => candidate.EntryPoint != null).ToArray();
                                // A single loaded assembly with an entry point wins only outside a
                                // host process; otherwise the call stack is searched.
                                if (candidates.Length == 1 && !isHostProcess) {
                                    assembly = candidates[0];
                                } else {
                                    var ownAssembly = typeof(AssemblyResolver).Assembly;
                                    var stackTrace = new StackTrace();
                                    // Frame 0 is this method, so the walk starts at 1. Frames of
                                    // generic methods or generic types, or with no declaring type,
                                    // are skipped, and the first assembly other than this one ends
                                    // the search. If all usable frames belong to this assembly,
                                    // assembly is left equal to it.
                                    for (int frameIndex = 1; frameIndex < stackTrace.FrameCount; frameIndex++) {
                                        var method = stackTrace.GetFrame(frameIndex).GetMethod();
                                        var declaringType = method.DeclaringType;
                                        if (!method.IsGenericMethod && declaringType != null && !declaringType.IsGenericType) {
                                            assembly = declaringType.Assembly;
                                            if (assembly != ownAssembly) {
                                                break;
                                            }
                                        }
                                    }
                                    if (assembly == null) {
                                        assembly = candidates[0];
                                    }
                                }
                            }
                            // A null result raises NullReferenceException instead of caching null.
                            resolvedAssembly = assembly ?? throw new NullReferenceException();
                        }
                    }
                }
                return resolvedAssembly;
            }

            internal static void SetAssembly(Assembly assembly) {
                Guard.ThrowIfNull(assembly, ResourceStrings.ResolveString(1898425893));
                // Replacing the assembly is refused while the process has an entry assembly.
                if (Assembly.GetEntryAssembly() != null) {
                    throw new InvalidOperationException(FormatHelpers.FormatKeyValue(ResourceStrings.ResolveString(1898188779), ResourceStrings.ResolveString(1898187789)));
                }
                SetResolvedAssembly(assembly);
            }

            internal static string GetCurrentPath() {
                return AssemblyResourceProvider.ResolveAssemblyLocation(ResolveAssembly());
            }

            internal static void SetResolvedAssembly(Assembly assembly) {
                lock (syncRoot) {
                    resolvedAssembly = assembly;
                    // The field is assigned under the lock first, so ResolveAssembly sees the new
                    // value even when the WPF update is deferred through ThreadedInvoker.addz or
                    // skipped.
                    if (WpfAvailability.IsRuntimeSupported()) {
                        ApplyResourceAssembly(assembly);
                    } else if (WpfAvailability.AllowFallback()) {
                        ThreadedInvoker.addz(ApplyResourceAssembly, assembly, false);
                    }
                }
            }

            private static void ApplyResourceAssembly(Assembly assembly) {
                // The public setter is used only while no resource assembly is set. After that, a
                // non-public static field, looked up by the same resolved name, is written on
                // Application and BaseUriHelper through reflection.
                if (Application.ResourceAssembly == null) {
                    Application.ResourceAssembly = assembly;
                } else {
                    typeof(Application).GetField(ResourceStrings.ResolveString(1898187812), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, assembly);
                    typeof(BaseUriHelper).GetField(ResourceStrings.ResolveString(1898187812), BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, assembly);
                }
            }

            internal AssemblyIdentity GetRootKey() {
                return rootKey;
            }

            internal AssemblyResourceProvider GetRootContext() {
                return rootContext;
            }

            internal override ResourceSequence FindType(string name) {
                return GetContext(AssemblyIdentity.Parse(name, out var resourcePath), null)?.GetResourceFiles(resourcePath);
            }

            internal override StreamSource FindMember(string name) {
                return GetContext(AssemblyIdentity.Parse(name, out var resourcePath), null)?.FindResource(resourcePath);
            }

            internal AssemblyResourceProvider GetContext(AssemblyIdentity identity, Assembly assembly) {
                // An empty identity means the root assembly and bypasses the cache.
                if (identity.IsEmpty()) {
                    return GetRootContext();
                }
                return contexts.GetOrAdd(identity, CreateContext, assembly);
            }

            private AssemblyResourceProvider CreateContext(AssemblyIdentity identity, Assembly assembly) {
                try {
                    if (assembly == null) {
                        assembly = identity.LoadAssembly();
                    }
                    // A loaded assembly whose real identity differs from the requested one is
                    // looked up again under its real identity, and one matching rootKey gets the
                    // root provider. Non-fatal exceptions yield null, which FindType and
                    // FindMember pass on.
                    var actualIdentity = AssemblyIdentity.FromAssembly(assembly);
                    if (actualIdentity.Equals(GetRootKey())) {
                        return GetRootContext();
                    }
                    if (!identity.Equals(actualIdentity)) {
                        return GetContext(actualIdentity, assembly);
                    }
                    return new AssemblyResourceProvider(this, actualIdentity, assembly);
                } catch (Exception exception) {
                    if (ExceptionExtensions.IsFatal(exception)) {
                        throw;
                    }
                    return null;
                }
            }
        }
