/// <summary>
/// Abstract contract: list the available names, and produce a FontFile for a given ResourceSource.
/// </summary>
internal abstract class NameProvider
{
   public abstract System.Collections.Generic.IEnumerable<string> GetNames();
   public abstract FontFile __n81c18af3f6bc1f8f76debaa3(ResourceSource source);
}
