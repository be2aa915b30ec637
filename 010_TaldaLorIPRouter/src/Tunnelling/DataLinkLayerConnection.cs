/*
 * Holds the state of one tunnelled device connection: its individual address and an ordered queue
 * of L_Data messages that are waiting to be sent or confirmed.
 */
using System.Collections.Generic;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;

namespace TaldaLor.IP.Router.Tunnelling
{
    class DataLinkLayerConnection
    {
        #region Properties

        // cemi buffer: Messages in transit betweem host and physical address
        internal List<LDataService> Messages { get; set; }

        internal IndividualAddress DeviceAddress { get; set; }

        #endregion

        #region Constructor

        internal DataLinkLayerConnection(IndividualAddress address)
        {
            DeviceAddress = address;
            // Every connection starts with an empty queue.
            Messages = new List<LDataService>();
        }

        #endregion
    }
}
