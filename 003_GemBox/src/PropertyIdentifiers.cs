/// <summary>
/// Holds fourteen DitherStrategy values, read once from KeyCatalog and KeyCatalogB during type
/// initialization. Each is exposed through a static getter that returns the same stored value on
/// every call.
/// </summary>
internal static class PropertyIdentifiers
{
  #region fields
  private static readonly DitherStrategy identifier01;
  private static readonly DitherStrategy identifier02;
  private static readonly DitherStrategy identifier03;
  private static readonly DitherStrategy identifier04;
  private static readonly DitherStrategy identifier05;
  private static readonly DitherStrategy identifier06;
  private static readonly DitherStrategy identifier07;
  private static readonly DitherStrategy identifier08;
  private static readonly DitherStrategy identifier09;
  private static readonly DitherStrategy identifier10;
  private static readonly DitherStrategy identifier11;
  private static readonly DitherStrategy identifier12;
  private static readonly DitherStrategy identifier13;
  private static readonly DitherStrategy identifier14;
  #endregion
  #region static constructors

  /// <summary>
  /// Runs once before the class is first used. If any cast throws, every later use of the class
  /// throws TypeInitializationException.
  /// </summary>
  static PropertyIdentifiers()
  {
    // Fields one to five come from KeyCatalog, and fields six to fourteen come from KeyCatalogB
    // members acij to acir in order.
    identifier01 = (DitherStrategy)KeyCatalog.buzl;
    // The second field takes buzp, and the third to fifth take buzm, buzn and buzo, so the field
    // numbers do not follow the member names' order.
    identifier02 = (DitherStrategy)KeyCatalog.buzp;
    identifier03 = (DitherStrategy)KeyCatalog.buzm;
    identifier04 = (DitherStrategy)KeyCatalog.buzn;
    identifier05 = (DitherStrategy)KeyCatalog.buzo;
    identifier06 = (DitherStrategy)KeyCatalogB.acij;
    identifier07 = (DitherStrategy)KeyCatalogB.acik;
    identifier08 = (DitherStrategy)KeyCatalogB.acil;
    identifier09 = (DitherStrategy)KeyCatalogB.acim;
    identifier10 = (DitherStrategy)KeyCatalogB.acin;
    identifier11 = (DitherStrategy)KeyCatalogB.acio;
    identifier12 = (DitherStrategy)KeyCatalogB.acip;
    identifier13 = (DitherStrategy)KeyCatalogB.aciq;
    identifier14 = (DitherStrategy)KeyCatalogB.acir;
  }
  #endregion
  #region properties

  public static DitherStrategy GetIdentifier01() => identifier01;

  public static DitherStrategy GetIdentifier02() => identifier02;

  public static DitherStrategy GetIdentifier03() => identifier03;

  public static DitherStrategy GetIdentifier04() => identifier04;

  public static DitherStrategy GetIdentifier05() => identifier05;

  public static DitherStrategy GetIdentifier06() => identifier06;

  public static DitherStrategy GetIdentifier07() => identifier07;

  public static DitherStrategy GetIdentifier08() => identifier08;

  public static DitherStrategy GetIdentifier09() => identifier09;

  public static DitherStrategy GetIdentifier10() => identifier10;

  public static DitherStrategy GetIdentifier11() => identifier11;

  public static DitherStrategy GetIdentifier12() => identifier12;

  public static DitherStrategy GetIdentifier13() => identifier13;

  public static DitherStrategy GetIdentifier14() => identifier14;
  #endregion
}
