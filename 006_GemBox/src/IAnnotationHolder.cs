/// <summary>
/// Exposes the stateful item that holds an annotation's style.
/// </summary>
internal interface IAnnotationHolder
{
	IStatefulItem GetAnnotationStyle();
}
