/*
 * Read-only accessors for one property: set flag, name, text, numbers, index and lock.
 */
namespace GemBox.Presentation;

interface IPropertyBag
{
	bool IsSet();

	string GetName();

	string GetValueText();

	int GetIntValue();

	int GetIndex();

	bool IsLocked();

	double GetNumericValue();

	double GetScale();
}
