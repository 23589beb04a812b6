// Stands in for the handheld's connection manager (the OpenNETCF.Net class the tree lacks; its enums and
// ConnectionInfo are in src/OpenNETCF/Net/ConnectionManager.cs). It offers one destination, "My Work
// Network", which is this machine's loopback and so is always there: Connect connects at once.
using System;

namespace OpenNETCF.Net
{
    public enum ConnectionStatus
    {
        Disconnected,
        Connected
    }

    public class DestinationInfo
    {
        private Guid guid;
        private string description;

        internal DestinationInfo(Guid guid, string description)
        {
            this.guid = guid;
            this.description = description;
        }

        public Guid Guid
        {
            get { return guid; }
        }

        public string Description
        {
            get { return description; }
        }
    }

    public class ConnectionManager
    {
        private static readonly DestinationInfo[] destinations = new DestinationInfo[] {
            new DestinationInfo(new Guid("7c6e1c2a-5b0e-4a53-9d7e-0f3a6b1d2e41"), "My Work Network")
        };
        private ConnectionStatus status = ConnectionStatus.Disconnected;

        public DestinationInfoCollection EnumDestinations()
        {
            return new DestinationInfoCollection(destinations);
        }

        public ConnectionStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Both modes end connected, as the loopback needs no dialling.
        /// </summary>
        public void Connect(Guid destGuid, bool exclusive, ConnectionMode mode)
        {
            if (Array.Find(destinations, delegate(DestinationInfo d) { return d.Guid == destGuid; }) == null)
                throw new ArgumentException("Unknown destination " + destGuid);
            status = ConnectionStatus.Connected;
        }

        public void RequestDisconnect()
        {
            status = ConnectionStatus.Disconnected;
        }
    }
}
