/*
 * Writes a slide's transition settings, and separately two entries taken from the slide layout
 * part, through an XmlWriter2. Both public entry points go through the static three-argument
 * WriteTransition. That wrapper opens one outer block with two inner blocks and fills the first
 * inner block with one callback and the second with another. For transitions, the first callback
 * writes the full form, where every handled TransitionType gets its own block. The second writes
 * the compact form, where later transition kinds are reduced to the fade block. Each per-type
 * block is opened by a small element writer and filled by a direction helper that maps tr.Effect
 * to rkj calls; an unmatched effect leaves the block empty.
 */
using System;
using GemBox.Presentation;

/// <summary>
/// Abstract base that adds transition output to SlideXmlWriter. It reads the slide through GetSlide
/// and the layout part through SlideLayoutPart and vts, all inherited, and keeps no fields of its
/// own.
/// </summary>
internal abstract class SlideTransitionWriter : SlideXmlWriter
{
    /// <summary>
    /// Passes all three arguments straight to SlideXmlWriter and sets up nothing else, so every
    /// method here depends only on base state and the slide it returns.
    /// </summary>
    protected SlideTransitionWriter(
        PresentationExporter exporter, NodeItem node, GemBox.Presentation.AnimatableSlide sourceSlide)
        : base(exporter, node, sourceSlide)
    {
    }

    /// <summary>
    /// A direct cast rather than `as`: a slide of another type throws InvalidCastException instead
    /// of yielding null, and the cast runs again on every access.
    /// </summary>
    private GemBox.Presentation.AnimatableSlide ThisSlide
        => (GemBox.Presentation.AnimatableSlide)this.GetSlide();

    /// <summary>
    /// Entry point for the transition. It writes nothing when the transition reports cdxo().
    /// Otherwise it writes the same transition twice through the shared wrapper: the full form in
    /// the first inner block and the compact form in the second.
    /// </summary>
    public void WriteTransition(XmlWriter2 h)
    {
        // Read once and captured by both lambdas, so the two forms are written from the same
        // SlideShowTransition instance.
        var slideTransition = this.ThisSlide.Transition;

        // When cdxo() is true the method returns before the wrapper runs, so not even an empty
        // outer block is opened.
        if (slideTransition.cdxo())
            return;

        // Lambda order matters: the wrapper runs the first inside the block keyed -1060936709 and
        // the second inside the block keyed -1060936737.
        WriteTransition(h, r =>
        {
            this.WriteTransitionFull(r, slideTransition);
        }, r =>
        {
            this.WriteTransitionCompact(r, slideTransition);
        });
    }

    /// <summary>
    /// Writes the entries of SlideLayoutPart under keys -1061145742 and -1061145763 through the
    /// same two-block wrapper used for transitions. The first key's entry goes in the first block
    /// and the second key's entry in the second.
    /// </summary>
    public void WriteSlideHyperlinks(XmlWriter2 h)
    {
        // Short-circuit evaluation indexes the part only after the null check. A null part, or a
        // null entry for either key, returns before the wrapper, so vts is reached only when both
        // entries exist.
        if (this.SlideLayoutPart == null ||
            this.SlideLayoutPart[StringTable.bvwc(-1061145742)] == null ||
            this.SlideLayoutPart[StringTable.bvwc(-1061145763)] == null)
            return;

        // WriteFirstHyperlink is passed as a method group for the first block; the lambda covers
        // the second key.
        WriteTransition(h, this.WriteFirstHyperlink, r =>
        {
            this.vts(r, this.SlideLayoutPart, StringTable.bvwc(-1061145763));
        });
    }

    /// <summary>
    /// Callback for the first block of WriteSlideHyperlinks. It relies on the null checks made
    /// there, since it only forwards the part and key to vts.
    /// </summary>
    private void WriteFirstHyperlink(XmlWriter2 h)
    {
        this.vts(h, this.SlideLayoutPart, StringTable.bvwc(-1061145742));
    }

