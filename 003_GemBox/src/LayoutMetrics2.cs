/*
 * Mutable value record of six int and ten double fields, all public; as a struct it is copied on
 * assignment, so edits to a copy never reach the original.
 */
using System.Diagnostics;

internal struct LayoutMetrics2
{
  /// <summary>
  /// DebuggerBrowsable Never hides each field from debugger variable windows.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int1;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int2;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int3;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int5;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public int Int6;
  /// <summary>
  /// Doubles follow the ints; field order sets the default sequential memory layout of the struct.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double1;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double2;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double3;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double4;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double5;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double6;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double7;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double8;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double9;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public double Double10;
}
