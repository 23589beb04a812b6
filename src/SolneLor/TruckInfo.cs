namespace SolneLor
{
    /// <summary>
    /// A truck the server offers for the discovered GPS tracker: unit number and the tracker's
    /// Bluetooth address ("0x" and 12 hex digits).
    /// </summary>
    public class TruckInfo
    {
        public string UnitNum;
        public string BTAddress;

        public TruckInfo(string unitNum, string btAddress)
        {
            UnitNum = unitNum;
            BTAddress = btAddress;
        }

        /// <summary>
        /// The list of trucks shows the unit number.
        /// </summary>
        public override string ToString()
        {
            return UnitNum;
        }
    }
}
