/*
 * Registered is zero; the other members carry the Windows standard clipboard format numbers.
 */
namespace GemBox.Presentation;

enum ClipboardFormat
{
	Registered,
	CF_BITMAP = 2,
	CF_METAFILEPICT = 3,
	CF_DIB = 8,
	CF_ENHMETAFILE = 14,
}
