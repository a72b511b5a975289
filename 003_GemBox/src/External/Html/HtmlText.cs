/*
 * Holds a text node whose content may never be null or empty.
 */
namespace External.Html
{
    using System;

    internal sealed class HtmlText : HtmlNode
    {
        private string text;

        public HtmlText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException(Class15.smethod_0(-1943176364), Class15.smethod_0(-1943164712));
            }
            // Only the constructor decodes. The Text setter stores its value unchanged.
            this.text = HtmlUtility.HtmlDecode(text);
        }

        public override HtmlNodeType NodeType
        {
            get { return HtmlNodeType.Text; }
        }

        public string Text
        {
            get { return this.text; }
            set
            {
                // This repeats the constructor's emptiness rule, so the stored text is never empty
                // after construction or any later assignment.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(Class15.smethod_0(-1943164317), Class15.smethod_0(-1943164689));
                }
                this.text = value;
            }
        }
    }
}
