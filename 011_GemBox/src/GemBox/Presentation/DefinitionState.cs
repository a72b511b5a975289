/*
 * Byte-sized three-state marker; Defined is zero and therefore the default.
 */
namespace GemBox.Presentation;

enum DefinitionState : byte
{
	Defined,
	Undefined,
	Invalid,
}
