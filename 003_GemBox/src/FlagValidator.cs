/// <summary>
/// Scans relationship tokens in tableUri, records the types found under three keys, then hands the
/// map to version.dbjb. Types read by bwur go under the second key. Types read by bwun are sorted
/// by the two private lists into the first or third key. Any of these ends the call before dbjb: an
/// early bwuw success, a TryAdd that returns false, or a bwun type in neither list. The loop ends
/// normally when bwuj finds no further token or neither reader matches.
/// </summary>
internal static class FlagValidator
{
  private static bool IsPrimaryType(string relType)
  {
    if (relType == StringTable.GetLabel(-535672395) || relType == StringTable.GetLabel(-535366148) || relType == StringTable.GetLabel(-535365340) || relType == StringTable.GetLabel(-535366169))
      return true;

    return false;
  }

  private static bool IsSecondaryType(string relType)
  {
    if (relType == StringTable.GetLabel(-535367285) || relType == StringTable.GetLabel(-535365228) || relType == StringTable.GetLabel(-535366038) || relType == StringTable.GetLabel(-535366041) || relType == StringTable.GetLabel(-535365293))
      return true;

    return false;
  }

  public static void ValidateFlags(string tableUri, FontFamilyInfo version, CssValue stream)
  {
    // Every key starts with a null value.
    UniqueStringDictionary partRelationshipTypes = new UniqueStringDictionary { { StringTable.GetLabel(-535368124), null }, { StringTable.GetLabel(-535368104), null }, { StringTable.GetLabel(-535368081), null } };

    if (TokenReader.bwuw(tableUri, version, partRelationshipTypes.Keys, stream))
      return;

    string relationshipType;
    int streamPosition = 0;
    while (TokenReader.bwuj(tableUri, ref streamPosition))
    {
      if (TokenReader.bwur(tableUri, ref streamPosition, out relationshipType))
      {
        if (!partRelationshipTypes.TryAdd(StringTable.GetLabel(-535368104), relationshipType))
          return;
      }
      else if (TokenReader.bwun(tableUri, ref streamPosition, out relationshipType, false))
      {
        if (IsPrimaryType(relationshipType))
        {
          if (!partRelationshipTypes.TryAdd(StringTable.GetLabel(-535368124), relationshipType))
            return;
        }
        else if (IsSecondaryType(relationshipType))
        {
          if (!partRelationshipTypes.TryAdd(StringTable.GetLabel(-535368081), relationshipType))
            return;
        }
        else
        {
          return;
        }
      }
      else
      {
        break;
      }
    }

    version.dbjb(partRelationshipTypes, stream);
  }
}
