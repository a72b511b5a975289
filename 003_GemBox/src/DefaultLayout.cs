/*
 * A MemoryItemSource bound to ColorValue3.demh that creates a fresh BlendSettings when none is
 * passed.
 */
using System.Security;


internal sealed class DefaultLayout : MemoryItemSource
{
  public DefaultLayout()
    : this(new BlendSettings())
  {
  }

  public DefaultLayout(BlendSettings settings)
    : base(ColorValue3.demh, settings)
  {
  }
}
