/*
 * Keeps an ordered list of glyph placements, each pairing a page index, a GlyphInfo2, a scale and
 * an array of AnnotationEntry items produced by the shaping face. TryAppendNew adds one placement
 * for each glyph of a GlyphRun3 that yields entries. TryReflow replaces placements whose first
 * entry has woq() equal to zero with one placement for each glyph the run supplies for that page.
 * The other members read placements by index, group adjacent placements by page, toggle reference
 * flags on a placement's content, and copy edited glyph geometry back into entries, matching each
 * entry by glyph id and by face identity.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class AnnotationCollection : ContentBase
{
   /// <summary>
   /// Both builders create a Placement only when at least one entry exists, and TryReflow and
   /// IsOwnedBy rely on that when they read element 0 of the array.
   /// </summary>
   private sealed class Placement
   {
      private int pageIndex;
      private GlyphInfo2 content;
      private float scale;
      private AnnotationEntry[] annotations;

      public Placement(int pageIndex, GlyphInfo2 content, float scale, AnnotationEntry[] annotations)
      {
         this.SetPageIndex(pageIndex);
         this.SetContent(content);
         this.SetScale(scale);
         this.SetAnnotations(annotations);
      }

      public int GetPageIndex()
      {
         return this.pageIndex;
      }

      public void SetPageIndex(int value)
      {
         this.pageIndex = value;
      }

      public GlyphInfo2 GetContent()
      {
         return this.content;
      }

      public void SetContent(GlyphInfo2 value)
      {
         this.content = value;
      }

      public float GetScale()
      {
         return this.scale;
      }

      public void SetScale(float value)
      {
         this.scale = value;
      }

      public AnnotationEntry[] GetAnnotations()
      {
         return this.annotations;
      }

      public void SetAnnotations(AnnotationEntry[] value)
      {
         this.annotations = value;
      }

      /// <summary>
      /// Formats as "(pageIndex, aczv())" with the invariant culture, so the page number is written
      /// the same way in every culture.
      /// </summary>
      private string GetDebugString()
      {
         return FormattableString.Invariant($"({this.GetPageIndex()}, {this.GetContent().aczv()})");
      }
   }

   private readonly LayoutRequest2 layoutRequest;
   /// <summary>
   /// Order matters: TryGetGroup gathers only adjacent placements of a page, and TryReflow inserts
   /// replacements at the position of the placement they replace.
   /// </summary>
   private readonly List<Placement> placements = new();

   public AnnotationCollection(LayoutRequest2 layoutRequest)
   {
      this.layoutRequest = layoutRequest;
   }

   [SpecialName]
   public int Count()
   {
      return this.placements.Count;
   }

   [SpecialName]
   public LayoutRequest2 GetLayoutRequest()
   {
      return this.layoutRequest;
   }

   /// <summary>
   /// Returns only the content; GetItemAt also gives the page index. An out-of-range index throws
   /// ArgumentOutOfRangeException from the list.
   /// </summary>
   public GlyphInfo2 this[int index]
   {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get => this.placements[index].GetContent();
   }

   internal GlyphInfo2 GetItemAt(int index, out int pageIndex)
   {
      Placement placement = this.placements[index];
      pageIndex = placement.GetPageIndex();
      return placement.GetContent();
   }

   internal IReadOnlyList<AnnotationEntry> GetItemsOf(int index)
   {
      return this.placements[index].GetAnnotations();
   }

   /// <summary>
   /// Appends to the content's aczi() list with no duplicate check, so a reference can appear
   /// twice; ShowAnnotation and HideAnnotation then change only the first match.
   /// </summary>
   public void AddAnnotation(int index,
      ReferenceFlag flag)
   {
      this.placements[index].GetContent().aczi().Add(flag);
   }

   public void ShowAnnotation(int index, FourCharCode tag)
   {
      List<ReferenceFlag> flags = this.placements[index].GetContent().aczi();
      for (int i = 0; i < flags.Count; i++)
      {
         ReferenceFlag flag = flags[i];
         if (flag.GetReference() != tag) continue;
         flag.SetFlag(true);
         // The changed element is stored back at the same position. Only the first flag whose
         // reference equals the tag is set, and an unknown tag leaves the list untouched.
         flags[i] = flag;
         return;
      }
   }

   public void HideAnnotation(int index, FourCharCode tag)
   {
      List<ReferenceFlag> flags = this.placements[index].GetContent().aczi();
      for (int i = 0; i < flags.Count; i++)
      {
         ReferenceFlag flag = flags[i];
         if (flag.GetReference() != tag) continue;
         flag.SetFlag(false);
         // Mirrors ShowAnnotation: clears the first matching flag, stores it back, and ignores the
         // remaining matches.
         flags[i] = flag;
         return;
      }
   }

   /// <summary>
   /// Collects the annotations of the first run of adjacent placements on pageIndex, so placements
   /// of that page that come after another page are not reached. Example: pages [1, 2, 2, 3, 2]
   /// with pageIndex 2 gather indices 1 and 2, then stop at index 3. Scale and flag come from the
   /// last placement in the run. With no match it returns false with an empty, non-null list and
   /// zero scale.
   /// </summary>
   public bool TryGetGroup(int pageIndex, out float scale, out bool flag,
      [NotNullWhen(true)] out IReadOnlyList<AnnotationEntry> annotations)
   {
      List<AnnotationEntry> result = new();
      scale = 0.0f;
      flag = false;
      for (int i = 0; i < this.placements.Count; i++)
      {
         if (this.placements[i].GetPageIndex() == pageIndex)
         {
            Placement placement = this.placements[i];
            flag = placement.GetContent().aczo();
            scale = placement.GetScale();
            result.AddRange(placement.GetAnnotations());
         }
         else if (result.Count > 0) // Break if the consecutive sequence ends
         {
            break;
         }
      }

      annotations = result;
      return result.Count > 0;
   }

   /// <summary>
   /// Returns false when a glyph maps to an entry whose woq() is zero while CodePoint.agkk rejects
   /// its code point. That glyph keeps the entries gathered before the offending one, and the
   /// remaining glyphs are still processed.
   /// </summary>
   public bool TryReflow(FontVariant font, GlyphRun3 run)
   {
      ShapingContext face = font.GetFace();
      TextFlowDirection direction = this.GetLayoutRequest().kav();
      ColorFormat format = this.GetLayoutRequest().kaz();
      bool missing = false;
      var removed = new List<int>();

      for (int index = 0; index < this.placements.Count; index++)
      {
         Placement placement = this.placements[index];
         // Only placements whose first entry has woq() zero are rebuilt; all others are left
         // unchanged.
         if (placement.GetAnnotations()[0].woq() != 0) continue;

         int pageIndex = placement.GetPageIndex();
         float scale = placement.GetScale();
         // A page the run has no glyphs for is only recorded here and removed after the loop, so
         // the loop index stays valid while the list is being edited.
         if (!run.axmg(pageIndex, out IReadOnlyList<GlyphInfo2> glyphs))
         {
            removed.Add(index);
            continue;
         }

         int inserted = 0;
         for (int g = 0; g < glyphs.Count; g++)
         {
            GlyphInfo2 glyph = glyphs[g];
            ushort glyphId = glyph.acyg();
            CodePoint codePoint = glyph.acyi();
            List<AnnotationEntry> entries = new(glyphs.Count);
            FontVariant3 variant = glyph.acyw().ajfn();
            DecorationKind3 decoration = glyph.acyw().ajfp();
            foreach (AnnotationEntry entry in face.__n6d81dc9973f63fcc9b444184(codePoint, glyphId, variant, decoration, direction, format))
            {
               if (entry.woq() == 0 && !CodePoint.agkk(codePoint))
               {
                  missing = true;
                  break;
               }

               entries.Add(entry.__na4e9e463f468df3eb246f1fa(glyph.acyw()));
            }

            if (entries.Count <= 0)
               continue;

            // The original placement is removed only when its first replacement is about to be
            // inserted, so a placement whose glyphs yield no entries stays in the list.
            if (inserted == 0)
               this.placements.RemoveAt(index);

            ushort width = 0;
            ushort height = 0;
            // The content rectangle spans the largest wof() and woh() among the entries; entries
            // sized (10, 4) and (6, 9) give width 10 and height 9.
            for (int e = 0; e < entries.Count; e++)
            {
               width = Math.Max(width, entries[e].wof());
               height = Math.Max(height, entries[e].woh());
            }

            GlyphInfo2 content = new GlyphInfo2(glyph, true);
            content.aczl(new RectangleState(0, 0, width, height));
            // The first replacement goes at index itself and each later one at index + 1, leaving
            // index on the last inserted placement so the outer loop resumes after them. Replacing
            // slot 3 with three glyphs puts them at 3, 4 and 5, and the loop continues at 6.
            this.placements.Insert(index += Math.Min(inserted, 1), new Placement(pageIndex, content, scale, entries.ToArray()));
            inserted++;
         }
      }

      // Removes in descending order of the recorded indices so that each removal does not shift
      // the positions still waiting to be removed.
      for (int r = removed.Count - 1; r >= 0; r--)
         this.placements.RemoveAt(removed[r]);

      return !missing;
   }

   /// <summary>
   /// Unlike TryReflow, keeps every entry even after one sets missing, and appends new placements
   /// at the end with the font size as their scale.
   /// </summary>
   public bool TryAppendNew(FontVariant font, GlyphRun3 run)
   {
      bool missing = false;
      ShapingContext face = font.GetFace();
      TextFlowDirection direction = this.GetLayoutRequest().kav();
      ColorFormat format = this.GetLayoutRequest().kaz();

      for (int index = 0; index < run.__ndd37aa5e3824f26a84554913(); index++)
      {
         GlyphInfo2 glyph = run.axmb(index, out int pageIndex);
         CodePoint codePoint = glyph.acyi();
         ushort glyphId = glyph.acyg();
         List<AnnotationEntry> entries = new();
         FontVariant3 variant = glyph.acyw().ajfn();
         DecorationKind3 decoration = glyph.acyw().ajfp();
         // Upright glyphs get a rectangle with zero width and the first entry's woh() as height.
         // The others get the first entry's wof() as width and zero height.
         bool upright = GlyphHelpers.CanUseUprightGlyph(codePoint, direction);

         foreach (AnnotationEntry entry in face.__n6d81dc9973f63fcc9b444184(codePoint, glyphId, variant, decoration, direction, format))
         {
            if (entry.woq() == 0 && !CodePoint.agkk(codePoint))
               missing = true;

            entries.Add(entry.__na4e9e463f468df3eb246f1fa(glyph.acyw()));
         }

         if (entries.Count <= 0)
            continue;

         AnnotationEntry[] array = entries.ToArray();
         if (upright)
         {
            GlyphInfo2 content = new GlyphInfo2(glyph, true);
            content.aczl(new RectangleState(0, 0, 0, array[0].woh()));
            this.placements.Add(new Placement(pageIndex, content, font.GetSize(), array));
         }
         else
         {
            GlyphInfo2 content = new GlyphInfo2(glyph, true);
            content.aczl(new RectangleState(0, 0, array[0].wof(), 0));
            this.placements.Add(new Placement(pageIndex, content, font.GetSize(), array));
         }
      }

      return !missing;
   }

   /// <summary>
   /// Does nothing unless the content's aczk() state reports a dirty left or right side. Only
   /// entries whose wot() equals the glyph id and whose wod() is the very same face object,
   /// compared by reference through the object cast, are changed. A dirty left side copies left and
   /// top through wpa; a dirty right side copies right and bottom through wpc and wpd. The casts to
   /// short and ushort truncate values outside those ranges.
   /// </summary>
   public void SyncGeometry(ShapingContext face, int index)
   {
      GlyphInfo2 glyph = this[index];
      bool leftDirty = glyph.aczk().GetIsLeftDirty();
      bool rightDirty = glyph.aczk().GetIsRightDirty();
      if (!leftDirty && !rightDirty)
         return;

      ushort glyphId = glyph.acyg();
      AnnotationEntry[] entries = this.placements[index].GetAnnotations();
      for (int i = 0; i < entries.Length; i++)
      {
         AnnotationEntry entry = entries[i];
         if (entry.wot() != glyphId || (object)face != entry.wod())
            continue;

         if (leftDirty)
            entry.wpa((short)glyph.aczk().GetLeft(), (short)glyph.aczk().GetTop());

         if (rightDirty)
         {
            entry.wpc((ushort)glyph.aczk().GetRight());
            entry.wpd((ushort)glyph.aczk().GetBottom());
         }
      }
   }

   /// <summary>
   /// Matches entries the same way SyncGeometry does. y is passed only when the entry's woe() can
   /// use an upright glyph in the current direction; otherwise zero is passed, so only x takes
   /// effect.
   /// </summary>
   public void SetOffset(ShapingContext face, int index, ushort glyphId, short x, short y)
   {
      TextFlowDirection direction = this.GetLayoutRequest()
         .kav();
      AnnotationEntry[] entries = this.placements[index].GetAnnotations();
      for (int i = 0; i < entries.Length; i++)
      {
         AnnotationEntry entry = entries[i];
         if (entry.wot() != glyphId || (object)face != entry.wod())
            continue;

         entry.wpb(x, GlyphHelpers.CanUseUprightGlyph(entry.woe(), direction) ? y : (short)0);
      }
   }

   /// <summary>
   /// Compares only the first entry's wod(), by reference, with face.
   /// </summary>
   public bool IsOwnedBy(ShapingContext face, int index)
   {
      return (object)this.placements[index].GetAnnotations()[0].wod() == face;
   }
}
