
internal sealed class IntegerMath
{
    public IntegerMath()
    {
    }
    /// <summary>
    /// Returns the floor form of binary logarithm for a 32 bit integer.
    /// </summary>
    /// <exception cref="System.ArgumentException">
    ///		If n is less than or equal to 0
    ///	</exception>
    /// <param name="n">a positive integer</param>
    /// <returns>the floor form of binary logarithm for a 32 bit integer</returns>
    public static int FloorLog2(int n)
    {
        // The loop counts the shifts until n reaches zero, starting from -1. For example, 8 takes
        // four shifts, which gives 3.
        if (n <= 0)
            throw new System.ArgumentException(n.ToString() + ResourceStrings.ResolveString(1898340055));
        int log;
        for (log = -1; n > 0; n >>= 1)
            ++log;
        return log;
    }
    /// <summary>
    /// Get the lcm (least common multiple) of the two <see cref="int"/> numbers.
    /// </summary>
    /// <exception cref="System.ArgumentException">
    ///		If a or b is less than or equal to 0.
    /// </exception>
    /// <param name="a">
    /// 	an <see cref="int"/> greater than <b>0</b>.
    /// </param>
    /// <param name="b">
    /// 	an <see cref="int"/> greater than <b>0</b>.
    /// </param>
    /// <returns><see cref="int"/> = lcm (a,b).</returns>
    public static int LeastCommonMultiple(int a, int b)
    {
        if (a <= 0 || b <= 0)
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898340043));
        int c, d;
        if (a > b)
        {
            c = a;
            d = b;
        }
        else
        {
            c = b;
            d = a;
        }
        // Tries multiples of the larger value until the smaller one divides it. This takes at most
        // d steps, because c*d is always a common multiple.
        for (int e = 1; e <= d; e++)
        {
            if ((c * e) % d == 0)
                return e * c;
        }
        throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898340143) + a.ToString() + ResourceStrings.ResolveString(1898389220) + b.ToString());
    }
    /// <summary>
    /// Gets the lcm (least common multiple) of the array of <see cref="int"/>.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// 	If the <b>list length is smaller than 2</b>
    /// </exception>
    /// <exception cref="System.ArgumentException">
    /// 	If any element is less than or equal to 0.
    /// </exception>
    /// <param name="a">
    /// 	array of <see cref="int"/>. They must be greater than 0.
    /// </param>
    /// <returns><see cref="int"/> = lcm (a[0],...a[n-1]).</returns>
    public static int LeastCommonMultipleOf(int[] a)
    {
        if (a.Length < 2)
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898340215));
        // Folds from the end of the array. The last two elements are checked inside
        // LeastCommonMultiple, and the rest are checked here.
        int l = LeastCommonMultiple(a[a.Length - 1], a[a.Length - 2]);
        for (int i = a.Length - 3; i >= 0; i--)
        {
            if (a[i] <= 0)
                throw new System.ArgumentException(ResourceStrings.ResolveString(1898340272));
            l = LeastCommonMultiple(l, a[i]);
        }
        return l;
    }
    /// <summary>
    /// Gets the gcd (greatest common divisor) of 2 <see cref="int"/> numbers.
    /// </summary>
    /// <exception cref="System.ArgumentException">
    ///		If a or b is less than 0.
    ///	</exception>
    /// <param name="a">
    /// 	an <see cref="int"/> >=0.
    /// </param>
    /// <param name="b">
    /// 	an <see cref="int"/> >=0.
    /// </param>
    /// <returns><see cref="int"/> = gcd (a,b).</returns>
    public static int GreatestCommonDivisor(int a, int b)
    {
        if (a < 0 || b < 0)
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898339347));
        int x, y;
        if (a > b)
        {
            x = a;
            y = b;
        }
        else
        {
            x = b;
            y = a;
        }
        // When either input is 0, this returns 0.
        if (y == 0)
            return 0;
        {
            int z = y;
            // Euclid's algorithm. For example, (12,18) goes through 18%12=6 and then 12%6=0,
            // giving 6.
            while (z != 0)
            {
                int r = x % z;
                x = z;
                z = r;
            }
        }
        return x;
    }
    /// <summary>
    /// Gets the gcd (greatest common divisor) of the array of <see cref="int"/>.
    /// </summary>
    /// <exception cref="System.InvalidOperationException">
    /// 	If the <b>list length is smaller than 2</b>
    /// </exception>
    /// <exception cref="System.ArgumentException">
    /// 	If any element is less than 0.
    /// </exception>
    /// <param name="a">
    /// 	array of <see cref="System.Int32"/>. They must be greater than or equal to 0.
    /// </param>
    /// <returns><see cref="int"/> = gcd(a[0], a[1], ...a[n]).</returns>
    public static int GreatestCommonDivisorOf(int[] a)
    {
        if (a.Length < 2)
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898340215));
        // Folds from the end as LeastCommonMultipleOf does. Only the remaining elements are
        // checked for negative values here.
        int g = GreatestCommonDivisor(a[a.Length - 1], a[a.Length - 2]);
        for (int i = a.Length - 3; i >= 0; i--)
        {
            if (a[i] < 0)
                throw new System.ArgumentException(ResourceStrings.ResolveString(1898340272));
            g = GreatestCommonDivisor(g, a[i]);
        }
        return g;
    }
}
