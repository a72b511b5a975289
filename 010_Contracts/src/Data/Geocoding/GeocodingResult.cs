/*
 * Outcome of a geocoding lookup: a success flag, X and Y coordinates, and a match score.
 */
namespace Contracts.Data.Geocoding;

[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class GeocodingResult
{
    public bool Status { get; set; }
    public double X { get; set; }
    public double Y { get; set; }
    public float Score { get; set; }
}
