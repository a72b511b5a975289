/*
 * Maps a position to an int: either position times 101, or 314159269 times position wrapped to 32
 * bits and reduced mod 1000000007 as unsigned.
 */
using System.Security.Cryptography;
internal static class HashMath
{
    public static int MixLinear(int position) => position * 101;
    public static int MixModulo(int position) => unchecked((int)((uint)(314159269 * position) % 1000000007u));
}
