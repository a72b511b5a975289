/*
 * A mutable pair of a name string and a value string, set in the constructor and changeable
 * through the setters; neither string is checked for null.
 */
namespace GemBox.Document
{
    internal sealed class NamedValue
    {
        public NamedValue(string name, string value)
        {
            SetName(name);
            SetValue(value);
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string newName)
        {
            name = newName;
        }

        public string GetValue()
        {
            return value;
        }

        public void SetValue(string newValue)
        {
            value = newValue;
        }

        private string name;

        private string value;
    }
}
