using Contracts.Databases;
using Contracts.Data;
using System;
using System.Collections.Generic;

namespace SynergyServerScripting.Gadgets
{
    /// <summary>
    /// Base for dashboard gadgets: a subclass supplies the identity, the inputs and the generation
    /// step, and GetInfo gathers them for the dashboard.
    /// </summary>
    public abstract class Gadget
    {
        /// <summary>
        /// Fixed at construction by the subclass and passed out through GetInfo as the gadget's id.
        /// </summary>
        public Guid ID { get; }

        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string Category { get; }

        /// <summary>
        /// Both defaults give a 522 by 522 gadget unless a subclass overrides them.
        /// </summary>
        public virtual int DefaultWidth { get { return Contracts.GadgetConstants.DEFAULT_GADGET_WIDTH; } }
        public virtual int DefaultHeight { get { return Contracts.GadgetConstants.DEFAULT_GADGET_HEIGHT; } }

        /// <summary>
        /// If true user can resize gadget on the dashboard, else always the default size.
        /// </summary>
        public virtual bool AllowUserSizing { get { return false; } }

        /// <summary>
        /// Gadget is present on all the dashboards, can't be removed by user.
        /// </summary>
        public virtual bool IsGlobal { get { return false; } }

        /// <summary>
        /// Show the header with the gadget name and minimize/close buttons
        /// </summary>
        public virtual bool ShowHeader { get { return true; } }

        /// <summary>
        /// Treat the Default Height as the maximum not the actual
        /// </summary>
        public virtual bool UseMaxHeight { get { return false; } }

        /// <summary>
        /// Returns true when generation succeeds; the output comes back through data.
        /// </summary>
        public abstract bool Generate(
            GadgetExtractionContext context,
            EntityID project_id, 
            Dictionary<string, ScriptInput> inputs, 
            EntityID user_id,
            IDatabase db, 
            out GadgetData data);

        /// <summary>
        /// Builds a snapshot of the gadget's settings; the inputs are fetched from the database
        /// each time this is called.
        /// </summary>
        public GadgetInfo GetInfo(IDatabase db)
        {
            return new GadgetInfo()
            {
                id = ID,
                inputs = GetScriptInputs(db),
                name = Name,
                description = Description,
                category = Category,
                allow_user_sizing = AllowUserSizing,
                default_height = DefaultHeight,
                default_width = DefaultWidth,
                is_global = IsGlobal,
                show_header = ShowHeader,
                height_is_max = UseMaxHeight,
            };
        }

        protected abstract List<ScriptInput> GetScriptInputs(IDatabase db);

        protected Gadget(Guid guid)
        {
            ID = guid;
        }
    }
}
