/*
 * Describes a mailbox as a complex element in the types namespace with two string children: Name
 * is ranked first and EmailAddress second by their Order values.
 */
using GemBox.Soap;
using GemBox.Soap.Attributes;


namespace GemBox.Email.Exchange.Soap
{
    [Namespace("http://schemas.microsoft.com/exchange/services/2006/types")]
    class EmailAddressType : ComplexElement
    {

        public EmailAddressType()
        {

        }


        [Name("Name")]
        [Order(1)]
        public SimpleElement<string> Name { get; set; }


        [Name("EmailAddress")]
        [Order(2)]
        public SimpleElement<string> EmailAddress { get; set; }

    }
}
