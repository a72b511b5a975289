/*
 * Holds a merge field's name, source and target Field, an enabled flag and a value, set once by
 * the constructor and returned unchanged by the getters.
 */
namespace GemBox.Document
{
    internal readonly partial struct MergeFieldInfo {
        /// <summary>
        /// No argument is checked, so null names, fields or values are stored as given.
        /// </summary>
        public MergeFieldInfo(string name, GemBox.Document.Field sourceField, GemBox.Document.Field targetField, bool enabled, object value) {
            this.name = name;
            this.sourceField = sourceField;
            this.targetField = targetField;
            this.enabled = enabled;
            this.value = value;
        }
        public string GetName() {
            return name;
        }
        public GemBox.Document.Field GetSourceField() {
            return sourceField;
        }
        public GemBox.Document.Field GetTargetField() {
            return targetField;
        }
        public bool IsEnabled() {
            return enabled;
        }
        /// <summary>
        /// Typed as object, so callers must cast or test it themselves.
        /// </summary>
        public object GetValue() {
            return value;
        }
    }
}
