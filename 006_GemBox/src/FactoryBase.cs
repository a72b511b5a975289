/*
 * Produces a first object and exposes a second one, alongside catalog and annotation roles.
 */
using GemBox.Document;

/// <summary>
/// Both type parameters are covariant and limited to reference types, so a factory of derived types
/// converts to a factory of their base types.
/// </summary>
internal interface FactoryBase<out TFirst, out TSecond> : IProducer<TFirst>, ICatalog, IAnnotated
where TFirst : class
where TSecond : class
{
	TSecond GetSecond();
}
