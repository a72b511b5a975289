/*
 * Adds a linked set reference to the data flow file model.
 */
namespace Contracts.Data.DataFlows {
    public class DataFlowLinkedFileModel : DataFlowFileModel {
        public DataFlowLinkedSetModel LinkedSet { get; set; }
    }
}
