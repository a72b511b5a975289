/*
 * Empty base for search expressions; IsEqualTo derives from it.
 */
using GemBox.Soap;


namespace GemBox.Email.Exchange.Soap
{
    class SearchExpression : ComplexElement
    {

        public SearchExpression()
        {

        }

    }
}
