/*
 * Abstract base for fills whose subclasses define value equality.
 */
using System;

#pragma warning disable 0436

internal abstract class Fill : System.IEquatable<Fill>
{
  public abstract bool Equals(Fill other);
  protected Fill
  ()
  {
  }
}
