/*
 * Mutable pair of a string name and an untyped object value, both null until set. The setters
 * store whatever is passed, without checks.
 */
using System.IO;
using File = System.IO.File;
using Directory = System.IO.Directory;

    internal sealed class NameValuePair
    {
        private string _name;
        private object _value;

        public NameValuePair()
        {
        }

        public string GetName()
        {
            return _name;
        }

        public void SetName(string propName)
        {
            _name = propName;
        }

        public object GetValue()
        {
            return _value;
        }

        public void SetValue(object propValue)
        {
            _value = propValue;
        }
    }
