/*
 * Input for one geocoding call: an access token, the address as a structured value or as text, and
 * a minimum match score.
 */
namespace Contracts.Data.Geocoding
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class GeocodeParameters
    {
        public string Token { get; set; }
        public Address Address { get; set; }
        public string AddressString { get; set; }
        public int minimum_score_for_arcgis { get; set; }
    }
}
