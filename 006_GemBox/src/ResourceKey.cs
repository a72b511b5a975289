/// <summary>
/// Key made of a Pen2, a FillKind2 and a flag. Equals, AreEqual and GetHashCode all use the three
/// parts, comparing the Pen2 with ==. Matches is a looser test that ignores the flag and compares
/// targets through chaq. ResolveOr returns the colour from chad on the target, or the fallback when
/// aykd is true for it.
/// </summary>
internal sealed class ResourceKey : System.IEquatable<ResourceKey>
{
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private readonly Pen2 target;
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private readonly FillKind2 kind;
   [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
   private readonly bool flagged;

   public ResourceKey(Pen2 target, FillKind2 kind, bool flagged = false)
   {
      this.target = target;
      this.kind = kind;
      this.flagged = flagged;
   }

   public Pen2 GetTarget()
   {
      return target;
   }

   public FillKind2 GetKind()
   {
      return kind;
   }

   public bool IsFlagged()
   {
      return flagged;
   }

   public override bool Equals(object obj)
   {
      if (!(obj is ResourceKey key))
      {
         return false;
      }
      return Equals(key);
   }

   public bool Equals(ResourceKey other)
   {
      // Reference equality short-circuits; otherwise kind, flag and target must all agree. Pen2 is
      // compared with ==, which is reference equality unless Pen2 overloads the operator.
      return other != null && ((object)this == (object)other || GetKind() == other.GetKind() && IsFlagged() == other.IsFlagged() && GetTarget() == other.GetTarget());
   }

   /// <summary>
   /// Two keys with the same kind whose targets pass chaq, but whose flags are true and false,
   /// return true here while Equals returns false.
   /// </summary>
   internal bool Matches(ResourceKey other)
   {
      if (other != null)
      {
         if ((object)this != other)
         {
            if (GetKind() == other.GetKind())
            {
               return GetTarget().chaq(other.GetTarget());
            }
            return false;
         }
         return true;
      }
      return false;
   }

   internal ColorValue2 ResolveOr(ColorValue2 fallback)
   {
      ColorValue2 color = GetTarget().chad();
      if (color.aykd())
      {
         color = fallback;
      }
      return color;
   }

   /// <summary>
   /// Uses the same three parts as Equals, so equal keys give equal hashes.
   /// </summary>
   public override int GetHashCode()
   {
      return HashCombiner.Of(GetTarget().GetHashCode(), (int)GetKind(), IsFlagged().GetHashCode());
   }

   /// <summary>
   /// Static form of Equals that accepts nulls: two nulls are equal, and exactly one null is not.
   /// </summary>
   public static bool AreEqual(ResourceKey first, ResourceKey second)
   {
      if ((object)first == (object)second)
      {
         return true;
      }
      if (first == null || second == null)
      {
         return false;
      }
      return first.GetKind() == second.GetKind() && first.IsFlagged() == second.IsFlagged() && first.GetTarget() == second.GetTarget();
   }
}
