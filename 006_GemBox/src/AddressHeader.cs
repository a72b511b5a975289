/// <summary>
/// Holds one mail header field: its kind, name, encoding, raw content, an alias and, for loaded
/// kinds, a parsed body. The read-only and loaded flags come from MailHeaderRegistry.ReadFlags for
/// the kind, except in the body constructor, which forces both true. Content is formatted lazily
/// from the alias and cached, and assigning content clears the alias, re-parses an existing body
/// and raises the changed event.
/// </summary>
internal sealed class AddressHeader
{
    internal string GetAlias() {
        return alias;
    }private void SetAlias(string value) {
        alias = value;
    }
    /// <summary>
    /// Retries until CompareExchange finds the field unchanged since it was read, so a handler
    /// added at the same time on another thread is never lost.
    /// </summary>
    internal void AddChangedHandler(System.EventHandler handler) {
        System.EventHandler current = changed;
        System.EventHandler previous;
        do {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref changed, combined, previous);
        }
        while ((object)current != (object)previous);
    }
    /// <summary>
    /// Uses the same retry loop as AddChangedHandler. When the last handler is removed,
    /// Delegate.Remove yields null, and OnChanged then raises nothing.
    /// </summary>
    internal void RemoveChangedHandler(System.EventHandler handler) {
        System.EventHandler current = changed;
        System.EventHandler previous;
        do {
            previous = current;
            System.EventHandler remaining = (System.EventHandler)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref changed, remaining, previous);
        }
        while ((object)current != (object)previous);
    }
    public MailHeaderField GetKind() {
        return kind;
    }private void SetKind(MailHeaderField value) {
        kind = value;
    }
    public string Name {
        get {
            return headerName;
        }private set {
            headerName = value;
        }
    }public System.Text.Encoding GetEncoding() {
        return encoding;
    }public void SetEncoding(System.Text.Encoding value) {
        encoding = value;
    }
    internal bool IsReadOnly() {
        return isReadOnly;
    }
    internal bool IsLoaded() {
        return isLoaded;
    }
    internal bool IsVersionPart() {
        MailHeaderField field;
        field = GetKind();
        // The unsigned cast turns the range test into one compare: kinds 35 to 40 give 0 to 5,
        // while 34 wraps to uint.MaxValue and fails.
        if (field == MailHeaderField.Version || (uint)(field - 35) <= 5u) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The body is built at most once and only for loaded kinds, with content materialized first.
    /// Unloaded kinds always get null.
    /// </summary>
    internal EditableTextBase GetBody() {
        if (isLoaded && body == null) {
            if (content == null) {
                content = HeaderCodec.FormatParameters(this);
            }
            body = MailHeaderRegistry.CreateHeaderValue(this);
        }
        return body;
    }
    public string GetContent() {
        if (content == null && GetAlias() != null) {
            content = HeaderCodec.FormatParameters(this);
        }
        return content;
    }
    public void SetContent(string value) {
        SetContentInternal(value, true, true, true);
    }private void OnChanged() {
        if (changed != null) {
            changed.Invoke(this, System.EventArgs.Empty);
        }
    }
    internal void SetContentInternal(string value, bool notify, bool updateBody, bool validate) {
        // Empty input becomes null. Read-only kinds reject it unless validation is off, as it is
        // in the copy constructor.
        if (string.IsNullOrEmpty(value)) {
            if (IsReadOnly() & validate) {
                throw new System.ArgumentNullException(ResourceStrings.GetString(-1865052471));
            }
            value = null;
        }
        // GetContent may first format content from the alias. A new value equal to that formatted
        // text therefore changes nothing and raises no event.
        if (GetContent() != value) {
            content = value;
            SetAlias(null);
            if (updateBody && body != null) {
                try {
                    body.ParseContent(value);
                }
                catch {
                    // Content already holds the new value. The body is dropped so the next GetBody
                    // rebuilds it from that content, and the exception still propagates.
                    body = null;
                    throw;
                }
            }
            if (notify) {
                OnChanged();
            }
        }
    }
    internal AddressHeader Clone() {
        return new AddressHeader(this);
    }public override string ToString() {
        return Name + ResourceStrings.GetString(-1865154885) + (GetAlias() != null ? GetAlias() : GetContent());
    }private readonly bool isReadOnly;
    private readonly bool isLoaded;
    private EditableTextBase body;
    private string content;
    private string alias;
    private System.EventHandler changed;
    private MailHeaderField kind;
    private string headerName;
    private System.Text.Encoding encoding;
    /// <summary>
    /// A non-empty alias is stored as is. Otherwise a read-only kind throws only for a null alias,
    /// so an empty string passes without being stored.
    /// </summary>
    internal AddressHeader(MailHeaderField kind, string name, string alias)
    {
        SetKind(kind);
        MailHeaderRegistry.ReadFlags(kind, out isReadOnly, out isLoaded);
        Name = name;
        if (!string.IsNullOrEmpty(alias)) {
            SetAlias(alias);
            return;
        }
        if (isReadOnly && alias == null) {
            throw new System.ArgumentException(ResourceStrings.GetString(-1865302343), ResourceStrings.GetString(-1865052476));
        }
    }
    internal AddressHeader(MailHeaderField kind, EditableTextBase body)
    {
        SetKind(kind);
        isReadOnly = true;
        isLoaded = true;
        Name = MailHeaderRegistry.GetHeaderName(kind);
        content = MimeHeaderCodec.FormatField(body, kind);
        this.body = body;
        this.body.SetContent(this);
    }
    public AddressHeader(string name, string content)
    {
        HeaderCodec.ValidateFieldName(name);
        SetKind(MailHeaderRegistry.FindHeaderByName(name));
        MailHeaderRegistry.ReadFlags(GetKind(), out isReadOnly, out isLoaded);
        Name = name;
        SetContent(content);
    }
    internal AddressHeader(AddressHeader other)
    {
        SetKind(MailHeaderRegistry.FindHeaderByName(other.Name));
        MailHeaderRegistry.ReadFlags(GetKind(), out isReadOnly, out isLoaded);
        Name = other.Name;
        // Validation is skipped, so empty content copies onto read-only kinds. The new header has
        // no handlers or body yet, so notify and re-parse have no effect.
        SetContentInternal(other.GetContent(), true, true, false);
    }
    public AddressHeader(MailHeaderField type, string targetUri)
    {
        SetKind(type);
        MailHeaderRegistry.ReadFlags(GetKind(), out isReadOnly, out isLoaded);
        Name = MailHeaderRegistry.GetHeaderName(type);
        SetContent(targetUri);
    }
}
