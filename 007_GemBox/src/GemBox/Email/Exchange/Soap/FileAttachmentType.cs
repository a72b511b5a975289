/*
 * Extends AttachmentType with one string child, Content, whose element defaults to the types
 * namespace like those of its siblings.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [PropertiesDefaultNamespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class FileAttachmentType : AttachmentType
    {

        public FileAttachmentType()
        {
        }


        [Name("Content")]
        public SimpleElement<string> Content { get; set; }

    }
}