    /// <summary>
    /// Shared wrapper: an outer block from rkg with three keys, then an rkn call, then two inner
    /// blocks in fixed order. Each using disposes its rkg result when the block ends, so a finishes
    /// inside the first block and b inside the second, both before the outer block is disposed. If
    /// a or b throws, the blocks already open are still disposed as the exception leaves.
    /// </summary>
    private static void WriteTransition(XmlWriter2 h, Action<XmlWriter2> a, Action<XmlWriter2> b)
    {
        using (h.rkg(StringTable.bvwc(-1060936805), StringTable.bvwc(-1060936724), StringTable.bvwc(-1060937127)))
        {
            // Written directly in the outer block, ahead of both inner blocks. Its first key,
            // -1061145187, is also the value written at the start of the first inner block.
            h.rkn(StringTable.bvwc(-1061145187), StringTable.bvwc(-1061145939));

            using (h.rkg(StringTable.bvwc(-1060936709), StringTable.bvwc(-1060937127)))
            {
                // This call comes before a runs, so whatever a writes follows it in the first
                // block; the second block gets no such call.
                h.rkj<string>(StringTable.bvwc(-1060936760), StringTable.bvwc(-1061145187));
                a(h);
            }

            // Both inner blocks are opened unconditionally, so the second always follows the first
            // even when a or b writes nothing.
            using (h.rkg(StringTable.bvwc(-1060936737), StringTable.bvwc(-1060937127)))
            {
                b(h);
            }
        }
    }

