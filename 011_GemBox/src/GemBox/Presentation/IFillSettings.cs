/*
 * Get and set pairs for a fill VectorOperation and an outline DocumentGuard.
 */
namespace GemBox.Presentation;

interface IFillSettings
{
	VectorOperation GetFill();

	void SetFill(VectorOperation fill);

	DocumentGuard GetOutline();

	void SetOutline(DocumentGuard outline);
}
