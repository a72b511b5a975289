/*
 * Describes an object tied to a GraphicFrame. It reports a name, can be rebound through SetFrame,
 * and can be cloned for another target using a CloneContext.
 */
using GemBox.Presentation;

internal interface ChartMutator
{
	GraphicFrame Frame { get; }

	string GetName();

	void SetFrame(GraphicFrame frame);

	ChartMutator CloneFor(object target, CloneContext context);
}
