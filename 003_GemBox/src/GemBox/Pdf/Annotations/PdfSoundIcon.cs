/*
 * Sound icons. Microphone maps to Mic and Sound maps to Speaker, Ear has no name attribute, and
 * Unknown has null.
 */
using System.Reflection;

namespace GemBox.Pdf.Annotations;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfSoundIcon
{
    [PdfEnumName(null)]
    Unknown,

    Ear,

    [PdfEnumName("Mic")]
    Microphone,

    [PdfEnumName("Speaker")]
    Sound
}
