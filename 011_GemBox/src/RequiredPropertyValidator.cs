/// <summary>
/// Checks an element for two values and a nullable property for a value, calling nv.nis or nv.nix
/// with a fixed message for each one that is missing.
/// </summary>
internal static class RequiredPropertyValidator {
    private static void Validate(blm element, jlm properties) {
        if (element.yzq(enk.arum()) == null) {
            nv.nis(StringLookup.ogo(-1326038198));
        }
        if (element.yzq(enk.arun()) == null) {
            nv.nis(StringLookup.ogo(-1326038081));
        }
        if (!properties.cawr().HasValue) {
            nv.nix(StringLookup.ogo(-1326038033));
        }
    }
}
