using System.Collections.Generic;

/// <summary>
/// Collection of element links.
/// </summary>
internal interface IEntityCollection
{
    ElementLink Current();

    IEnumerable<ElementLink> GetAll();

    /// <summary>
    /// Add5 and Remove3 return a collection, so use the returned one afterwards.
    /// </summary>
    IEntityCollection Add5(ElementLink link);

    IEntityCollection Remove3(ElementLink link);
}
