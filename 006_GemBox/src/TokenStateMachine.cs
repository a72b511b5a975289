/*
 * Runs a table-driven state machine over a sequence of character classes to find tagged spans.
 * State 1 is the start, state 0 is the dead state, and acceptStates marks the states where a match
 * may end. FindTagRanges records each span up to the last accepting position reached, with the tag
 * set of that state. InvokeTagHandlers then passes each tag of each span to a handler looked up by
 * that tag.
 */
using System;
using System.Collections.Generic;

internal sealed class TokenStateMachine
{
   private readonly System.Int32[][] transitions;

   private readonly System.Boolean[] acceptStates;

   private readonly System.String[][] tagSets;

   public TokenStateMachine(System.Int32[][] transitions, System.Boolean[] acceptStates, System.String[][] tagSets)
   {
      this.transitions = transitions;
      this.acceptStates = acceptStates;
      this.tagSets = tagSets;
   }

   /// <summary>
   /// Returns the stored array itself, as do the other two getters, so changes made through it
   /// reach this machine.
   /// </summary>
   public System.Int32[][] GetTransitions()
   {
      return this.transitions;
   }

   public System.Boolean[] GetAcceptStates()
   {
      return this.acceptStates;
   }

   public System.String[][] GetTagSets()
   {
      return this.tagSets;
   }

   public IEnumerable<BreakFindingSpan> FindTagRanges(ReadOnlySpan<System.Int32> classes)
   {
      System.Int32 state = 1;
      System.Int32 index;
      List<BreakFindingSpan> spans = new List<BreakFindingSpan>(classes.Length);
      System.Int32 characterClass;
      System.Int32? spanStart = null;
      System.Int32? spanEnd = null;
      // spanEnd is not cleared when a span is emitted; the spanEnd >= spanStart checks stop a
      // stale end from an older span producing a second span.
      System.Int32 spanEndState = 1;

      for (index = 0; index < classes.Length; index++)
      {
         characterClass = classes[index];
         System.Int32 previousState = state;
         state = this.GetTransitions()[state][characterClass];

         // At a dead end, the open span is emitted with the tags of the state at its end. The same
         // class is then fed again from the start, so it can begin a new span.
         if (state == 0)
         {
            if (spanStart.HasValue && spanEnd.HasValue && spanEnd >= spanStart)
            {
               BreakFindingSpan span = new BreakFindingSpan();
               span.SetStart(spanStart.Value);
               span.SetEnd(spanEnd.Value);
               span.SetKeys(this.GetTagSets()[spanEndState]);
               spans.Add(span);
            }

            state = this.GetTransitions()[1][characterClass];
            spanStart = null;
         }

         if (state != 0 && !spanStart.HasValue)
         {
            spanStart = index;
         }

         // Classes read after the last accepting state and before a dead end are left out of the
         // emitted span; only the class that hit the dead end is fed again.
         if (this.GetAcceptStates()[state])
         {
            spanEnd = index;
            spanEndState = state;
         }

         // If even the re-fed class has no transition from the start, the walk resumes at state 1
         // and that class begins no span.
         if (state == 0)
         {
            state = 1;
         }
      }

      if (spanStart.HasValue && spanEnd.HasValue && spanEnd >= spanStart)
      {
         BreakFindingSpan span = new BreakFindingSpan();
         span.SetStart(spanStart.Value);
         span.SetEnd(spanEnd.Value);
         // After the loop, the tags also come from the state at the span's end.
         span.SetKeys(this.GetTagSets()[spanEndState]);
         spans.Add(span);
      }

      return spans;
   }

   public void InvokeTagHandlers(System.Int32[] classes, Dictionary<System.String, System.Action<System.Int32, System.Int32, ArrayRange<System.Int32>>> handlers)
   {
      foreach (BreakFindingSpan span in this.FindTagRanges(classes))
      {
         foreach (System.String key in span.GetKeys())
         {
            System.Action<System.Int32, System.Int32, ArrayRange<System.Int32>> handler;

            if (handlers.TryGetValue(key, out handler))
            {
               // The end is inclusive, so the range length is end + 1 - start; a span from 2 to 4
               // passes 3 classes starting at index 2. Tags with no handler are skipped.
               handler(span.GetStart(), span.GetEnd(), new ArrayRange<System.Int32>(classes, span.GetStart(), span.GetEnd() + 1 - span.GetStart()));
            }
         }
      }
   }
}
