/*
 * Two data holders. RenderJob keeps a fixed set of render settings: a frame sequence, palette,
 * sampler, composite operator, opacity and an optional mask path. Its Render method builds a
 * RenderPass over the job and a target canvas, hands the pass and the surface to the scheduler,
 * and returns the processor held by the pass. SlideAction keeps transition, sound and playback
 * settings as nullable values, so each one can stay unset. It can convert its sound content and
 * name to and from an AudioContent, and can produce a field-by-field copy of itself.
 */
using GemBox.Presentation;
using GemBox.Presentation.Media;

internal sealed partial class RenderJob : ExpressionArg
{
    /// <summary>
    /// Every field is readonly and set once in the constructor, so a RenderJob never changes after
    /// it is created.
    /// </summary>
    private readonly FrameSequence surface;
    private readonly Anchor2 palette;
    private readonly IPathShape mask;
    private readonly Sampler options;
    private readonly CompositeOperator filter;
    private readonly float opacity;

    public RenderJob(FrameSequence a, Anchor2 b, Sampler c, CompositeOperator d, float e, IPathShape f = null)
    {
        this.surface = a;
        this.palette = b;
        this.options = c;
        this.filter = d;
        this.opacity = e;
        // The mask is the last, optional constructor parameter and stays null when it is omitted,
        // so callers of Mask2 must allow for null.
        this.mask = f;
    }

    public FrameSequence Surface2
    {
        get
        {
            return this.surface;
        }
    }

    public Anchor2 GetPalette()
    {
        return this.palette;
    }

    public IPathShape Mask2
    {
        get
        {
            return this.mask;
        }
    }

    public Sampler GetOptions()
    {
        return this.options;
    }

    public CompositeOperator GetFilter()
    {
        return this.filter;
    }

    public float GetOpacity()
    {
        return this.opacity;
    }

    public ImageProcessor<TPixelBg> Render<TPixelBg>(RenderContext2 a, Canvas3<TPixelBg> b, BoxRect c) where TPixelBg : unmanaged, IPixel<TPixelBg>
    {
        // The pass receives this job itself, so it can read the settings through the getters
        // above.
        RenderPass<TPixelBg> d = new RenderPass<TPixelBg>(a, this, b, c);
        // The scheduler gets the surface and the pass, and the returned value is read from the
        // pass only after this call returns.
        RenderScheduler.avsk(this.Surface2, d);
        return d.cfli;
    }
}

internal sealed class SlideAction : SelfBase<SlideAction>
{
    /// <summary>
    /// Each setting is nullable, and a new SlideAction starts with all of them null.
    /// </summary>
    private TransitionType? transitionType;
    private TransitionEffect? transitionEffect;
    private TransitionSpeed? transitionSpeed;
    private int? duration;
    private string soundName;
    private Content soundContent;
    private bool? autoAdvance;
    private int? delay;
    private bool? loop;
    private bool? muted;
    private bool? rewind;

    public SlideAction() : base()
    {
    }

    public TransitionType? GetTransitionType()
    {
        return this.transitionType;
    }

    public void SetTransitionType(TransitionType? a)
    {
        this.transitionType = a;
    }

    public TransitionEffect? GetTransitionEffect()
    {
        return this.transitionEffect;
    }

    public void SetTransitionEffect(TransitionEffect? a)
    {
        this.transitionEffect = a;
    }

    public TransitionSpeed? GetTransitionSpeed()
    {
        return this.transitionSpeed;
    }

    public void SetTransitionSpeed(TransitionSpeed? a)
    {
        this.transitionSpeed = a;
    }

    public int? GetDuration()
    {
        return this.duration;
    }

    public void SetDuration(int? a)
    {
        this.duration = a;
    }

    public string GetSoundName()
    {
        return this.soundName;
    }

    public void SetSoundName(string a)
    {
        this.soundName = a;
    }

    public Content GetSoundContent()
    {
        return this.soundContent;
    }

    public void SetSoundContent(Content a)
    {
        this.soundContent = a;
    }

    public bool? GetAutoAdvance()
    {
        return this.autoAdvance;
    }

    public void SetAutoAdvance(bool? a)
    {
        this.autoAdvance = a;
    }

    public int? GetDelay()
    {
        return this.delay;
    }

    public void SetDelay(int? a)
    {
        this.delay = a;
    }

    public bool? GetLoop()
    {
        return this.loop;
    }

    public void SetLoop(bool? a)
    {
        this.loop = a;
    }

    public bool? GetMuted()
    {
        return this.muted;
    }

    public void SetMuted(bool? a)
    {
        this.muted = a;
    }

    public bool? GetRewind()
    {
        return this.rewind;
    }

    public void SetRewind(bool? a)
    {
        this.rewind = a;
    }

    public AudioContent CreateAudioContent()
    {
        // With no sound content there is nothing to wrap, so null is returned even when a sound
        // name is set; every audio content created here uses the WAV disc type.
        if (this.GetSoundContent() != null)
            return new AudioContent(DiscType.WavAudioFile, this.GetSoundContent())
            {
                Name = this.GetSoundName()
            };

        return null;
    }

    public void ApplyAudioContent(AudioContent a)
    {
        // A null argument clears both the content and the name.
        if (a == null)
        {
            this.SetSoundContent(null);
            this.SetSoundName(null);
        }
        else
        {
            this.SetSoundContent(a.Content);
            // An empty name is stored as null, so a name of "" read from the AudioContent becomes
            // unset.
            this.SetSoundName(string.IsNullOrEmpty(a.Name) ? null : a.Name);
        }
    }

    public SlideAction Clone()
    {
        // Copies all eleven settings one by one through the getters and setters, so any setting
        // added to the class must also be added here to be cloned.
        SlideAction a = new SlideAction();
        a.SetTransitionType(this.GetTransitionType());
        a.SetTransitionEffect(this.GetTransitionEffect());
        a.SetTransitionSpeed(this.GetTransitionSpeed());
        a.SetDuration(this.GetDuration());
        a.SetSoundName(this.GetSoundName());
        a.SetSoundContent(this.GetSoundContent());
        a.SetAutoAdvance(this.GetAutoAdvance());
        a.SetDelay(this.GetDelay());
        a.SetLoop(this.GetLoop());
        a.SetMuted(this.GetMuted());
        a.SetRewind(this.GetRewind());
        return a;
    }
}
