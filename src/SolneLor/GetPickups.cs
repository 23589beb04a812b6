/*
 * Parses a tab-separated pickup list from a byte packet into PickupInfo records kept in an
 * ArrayList. Save appends records and sets NewInfo, Count and Pickups(ndx) read them back by
 * index, and Clear empties the list without touching NewInfo.
 */
using System;
using System.Collections;

namespace SolneLor
{
    public class GetPickups
    {
        /// <summary>
        /// Save sets this to true, and no member of this class sets it back to false.
        /// </summary>
        public bool NewInfo;

        private ArrayList pickups = new ArrayList();
        public struct PickupInfo
        {
            public string dist;
            public string custNo;
            public string contact;
            public string name;
            public string address1;
            public string address2;
            public string city;
            public string prov;
            public string postal;
            public string phone;
            public string receivers;
        }

        public void Save(byte[] bytedata)
        {
            // The first byte is skipped, so the text starts at index 1 and the rest is read as
            // ASCII.
            string s = System.Text.Encoding.ASCII.GetString(bytedata,1, bytedata.Length-1);
            while (true)
            {
                int ndx = s.IndexOf('\r');
                string line;
                if (ndx == -1)
                {
                    line = s;
                    s = string.Empty;
                }
                else
                {
                    line = s.Substring(0, ndx);
                    s = s.Substring(ndx + 1);
                }
                string[] v = line.Split('\t');
                // Each line needs eleven fields, and fields past the eleventh are ignored. The
                // first shorter line ends parsing, dropping any lines after it; this includes the
                // empty line left after a trailing '\r'.
                if (v.Length < 11)
                {
                    break;
                }
                PickupInfo pu;
                pu.dist = v[0];
                pu.custNo = v[1];
                pu.contact = v[2];
                pu.name = v[3];
                pu.address1 = v[4];
                pu.address2 = v[5];
                pu.city = v[6];
                pu.prov = v[7];
                pu.postal = v[8];
                pu.phone = v[9];
                pu.receivers = v[10];
                // Records are appended, so repeated Save calls accumulate unless Clear runs first.
                pickups.Add(pu);
            }
            NewInfo = true;
        }

        public void Clear()
        {
            pickups.Clear();
        }

        public int Count
        {
            get { return pickups.Count; }
        }

        public PickupInfo Pickups(int ndx)
        {
            // Unboxes the stored struct, so the caller gets a copy. An ndx outside 0..Count-1
            // throws from ArrayList.
            return (PickupInfo)pickups[ndx];
        }
    }
}
