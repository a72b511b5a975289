internal sealed partial class TableStyleKey : cww<TableStyleKey>
{
    public TableStyleKey()
    {
    }

    public override int GetHashCode()
    {
      // Hashes amjr(), rbu() and nine more getter results through gmj. Nullable getters hash to
      // zero when empty, and the two reference results reach blzr as null when missing.
      gmj h;
      h = new gmj();
      h.blzq(this.amjr().GetHashCode());
      h.blzq(this.rbu().GetHashCode());
      System.Nullable<bool> nullable = this.rbw();
      h.blzq(nullable.GetHashCode());
      nullable = this.rby();
      h.blzq(nullable.GetHashCode());
      nullable = this.rca();
      h.blzq(nullable.GetHashCode());
      System.Nullable<int> head = this.rce();
      h.blzq(head.GetHashCode());
      System.Nullable<int> preferredWidth = this.rcg();
      h.blzq(preferredWidth.GetHashCode());
      System.Nullable<GemBox.Document.Tables.TableWidth> tableWidth1 = this.rci();
      h.blzq(tableWidth1.GetHashCode());
      System.Nullable<GemBox.Document.Tables.TableWidth> tableWidth2 = this.rck();
      h.blzq(tableWidth2.GetHashCode());
      iye first = this.rcm();
      h.blzr(first == null ? (int?) null : new int?(first.GetHashCode()));
      few second = this.rcc();
      h.blzr(second == null ? (int?) null : new int?(second.GetHashCode()));
      return (int) h;
    }

    /// <summary>
    /// Equal only when rcq accepts other and both return the same amjr() object by reference.
    /// </summary>
    public override bool Equals(TableStyleKey other) => this.rcq(other) && (object) this.amjr() == (object) other.amjr();
}
