/*
 * Holds an item's state, options and enabled flag behind get/set method pairs, and builds item
 * models through an optional factory delegate or by plain construction. CreateWrapper passes this
 * instance to a new ItemRenderer.
 */
using System;
namespace GemBox.Spreadsheet
{
    internal class ItemSettings : ElementBase
    {
        private ItemState state;
        private ItemOptions options;
        private Boolean enabled;
        private System.Func<ItemModel> factory;
        public ItemSettings()
        {
        }
        public ItemState GetState() { return state; }
        public void SetState(ItemState value) { state = value; }
        public ItemOptions GetOptions() { return options; }
        public void SetOptions(ItemOptions value) { options = value; }
        public Boolean IsEnabled() { return enabled; }
        public void SetEnabled(Boolean value) { enabled = value; }
        public ItemModel CreateFromFactory()
        {
            // With no factory set, each call returns a fresh default ItemModel. Passing null to
            // SetFactory brings this default back.
            if (factory == null)
            {
                return new ItemModel();
            }
            return factory();
        }
        public void SetFactory(System.Func<ItemModel> value) { factory = value; }
        public override ItemView CreateWrapper() { return new ItemRenderer(this); }
    }
}
