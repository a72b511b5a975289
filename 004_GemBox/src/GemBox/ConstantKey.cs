/*
 * Holds a text value but takes its key from one fixed lookup, so every instance returns the same
 * key whatever its text.
 */
namespace GemBox
{
    internal sealed class ConstantKey : KeyBase
    {
        private readonly string text;

        public ConstantKey(string text)
        {
            this.text = text;
        }

        public string GetText()
        {
            return text;
        }

        public override string GetKey()
        {
            return EncryptedStrings.Get(-1782920667);
        }
    }
}
