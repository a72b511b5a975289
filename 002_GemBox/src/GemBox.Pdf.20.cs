/*
 * Routes text written through a TextWriter to System.Diagnostics.Trace, and gives ValueSet one
 * shared empty instance per element type. Defining TRACE here keeps the Trace calls below compiled
 * in, since those methods are conditional on that symbol.
 */
#define TRACE

internal sealed class TraceOutput
{
	private sealed class TraceTextWriter : System.IO.TextWriter
	{
		public override void Close()
		{
			System.Diagnostics.Trace.Close();
		}
		public override void Flush()
		{
			System.Diagnostics.Trace.Flush();
		}
		public override void Write(object b)
		{
			System.Diagnostics.Trace.Write(b);
		}
		public override void Write(string b)
		{
			System.Diagnostics.Trace.Write(b);
		}
		public override void Write(string b, params object[] c)
		{
			// The arguments are formatted with this writer's FormatProvider before the string
			// reaches Trace.
			System.Diagnostics.Trace.Write(string.Format(FormatProvider, b, c));
		}
		public override void WriteLine(object b)
		{
			System.Diagnostics.Trace.WriteLine(b);
		}
		public override void WriteLine(string b)
		{
			System.Diagnostics.Trace.WriteLine(b);
		}
		public override void WriteLine(string b, params object[] c)
		{
			System.Diagnostics.Trace.WriteLine(string.Format(FormatProvider, b, c));
		}
	}
}

internal sealed partial class ValueSet<T0> : ValueListBase<T0> where T0 : struct, System.IEquatable<T0> {
	public ValueSet() { }
	public ValueSet(System.Collections.Generic.IEnumerable<T0> b) : base(b) { }
	static ValueSet()
	{
		// A static constructor runs once for each closed generic type, so every T0 gets its own
		// EmptyInstance.
		ValueSet<T0>.EmptyInstance = ValueSet<T0>.CreateEmptyInstance();
	}
	private static ValueSet<T0> CreateEmptyInstance()
	{
		ValueSet<T0> b = new ValueSet<T0>();
		b.__n7f16ebeb0bbc75cc431ea4d5((object)null);
		return b;
	}
	public bool Equals(ValueSet<T0> b)
	{
		return pka(b);
	}
}
