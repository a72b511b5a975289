/// <summary>
/// Holds a name, a description and an address as mutable strings. A Uri passed to the constructor
/// is stored as its ToString text. GetUri parses the stored address on each call as relative or
/// absolute and returns null when it isn't a valid URI.
/// </summary>
internal sealed class PackageRelationship {
    protected string Name;

    protected string Description;

    protected string Address;

    public PackageRelationship(string name, string description, System.Uri address) {
        Name = name;
        Description = description;
        // A null Uri throws NullReferenceException here.
        Address = address.ToString();
    }

    public PackageRelationship(string name, string description, string address) {
        Name = name;
        Description = description;
        Address = address;
    }

    public string GetName() {
        return Name;
    }

    public void SetName(string value) {
        Name = value;
    }

    public string GetDescription() {
        return Description;
    }

    public void SetDescription(string value) {
        Description = value;
    }

    public string GetAddress() {
        return Address;
    }

    public void SetAddress(string value) {
        Address = value;
    }

    public System.Uri GetUri() {
        System.Uri uri;
        if (!System.Uri.TryCreate(GetAddress(), System.UriKind.RelativeOrAbsolute, out uri)) {
            return null;
        }

        return uri;
    }
}
