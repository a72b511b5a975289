/*
 * Write options that carry an enabled switch and a factory turning a string key into drawing
 * content. ResolveContent casts the factory's result, so a factory that returns another type
 * throws InvalidCastException.
 */
using System;

    sealed class ContentResolver : ChartWriteOptions
    {
        private readonly Func<string, object> _contentFactory;
        private readonly bool _enabled;

        internal ContentResolver(Func<string, object> contentFactory, bool enabled)
        {
            _contentFactory = contentFactory;
            _enabled = enabled;
        }

        public bool IsEnabled()
        {
            return _enabled;
        }

        public GemBox.Spreadsheet.Drawing.Content ResolveContent(string key)
        {
            return (GemBox.Spreadsheet.Drawing.Content)_contentFactory(key);
        }
    }
