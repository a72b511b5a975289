/*
 * Reports whether the HarfBuzzSharp assembly can be loaded, and calls the native hb_font_set_ptem
 * through two bindings tried in order: libHarfBuzzSharp first, then __Internal. The index of the
 * binding in use is shared across threads and only moves forward, so a binding that once fails
 * with DllNotFoundException is not tried again. IsSupported is computed once, when the class is
 * initialized.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal static class HarfBuzzNative
{
    private static int currentIndex = 0;

    private static readonly SetPtemDelegate[] setPtemFunctions = new SetPtemDelegate[]
    {
        new SetPtemDelegate(FallbackNativeMethods.SetFontPtem),
        new SetPtemDelegate(PrimaryNativeMethods.SetFontPtem)
    };

    public static readonly bool IsSupported = DetectSupport();

    private static bool DetectSupport()
    {
        try
        {
            return CheckAssemblyLoaded();
        }
        catch (System.IO.FileNotFoundException a) when (a.FileName.StartsWith(StringTable.GetLabel(-535394403), StringComparison.Ordinal))
        {
            // Only a missing file whose name starts with the StringTable prefix counts as
            // unsupported; other load failures propagate.
            return false;
        }
    }

    private static bool CheckAssemblyLoaded()
    {
        // Resolving the type fails when the assembly file is missing.
        return typeof(HarfBuzzSharp.Buffer) != null;
    }
    public static bool GetIsSupported() => IsSupported;

    private static class PrimaryNativeMethods
    {
        [DllImport("__Internal", EntryPoint = "hb_font_set_ptem", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFontPtem(IntPtr font, float ptem);
    }

    private static class FallbackNativeMethods
    {
        [DllImport("libHarfBuzzSharp", EntryPoint = "hb_font_set_ptem", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetFontPtem(IntPtr font, float ptem);
    }

    private delegate void SetPtemDelegate(IntPtr font, float ptem);

    public static void ThrowIfUnsupported()
    {
        if (!IsSupported)
        {
            throw new NotSupportedException(StringTable.GetLabel(-535394373))
            {
                HelpLink = StringTable.GetLabel(-535394452)
            };
        }
    }

    public static void SetFontPtemWithFallback(IntPtr font, float ptem)
    {
        int index;
        // Volatile.Read sees the latest index any thread wrote. CompareExchange advances it only
        // if no other thread already did, so two threads that fail at the same time skip one
        // binding, not two.
        while ((index = Volatile.Read(ref currentIndex)) < setPtemFunctions.Length)
        {
            try
            {
                setPtemFunctions[index](font, ptem);
                break;
            }
            catch (DllNotFoundException)
            {
                Interlocked.CompareExchange(ref currentIndex, index + 1, index);
            }
        }
        // Running past the end of the array means every binding failed, and this is reported as a
        // single DllNotFoundException.
        if (currentIndex >= setPtemFunctions.Length)
            throw new DllNotFoundException(StringTable.GetLabel(-535394625));
    }
}
