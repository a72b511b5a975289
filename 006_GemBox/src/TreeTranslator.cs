/*
 * Base for XML readers that fill a CoreProperties object and pass it to a subclass through
 * EmitResult. Every instance shares one name table, built once from five name lists, and
 * CreateContext always throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal abstract partial class TreeTranslator : XmlDocumentLoader
{
  private static readonly jdt nameTable = jdt.cbot(new IEnumerable<string>[] { PropertyNames.Names, PropertyNameRegistry.PropertyNames, eam.auau, ijj.bvzv, jka.cdms });

  internal TreeTranslator(ResourceEntry entry)
    : base(entry)
  {
  }

  [SpecialName]
  protected override DocumentReaderBase2 CreateContext() => throw new NotSupportedException();

  protected override jdt CreateNameTable() => TreeTranslator.nameTable;

  protected abstract void EmitResult(CoreProperties properties);

  /// <summary>
  /// Child nodes are walked only when both the root's local name and the string read from it match
  /// resource strings. Each child is sent by local name to one of three readers, and other names
  /// are skipped. EmitResult always runs, receiving empty properties when the root does not match.
  /// </summary>
  protected sealed override void ReadDocument(XmlNodeCursor cursor)
  {
    CoreProperties properties = new CoreProperties();
    if (cursor.GetChildren().attm() == ResourceStrings.GetString(-1865215606) && (string) cursor.GetChildren() == ResourceStrings.GetString(-1865215585))
    {
      using (NodeEnumerator enumerator = cursor.GetNodes())
      {
        while (enumerator.MoveNext())
        {
          XmlNodeCursor current = enumerator.Current;
          string localName = current.GetChildren().attm();
          if (localName == ResourceStrings.GetString(-1865215606))
            this.ReadPrimary(current, properties);
          else if (localName == ResourceStrings.GetString(-1865215965))
            this.ReadSecondary(current, properties);
          else if (localName == ResourceStrings.GetString(-1865215874))
            this.ReadTertiary(current, properties);
        }
      }
    }
    this.EmitResult(properties);
  }
}
