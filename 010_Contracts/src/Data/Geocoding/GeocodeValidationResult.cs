/*
 * Tells whether an address was found, along with a corrected parsed address.
 */
namespace Contracts.Data.Geocoding
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GeocodeValidationResult
    {
        public bool Exists { get; set; }
        public ParsedAddress CorrectAddress { get; set; }
    }
}
