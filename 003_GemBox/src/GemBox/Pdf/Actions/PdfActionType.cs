/*
 * Kinds of PDF action. PdfEnumName pairs a member with its PDF name where the two differ, for
 * example OpenWebLink with URI and ExecuteMenuItem with Named, and Unknown carries null.
 */
using System.Reflection;

namespace GemBox.Pdf.Actions;

[Obfuscation(
    Exclude = false,
    ApplyToMembers = true,
    StripAfterObfuscation = false,
    Feature = "rename")]
internal enum PdfActionType
{
    [PdfEnumName(null)]
    Unknown,

    [PdfEnumName("GoTo")]
    GoToPageView,

    [PdfEnumName("Launch")]
    OpenFile,

    [PdfEnumName("Thread")]
    ReadArticle,

    [PdfEnumName("URI")]
    OpenWebLink,

    [PdfEnumName("Sound")]
    PlaySound,

    [PdfEnumName("Hide")]
    ShowHideField,

    [PdfEnumName("Named")]
    ExecuteMenuItem,

    /// <summary>
    /// SubmitForm, ResetForm and GoTo3DView carry no PdfEnumName attribute.
    /// </summary>
    SubmitForm,

    ResetForm,

    [PdfEnumName("ImportData")]
    ImportFormData,

    [PdfEnumName("SetOCGState")]
    SetLayerVisibility,

    GoTo3DView,

    [PdfEnumName("JavaScript")]
    RunJavaScript,

    [PdfEnumName("RichMediaExecute")]
    MultimediaOperation
}
