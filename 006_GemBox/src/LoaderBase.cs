/*
 * Base for loaders that store and read named binary entries in a Container. SaveObject serializes
 * through a visitor into memory and writes the bytes to the named leaf, creating the leaf when it
 * is missing. TryLoad feeds an existing leaf's bytes back to a visitor, and LoadRequired turns a
 * missing leaf into ProcessingException2.
 */
using System.IO;

#nullable disable
internal abstract class LoaderBase
{
  public abstract void WriteTo(Container container);

  protected LoaderBase()
  {
  }

  protected void SaveObject(Container container, IStyleVisitor visitor, string name)
  {
    using (MemoryStream memoryStream = new MemoryStream())
    {
      // The writer's using block ends before ToArray reads the bytes.
      using (PaddedStringWriter writer = new PaddedStringWriter(memoryStream))
        visitor.Visit(writer);
      Leaf leaf;
      if (!container.bzwx().bqmx(name, out leaf))
        leaf = container.bzwx().bqmv(name);
      leaf.sqr(memoryStream.ToArray());
    }
  }

  protected void LoadRequired(Container container, IStyleVisitor visitor, string name)
  {
    if (!this.TryLoad(container, visitor, name))
      throw new ProcessingException2(ResourceStrings.GetString(-1865239001) + name + ResourceStrings.GetString(-1865239010));
  }

  protected bool TryLoad(Container container, IStyleVisitor visitor, string name)
  {
    Leaf leaf;
    if (!container.bzwx().bqmx(name, out leaf))
      return false;
    // The stream over the leaf's bytes is opened as not writable.
    using (MemoryStream stream = new MemoryStream(leaf.squ(), false))
    {
      visitor.Accept(new BinaryDataReader(stream));
      return true;
    }
  }
}
