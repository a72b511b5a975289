/*
 * Base for collections whose layout bounds depend on how candidate paragraph styles are aligned.
 * Layout passes the stored Bounds, the anchor and two flags to cuhi and stores what it returns.
 * The flags come from IsStartAligned and IsEndAligned, each of which walks GetCandidates once to
 * find the extreme candidate and test its alignment. Subclasses supply the candidates, and the
 * stored result carries over from one Layout call to the next.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Document
{
    internal abstract class LineBreakBase<TItem> : Collection2<TItem>
        where TItem : ITableItem
    {
        #region Fields

        private Bounds layoutResult;

        #endregion

        #region Methods

        protected abstract IEnumerable<IParagraphStyle> GetCandidates();

        protected LineBreakBase()
        {
        }

        protected Bounds GetLayoutResult()
        {
            return layoutResult;
        }

        protected void SetLayoutResult(Bounds result)
        {
            layoutResult = result;
        }

        public Bounds Layout(AnchorLayer anchor)
        {
            // IsStartAligned is evaluated before IsEndAligned, so GetCandidates is enumerated
            // twice per call.
            SetLayoutResult(cuhi(GetLayoutResult(), anchor, (IsStartAligned()), (IsEndAligned())));
            return GetLayoutResult();
        }

        /// <summary>
        /// Finds the candidate with the largest baik() value and reports whether its alignment is
        /// End or Justify; with no candidates the answer is false.
        /// </summary>
        private bool IsEndAligned()
        {
            ParagraphAlignment2 alignment;
            IParagraphStyle best = null;
            bool isBetter, isTie, matches, isPreferred;
            double position = Double.MinValue;
            foreach (var item in GetCandidates())
            {
                double difference = position - item.GetTabs().baik();
                isBetter = difference < 0;
                // A value that is not above the current best counts as a tie when it is less than
                // 0.001 below it. On a tie the newcomer replaces a Start or Center best only if it
                // is End or Justify. For example, with the best at 100 and Center, an item at
                // 99.9995 with Justify gives a difference of 0.0005, which is a tie, so the item
                // becomes best and position drops to 99.9995.
                if (!isBetter)
                {
                    isTie = difference < 0.001;
                    if (isTie)
                    {
                        alignment = best.GetAlignment();
                        if (alignment == ParagraphAlignment2.Start || alignment == ParagraphAlignment2.Center)
                        {
                            matches = true;
                        } 
                        else
                        {
                            matches = false;
                        }
                        isTie = matches;
                    }
                    isPreferred = isTie;
                    if (isPreferred)
                    {
                        alignment = item.GetAlignment();
                        if ((alignment == ParagraphAlignment2.End || alignment == ParagraphAlignment2.Justify))
                        {
                            matches = true;
                        } 
                        else
                        {
                            matches = false;
                        }
                        isPreferred = matches;
                    }
                    isBetter = isPreferred;
                }
                if (isBetter)
                {
                    position = item.GetTabs().baik();
                    best = item;
                }
            }
            if (best == null)
            {
                return false;
            }
            return best.GetAlignment() == ParagraphAlignment2.End || best.GetAlignment() == ParagraphAlignment2.Justify;
        }

        /// <summary>
        /// Mirror of IsEndAligned: picks the smallest baii() value and reports whether that
        /// candidate is Start or Justify.
        /// </summary>
        private bool IsStartAligned()
        {
            ParagraphAlignment2 alignment;
            IParagraphStyle best = null;
            bool isBetter, isTie, matches, isPreferred;
            double position = Double.MaxValue;
            foreach (var item in GetCandidates())
            {
                double difference = item.GetTabs().baii() - position;
                isBetter = difference < 0;
                // Here a tie lets a Start or Justify item replace a Center or End best when its
                // value is less than 0.001 above the current best.
                if (!isBetter)
                {
                    isTie = difference < 0.001;
                    if (isTie)
                    {
                        alignment = best.GetAlignment();
                        if ((alignment == ParagraphAlignment2.Center || alignment == ParagraphAlignment2.End))
                        {
                            matches = true;
                        } 
                        else
                        {
                            matches = false;
                        }
                        isTie = matches;
                    }
                    isPreferred = isTie;
                    if (isPreferred)
                    {
                        alignment = item.GetAlignment();
                        if (alignment == ParagraphAlignment2.Start || alignment == ParagraphAlignment2.Justify)
                        {
                            matches = true;
                        } 
                        else
                        {
                            matches = false;
                        }
                        isPreferred = matches;
                    }
                    isBetter = isPreferred;
                }
                if (isBetter)
                {
                    position = item.GetTabs().baii();
                    best = item;
                }
            }
            if (best == null)
            {
                return false;
            }
            return best.GetAlignment() == ParagraphAlignment2.Start || best.GetAlignment() == ParagraphAlignment2.Justify;
        }

        #endregion
    }
}