    /// <summary>
    /// Full form, written inside one block in this order: Speed, Duration, AdvanceOnClick, then
    /// AdvanceAfterTime when enabled. After those come the type-specific block from
    /// WriteTransitionProperties, which covers every handled TransitionType, and finally the sound
    /// block when cdxp() is true.
    /// </summary>
    private void WriteTransitionFull(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060862799), StringTable.bvwc(-1060680484)))
        {
            h.rkj<TransitionSpeed>(StringTable.bvwc(-1061145193), tr.Speed);
            // Unlike the neighbouring rkj calls, this one passes an extra key, -1061145939, before
            // the value. Duration appears only in the full form; WriteTransitionCompact never
            // writes it.
            h.rkj<int>(StringTable.bvwc(-1060862756), StringTable.bvwc(-1061145939), tr.Duration);
            h.rkj<bool>(StringTable.bvwc(-1061146274), tr.AdvanceOnClick);

            // AdvanceAfterTime is written only when AdvanceOnTime is true, so a stored time is
            // dropped when timed advance is off. This holds in both forms.
            if (tr.AdvanceOnTime)
                h.rkj<int>(StringTable.bvwc(-1060862846), tr.AdvanceAfterTime);

            // Called after the scalar rkj calls, so those are written before any nested type
            // block.
            WriteTransitionProperties(h, tr);

            // cdxp() gates the sound block in both forms; when it is false no sound block is
            // written at all.
            if (tr.cdxp())
                this.WriteSound(h, tr);
        }
    }

    /// <summary>
    /// Compact form: the same sequence as WriteTransitionFull without Duration.
    /// WriteTransitionElement chooses the type block, so later transition kinds fall back to the
    /// fade block here.
    /// </summary>
    private void WriteTransitionCompact(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060862799), StringTable.bvwc(-1060680484)))
        {
            h.rkj<TransitionSpeed>(StringTable.bvwc(-1061145193), tr.Speed);
            h.rkj<bool>(StringTable.bvwc(-1061146274), tr.AdvanceOnClick);

            if (tr.AdvanceOnTime)
                h.rkj<int>(StringTable.bvwc(-1060862846), tr.AdvanceAfterTime);

            // Example: for TransitionType.Glitter this writes the fade block, while the full form
            // writes the glitter block. For Push, both forms write the same push block.
            WriteTransitionElement(h, tr);

            if (tr.cdxp())
                this.WriteSound(h, tr);
        }
    }

    /// <summary>
    /// Writes one block. When StopPreviousSound is set, the block holds only the rki call;
    /// otherwise it holds a nested block with the loop flag and the sound link.
    /// </summary>
    private void WriteSound(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145876), StringTable.bvwc(-1060680484)))
        {
            // StopPreviousSound takes priority: if it is set, Sound and LoopUntilNextSound are not
            // written even when present.
            if (tr.StopPreviousSound)
            {
                h.rki(StringTable.bvwc(-1060935307), StringTable.bvwc(-1060680484));
                // Returning from inside the using still disposes the outer block, so the block is
                // closed on this path too.
                return;
            }

            using (h.rkg(StringTable.bvwc(-1061145430), StringTable.bvwc(-1060680484)))
            {
                h.rkj<bool>(StringTable.bvwc(-1061145410), tr.LoopUntilNextSound);
                // Passes this writer and two keys on to ShapeXmlWriter.WriteSoundLink; the loop
                // flag is written first, inside the same nested block.
                ShapeXmlWriter.WriteSoundLink(h, tr.Sound, this, StringTable.bvwc(-1060935350), StringTable.bvwc(-1060680484));
            }
        }
    }

    /// <summary>
    /// Maps TransitionType to its block. Simple kinds call rki directly, most others delegate to a
    /// WriteX element writer, and the preset kinds share WritePresetTransition. A type with no case
    /// here writes nothing, and the nested switches on Effect write nothing for effects they do not
    /// list.
    /// </summary>
    private static void WriteTransitionProperties(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.TransitionType)
        {
            case TransitionType.Blinds:
                WriteBlinds(h, tr);
                break;
            case TransitionType.Checkerboard:
                WriteCheckerboard(h, tr);
                break;
            case TransitionType.Shape:
                // Shape splits by Effect. Circle, Diamond and Plus each get a single rki call, In
                // and Out go to WriteShape, and any other effect writes no block.
                switch (tr.Effect)
                {
                    case TransitionEffect.Circle:
                        h.rki(StringTable.bvwc(-1060856586), StringTable.bvwc(-1060680484));
                        break;
                    case TransitionEffect.Diamond:
                        h.rki(StringTable.bvwc(-1060869644), StringTable.bvwc(-1060680484));
                        break;
                    case TransitionEffect.Plus:
                        h.rki(StringTable.bvwc(-1060730622), StringTable.bvwc(-1060680484));
                        break;
                    case TransitionEffect.In:
                    case TransitionEffect.Out:
                        WriteShape(h, tr);
                        break;
                }
                break;
            case TransitionType.Comb:
                WriteComb(h, tr);
                break;
            case TransitionType.Cover:
                WriteCover(h, tr);
                break;
            case TransitionType.Cut:
                WriteCut(h, tr);
                break;
            case TransitionType.Dissolve:
                h.rki(StringTable.bvwc(-1060857487), StringTable.bvwc(-1060680484));
                break;
            case TransitionType.Fade:
                WriteFade(h, tr);
                break;
            case TransitionType.Zoom:
                // Zoom produces output only for ZoomAndRotate; every other Zoom effect leaves the
                // type block out entirely.
                if (tr.Effect == TransitionEffect.ZoomAndRotate)
                    h.rki(StringTable.bvwc(-1061146003), StringTable.bvwc(-1060680484));
                break;
            case TransitionType.Uncover:
                WriteUncover(h, tr);
                break;
            case TransitionType.Push:
                WritePush(h, tr);
                break;
            case TransitionType.Random:
                h.rki(StringTable.bvwc(-1060857764), StringTable.bvwc(-1060680484));
                break;
            case TransitionType.RandomBars:
                WriteRandomBars(h, tr);
                break;
            case TransitionType.Split:
                WriteSplit(h, tr);
                break;
            case TransitionType.Wipe:
                // Wipe has two writers. The four straight directions use WriteWipe and its
                // four-way helper, and the four corner directions use WriteWipeDiagonal; any
                // effect outside these eight writes nothing.
                switch (tr.Effect)
                {
                    case TransitionEffect.FromTop:
                    case TransitionEffect.FromRight:
                    case TransitionEffect.FromBottom:
                    case TransitionEffect.FromLeft:
                        WriteWipe(h, tr);
                        break;
                    case TransitionEffect.FromTopRight:
                    case TransitionEffect.FromTopLeft:
                    case TransitionEffect.FromBottomLeft:
                    case TransitionEffect.FromBottomRight:
                        WriteWipeDiagonal(h, tr);
                        break;
                }
                break;
            case TransitionType.Clock:
                h.rki(StringTable.bvwc(-1060856657), StringTable.bvwc(-1060680484));
                break;
            case TransitionType.Vortex:
                WriteVortex(h, tr);
                break;
            case TransitionType.Switch:
                WriteSwitch(h, tr);
                break;
            case TransitionType.Flip:
                WriteFlip(h, tr);
                break;
            case TransitionType.Ripple:
                WriteRipple(h, tr);
                break;
            case TransitionType.Honeycomb:
                // Honeycomb and Flash pass -1061145939 as the second rki key, the key also used by
                // the later element writers. The older simple kinds in this switch pass
                // -1060680484.
                h.rki(StringTable.bvwc(-1061145671), StringTable.bvwc(-1061145939));
                break;
            case TransitionType.Doors:
                WriteDoors(h, tr);
                break;
            case TransitionType.Window:
                WriteWindow(h, tr);
                break;
            case TransitionType.FerrisWheel:
                WriteFerrisWheel(h, tr);
                break;
            case TransitionType.Gallery:
                WriteGallery(h, tr);
                break;
            case TransitionType.Conveyor:
                WriteConveyor(h, tr);
                break;
            case TransitionType.Pan:
                WritePan(h, tr);
                break;
            case TransitionType.Glitter:
                WriteGlitter(h, tr);
                break;
            case TransitionType.FlyThrough:
                WriteFlyThrough(h, tr);
                break;
            case TransitionType.Flash:
                h.rki(StringTable.bvwc(-1061145699), StringTable.bvwc(-1061145939));
                break;
            case TransitionType.Shred:
                WriteShred(h, tr);
                break;
            case TransitionType.Reveal:
                WriteReveal(h, tr);
                break;
            // These preset kinds share one block and one helper; writeDef_Jemm tells them apart by
            // TransitionType.
            case TransitionType.FallOver:
            case TransitionType.Drape:
            case TransitionType.Curtains:
            case TransitionType.Wind:
            case TransitionType.Prestige:
            case TransitionType.Fracture:
            case TransitionType.Crush:
            case TransitionType.PeelOff:
            case TransitionType.PageCurl:
            case TransitionType.Airplane:
            case TransitionType.Origami:
                WritePresetTransition(h, tr);
                break;
        }
    }

    /// <summary>
    /// Used only by the compact form. Kinds in the first group are written exactly as in the full
    /// form. Kinds in the second group are written as a fade block, whose helper adds its flag only
    /// for TransitionEffect.ThroughBlack. A type in neither group writes no type block.
    /// </summary>
    private static void WriteTransitionElement(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.TransitionType)
        {
            case TransitionType.Cut:
            case TransitionType.Fade:
            case TransitionType.Push:
            case TransitionType.Wipe:
            case TransitionType.Split:
            case TransitionType.RandomBars:
            case TransitionType.Shape:
            case TransitionType.Uncover:
            case TransitionType.Cover:
            case TransitionType.Dissolve:
            case TransitionType.Checkerboard:
            case TransitionType.Blinds:
            case TransitionType.Clock:
            case TransitionType.Comb:
            case TransitionType.Zoom:
            case TransitionType.Random:
                WriteTransitionProperties(h, tr);
                break;
            case TransitionType.Reveal:
            case TransitionType.Flash:
            case TransitionType.FallOver:
            case TransitionType.Drape:
            case TransitionType.Curtains:
            case TransitionType.Wind:
            case TransitionType.Prestige:
            case TransitionType.Fracture:
            case TransitionType.Crush:
            case TransitionType.PeelOff:
            case TransitionType.PageCurl:
            case TransitionType.Airplane:
            case TransitionType.Origami:
            case TransitionType.Ripple:
            case TransitionType.Honeycomb:
            case TransitionType.Glitter:
            case TransitionType.Vortex:
            case TransitionType.Shred:
            case TransitionType.Switch:
            case TransitionType.Flip:
            case TransitionType.Gallery:
            case TransitionType.Doors:
            case TransitionType.Pan:
            case TransitionType.FerrisWheel:
            case TransitionType.Conveyor:
            case TransitionType.Window:
            case TransitionType.FlyThrough:
                // WriteFade receives the original transition, so its Effect is still checked
                // against ThroughBlack even though the type is not Fade.
                WriteFade(h, tr);
                break;
        }
    }

    #region Transition elements

    /// <summary>
    /// Element writers open one rkg block and fill it with a direction helper. The block is opened
    /// even when the helper matches no effect, which leaves it empty.
    /// </summary>
    private static void WriteBlinds(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145868), StringTable.bvwc(-1060680484)))
        {
            writeDirection_RightLeft(h, tr);
        }
    }

    /// <summary>
    /// Writes the same two value keys as the Blinds helper, but selects them by FromLeft and
    /// FromTop instead of Vertical and Horizontal.
    /// </summary>
    private static void WriteCheckerboard(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145890), StringTable.bvwc(-1060680484)))
        {
            writeDirection_LeftRight(h, tr);
        }
    }

    private static void WriteComb(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146068), StringTable.bvwc(-1060680484)))
        {
            writeDirection_RightLeft(h, tr);
        }
    }

    /// <summary>
    /// Cover and Uncover share the eight-direction helper, so they accept both straight and corner
    /// effects.
    /// </summary>
    private static void WriteCover(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060920458), StringTable.bvwc(-1060680484)))
        {
            writeDirection_DR_UL(h, tr);
        }
    }

    /// <summary>
    /// Cut and Fade share writeDir_Slightly, which writes at most one bool.
    /// </summary>
    private static void WriteCut(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146085), StringTable.bvwc(-1060680484)))
        {
            writeDir_Slightly(h, tr);
        }
    }

    private static void WriteFade(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060857536), StringTable.bvwc(-1060680484)))
        {
            writeDir_Slightly(h, tr);
        }
    }

    private static void WriteUncover(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146073), StringTable.bvwc(-1060680484)))
        {
            writeDirection_DR_UL(h, tr);
        }
    }

    private static void WritePush(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146054), StringTable.bvwc(-1060680484)))
        {
            writeDirection_Right_Up(h, tr);
        }
    }

    private static void WriteRandomBars(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145987), StringTable.bvwc(-1060680484)))
        {
            writeDirection_RightLeft(h, tr);
        }
    }

    /// <summary>
    /// Uses the only helper that writes two attributes for every effect it matches.
    /// </summary>
    private static void WriteSplit(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145888), StringTable.bvwc(-1060680484)))
        {
            writeDirection_Vertical_Horizontal(h, tr);
        }
    }

    /// <summary>
    /// Reached only for the four corner effects, all of which writeDR_UL handles.
    /// </summary>
    private static void WriteWipeDiagonal(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145911), StringTable.bvwc(-1060680484)))
        {
            writeDR_UL(h, tr);
        }
    }

    private static void WriteWipe(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146099), StringTable.bvwc(-1060680484)))
        {
            writeDirection_Right_Up(h, tr);
        }
    }

    /// <summary>
    /// Reached only for In and Out, the two effects its helper handles, because
    /// WriteTransitionProperties filters Shape effects first.
    /// </summary>
    private static void WriteShape(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146112), StringTable.bvwc(-1060680484)))
        {
            writeOrient_Out_In(h, tr);
        }
    }

    /// <summary>
    /// From here through WriteReveal, the element writers pass -1061145939 as the second rkg key
    /// instead of -1060680484. Every kind written this way is in the group that
    /// WriteTransitionElement reduces to fade.
    /// </summary>
    private static void WriteVortex(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146035), StringTable.bvwc(-1061145939)))
        {
            writeDirection_Right_Up(h, tr);
        }
    }

    /// <summary>
    /// Switch and Flip share writeDir_L_R, which checks Left and Right rather than FromLeft and
    /// FromRight.
    /// </summary>
    private static void WriteSwitch(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060866082), StringTable.bvwc(-1061145939)))
        {
            writeDir_L_R(h, tr);
        }
    }

    private static void WriteFlip(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060859632), StringTable.bvwc(-1061145939)))
        {
            writeDir_L_R(h, tr);
        }
    }

    /// <summary>
    /// Ripple accepts Center plus the four corner effects.
    /// </summary>
    private static void WriteRipple(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146046), StringTable.bvwc(-1061145939)))
        {
            writeDir_TR_BL_PentTop(h, tr);
        }
    }

    private static void WriteDoors(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145719), StringTable.bvwc(-1061145939)))
        {
            writeDirection_RightLeft(h, tr);
        }
    }

    private static void WriteWindow(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1060886688), StringTable.bvwc(-1061145939)))
        {
            writeDirection_RightLeft(h, tr);
        }
    }

    /// <summary>
    /// FerrisWheel, Gallery and Conveyor share writeOrient_H_Cr, which reacts only to FromLeft and
    /// FromRight.
    /// </summary>
    private static void WriteFerrisWheel(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061146025), StringTable.bvwc(-1061145939)))
        {
            writeOrient_H_Cr(h, tr);
        }
    }

    private static void WriteGallery(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145627), StringTable.bvwc(-1061145939)))
        {
            writeOrient_H_Cr(h, tr);
        }
    }

    private static void WriteConveyor(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145655), StringTable.bvwc(-1061145939)))
        {
            writeOrient_H_Cr(h, tr);
        }
    }

    private static void WritePan(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145640), StringTable.bvwc(-1061145939)))
        {
            writeDirection_Right_Up(h, tr);
        }
    }

    /// <summary>
    /// The Glitter helper writes a direction and a pattern for each matched effect, so a matched
    /// effect always yields two attributes.
    /// </summary>
    private static void WriteGlitter(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145605), StringTable.bvwc(-1061145939)))
        {
            writeDir_TR_BL(h, tr);
        }
    }

    /// <summary>
    /// FlyThrough can add a bounce flag after its direction.
    /// </summary>
    private static void WriteFlyThrough(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145646), StringTable.bvwc(-1061145939)))
        {
            writeDir_In_Out(h, tr);
        }
    }

    /// <summary>
    /// Shred's helper pairs In or Out with one of two pattern values.
    /// </summary>
    private static void WriteShred(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145711), StringTable.bvwc(-1061145939)))
        {
            writeDir_LL_Ov_Not(h, tr);
        }
    }

    /// <summary>
    /// Reveal's helper may write the same bool key that writeDir_Slightly uses.
    /// </summary>
    private static void WriteReveal(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145692), StringTable.bvwc(-1061145939)))
        {
            writeDirection_DownUp(h, tr);
        }
    }

    /// <summary>
    /// The second rkg key, -1061145821, is used by no other block here; which preset is meant is
    /// written inside the block by writeDef_Jemm.
    /// </summary>
    private static void WritePresetTransition(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        using (h.rkg(StringTable.bvwc(-1061145758), StringTable.bvwc(-1061145821)))
        {
            writeDef_Jemm(h, tr);
        }
    }

    #endregion

    #region WriteTransitionProperties

    /// <summary>
    /// Writes bool key -1061145423 only for ThroughBlack; any other effect adds nothing.
    /// writeDirection_DownUp writes the same key for its through-black effects.
    /// </summary>
    private static void writeDir_Slightly(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        if (tr.Effect == TransitionEffect.ThroughBlack)
            h.rkj<bool>(StringTable.bvwc(-1061145423), true);
    }

    /// <summary>
    /// Each single-attribute helper writes under key -1060856719. They differ only in which Effect
    /// values they match and which value key each picks. An unmatched Effect writes nothing, which
    /// leaves the caller's block empty.
    /// </summary>
    private static void writeDirection_RightLeft(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.Vertical:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060717971));
                break;
            case TransitionEffect.Horizontal:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145465));
                break;
        }
    }

    /// <summary>
    /// Same two value keys as writeDirection_RightLeft: FromLeft writes -1060717971 and FromTop
    /// writes -1061145465.
    /// </summary>
    private static void writeDirection_LeftRight(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.FromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060717971));
                break;
            case TransitionEffect.FromTop:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145465));
                break;
        }
    }

    /// <summary>
    /// The In and Out value keys, -1060862145 and -1061145446, are shared with writeDir_In_Out,
    /// writeDirection_Vertical_Horizontal and writeDir_LL_Ov_Not.
    /// </summary>
    private static void writeOrient_Out_In(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.In:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                break;
            case TransitionEffect.Out:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                break;
        }
    }

    /// <summary>
    /// Handles the four straight directions only; corner effects and any others write nothing.
    /// </summary>
    private static void writeDirection_Right_Up(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.FromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.FromTop:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060730042));
                break;
            case TransitionEffect.FromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
            case TransitionEffect.FromBottom:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729610));
                break;
        }
    }

    /// <summary>
    /// Corner-only helper; its four cases repeat the last four cases of writeDirection_DR_UL.
    /// </summary>
    private static void writeDR_UL(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.FromTopRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145364));
                break;
            case TransitionEffect.FromBottomRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060787590));
                break;
            case TransitionEffect.FromTopLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145371));
                break;
            case TransitionEffect.FromBottomLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060874889));
                break;
        }
    }

    /// <summary>
    /// Union of writeDirection_Right_Up and writeDR_UL with identical value keys. The keys are
    /// repeated rather than shared, so a change to one mapping must be made in each copy.
    /// </summary>
    private static void writeDirection_DR_UL(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.FromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.FromTop:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060730042));
                break;
            case TransitionEffect.FromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
            case TransitionEffect.FromBottom:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729610));
                break;
            case TransitionEffect.FromTopRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145364));
                break;
            case TransitionEffect.FromBottomRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060787590));
                break;
            case TransitionEffect.FromTopLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145371));
                break;
            case TransitionEffect.FromBottomLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060874889));
                break;
        }
    }

    /// <summary>
    /// Writes orientation under -1060882800 and direction under -1060856719. Example: VerticalOut
    /// writes -1060717971 for the first key and -1061145446 for the second. Plain Vertical or
    /// Horizontal, which the Blinds helper accepts, match nothing here.
    /// </summary>
    private static void writeDirection_Vertical_Horizontal(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.HorizontalIn:
                h.rkj<string>(StringTable.bvwc(-1060882800), StringTable.bvwc(-1061145465));
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                break;
            case TransitionEffect.HorizontalOut:
                h.rkj<string>(StringTable.bvwc(-1060882800), StringTable.bvwc(-1061145465));
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                break;
            case TransitionEffect.VerticalIn:
                h.rkj<string>(StringTable.bvwc(-1060882800), StringTable.bvwc(-1060717971));
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                break;
            case TransitionEffect.VerticalOut:
                h.rkj<string>(StringTable.bvwc(-1060882800), StringTable.bvwc(-1060717971));
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                break;
        }
    }

    /// <summary>
    /// Matches Left and Right only; FromLeft or FromRight write nothing here. The two value keys
    /// are the ones writeDirection_Right_Up writes for its horizontal cases.
    /// </summary>
    private static void writeDir_L_R(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.Left:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.Right:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
        }
    }

    /// <summary>
    /// Uses the same two value keys as writeDir_L_R, but selects them by FromLeft and FromRight.
    /// </summary>
    private static void writeOrient_H_Cr(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.FromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.FromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
        }
    }

    /// <summary>
    /// Center writes -1060920479, a value key no other helper uses; the four corners reuse the keys
    /// from writeDR_UL.
    /// </summary>
    private static void writeDir_TR_BL_PentTop(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.Center:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060920479));
                break;
            case TransitionEffect.FromTopRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145364));
                break;
            case TransitionEffect.FromTopLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145371));
                break;
            case TransitionEffect.FromBottomLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060874889));
                break;
            case TransitionEffect.FromBottomRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060787590));
                break;
        }
    }

    /// <summary>
    /// Writes direction under -1060856719 and pattern under -1060881284. The four hexagon effects
    /// share pattern value -1060865705, and the four diamond effects share -1060869644, the key rki
    /// gets for the Shape diamond. Example: DiamondsFromBottom writes -1060729610, then
    /// -1060869644.
    /// </summary>
    private static void writeDir_TR_BL(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.HexagonsFromTop:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060730042));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060865705));
                break;
            case TransitionEffect.HexagonsFromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060865705));
                break;
            case TransitionEffect.HexagonsFromBottom:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729610));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060865705));
                break;
            case TransitionEffect.HexagonsFromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060865705));
                break;
            case TransitionEffect.DiamondsFromTop:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060730042));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060869644));
                break;
            case TransitionEffect.DiamondsFromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060869644));
                break;
            case TransitionEffect.DiamondsFromBottom:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729610));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060869644));
                break;
            case TransitionEffect.DiamondsFromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1060869644));
                break;
        }
    }

    /// <summary>
    /// The bounce variants write the same direction as In or Out, then bool key -1061145346 set to
    /// true; plain In and Out never write that key.
    /// </summary>
    private static void writeDir_In_Out(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.In:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                break;
            case TransitionEffect.Out:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                break;
            case TransitionEffect.InWithBounce:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                h.rkj<bool>(StringTable.bvwc(-1061145346), true);
                break;
            case TransitionEffect.OutWithBounce:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                h.rkj<bool>(StringTable.bvwc(-1061145346), true);
                break;
        }
    }

    /// <summary>
    /// Uses pattern key -1060881284 as writeDir_TR_BL does, with -1061145394 for particles and
    /// -1061145111 for strips, each paired with an In or Out direction.
    /// </summary>
    private static void writeDir_LL_Ov_Not(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.ParticlesIn:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1061145394));
                break;
            case TransitionEffect.ParticlesOut:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1061145394));
                break;
            case TransitionEffect.StripsIn:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060862145));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1061145111));
                break;
            case TransitionEffect.StripsOut:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1061145446));
                h.rkj<string>(StringTable.bvwc(-1060881284), StringTable.bvwc(-1061145111));
                break;
        }
    }

    /// <summary>
    /// For the through-black effects the bool is written before the direction; the smooth effects
    /// write only the direction.
    /// </summary>
    private static void writeDirection_DownUp(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.Effect)
        {
            case TransitionEffect.SmoothlyFromRight:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.ThroughBlackFromRight:
                h.rkj<bool>(StringTable.bvwc(-1061145423), true);
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060729714));
                break;
            case TransitionEffect.SmoothlyFromLeft:
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
            case TransitionEffect.ThroughBlackFromLeft:
                h.rkj<bool>(StringTable.bvwc(-1061145423), true);
                h.rkj<string>(StringTable.bvwc(-1060856719), StringTable.bvwc(-1060724552));
                break;
        }
    }

    /// <summary>
    /// Writes the preset name under -1060859828 for each preset type. For most of them it also
    /// writes bool key -1061145378 as true when Effect is FromRight. Curtains, Prestige, Fracture
    /// and Crush never write that bool, whatever the effect.
    /// </summary>
    private static void writeDef_Jemm(XmlWriter2 h, GemBox.Presentation.SlideShowTransition tr)
    {
        switch (tr.TransitionType)
        {
            case TransitionType.FallOver:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145391));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
            case TransitionType.Drape:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145500));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
            case TransitionType.Curtains:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145568));
                break;
            case TransitionType.Wind:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145524));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
            case TransitionType.Prestige:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145545));
                break;
            case TransitionType.Fracture:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145594));
                break;
            case TransitionType.Crush:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145480));
                break;
            case TransitionType.PeelOff:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145529));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
            case TransitionType.PageCurl:
                // DoubleLeft and DoubleRight write -1061145173; every other effect falls to
                // default and writes -1061145168. Example: SingleLeft reaches default and writes
                // -1061145168 with no bool, while DoubleRight writes -1061145173 plus the bool.
                switch (tr.Effect)
                {
                    case TransitionEffect.DoubleLeft:
                    case TransitionEffect.DoubleRight:
                        h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145173));
                        // The case labels already limit Effect to the two double values, so this
                        // test separates DoubleRight from DoubleLeft.
                        if (tr.Effect == TransitionEffect.DoubleRight)
                            h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                        break;
                    default:
                        // The default also catches effects outside the single and double set, such
                        // as FromRight, which get -1061145168 without the bool.
                        h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145168));
                        if (tr.Effect == TransitionEffect.SingleRight)
                            h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                        break;
                }
                break;
            case TransitionType.Airplane:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145579));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
            case TransitionType.Origami:
                h.rkj<string>(StringTable.bvwc(-1060859828), StringTable.bvwc(-1061145515));
                if (tr.Effect == TransitionEffect.FromRight)
                    h.rkj<bool>(StringTable.bvwc(-1061145378), true);
                break;
        }
    }

    #endregion
}
