/*
 * Settles one process-wide resource assembly and maps URIs to per-assembly djw contexts, which are
 * used to look up descriptors and font providers by name. ResolveEntryAssembly picks the assembly
 * once and caches it in a static field shared by every instance, and SetCurrentAssembly can
 * replace it and also push it into WPF. Each instance reads that assembly in its constructor to
 * build its default URI and fallback context, so SetCurrentAssembly must run before construction
 * for an instance to see the new value. A lookup turns the name into an ada key and a relative
 * name. GetContextFor then returns either the fallback context or a memoized context built by
 * CreateContext.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;

internal sealed class AssemblyResolver : FontProvider
{
    /// <summary>
    /// Set by ResolveEntryAssembly or SetCurrentAssembly, and written only under syncRoot.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static Assembly resourceAssembly = null;

    /// <summary>
    /// Derived from the resource assembly at construction; CreateContext compares against it
    /// through GetLoadContext and returns the fallback context on a match.
    /// </summary>
    readonly ada defaultUri;

    readonly djw defaultContext;

    /// <summary>
    /// Memoizes djw contexts by ada key, and GetContextFor fills it through CreateContext.
    /// </summary>
    readonly MemoCache<ada, djw> contextCache = new MemoCache<ada, djw>(50, 0, 0x80, 0x80, null, null, null);


    internal AssemblyResolver()
    {
        Assembly asm = ResolveEntryAssembly();
        defaultUri = ada.low(asm);
        defaultContext = new djw(this, default(ada), asm);
    }


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly object syncRoot = new object();

    internal static Assembly ResolveEntryAssembly()
    {
        // Double-checked: the unlocked test skips the lock once a value is cached, and the recheck
        // inside the lock stops a thread that waited from resolving a second time.
        if (resourceAssembly == null)
        {
            lock (syncRoot) // Ensure thread-safety.
            {
                if (resourceAssembly == null)
                {
                    // Try to get EntryAssembly.
                    Assembly assembly = Assembly.GetEntryAssembly();

                    int i;
                    bool isTestHost = false;

                    if (assembly != null)
                    {
                        var assemblyName = new AssemblyName(assembly.FullName);
                        // An entry assembly whose name ends with either resource suffix is treated
                        // as a test host and is not taken as the resource assembly.
                        isTestHost = assemblyName.Name.EndsWith(StringResources.GetString(1104279256), StringComparison.Ordinal) ||
                            assemblyName.Name.EndsWith(StringResources.GetString(1104279245), StringComparison.Ordinal);
                    }

                    if (assembly == null || isTestHost)
                    {
                        // If there's only one assembly with entry point, take it.
                        var entryAssemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.EntryPoint != null).ToArray();
                        // A lone entry-point assembly is accepted only outside a test host. With
                        // none, several, or a test host, the stack is searched instead.
                        if (entryAssemblies.Length == 1 && !isTestHost)
                        {
                            assembly = entryAssemblies[0];
                        }
                        else
                        {
                            var stackTrace = new StackTrace();
                            var ownAssembly = typeof(AssemblyResolver).Assembly;

                            // Find first non-GemBox type in the stack trace.
                            for (i = 1; i < stackTrace.FrameCount; i++)
                            {
                                // The walk starts at frame 1 because frame 0 is this method.
                                var method = stackTrace.GetFrame(i).GetMethod();
                                var declaringType = method.DeclaringType;

                                if (method.IsGenericMethod || declaringType == null || declaringType.IsGenericType)
                                    continue;

                                assembly = declaringType.Assembly;

                                if (assembly == ownAssembly)
                                    continue;

                                break;
                            }

                            if (assembly == null)
                            {
                                // If we're still unsuccessful, simply use first assembly with entry point.
                                assembly = entryAssemblies[0];
                            }
                        }
                    }

                    // Throws instead of caching null, so resourceAssembly stays null and the next
                    // call tries the resolution again.
                    resourceAssembly = assembly ?? throw new NullReferenceException();
                }
            }
        }

        return resourceAssembly;
    }


    internal static void InitializeAssembly(Assembly asm)
    {
        ArgumentGuards.RequireNotNull(asm, StringResources.GetString(1104320761));
        // Manual assignment is allowed only when the runtime reports no entry assembly. Otherwise
        // an InvalidOperationException is thrown with a message built from two resource strings.
        if (Assembly.GetEntryAssembly() != null)
        {
            throw new InvalidOperationException(bfz.rzj(StringResources.GetString(1104279282), StringResources.GetString(1104279060)));
        }

        SetCurrentAssembly(asm);
    }


    /// <summary>
    /// Calls ResolveEntryAssembly, so the first call also runs the resolution.
    /// </summary>
    internal static string GetEntryAssemblyPath() => djw.ageg(ResolveEntryAssembly());

    /// <summary>
    /// Defines which <paramref name="asm"/> is resource assembly and sets it.
    /// </summary>
    internal static void SetCurrentAssembly(Assembly asm)
    {
        // Uses the same lock as ResolveEntryAssembly, so a resolution running at the same time
        // finishes first and the value set here wins.
        lock (syncRoot) // Ensure thread-safety.
        {
            resourceAssembly = asm;

            // WPF is updated directly when qlo() holds. When only qlp() holds,
            // SetWpfResourceAssembly and the assembly are passed to pu.ixu.
            if (ImageSignatureProbe.qlo())
            {
                SetWpfResourceAssembly(asm);
            }
            else if (ImageSignatureProbe.qlp())
            {
                pu.ixu(SetWpfResourceAssembly, asm, false);
            }
        }
    }

    static void SetWpfResourceAssembly(Assembly asm)
    {
        // The public setter is used only while the value is unset. Once it is set, the non-public
        // static field with the same name is overwritten through reflection on both Application
        // and BaseUriHelper.
        if (Application.ResourceAssembly == null)
        {
            Application.ResourceAssembly = asm;
            return;
        }

        const BindingFlags attr = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(Application).GetField(StringResources.GetString(1104279101), attr).SetValue(null, asm);
        typeof(BaseUriHelper).GetField(StringResources.GetString(1104279101), attr).SetValue(null, asm);
    }


    internal ada GetLoadContext() => defaultUri;

    internal djw GetFallbackContext() => defaultContext;

    internal override UriItemCollection ResolveDescriptor(string uriName)
    {
        // ada.lox returns the key and outputs relativeName. A null context makes the result null
        // instead of throwing.
        djw context = GetContextFor(ada.lox(uriName, out string relativeName), null);
        return context?.__ne4e1189e3e34fa65202fd6f8(relativeName);
    }

    internal override FontBase ResolveProvider(string uriName)
    {
        djw context = GetContextFor(ada.lox(uriName, out string relativeName), null);
        return context?.__n15145fae03393f7939c98deb(relativeName);
    }


    internal djw GetContextFor(ada origUri, Assembly resAsm)
    {
        // When lov() holds, the cache is bypassed and the shared fallback context is returned.
        if (origUri.lov())
            return GetFallbackContext();

        return contextCache.afam(origUri, CreateContext, resAsm);
    }

    /// <summary>
    /// When resAsm is null, it comes from the URI. If the assembly's own URI differs from origUri,
    /// the lookup recurses with that URI. The recursion stops because the same assembly then yields
    /// a URI equal to its key.
    /// </summary>
    djw CreateContext(ada origUri, Assembly resAsm)
    {
        try
        {
            if (resAsm == null)
                resAsm = origUri.loz();

            ada assemblyUri = ada.low(resAsm);
            if (assemblyUri.Equals(GetLoadContext()))
                return GetFallbackContext();

            if (!origUri.Equals(assemblyUri))
                return GetContextFor(assemblyUri, resAsm); // Repeat the resolution process for different URI and resource assembly with same URI name.

            return new(this, assemblyUri, resAsm);
        }
        catch (Exception ex)
        {
            // Fatal exceptions propagate. Any other failure returns null, which ResolveDescriptor
            // and ResolveProvider pass on as null.
            if (ExceptionExtensions.IsFatal(ex))
                throw;

            return null;
        }
    }
}
