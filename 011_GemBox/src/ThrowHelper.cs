/*
 * Gathers throw statements for errors raised from many places. Every method throws:
 * ThrowNotSupported throws NotSupportedException and all the others throw ijp. NoInlining keeps
 * each method out of its callers' bodies, so a caller holds only the call. Messages come from
 * StringLookup.ogo unless the caller passes the message or an inner exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

internal static class ThrowHelper {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowWithInner(string message, Exception inner) {
        throw new ijp(message, inner);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowOperationFailed() {
        throw new ijp(StringLookup.ogo(-1326025112));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidFormat() {
        throw new ijp(StringLookup.ogo(-1326025032));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowOutOfRange() {
        throw new ijp(StringLookup.ogo(-1326025014));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowUnexpectedState() {
        throw new ijp(StringLookup.ogo(-1326025445));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowWithMessage(string message) {
        throw new ijp(message);
    }
    /// <summary>
    /// The message is built by placing the name between two fixed strings.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNamedError(string name) {
        throw new ijp(StringLookup.ogo(-1326025421) + name + StringLookup.ogo(-1326025427));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowNotSupported() {
        throw new NotSupportedException(StringLookup.ogo(-1326025406));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowInvalidState() {
        throw new ijp(StringLookup.ogo(-1326025373));
    }
}
