/*
 * Wraps a string and uses it unchanged as the key, so instances built from equal strings give
 * equal keys.
 */
namespace GemBox
{
    internal sealed class IdentityKey : KeyBase
    {
        private readonly string value;

        public IdentityKey(string value)
        {
            this.value = value;
        }

        public string GetValue()
        {
            return value;
        }

        public override string GetKey()
        {
            return GetValue();
        }
    }
}
