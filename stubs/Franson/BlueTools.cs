// Stands in for the Franson.BlueTools Bluetooth stack on the handheld. The devices in range are the
// lines of the list file named by SOLNELOR_BT_DEVICES (default bt-devices.txt beside the program):
//   address<TAB>name[<TAB>host:port]      e.g. 00:A0:96:12:34:56<TAB>Tracker 1<TAB>127.0.0.1:7401
// ('#' starts a comment; no file, no devices). A device's serial port service is a TCP connection to its host:port, where
// the tracker stand-in (stubs/tracker/tracker.py) listens. The licence key is only kept, never checked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Franson.BlueTools
{
    public class License
    {
        private string key = string.Empty;

        public string LicenseKey
        {
            get { return key; }
            set { key = value; }
        }
    }

    /// <summary>
    /// A Bluetooth device address, written "(XX:XX:XX:XX:XX:XX)"; any text holding its twelve hex
    /// digits is accepted.
    /// </summary>
    public class Address
    {
        private readonly byte[] bytes = new byte[6];

        public Address(string address)
        {
            string s = address.Trim();
            if (s.StartsWith("0x") || s.StartsWith("0X"))
                s = s.Substring(2);
            StringBuilder hex = new StringBuilder();
            foreach (char c in s)
                if (Uri.IsHexDigit(c))
                    hex.Append(c);
                else if (c != ':' && c != '(' && c != ')' && c != '.' && c != '-')
                    throw new FormatException("Bad Bluetooth address " + address);
            if (hex.Length != 12)
                throw new FormatException("Bad Bluetooth address " + address);
            for (int i = 0; i < 6; i++)
                bytes[i] = byte.Parse(hex.ToString(2 * i, 2), NumberStyles.HexNumber);
        }

        public override bool Equals(object obj)
        {
            Address a = obj as Address;
            return a != null && ToString() == a.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return "(" + BitConverter.ToString(bytes).Replace('-', ':') + ")";
        }
    }

    public class Device
    {
        private Address address;
        private string name;
        internal string endPoint;

        internal Device(Address address, string name, string endPoint)
        {
            this.address = address;
            this.name = name;
            this.endPoint = endPoint;
        }

        public Address Address
        {
            get { return address; }
        }

        public string Name
        {
            get { return name; }
        }
    }

    public class RemoteDevice : Device
    {
        internal RemoteDevice(Device d) : base(d.Address, d.Name, d.endPoint)
        {
        }

        /// <summary>
        /// The device's only service is its serial port, reached at the list file's host:port.
        /// </summary>
        public RemoteService ConnectService(int channel, string name)
        {
            if (string.IsNullOrEmpty(endPoint))
                throw new IOException("Device " + Name + " offers no service " + name);
            RemoteService rs = new RemoteService(endPoint);
            rs.Open();
            return rs;
        }
    }

    public class RemoteService
    {
        private readonly string endPoint;
        private ServiceStream stream;

        internal RemoteService(string endPoint)
        {
            this.endPoint = endPoint;
        }

        /// <summary>
        /// The open stream; once it is closed, the next get opens the port again.
        /// </summary>
        public ServiceStream Stream
        {
            get
            {
                if (stream == null || stream.closed)
                    Open();
                return stream;
            }
        }

        internal void Open()
        {
            int colon = endPoint.LastIndexOf(':');
            TcpClient tcp = new TcpClient(endPoint.Substring(0, colon), int.Parse(endPoint.Substring(colon + 1)));
            stream = new ServiceStream(tcp);
            List<ServiceStream> open = Manager.GetManager().open;
            lock (open)
            {
                open.RemoveAll(delegate(ServiceStream x) { return x.closed; });
                open.Add(stream);
            }
        }
    }

    /// <summary>
    /// A serial port stream. Read blocks up to a second for data; it throws on that timeout and when
    /// the far end has hung up.
    /// </summary>
    public class ServiceStream
    {
        private readonly TcpClient tcp;
        private readonly NetworkStream ns;
        internal bool closed;

        internal ServiceStream(TcpClient tcp)
        {
            this.tcp = tcp;
            ns = tcp.GetStream();
            ns.ReadTimeout = 1000;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            ns.Write(buffer, offset, count);
        }

        public void Flush()
        {
            ns.Flush();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int n = ns.Read(buffer, offset, count);
            if (n == 0)
                throw new IOException("Connection closed by the device");
            return n;
        }

        public void Close()
        {
            closed = true;
            tcp.Close();
        }
    }

    public class Network
    {
        private Device[] devices = new Device[0];

        public Device[] Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// The devices in range are those of the list file at the time of asking.
        /// </summary>
        public Device[] DiscoverDevices()
        {
            devices = ReadDevices().ToArray();
            return devices;
        }

        public RemoteDevice ConnectDevice(Address address, string name)
        {
            foreach (Device d in ReadDevices())
                if (d.Address.Equals(address))
                    return new RemoteDevice(d);
            throw new IOException("Device " + address + " is not in range");
        }

        private static List<Device> ReadDevices()
        {
            string path = Environment.GetEnvironmentVariable("SOLNELOR_BT_DEVICES");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bt-devices.txt");
            List<Device> list = new List<Device>();
            if (!File.Exists(path))
                return list;
            foreach (string line in File.ReadAllLines(path))
            {
                string s = line.Split('#')[0];
                if (s.Trim().Length == 0)
                    continue;
                string[] f = s.Split('\t');
                list.Add(new Device(new Address(f[0]), f.Length > 1 ? f[1].Trim() : string.Empty, f.Length > 2 ? f[2].Trim() : null));
            }
            return list;
        }
    }

    public class Manager
    {
        private static Manager manager;
        private readonly Network[] networks = new Network[] { new Network() };
        internal readonly List<ServiceStream> open = new List<ServiceStream>();

        public static Manager GetManager()
        {
            lock (typeof(Manager))
            {
                if (manager == null)
                    manager = new Manager();
                return manager;
            }
        }

        public Network[] Networks
        {
            get { return networks; }
        }

        /// <summary>
        /// Closes every stream still open.
        /// </summary>
        public void Dispose()
        {
            lock (open)
            {
                foreach (ServiceStream s in open)
                    if (!s.closed)
                        s.Close();
                open.Clear();
            }
        }
    }
}
