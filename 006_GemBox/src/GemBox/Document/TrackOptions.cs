/*
 * Plain mutable holder for track settings with a getter and setter per field and no validation.
 * Until set, values are their type defaults: null channel and samples, false, zero priority, zero
 * duration, the default TrackMode, and zero width and height. Priority is a byte (0–255), and
 * width and height are ushort (0–65535).
 */
namespace GemBox.Document
{
    internal sealed class TrackOptions
    {
        public TrackOptions()
        {
        }

        private System.TimeSpan duration;

        public Scope GetChannel()
        {
            return this.channel;
        }

        public void SetChannel(Scope value)
        {
            this.channel = value;
        }

        public ColorValue2[] GetSamples()
        {
            return this.samples;
        }

        /// <summary>
        /// The array is stored as given, so later changes by the caller show through GetSamples.
        /// </summary>
        public void SetSamples(ColorValue2[] value)
        {
            this.samples = value;
        }

        public bool GetEnabled()
        {
            return this.enabled;
        }

        public void SetEnabled(bool value)
        {
            this.enabled = value;
        }

        public byte GetPriority()
        {
            return this.priority;
        }

        public void SetPriority(byte value)
        {
            this.priority = value;
        }

        public System.TimeSpan GetDuration()
        {
            return this.duration;
        }

        public void SetDuration(System.TimeSpan value)
        {
            this.duration = value;
        }

        public TrackMode GetMode()
        {
            return this.mode;
        }

        public void SetMode(TrackMode value)
        {
            this.mode = value;
        }

        public ushort GetWidth()
        {
            return this.width;
        }

        public void SetWidth(ushort value)
        {
            this.width = value;
        }

        public ushort GetHeight()
        {
            return this.height;
        }

        public void SetHeight(ushort value)
        {
            this.height = value;
        }

        private Scope channel;

        private ColorValue2[] samples;

        private bool enabled;

        private byte priority;

        private TrackMode mode;

        private ushort width;

        private ushort height;
    }
}
