/*
 * Reads slide transition markup into a SlideShowTransition and supplies the slide object through
 * an abstract builder. ApplyTransitionNodes walks a node's children, keeps those whose
 * bnqm().ajda() matches a looked-up string, and routes them by local name to the choice and
 * fallback handlers, which call aanv or vfc on bzno. Each static ApplyX helper sets TransitionType
 * and then calls a shared reader. The reader scans the node's attributes for one with a null ajda
 * and a given local name and turns its value into a TransitionEffect. Readers that assign inside
 * the loop leave Effect untouched when the attribute is absent, while the split, glitter and shred
 * readers always assign a default.
 */
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal abstract partial class TransitionSlideBase : jgv
{
    /// <summary>
    /// Subclasses create the slide object here. GetAnimatableSlide and GetSlideObject both reach
    /// it, and nothing in this class keeps the returned instance.
    /// </summary>
    protected abstract AnimatableSlide BuildAnimatableSlide();

    protected TransitionSlideBase(fso owner, PackagePart part) : base(owner, part)
    {
    }

    /// <summary>
    /// Calls BuildAnimatableSlide on every call, so whether callers get the same object each time
    /// depends entirely on the override.
    /// </summary>
    protected AnimatableSlide GetAnimatableSlide() => BuildAnimatableSlide();

    [SpecialName]
    protected sealed override SlideObject GetSlideObject() => GetAnimatableSlide();

    /// <summary>
    /// Walks the direct children of node in document order. A child counts only when bnqm().ajda()
    /// equals one looked-up string. Among those children, one local name goes to ApplyChoiceNodes
    /// and another to ApplyFallbackNodes, and every other child is skipped. If both kinds are
    /// present, both handlers run in the order the children appear, so a fallback can apply after a
    /// choice has already been applied.
    /// </summary>
    public void ApplyTransitionNodes(hpc node)
    {
        // The using block disposes the child enumerator even when a handler throws partway
        // through.
        using (var children = node.bnqw())
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.bnqm().ajda() == StringLookup.ogo(-1326222019))
                {
                    var localName = child.bnqm().ajcz();
                    if (localName == StringLookup.ogo(-1326221925))
                    {
                        ApplyChoiceNodes(child);
                    } else if (localName == StringLookup.ogo(-1326221889))
                    {
                        ApplyFallbackNodes(child);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles children that pass a second ajda check against a different looked-up string from the
    /// one used a level up. One local name is passed whole to aanv, and another goes to vfc with
    /// bzno, a looked-up string and true.
    /// </summary>
    private void ApplyChoiceNodes(hpc node)
    {
        using (var children = node.bnqw())
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.bnqm().ajda() == StringLookup.ogo(-1325971610))
                {
                    var localName = child.bnqm().ajcz();
                    if (localName == StringLookup.ogo(-1326149877))
                    {
                        aanv(child);
                    } else if (localName == StringLookup.ogo(-1326149844))
                    {
                        // When bzno is null, the child is skipped silently rather than reported.
                        if (bzno is not null)
                        {
                            vfc(child, bzno, StringLookup.ogo(-1326446477), true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the local name that reaches vfc in ApplyChoiceNodes is handled here, with the same bzno
    /// null guard. A child that ApplyChoiceNodes would send to aanv is ignored. The vfc call
    /// differs from the choice path only in the looked-up string it passes.
    /// </summary>
    private void ApplyFallbackNodes(hpc node)
    {
        using (var children = node.bnqw())
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.bnqm().ajda() == StringLookup.ogo(-1325971610))
                {
                    if (child.bnqm().ajcz() == StringLookup.ogo(-1326149844) && bzno is not null)
                    {
                        vfc(child, bzno, StringLookup.ogo(-1326446482), true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same ajda filter as the choice handler. One local name is handed to aaoa together
    /// with the transition, and another sets StopPreviousSound.
    /// </summary>
    private void ApplySoundAction(hpc node, SlideShowTransition transition)
    {
        using (var children = node.bnqw())
        {
            while (children.MoveNext())
            {
                var child = children.Current;
                if (child.bnqm().ajda() == StringLookup.ogo(-1325971610))
                {
                    var localName = child.bnqm().ajcz();
                    if (localName == StringLookup.ogo(-1326446437))
                    {
                        aaoa(child, transition);
                    } else if (localName == StringLookup.ogo(-1326223847))
                    {
                        // StopPreviousSound is only ever set to true here. A value that is already
                        // true stays true, and an absent child does not clear it.
                        transition.StopPreviousSound = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each ApplyX helper below sets TransitionType first and then lets a shared attribute reader
    /// set Effect. Several types share one reader; for example, Blinds, Comb, RandomBars, Doors and
    /// Window all use ApplyOrientationEffect. A change to a reader therefore changes every type
    /// that calls it.
    /// </summary>
    private static void ApplyBlinds(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Blinds;
        ApplyOrientationEffect(node, transition);
    }

    private static void ApplyCheckerboard(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Checkerboard;
        ApplyCheckerboardEffect(node, transition);
    }

    private static void ApplyComb(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Comb;
        ApplyOrientationEffect(node, transition);
    }

    private static void ApplyCover(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Cover;
        ApplyCoverEffect(node, transition);
    }

    private static void ApplyCut(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Cut;
        // Cut and Fade both hand their remaining attribute handling to aapd.
        aapd(node, transition);
    }

    private static void ApplyFade(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Fade;
        aapd(node, transition);
    }

    private static void ApplyUncover(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Uncover;
        ApplyCoverEffect(node, transition);
    }

    private static void ApplyPush(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Push;
        ApplySideEffect(node, transition);
    }

    private static void ApplyRandomBars(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.RandomBars;
        ApplyOrientationEffect(node, transition);
    }

    private static void ApplySplit(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Split;
        ApplySplitEffect(node, transition);
    }

    private static void ApplyStrips(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Wipe;
        ApplyCornerEffect(node, transition);
    }

    private static void ApplyWipe(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Wipe;
        ApplySideEffect(node, transition);
    }

    private static void ApplyShape(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Shape;
        ApplyInOutEffect(node, transition);
    }

    private static void ApplyVortex(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Vortex;
        ApplySideEffect(node, transition);
    }

    private static void ApplySwitch(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Switch;
        ApplyLeftRightEffect(node, transition);
    }

    private static void ApplyFlip(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Flip;
        ApplyLeftRightEffect(node, transition);
    }

    private static void ApplyRipple(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Ripple;
        ApplyRippleEffect(node, transition);
    }

    private static void ApplyDoors(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Doors;
        ApplyOrientationEffect(node, transition);
    }

    private static void ApplyWindow(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Window;
        ApplyOrientationEffect(node, transition);
    }

    private static void ApplyFerrisWheel(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.FerrisWheel;
        ApplyFromSideEffect(node, transition);
    }

    private static void ApplyGallery(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Gallery;
        ApplyFromSideEffect(node, transition);
    }

    private static void ApplyConveyor(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Conveyor;
        ApplyFromSideEffect(node, transition);
    }

    private static void ApplyPan(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Pan;
        ApplySideEffect(node, transition);
    }

    private static void ApplyGlitter(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Glitter;
        ApplyGlitterEffect(node, transition);
    }

    private static void ApplyFlyThrough(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.FlyThrough;
        // FlyThrough's remaining handling goes to aapp, and Reveal's, below, goes to aapr.
        aapp(node, transition);
    }

    private static void ApplyShred(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Shred;
        ApplyShredEffect(node, transition);
    }

    private static void ApplyReveal(hpc node, SlideShowTransition transition)
    {
        transition.TransitionType = TransitionType.Reveal;
        aapr(node, transition);
    }

    /// <summary>
    /// Unlike the helpers above, this one sets no TransitionType itself and leaves everything to
    /// aaps.
    /// </summary>
    private static void ApplyOtherTransition(hpc node, SlideShowTransition transition)
    {
        aaps(node, transition);
    }

    /// <summary>
    /// Scans every attribute of node for one whose bjnh().ajda() is null and whose local name
    /// matches. Its value gives Vertical when it equals one looked-up string and Horizontal for any
    /// other value, null included. If several attributes match, the last one wins. If none match,
    /// Effect keeps whatever value it had.
    /// </summary>
    private static void ApplyOrientationEffect(hpc node, SlideShowTransition transition)
    {
        // The enumerator is disposed in finally, so an exception from a transition setter still
        // releases it, just as a using block would.
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326009897))
                        {
                            transition.Effect = TransitionEffect.Vertical;
                        } else
                        {
                            transition.Effect = TransitionEffect.Horizontal;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Same scan and the same value test as ApplyOrientationEffect, but a match yields FromLeft and
    /// anything else yields FromTop.
    /// </summary>
    private static void ApplyCheckerboardEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326009897))
                        {
                            transition.Effect = TransitionEffect.FromLeft;
                        } else
                        {
                            transition.Effect = TransitionEffect.FromTop;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// A matching value gives In and any other value gives Out. With no matching attribute, Effect
    /// is left unchanged.
    /// </summary>
    private static void ApplyInOutEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326150523))
                        {
                            transition.Effect = TransitionEffect.In;
                        } else
                        {
                            transition.Effect = TransitionEffect.Out;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Three looked-up values map to FromTop, FromLeft and FromBottom. Every other value, including
    /// null and unexpected text, falls through to FromRight.
    /// </summary>
    private static void ApplySideEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        var direction = attribute.bjni();
                        if (direction == StringLookup.ogo(-1326022404))
                        {
                            transition.Effect = TransitionEffect.FromTop;
                        } else if (direction == StringLookup.ogo(-1326011646))
                        {
                            transition.Effect = TransitionEffect.FromLeft;
                        } else if (direction == StringLookup.ogo(-1326020788))
                        {
                            transition.Effect = TransitionEffect.FromBottom;
                        } else
                        {
                            transition.Effect = TransitionEffect.FromRight;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Three looked-up values map to FromTopRight, FromTopLeft and FromBottomLeft, and anything
    /// else becomes FromBottomRight. ApplyRippleEffect and ApplyCoverEffect compare against the
    /// same three strings for the same corner effects.
    /// </summary>
    private static void ApplyCornerEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        var direction = attribute.bjni();
                        if (direction == StringLookup.ogo(-1326446383))
                        {
                            transition.Effect = TransitionEffect.FromTopRight;
                        } else if (direction == StringLookup.ogo(-1326446394))
                        {
                            transition.Effect = TransitionEffect.FromTopLeft;
                        } else if (direction == StringLookup.ogo(-1326162227))
                        {
                            transition.Effect = TransitionEffect.FromBottomLeft;
                        } else
                        {
                            transition.Effect = TransitionEffect.FromBottomRight;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    private static void ApplyCoverEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        var direction = attribute.bjni();
                        // A null value skips the length switch and yields FromRight, the same
                        // default used for every unrecognized value.
                        if (direction is not null)
                        {
                            // Dispatches on length and first character before any string
                            // comparison. Single-character values map directly: 'd' gives FromTop,
                            // 'l' FromRight, 'r' FromLeft and 'u' FromBottom. For example, a value
                            // of "r" has length 1 and first character 'r', so Effect becomes
                            // FromLeft.
                            switch (direction.Length)
                            {
                                case 1:
                                    switch (direction[0])
                                    {
                                        case 'd':
                                            transition.Effect = TransitionEffect.FromTop;
                                            break;
                                        case 'l':
                                            transition.Effect = TransitionEffect.FromRight;
                                            break;
                                        case 'r':
                                            transition.Effect = TransitionEffect.FromLeft;
                                            break;
                                        case 'u':
                                            transition.Effect = TransitionEffect.FromBottom;
                                            break;
                                        default:
                                            transition.Effect = TransitionEffect.FromRight;
                                            break;
                                    }
                                    break;
                                // Two-character values starting with 'l' are compared with the
                                // FromTopRight and FromBottomRight strings, and those starting
                                // with 'r' with the FromTopLeft and FromBottomLeft strings. A
                                // two-character value that matches none of these, or that starts
                                // with any other character, gives FromRight.
                                case 2:
                                    switch (direction[0])
                                    {
                                        case 'l':
                                            if (direction == StringLookup.ogo(-1326446383))
                                            {
                                                transition.Effect = TransitionEffect.FromTopRight;
                                            } else if (direction == StringLookup.ogo(-1326079552))
                                            {
                                                transition.Effect = TransitionEffect.FromBottomRight;
                                            } else
                                            {
                                                transition.Effect = TransitionEffect.FromRight;
                                            }
                                            break;
                                        case 'r':
                                            if (direction == StringLookup.ogo(-1326446394))
                                            {
                                                transition.Effect = TransitionEffect.FromTopLeft;
                                            } else if (direction == StringLookup.ogo(-1326162227))
                                            {
                                                transition.Effect = TransitionEffect.FromBottomLeft;
                                            } else
                                            {
                                                transition.Effect = TransitionEffect.FromRight;
                                            }
                                            break;
                                        default:
                                            transition.Effect = TransitionEffect.FromRight;
                                            break;
                                    }
                                    break;
                                // Lengths other than 1 and 2, including the empty string, give
                                // FromRight.
                                default:
                                    transition.Effect = TransitionEffect.FromRight;
                                    break;
                            }
                        } else
                        {
                            transition.Effect = TransitionEffect.FromRight;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Reads two attributes into flags before choosing an effect. The direction-named attribute
    /// sets isIn when it equals the string that means In in ApplyInOutEffect. A second attribute
    /// sets isVertical when it equals the string that means Vertical in ApplyOrientationEffect.
    /// Both flags start false and are never reset, so Effect is always assigned: HorizontalOut when
    /// neither attribute matches.
    /// </summary>
    private static void ApplySplitEffect(hpc node, SlideShowTransition transition)
    {
        var isIn = false;
        var isVertical = false;
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    var localName = attribute.bjnh().ajcz();
                    if (localName == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326150523))
                        {
                            isIn = true;
                        }
                    } else if (localName == StringLookup.ogo(-1326170838))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326009897))
                        {
                            isVertical = true;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
        // Example: if only the second attribute matches, isVertical is true and isIn is false, so
        // Effect becomes VerticalOut.
        transition.Effect = isVertical ? isIn ? TransitionEffect.VerticalIn : TransitionEffect.VerticalOut : isIn ? TransitionEffect.HorizontalIn : TransitionEffect.HorizontalOut;
    }

    /// <summary>
    /// A value equal to the string that gives FromLeft in ApplySideEffect sets Right here, and any
    /// other value sets Left. With no matching attribute, Effect is left unchanged.
    /// </summary>
    private static void ApplyLeftRightEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326011646))
                        {
                            transition.Effect = TransitionEffect.Right;
                        } else
                        {
                            transition.Effect = TransitionEffect.Left;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Same test as ApplyLeftRightEffect, but a match gives FromRight and anything else gives
    /// FromLeft.
    /// </summary>
    private static void ApplyFromSideEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326011646))
                        {
                            transition.Effect = TransitionEffect.FromRight;
                        } else
                        {
                            transition.Effect = TransitionEffect.FromLeft;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Checks a center value first, then the three corner strings shared with ApplyCornerEffect.
    /// Every other value, null included, becomes FromBottomRight.
    /// </summary>
    private static void ApplyRippleEffect(hpc node, SlideShowTransition transition)
    {
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    if (attribute.bjnh().ajcz() == StringLookup.ogo(-1326147637))
                    {
                        var direction = attribute.bjni();
                        if (direction == StringLookup.ogo(-1326205923))
                        {
                            transition.Effect = TransitionEffect.Center;
                        } else if (direction == StringLookup.ogo(-1326446383))
                        {
                            transition.Effect = TransitionEffect.FromTopRight;
                        } else if (direction == StringLookup.ogo(-1326446394))
                        {
                            transition.Effect = TransitionEffect.FromTopLeft;
                        } else if (direction == StringLookup.ogo(-1326162227))
                        {
                            transition.Effect = TransitionEffect.FromBottomLeft;
                        } else
                        {
                            transition.Effect = TransitionEffect.FromBottomRight;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
    }

    /// <summary>
    /// Collects the last direction value and a hexagon flag during the scan and picks the effect
    /// only afterwards, so the order of the two attributes does not matter. The direction strings
    /// are those of ApplySideEffect, and the second attribute name is the one ApplyShredEffect also
    /// reads.
    /// </summary>
    private static void ApplyGlitterEffect(hpc node, SlideShowTransition transition)
    {
        string direction = null;
        var isHexagon = false;
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    var localName = attribute.bjnh().ajcz();
                    if (localName == StringLookup.ogo(-1326147637))
                    {
                        direction = attribute.bjni();
                    } else if (localName == StringLookup.ogo(-1326172218))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326157075))
                        {
                            isHexagon = true;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
        // With no direction attribute, direction stays null and falls to the final branch; for
        // example, an empty attribute list gives DiamondFromRight.
        if (direction == StringLookup.ogo(-1326022404))
        {
            transition.Effect = isHexagon ? TransitionEffect.HexagonFromTop : TransitionEffect.DiamondFromTop;
        } else if (direction == StringLookup.ogo(-1326011646))
        {
            transition.Effect = isHexagon ? TransitionEffect.HexagonFromLeft : TransitionEffect.DiamondFromLeft;
        } else if (direction == StringLookup.ogo(-1326020788))
        {
            transition.Effect = isHexagon ? TransitionEffect.HexagonFromBottom : TransitionEffect.DiamondFromBottom;
        } else
        {
            transition.Effect = isHexagon ? TransitionEffect.HexagonFromRight : TransitionEffect.DiamondFromRight;
        }
    }

    /// <summary>
    /// Works like ApplySplitEffect. isIn comes from the In string on the direction-named attribute,
    /// and isRectangles comes from a looked-up value on the attribute name that ApplyGlitterEffect
    /// reads for its hexagon flag. Both flags start false, so with neither attribute present Effect
    /// becomes StripsOut.
    /// </summary>
    private static void ApplyShredEffect(hpc node, SlideShowTransition transition)
    {
        var isIn = false;
        var isRectangles = false;
        var attributes = node.bnqo().akyp();
        try
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                if (attribute.bjnh().ajda() is null)
                {
                    var localName = attribute.bjnh().ajcz();
                    if (localName == StringLookup.ogo(-1326147637))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326150523))
                        {
                            isIn = true;
                        }
                    } else if (localName == StringLookup.ogo(-1326172218))
                    {
                        if (attribute.bjni() == StringLookup.ogo(-1326446337))
                        {
                            isRectangles = true;
                        }
                    }
                }
            }
        } finally
        {
            attributes.Dispose();
        }
        // Example: isRectangles true and isIn false give RectanglesOut.
        transition.Effect = isRectangles ? isIn ? TransitionEffect.RectanglesIn : TransitionEffect.RectanglesOut : isIn ? TransitionEffect.StripsIn : TransitionEffect.StripsOut;
    }
}
