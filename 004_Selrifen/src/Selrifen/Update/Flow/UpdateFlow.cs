using System.Collections;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// The steps of the update, in the order they run (UIUpdateForm.FlowEnumCopy holds the same
    /// values).
    /// </summary>
    public enum FlowType
    {
        Flow1TransResource = 0,
        Flow2LocalXml = 1,
        Flow3RemoteXml = 2,
        Flow4DownloadClient = 3,
        Flow5DownloadBaseRes = 4,
        Flow6ReleaseBaseRes = 5,
        Flow7DownloadMapFile = 6,
        Flow7ExDownloadMapFile = 7,
        Flow8CheckResource = 8,
        Flow8ExCheckResource = 9,
        Flow9RepairResource = 10,
        FlowFinish = 11,
    }

    /// <summary>
    /// One step of the update. The manager steps Run once a frame on the main thread until it
    /// ends; a step that fails or ends the update early says so through the manager (Fail, Skip).
    /// </summary>
    public abstract class UpdateFlow
    {
        public readonly FlowType type;

        protected UpdateFlow(FlowType type)
        {
            this.type = type;
        }

        /// <summary>
        /// False when there is nothing for this step to do; the manager then passes over it.
        /// </summary>
        public virtual bool Needed(UpdateManager m)
        {
            return true;
        }

        public abstract IEnumerator Run(UpdateManager m);

        public override string ToString()
        {
            return type.ToString();
        }
    }
}
