/*
 * GetAttachment request element in the messages namespace. Its only child, AttachmentIds, lists
 * the attachments to fetch, and that child also defaults to the messages namespace.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Name("GetAttachment")]
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/messages")]
    class GetAttachment : ComplexElement
    {

        public GetAttachment()
        {
        }


        [Name("AttachmentIds")]
        public ArrayOfRequestAttachmentIdsType AttachmentIds { get; set; }

    }
}
