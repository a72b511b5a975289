/// <summary>
/// Turns integer permission values into PermissionFlags, casts integers straight to AccessFlags,
/// and builds ResourceEntry records from a signer and five strings.
/// </summary>
internal static class PermissionHelper {
    /// <summary>
    /// Returned by ToPermissions for the value 254; the field is public and writable, so changing
    /// it changes that result everywhere.
    /// </summary>
    public static PermissionFlags AllowedPermissions = (PermissionFlags)3900;
    /// <summary>
    /// Indexed by bit position, bit 1 for Print up to bit 7 for CommentAndFillForm; index 0 is
    /// never read because the loop starts at 1.
    /// </summary>
    private static readonly PermissionFlags[] bitPermissions = new PermissionFlags[]{PermissionFlags.None, PermissionFlags.Print, PermissionFlags.PrintHighResolution, PermissionFlags.ChangeContent, PermissionFlags.CopyContent, PermissionFlags.CopyContentForAccessibility, PermissionFlags.AssembleDocument, PermissionFlags.CommentAndFillForm};
    public static PermissionFlags ToPermissions(int value) {
        if (value == 0) {
            return PermissionFlags.None;
        }
        if (value == 254) {
            return AllowedPermissions;
        }
        PermissionFlags result = PermissionFlags.None;
        // Bit 0 of the value is ignored and bits above 7 are never tested. Example: 6 adds Print
        // at bit 1 and PrintHighResolution at bit 2, and the loop stops at bit 3 when the shifted
        // value is 0.
        for (int bit = 1; bit < bitPermissions.Length; bit++) {
            int shifted = value >> bit;
            // Stops once no higher set bits remain; a negative value never shifts down to 0, so
            // all seven positions are tested for it.
            if (shifted == 0) {
                return result;
            }
            if ((shifted & 1) != 0) {
                result |= bitPermissions[bit];
            }
        }
        return result;
    }
    public static ResourceEntry CreateRecord(ISigner2 signer, string first, string second, string third, string fourth, string fifth) {
        return new ResourceEntry(signer, first, second, third, fourth, fifth);
    }
    public static AccessFlags ToAccess(int value) {
        // No range check: any integer, including one matching no named member, passes through
        // unchanged.
        return (AccessFlags)value;
    }
}
