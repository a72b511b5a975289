/*
 * Derives a 64-bit value from this assembly's identity and keeps it in a process-wide cache that
 * stays encrypted. The inputs are the assembly's public key token, its simple name, the metadata
 * token of LicenseKeyGuard, and a number mixed from the metadata tokens of its nested helper
 * types. GetLicenseKey, Decrypt and Encrypt each first check that the call comes from this
 * assembly, both directly and three stack frames up. If the check fails, GetLicenseKey returns 0,
 * Decrypt returns a fixed value and Encrypt does nothing. The cache is read and filled under a
 * lock on the cache object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class LicenseKeyGuard
{
    #region Private static fields

    // There should be only one lock object because we want to have only 1 value per process.
    private static readonly TeaState cachedState = new TeaState();

    #endregion

    #region Internal methods

    // Computes a value from the identity of this assembly and caches it for the process.
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long GetLicenseKey()
    {
        // Do not run any of this if the code is called from another assembly or if the caller can't be confirmed.
        if (Assembly.GetCallingAssembly() != typeof(LicenseKeyGuard).Assembly || !VerifyCaller())
            return 0L;

        // Zero means "not cached yet". The TeaState constructor encrypts 0, so the first Decrypt
        // yields 0 and starts the computation. A computed result of exactly 0 would be recomputed
        // on every call.
        long result;
        lock (cachedState)
        {
            result = cachedState.Decrypt();

            // Get a cached value whenever possible (to be faster).
            if (result != 0L)
                return result;

            // Cache the value for each process.
            Assembly assembly = Assembly.GetExecutingAssembly();
            List<byte> bytes = new List<byte>();

            // Assembly has to be unique.
            AssemblyName assemblyName;
            // If GetName throws, the same identity is rebuilt by parsing FullName.
            try { assemblyName = assembly.GetName(); }
            catch { assemblyName = new AssemblyName(assembly.FullName); }

            var assemblyNamePublicKeyToken = assemblyName.GetPublicKeyToken();
            // An empty token, as for an unsigned assembly, is treated like a missing one, so in
            // both cases no token bytes are added.
            if (assemblyNamePublicKeyToken != null && assemblyNamePublicKeyToken.Length == 0)
                assemblyNamePublicKeyToken = null;

            if (assemblyNamePublicKeyToken != null)
                bytes.AddRange(assemblyNamePublicKeyToken);

            bytes.AddRange(Encoding.Unicode.GetBytes(assemblyName.Name));

            // Both 32-bit tokens are split into bytes and interleaved in this order: type bits
            // 8–15, constant bits 16–23, type 24–31, constant 0–7, type 16–23, constant 8–15, type
            // 0–7, constant 24–31.
            int typeToken = GetToken(typeof(LicenseKeyGuard));
            int constantToken = ConstantC.ComputeConstantC();
            bytes.Add((byte)(typeToken >> 8));
            bytes.Add((byte)(constantToken >> 16));
            bytes.Add((byte)(typeToken >> 24));
            bytes.Add((byte)constantToken);
            bytes.Add((byte)(typeToken >> 16));
            bytes.Add((byte)(constantToken >> 8));
            bytes.Add((byte)typeToken);
            bytes.Add((byte)(constantToken >> 24));

            // Simple algorithm to hash the bytes into 8 bytes only.
            int bytesLength = bytes.Count;
            ulong hashUlong = 0;
            // Each byte is added to the sum, which is then spread with a shift-add and a
            // shift-xor. For example, a single byte 1 starting from 0 gives 1, then 1 + (1 << 20)
            // = 0x100001, then 0x100001 ^ 0x100 = 0x100101. Each byte in the list is zeroed after
            // use.
            for (int i = 0; i != bytesLength; i++)
            {
                hashUlong += bytes[i];
                hashUlong += hashUlong << 20;
                hashUlong ^= hashUlong >> 12;
                bytes[i] = 0;
            }
            // Three more shift steps mix the accumulated bits once more before the value is
            // reinterpreted as a signed long.
            hashUlong += hashUlong << 6;
            hashUlong ^= hashUlong >> 22;
            hashUlong += hashUlong << 30;
            result = (long)hashUlong;

            // The XOR can be reversed: applying the same constant again gives back the raw hash.
            result ^= -417311886074025434L;

            cachedState.Encrypt(result);
        }
        return result;
    }

    /// <summary>
    /// The extra call frame this wrapper adds is counted by IsCalledFromAssembly. NoInlining on it
    /// and on its callers keeps the frame positions fixed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool VerifyCaller()
    {
        if (!IsCalledFromAssembly())
            return false;

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsCalledFromAssembly()
    {
        // Is the method three frames up declared in this assembly?
        var sf = new System.Diagnostics.StackTrace();
        // Frame 0 is this method, 1 is VerifyCaller and 2 is the method that called VerifyCaller,
        // so frame 3 is that method's caller. A missing frame, method or declaring type fails the
        // check.
        var frame = sf.GetFrame(3);
        MethodBase methodBase = frame == null ? null : frame.GetMethod();
        Type stackMethodDeclaringType = methodBase == null ? null : methodBase.DeclaringType;

        if (stackMethodDeclaringType == typeof(RuntimeMethodHandle))
            return false;

        if (stackMethodDeclaringType == null)
            return false;

        if (stackMethodDeclaringType.Assembly != typeof(LicenseKeyGuard).Assembly)
            return false;

        return true;
    }

    private static int GetToken(Type type)
    {
        return type.MetadataToken;
    }

    #endregion

    #region Nested types

    // Holds the cached value in encrypted form.
    private sealed class TeaState
    {
        /// <summary>
        /// The two 32-bit halves of the encrypted value; only Encrypt writes them.
        /// </summary>
        private int lowWord;
        private int highWord;

        #region Constructors

        internal TeaState()
        {
            this.Encrypt(0L);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Runs Encrypt's 32 rounds in reverse, so Decrypt(Encrypt(v)) returns v. Sum starts at 32
        /// × delta wrapped to 32 bits: −52497008864 + 13 × 2^32 − 2^32 = −957401312, exactly where
        /// Encrypt's sum ends. Each round undoes the high half, steps sum back by delta, then
        /// undoes the low half. The low half is cast to uint so it fills the lower 32 bits without
        /// sign extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long Decrypt()
        {
            if (Assembly.GetCallingAssembly() != typeof(TeaState).Assembly || !LicenseKeyGuard.VerifyCaller())
                return 2918384L;

            int[] key = new int[] { 0x01020304, 0x05060708, 0x090A0B0C, 0x0D0E0F10 };
            int low = this.lowWord;
            int high = this.highWord;
            int sum, i, round;
            // Magic number derived from the golden ratio.
            int delta = -1640531527;
            sum = -957401312;
            for (round = 0; round != 32; round++)
            {
                // Because + binds tighter than ^, this reads ((low << 4 ^ low >> 5) + low) ^ (sum
                // + key[...]). Also, >> on int keeps the sign bit.
                high -= (low << 4 ^ low >> 5) + low ^ sum + key[sum >> 11 & 3];
                sum -= delta;
                low -= (high << 4 ^ high >> 5) + high ^ sum + key[sum & 3];
            }
            // reset protection key variable
            for (i = 0; i != 4; i++)
                key[i] = 0;
            ulong result = unchecked((ulong)high) << 32;
            result |= (uint)low;

            return (long)result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Encrypt(long value)
        {
            // When the check fails nothing is stored, and the previous encrypted value stays in
            // place.
            if (Assembly.GetCallingAssembly() != typeof(TeaState).Assembly || !LicenseKeyGuard.VerifyCaller())
                return;

            int[] key = new int[] { 0x01020304, 0x05060708, 0x090A0B0C, 0x0D0E0F10 };
            int low, high, sum;
            int i, round;
            // Magic number derived from the golden ratio.
            int delta = -1640531527;
            // The value is split into its low and high 32-bit halves. The rounds alternate between
            // them, choosing key[sum & 3] for the low half and key[(sum >> 11) & 3] for the high
            // half.
            low = (int)value;
            high = (int)(value >> 32);
            sum = 0;
            for (round = 0; round != 32; round++)
            {
                low += (high << 4 ^ high >> 5) + high ^ sum + key[sum & 3];
                sum += delta;
                high += (low << 4 ^ low >> 5) + low ^ sum + key[sum >> 11 & 3];
            }
            // reset protection key variable
            for (i = 0; i != 4; i++)
                key[i] = 0;
            this.lowWord = low;
            this.highWord = high;
        }

        #endregion
    }

    /// <summary>
    /// The Compute methods call one another without a cycle: C calls A, A calls D, D calls E and F,
    /// E calls F, and F calls B, which uses tokens only. Every input is a metadata token or a fixed
    /// number, so the result stays fixed for a given compiled assembly but can change when its type
    /// metadata changes.
    /// </summary>
    private sealed class ConstantA
    {
        public ConstantA() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantA()
        {
            return MathOps.MixLeft(GetToken(typeof(ConstantA)), MathOps.MixXor(MathOps.MixRight(GetToken(typeof(ConstantD)), GetToken(typeof(ConstantC))), MathOps.MixXor(GetToken(typeof(ConstantE)) ^ -1158074376, ConstantD.ComputeConstantD())));
        }
    }

    private sealed class ConstantB
    {
        public ConstantB() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantB()
        {
            return MathOps.MixXor(GetToken(typeof(ConstantB)), MathOps.MixLeft(GetToken(typeof(ConstantC)), MathOps.MixRight(GetToken(typeof(ConstantF)), MathOps.MixXor(GetToken(typeof(ConstantE)), MathOps.MixLeft(GetToken(typeof(ConstantD)), GetToken(typeof(ConstantA)))))));
        }
    }

    private sealed class ConstantC
    {
        public ConstantC() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantC()
        {
            return MathOps.MixXor(MathOps.MixRight(GetToken(typeof(ConstantF)), MathOps.MixXor(GetToken(typeof(ConstantC)), GetToken(typeof(ConstantD)))), ConstantA.ComputeConstantA());
        }
    }

    private sealed class ConstantD
    {
        public ConstantD() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantD()
        {
            return MathOps.MixRight(MathOps.MixRight(ConstantE.ComputeConstantE(), MathOps.MixLeft(GetToken(typeof(ConstantD)), ConstantF.ComputeConstantF())), GetToken(typeof(ConstantA)));
        }
    }

    private sealed class ConstantE
    {
        public ConstantE() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantE()
        {
            return unchecked(MathOps.MixXor(MathOps.MixLeft(ConstantF.ComputeConstantF() ^ 527758446, GetToken(typeof(ConstantB))), MathOps.MixRight(GetToken(typeof(ConstantC)) ^ GetToken(typeof(ConstantA)), -1443733414)));
        }
    }

    /// <summary>
    /// Three 32-bit mixers that wrap on overflow. For example, MixLeft(5, 1180729617) = 5 ^ 0 = 5,
    /// and MixRight(1762484809, 1133987479) = 0 ^ 0 = 0.
    /// </summary>
    private static class MathOps
    {
        internal static int MixLeft(int a, int b)
        {
            return unchecked(a ^ (b - 1180729617));
        }

        internal static int MixRight(int a, int b)
        {
            return unchecked((a - 1762484809) ^ (b - 1133987479));
        }

        internal static int MixXor(int a, int b)
        {
            return unchecked(a ^ (b - 53143674 ^ a - b));
        }
    }

    private sealed class ConstantF
    {
        public ConstantF() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ComputeConstantF()
        {
            return MathOps.MixLeft(GetToken(typeof(ConstantE)), GetToken(typeof(ConstantB)) ^ MathOps.MixRight(GetToken(typeof(ConstantF)), MathOps.MixXor(GetToken(typeof(ConstantA)), ConstantB.ComputeConstantB())));
        }
    }

    #endregion
}
