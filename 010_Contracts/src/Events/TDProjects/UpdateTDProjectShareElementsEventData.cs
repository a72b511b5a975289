/*
 * Bundles a TD project id with separate model and tin sharing payloads.
 */
using Contracts.Data;

namespace Contracts.Events.TDProjects
{
    public class UpdateTDProjectShareElementsEventData : EventData
    {
        public EntityID td_project_id;

        public SetSharedElementsEventData model_sharing_data;

        public SetSharedElementsEventData tin_sharing_data;
    }
}
