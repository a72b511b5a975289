/*
 * Holds twenty-one font-related table and buffer objects in one mutable container that has no
 * logic of its own. The constructor fills ten of them, and the other eleven stay null until a
 * caller uses the matching setter, so code reading those members must allow for null. No accessor
 * validates, copies or guards its value, and the class does nothing to synchronize concurrent
 * access.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class FontTableSet : IFontTableSet
    {
        /// <summary>
        /// Member names do not match the stored types. For example, Logger holds the NamingTable
        /// and Cache holds the Os2Table, so look for a table by its declared type.
        /// </summary>
        private CmapCollection source;
        private HeadTable target;
        private HheaTable mapper;
        private HmtxTable validator;
        private MaxpTable resolver;
        private NamingTable logger;
        private Os2Table cache;
        private PostTable serializer;
        /// <summary>
        /// This field and the fields after it through context, plus theme, are set only by their
        /// Set methods and start as null.
        /// </summary>
        private PropertyGroup dispatcher;
        private MatchState scheduler;
        private CellRef notifier;
        private SymbolTable timer;
        private JournalTable journal;
        private RuleSet2 clock;
        private BitmapHeader session;
        private DualTable options;
        private ProfileTable profile;
        private EmbeddedData context;
        /// <summary>
        /// Reader and writer, unlike the fields just above, are set by the constructor.
        /// </summary>
        private FontTableCollection reader;
        private UIntBuffer writer;
        private ThemeTable theme;
        /// <summary>
        /// Assigns through the property setters rather than the fields. The setters only store the
        /// value, so the effect is the same, and null arguments are kept as given.
        /// </summary>
        public FontTableSet(CmapCollection source, HeadTable target, HheaTable mapper, HmtxTable validator, MaxpTable resolver, NamingTable logger, Os2Table cache, PostTable serializer, FontTableCollection reader, UIntBuffer writer) {
            this.Source = source;
            this.Target = target;
            this.Mapper = mapper;
            this.Validator = validator;
            this.Resolver = resolver;
            this.Logger = logger;
            this.Cache = cache;
            this.Serializer = serializer;
            this.Reader = reader;
            this.Writer = writer;
        }

        /// <summary>
        /// The eight properties from here to Serializer are plain get and set wrappers with no side
        /// effects. Replacing a value drops the old reference without disposing or notifying
        /// anything.
        /// </summary>
        public CmapCollection Source
        {
            get
            {
                return this.source;
            }
            set 
            {
                this.source = value;
            }
        }

        public HeadTable Target
        {
            get
            {
                return this.target;
            }
            set 
            {
                this.target = value;
            }
        }

        public HheaTable Mapper
        {
            get
            {
                return this.mapper;
            }
            set 
            {
                this.mapper = value;
            }
        }

        public HmtxTable Validator
        {
            get
            {
                return this.validator;
            }
            set 
            {
                this.validator = value;
            }
        }

        public MaxpTable Resolver
        {
            get
            {
                return this.resolver;
            }
            set 
            {
                this.resolver = value;
            }
        }

        public NamingTable Logger
        {
            get
            {
                return this.logger;
            }
            set 
            {
                this.logger = value;
            }
        }

        public Os2Table Cache
        {
            get
            {
                return this.cache;
            }
            set 
            {
                this.cache = value;
            }
        }

        public PostTable Serializer
        {
            get
            {
                return this.serializer;
            }
            set 
            {
                this.serializer = value;
            }
        }

        /// <summary>
        /// From here on, the optional members use Get and Set method pairs instead of properties,
        /// and GetDispatcher returns null until SetDispatcher has been called.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public PropertyGroup GetDispatcher() {
            return this.dispatcher;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetDispatcher(PropertyGroup value) {
            this.dispatcher = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public MatchState GetScheduler() {
            return this.scheduler;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetScheduler(MatchState value) {
            this.scheduler = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public CellRef GetNotifier() {
            return this.notifier;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetNotifier(CellRef value) {
            this.notifier = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public SymbolTable GetTimer() {
            return this.timer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetTimer(SymbolTable value) {
            this.timer = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public JournalTable GetJournal() {
            return this.journal;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetJournal(JournalTable value) {
            this.journal = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public RuleSet2 GetClock() {
            return this.clock;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetClock(RuleSet2 value) {
            this.clock = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public BitmapHeader GetSession() {
            return this.session;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetSession(BitmapHeader value) {
            this.session = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public DualTable GetOptions() {
            return this.options;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetOptions(DualTable value) {
            this.options = value;
        }

        /// <summary>
        /// Profile, Context and Theme follow the same Get and Set pattern and also stay null until
        /// they are set.
        /// </summary>
        public ProfileTable GetProfile() {
            return this.profile;
        }

        public void SetProfile(ProfileTable value) {
            this.profile = value;
        }

        public EmbeddedData GetContext() {
            return this.context;
        }

        public void SetContext(EmbeddedData value) {
            this.context = value;
        }

        /// <summary>
        /// Reader and Writer are the last two constructor-filled members and are exposed as
        /// properties again.
        /// </summary>
        public FontTableCollection Reader
        {
            get
            {
                return this.reader;
            }
            set 
            {
                this.reader = value;
            }
        }

        public UIntBuffer Writer
        {
            get
            {
                return this.writer;
            }
            set 
            {
                this.writer = value;
            }
        }

        public ThemeTable GetTheme() {
            return this.theme;
        }

        public void SetTheme(ThemeTable value) {
            this.theme = value;
        }
    }
}
