/*
 * Base class for records that can write themselves in binary through WriteTo and describe
 * themselves as text for debugging. ToString goes through AppendTo, which writes a header line
 * with the runtime type name, then whatever WriteContent adds, then a footer line. Subclasses
 * override WriteContent to put their fields between the two lines.
 */
using System.Globalization;
using System.Text;

internal abstract class RecordBase5
{
    #region Abstract methods

    public abstract void WriteTo(BinaryBitWriter output);

    #endregion


    #region Ctors

    protected RecordBase5()
    {
    }

    #endregion


    #region Virtual method

    /// <summary>
    /// Override this method for additional debugging information.
    /// </summary>
    /// <param name="sb">A builder to append debugging information to.</param>
    protected virtual void WriteContent(StringBuilder sb)
    {
    }

    #endregion


    #region Override methods

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();

        AppendTo(sb);

        return sb.ToString();
    }

    #endregion


    #region Methods

    public void AppendTo(StringBuilder sb)
    {
        // This is the runtime type name, so each subclass labels its own output.
        string name = GetType().Name;

        // The invariant culture keeps the output the same whatever the current culture is.
        sb.AppendLine(CultureInfo.InvariantCulture, StringTable.GetLabel(-535625516) + name + StringTable.GetLabel(-535623915));

        this.WriteContent(sb);

        sb.AppendLine(CultureInfo.InvariantCulture, StringTable.GetLabel(-535629138) + name + StringTable.GetLabel(-535623915));
    }

    #endregion
}
