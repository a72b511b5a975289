/*
 * Builds a glyph outline out of other glyphs. Read parses component records from a ByteReader into
 * Component values, each holding a glyph index, flags and a Matrix3x2 whose translation comes from
 * ReadOffsets. An instruction block follows when the flags ask for one. Convert later fetches each
 * component's outline through the IGlyphMap, transforms it and concatenates the results. The
 * stored bounds and instructions are passed through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

sealed class CompositeGlyph : RecordFactory2
{
   private readonly BoundingBox bounds;
   private readonly Component[] components;
   private readonly ReadOnlyMemory<byte> instructions;

   public CompositeGlyph(IEnumerable<Component> glyphComponents, BoundingBox bounds, ReadOnlyMemory<byte> instructions)
   {
      components = glyphComponents.ToArray();
      this.bounds = bounds;
      this.instructions = instructions;
   }

   public override PathData Convert(IGlyphMap glyphs)
   {
      var contours = new List<FlaggedPoint>();
      var endPtsOfContours = new List<ushort>();
      for (int i = 0; i < components.Length; i++)
      {
         Component currentGlyphComponent = components[i];
         // The looked-up outline is cloned before ApplyTransform, which takes the shape by ref, so
         // the component's matrix is applied to the clone that is appended below.
         PathData currentGlyphShape = PathData.Clone(glyphs.__n14af867899d2b5891986afe1(currentGlyphComponent.GetGlyphIndex()));
         Matrix3x2 Matrix = currentGlyphComponent.GetTransform();
         PathData.ApplyTransform(ref currentGlyphShape, in Matrix);

         // Contour end indices count from zero within each component, so they are shifted by the
         // points already collected. If the first component added 10 points, a second component's
         // end index 3 becomes 13. The ushort casts wrap once the total passes 65535 points.
         ushort startPtCurrentGlyphComponent = (ushort)contours.Count;
         contours.AddRange(currentGlyphShape.GetItems());
         foreach (ushort endPtCurrentGlyphComponent in currentGlyphShape.GetIndices())
         {
            endPtsOfContours.Add((ushort)(endPtCurrentGlyphComponent + startPtCurrentGlyphComponent));
         }
      }

      return new PathData(contours, endPtsOfContours, bounds, instructions, true);
   }

   internal static CompositeGlyph Read(ByteReader reader, in BoundingBox bounds)
   {
      var glyphComponents = new List<Component>();

      CompositeFlags flag;
      ushort nextGlyph;
      do
      {
         // Each record starts with its flags and then the referenced glyph index, and records
         // repeat while MoreComponents is set.
         flag = (CompositeFlags)reader.lar();
         nextGlyph = reader.lar();

         ReadOffsets(reader, flag, out var X, out var Y);

         // The offsets go straight into the translation. At most one scale form is applied,
         // checked in the order single scale, separate X and Y scale, then two-by-two; with none
         // of them the linear part stays identity.
         Matrix3x2 Matrix = Matrix3x2.Identity;
         Matrix.Translation = new Vector2(X, Y);

         if ((flag & CompositeFlags.WeHaveAScale) != 0)
         {
            float scale = reader.laj();
            Matrix.M11 = scale;
            Matrix.M22 = scale;
         }
         else if ((flag & CompositeFlags.WeHaveXAndYScale) != 0)
         {
            Matrix.M11 = reader.laj();
            Matrix.M22 = reader.laj();
         }
         else if ((flag & CompositeFlags.WeHaveATwoByTwo) != 0)
         {
            Matrix.M11 = reader.laj();
            Matrix.M12 = reader.laj();
            Matrix.M21 = reader.laj();
            Matrix.M22 = reader.laj();
         }

         glyphComponents.Add(new Component(nextGlyph, flag, Matrix));
      } while ((flag & CompositeFlags.MoreComponents) != 0);

      var instructions = Array.Empty<byte>();

      // After the loop, flag still holds the last record's flags, so only that record decides
      // whether an instruction block follows.
      if ((flag & CompositeFlags.WeHaveInstructions) != 0)
      {
         ushort numInstr = reader.lar();
         instructions = reader.lav(numInstr);
      }

      return new CompositeGlyph(glyphComponents, bounds, instructions);
   }

   /// <summary>
   /// Args1And2AreWords chooses the lak or lar readers over the lai or lah ones, and
   /// ArgsAreXYValues picks which of each pair is used; both arguments always come from the same
   /// reader.
   /// </summary>
   public static void ReadOffsets(ByteReader reader, CompositeFlags flags, out int arg1, out int arg2)
   {
      if ((flags & CompositeFlags.Args1And2AreWords) != 0)
      {
         if ((flags & CompositeFlags.ArgsAreXYValues) != 0)
         {
            arg1 = reader.lak();
            arg2 = reader.lak();
         }
         else
         {
            arg1 = reader.lar();
            arg2 = reader.lar();
         }
      }
      else
      {
         if ((flags & CompositeFlags.ArgsAreXYValues) != 0)
         {
            arg1 = reader.lai();
            arg2 = reader.lai();
         }
         else
         {
            arg1 = reader.lah();
            arg2 = reader.lah();
         }
      }
   }

   internal readonly struct Component
   {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private readonly ushort glyphIndex;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private readonly CompositeFlags flags;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private readonly Matrix3x2 transform;

      public Component(ushort gid, CompositeFlags f, Matrix3x2 m)
      {
         glyphIndex = gid;
         flags = f;
         transform = m;
      }

      public ushort GetGlyphIndex() => glyphIndex;

      public CompositeFlags GetFlags() => flags;

      public Matrix3x2 GetTransform() => transform;
   }
}
