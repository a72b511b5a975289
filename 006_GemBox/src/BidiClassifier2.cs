/*
 * Classifies a run of code points for bidirectional layout. Initialize looks up each character's
 * bidi class and bracket type in BidiData and records which feature groups appear: strong
 * right-to-left letters, embeddings or overrides, isolates and brackets. It then publishes the
 * per-character arrays as the Result slices. NeedsResolution and the flag getters let a caller
 * skip later work on text that has none of these. The lists belong to the instance and are reset
 * on each Initialize, so one classifier can be reused across calls; SaveState and RestoreState
 * snapshot and roll back the class and bracket-type lists.
 */
using System;
using System.Collections.Generic;

internal sealed class BidiClassifier2
{
   private SByte baseLevel;
   private System.Boolean hasBrackets;
   private System.Boolean hasEmbeddings;
   private System.Boolean hasIsolates;
   private System.Boolean hasRightToLeft;
   private List<System.Int32> pending = new List<System.Int32>();

   /// <summary>
   /// Holds one entry per input character, indexed like the characters passed to Initialize, which
   /// writes every index.
   /// </summary>
   private RecyclableList<BidiCharacterType> classes;

   private RecyclableList<BoundaryState> bracketTypes;

   /// <summary>
   /// For an opener this holds its paired bracket, and for a closer the closer itself, both after
   /// NormalizeAngleBracket, so a matching pair holds equal values; Initialize does not write
   /// entries for non-bracket characters.
   /// </summary>
   private RecyclableList<System.Int32> brackets;

   /// <summary>
   /// These three views over the lists are taken at the end of Initialize, so they only hold data
   /// after it has run.
   /// </summary>
   public ArraySlice<BidiCharacterType> ResultClasses;

   public ArraySlice<BoundaryState> ResultBracketTypes;

   public ArraySlice<System.Int32> ResultBrackets;

   public RecyclableList<System.SByte> resolvedLevels;

   public BidiClassifier2()
   {
      classes = new RecyclableList<BidiCharacterType>();
      bracketTypes = new RecyclableList<BoundaryState>();
      brackets = new RecyclableList<System.Int32>();
   }

   public SByte GetLevel()
   {
      return this.baseLevel;
   }

   public System.Boolean IsBracketPresent()
   {
      return this.hasBrackets;
   }

   /// <summary>
   /// Returns the embedding flag, which is true when Initialize met any embedding, override or
   /// PopDirectionalFormat class.
   /// </summary>
   public System.Boolean IsRightToLeftPresent()
   {
      return this.hasEmbeddings;
   }

   /// <summary>
   /// Returns the isolate flag, which is true when any of the three isolate initiators or
   /// PopDirectionalIsolate appeared.
   /// </summary>
   public System.Boolean IsLeftToRightPresent()
   {
      return this.hasIsolates;
   }

   public void Initialize(ArraySlice<System.Int32> characters, SByte baseDirection)
   {
      // Every call resets all lists and flags first, so nothing from an earlier text survives, and
      // each list is given the input length.
      this.classes.Reset(characters.GetLength());
      this.bracketTypes.Reset(characters.GetLength());
      this.brackets.Reset(characters.GetLength());
      pending.Clear();
      this.baseLevel = baseDirection;
      this.hasBrackets = false;
      this.hasEmbeddings = false;
      this.hasIsolates = false;
      this.hasRightToLeft = false;

      for (System.Int32 index = 0; index < characters.GetLength(); index++)
      {
         // One property lookup per character serves both the class query and the bracket queries
         // below.
         UInt32 properties = BidiData.GetProperties(characters[index]);
         BidiCharacterType characterType = BidiData.GetCharacterType(properties);
         this.classes[index] = characterType;

         switch (characterType)
         {
            case BidiCharacterType.RightToLeft:
            case BidiCharacterType.ArabicLetter:
               this.hasRightToLeft = true;
               break;
            case BidiCharacterType.LeftToRightEmbedding:
            case BidiCharacterType.LeftToRightOverride:
            case BidiCharacterType.RightToLeftEmbedding:
            case BidiCharacterType.RightToLeftOverride:
            case BidiCharacterType.PopDirectionalFormat:
               this.hasEmbeddings = true;
               break;
            case BidiCharacterType.LeftToRightIsolate:
            case BidiCharacterType.RightToLeftIsolate:
            case BidiCharacterType.FirstStrongIsolate:
            case BidiCharacterType.PopDirectionalIsolate:
               this.hasIsolates = true;
               break;
         }

         BoundaryState bracketType = BidiData.GetBracketType(properties);
         this.bracketTypes[index] = bracketType;

         switch (bracketType)
         {
            case BoundaryState.Open:
               this.brackets[index] = NormalizeAngleBracket(BidiData.GetPairedBracket(properties));
               this.hasBrackets = true;
               break;
            case BoundaryState.Close:
               this.brackets[index] = NormalizeAngleBracket(characters[index]);
               this.hasBrackets = true;
               break;
         }
      }

      this.ResultClasses = this.classes.AsSlice();
      this.ResultBracketTypes = this.bracketTypes.AsSlice();
      this.ResultBrackets = this.brackets.AsSlice();
   }

   public System.Boolean NeedsResolution()
   {
      // Brackets alone do not make this true; only right-to-left letters, embeddings or isolates
      // do.
      return this.hasEmbeddings || this.hasIsolates || this.hasRightToLeft;
   }

   /// <summary>
   /// Folds 12296 onto 9001 and 12297 onto 9002, so a bracket from either pair maps to one value.
   /// Because Initialize normalizes both an opener's paired bracket and the closer itself, such
   /// mixed pairs still compare equal.
   /// </summary>
   private static System.Int32 NormalizeAngleBracket(System.Int32 character)
   {
      return character == 12296 ? 9001 : character == 12297 ? 9002 : character;
   }

   public System.Int32 GetClassCount()
   {
      return classes.GetCount();
   }

   public void SaveState()
   {
      // The snapshot lists are created on the first save and reused afterwards. Brackets are not
      // saved, because nothing in this class changes them after Initialize.
      if (savedClasses == null)
      {
         savedClasses = new RecyclableList<BidiCharacterType>();
         savedBracketTypes = new RecyclableList<BoundaryState>();
      }

      savedClasses.Clear();
      savedClasses.AddRange(classes.AsSlice());
      savedBracketTypes.Clear();
      savedBracketTypes.AddRange(bracketTypes.AsSlice());
   }

   public void RestoreState()
   {
      // This needs an earlier SaveState, since savedClasses stays null until then; the current
      // contents are replaced, not merged.
      classes.Clear();
      classes.AddRange(savedClasses.AsSlice());
      bracketTypes.Clear();
      bracketTypes.AddRange(savedBracketTypes.AsSlice());
   }

   public ArraySlice<System.SByte> GetLevelList(System.Int32 length)
   {
      // The level list is created on first use and cleared on each call, then AddRange supplies
      // length new entries and returns their slice.
      if (resolvedLevels == null)
      {
         resolvedLevels = new RecyclableList<System.SByte>();
      }

      resolvedLevels.Clear();
      return resolvedLevels.AddRange(length, false);
   }

   private RecyclableList<BidiCharacterType> savedClasses;

   private RecyclableList<BoundaryState> savedBracketTypes;
}
