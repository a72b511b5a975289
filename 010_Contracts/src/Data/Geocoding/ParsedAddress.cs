/*
 * Holds an address split into parts and turns it into text. The setters for street name and type
 * convert to title case, and those for suburb, state and country convert to upper case, both under
 * the current culture, so values come back already normalised. Unit, lot, level, number and
 * postcode are stored as given. FullAddressString builds a multi-line postal form, while ToString
 * gives a labelled listing.
 */
using System.Text;

namespace Contracts.Data.Geocoding;

public class ParsedAddress
{
    /// <summary>
    /// ToTitleCase leaves words that are already all upper case unchanged, so "main street" becomes
    /// "Main Street" but "MAIN ST" stays as it is.
    /// </summary>
    public string StreetName
    {
        get => _street_name;
        set => _street_name = value == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
    }

    public string StreetType
    {
        get => _street_type;
        set => _street_type = value == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
    }

    public string Suburb
    {
        get => _suburb;
        set => _suburb = value == null ? null : value.ToUpper();
    }

    public string State
    {
        get => _state;
        set => _state = value == null ? null : value.ToUpper();
    }

    public string Country
    {
        get => _country;
        set => _country = value == null ? null : value.ToUpper();
    }

    public string Unit;
    public string Lot;
    public string Level;
    public string? StreetNumber;
    private string _street_name;
    private string _street_type;
    private string _suburb;
    private string _state;
    public string Postcode;
    private string _country;

    /// <summary>
    /// Builds up to four lines (level, street, suburb group, country), joins them with
    /// Environment.NewLine and drops any null or empty line. Example: Unit "3", StreetNumber "12",
    /// StreetName "high", StreetType "st", Suburb "eastwood", State "nsw", Postcode "1234" gives
    /// "3/12 High St", then "EASTWOOD  NSW  1234".
    /// </summary>
    public string FullAddressString
    {
        get
        {
            string lvlpart = string.Empty;
            string street = string.Empty;
            string sub = string.Empty;
            string countr = string.Empty;

            // Street number
            if (!(Level == null))
            {
                lvlpart = "LEVEL " + Level;
            }

            List<string> numberStreetList = new List<string>();

            if (!(Lot == null))
            {
                numberStreetList.Add("LOT " + Lot);
            }

            // When both unit and number are present, the compact slash form is used; otherwise a
            // unit gets its own "UNIT" prefix and the number follows it.
            if (!(Unit == null) && !(StreetNumber == null))
            {
                numberStreetList.Add(Unit + "/" + StreetNumber);
            }
            else
            {
                if (!(Unit == null))
                {
                    numberStreetList.Add("UNIT " + Unit);
                }

                numberStreetList.Add(StreetNumber);
            }

            numberStreetList.Add(StreetName);
            numberStreetList.Add(StreetType);

            street = string.Join(" ", numberStreetList);

            // Suburb address
            List<string?> suburbPart = new()
            {
                Suburb,
                State,
                Postcode
            };

            // Suburb, state and postcode are separated by two spaces, and null or empty parts are
            // skipped so that no gaps are left.
            sub = string.Join("  ", suburbPart.Where((s) => !string.IsNullOrEmpty(s)));
            countr = Country;

            List<string> address = new()
            {
                lvlpart,
                street,
                sub,
                countr
            };

            return string.Join(Environment.NewLine, address.Where((s) => !string.IsNullOrEmpty(s)));
        }
    }


    /// <summary>
    /// Unlike FullAddressString, this skips values that are only whitespace and always writes the
    /// street and suburb line breaks, so an empty address still gives two newlines.
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();
        if (!string.IsNullOrWhiteSpace(Lot)) sb.AppendLine("Lot: " + Lot);
        if (!string.IsNullOrWhiteSpace(Unit)) sb.AppendLine("Unit: " + Unit);
        if (!string.IsNullOrWhiteSpace(Level)) sb.AppendLine("Level: " + Level);
        if (!string.IsNullOrWhiteSpace(StreetNumber)) sb.Append(StreetNumber + " ");
        if (!string.IsNullOrWhiteSpace(StreetName)) sb.Append(StreetName + " ");
        if (!string.IsNullOrWhiteSpace(StreetType)) sb.Append(StreetType);
        sb.AppendLine();

        if (!string.IsNullOrWhiteSpace(Suburb)) sb.Append(Suburb + " ");
        if (!string.IsNullOrWhiteSpace(State)) sb.Append(State + " ");
        if (!string.IsNullOrWhiteSpace(Postcode)) sb.Append(Postcode + " ");
        sb.AppendLine();

        if (!string.IsNullOrWhiteSpace(Country)) sb.AppendLine(Country);

        return sb.ToString();
    }
}
