/*
 * Describes one network interface with three strings: a friendly name, an address and a connection
 * name. It can be filled property by property, or built in one step from an interface search
 * result, which puts the address in Interface and the MAC address in ConnectionName.
 */
namespace TaldaLor.IP.Router.Common.Model
{
    public class IPInterface
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _interface;
        public string Interface
        {
            get { return _interface; }
            set { _interface = value; }
        }

        private string _connectionName;
        public string ConnectionName
        {
            get { return _connectionName; }
            set { _connectionName = value; }
        }

        public IPInterface()
        {
        }
        /// <summary>
        /// Copies the address, MAC address and friendly name from the search result;
        /// ConnectionName holds the MAC address.
        /// </summary>
        public IPInterface(Interface.CommonType.IPInterfaceSearch interfaceSearch)
        {
            // The address is stored as text, so Interface holds the address string rather than the
            // address object.
            Interface = interfaceSearch.IPAddress.ToString();
            ConnectionName = interfaceSearch.MACAddress;
            Name = interfaceSearch.FriendlyName;
        }

        public override string ToString()
        {
            return $"Description: {ConnectionName}, Name: {Name}, Name: {Interface}";
        }
    }
}
