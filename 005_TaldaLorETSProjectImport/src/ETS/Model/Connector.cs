/*
 * Groups the send and receive entries of a connector. Each <Send> child becomes one Send item and
 * each <Receive> child one Receive item, both in flattened arrays with no wrapper. Neither array
 * is created in a constructor, so either can be null.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace TaldaLor.ETS.Project.Import.ETS.Model {
    public class Connector {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Send[] sendConnectorList;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Receive[] receiveConnectorList;

        [XmlElement(ElementName = "Send")]
        public Send[] SendConnectorList {
            get {
                return sendConnectorList;
            }
            set {
                sendConnectorList = value;
            }
        }

        [XmlElement(ElementName = "Receive")]
        public Receive[] ReceiveConnectorList {
            get {
                return receiveConnectorList;
            }
            set {
                receiveConnectorList = value;
            }
        }
    }
}
