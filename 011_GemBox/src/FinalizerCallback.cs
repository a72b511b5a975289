/*
 * Runs a callback from a finalizer on each garbage collection that finalizes the object, and
 * re-registers the object afterwards while the callback returns true or throws. The target variant
 * reaches its target only through a weak handle, and frees the handle and stops once the target is
 * collected or the callback returns false.
 */
using System;
using System.Diagnostics;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

internal sealed class FinalizerCallback : CriticalFinalizerObject {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Func<bool> callback;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Func<object, bool> targetCallback;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private GCHandle handle;

    private FinalizerCallback(Func<bool> value) {

        callback = value;
    }

    private FinalizerCallback(Func<object, bool> value, object target) {

        targetCallback = value;
        handle = GCHandle.Alloc(target, GCHandleType.Weak);
    }

    ~FinalizerCallback() {

        if (handle.IsAllocated) {

            var reference = handle.Target;

            if (reference == null) {
                handle.Free();
                return;
            }
            
            try {
                if (!targetCallback(reference)) {
                    handle.Free();
                    return;
                }
                
            } catch {
            }
            
        } else {
            
            try {
                if (!callback())
                    return;
                
            } catch {
            }
        }

        GC.ReRegisterForFinalize(this);
    }

    /// <summary>
    /// The new instance is never stored, so it is unreachable at once and the callback first runs
    /// when a later garbage collection finalizes it.
    /// </summary>
    public static void Register(Func<bool> value) => new FinalizerCallback(value);

    public static void Register(Func<object, bool> value, object target) => new FinalizerCallback(value, target);
}
