/*
 * Three property kinds for model conversion, valued 0 to 2.
 */
namespace Contracts.Data.ModelConversion
{
    public enum PropertyType
    {
        Data,
        MAP,
        CDA
    }
}
