internal sealed class ExportOptions {
    private string title;

    private bool isEnabled;

    private System.Collections.Generic.IDictionary<string, string> replacements = new System.Collections.Generic.Dictionary<string, string>();

    private System.Collections.Generic.IDictionary<string, string> metadata = new System.Collections.Generic.Dictionary<string, string>();

    private System.Collections.Generic.IList<string> keywords = new System.Collections.Generic.List<string>();

    private System.Collections.Generic.IDictionary<string, string> aliases = new System.Collections.Generic.Dictionary<string, string>();

    public System.Collections.Generic.IDictionary<string, string> GetReplacements() {
        return replacements;
    }

    public void SetReplacements(System.Collections.Generic.IDictionary<string, string> value) {
        replacements = value;
    }

    internal System.Collections.Generic.IDictionary<string, string> GetMetadata() {
        return metadata;
    }

    internal void SetMetadata(System.Collections.Generic.IDictionary<string, string> value) {
        metadata = value;
    }

    public System.Collections.Generic.IList<string> GetKeywords() {
        return keywords;
    }

    public void SetKeywords(System.Collections.Generic.IList<string> value) {
        keywords = value;
    }

    public string GetTitle() {
        return title;
    }

    public void SetTitle(string value) {
        title = value;
    }

    internal System.Collections.Generic.IDictionary<string, string> GetAliases() {
        return aliases;
    }

    internal void SetAliases(System.Collections.Generic.IDictionary<string, string> value) {
        aliases = value;
    }

    public bool GetIsEnabled() {
        return isEnabled;
    }

    public void SetIsEnabled(bool value) {
        isEnabled = value;
    }

    /// <summary>
    /// Every collection is copied into a new Dictionary or List, so the clone and the original can
    /// be edited independently. The strings inside are shared.
    /// </summary>
    public ExportOptions Clone() {
        ExportOptions clone = new ExportOptions();
        clone.SetReplacements(new System.Collections.Generic.Dictionary<string, string>(GetReplacements()));
        clone.SetMetadata(new System.Collections.Generic.Dictionary<string, string>(GetMetadata()));
        clone.SetKeywords(new System.Collections.Generic.List<string>(GetKeywords()));
        clone.SetTitle(GetTitle());
        clone.SetAliases(new System.Collections.Generic.Dictionary<string, string>(GetAliases()));
        clone.SetIsEnabled(GetIsEnabled());
        return clone;
    }
}
