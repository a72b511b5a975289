// The namespace that files in the global namespace assume (LicenseException and the public types live in GemBox.Document).
global using GemBox.Document;

// Other names the enum files use for the same attributes.
global using PropertyAliasAttribute = UnicodeValueAttribute;
