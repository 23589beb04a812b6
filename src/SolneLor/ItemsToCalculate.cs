/*
 * Small data types: a danger enum, an item that displays its description, and a trailer enum.
 */
using System.Windows.Forms;

namespace SolneLor
{
    public enum DangerType
    {
        Invalid = 0,
        Yes = 1,
        No = 2
    }

    public class ItemData
    {
        public string Description;
        public bool BreakFlag = false;

        public override string ToString()
        {
            return Description;
        }
    }

    public enum TrailerType
    {
        None = 0,
        /// <summary>
        /// NoTrl is an alias of None, so the two compare equal.
        /// </summary>
        NoTrl = None,
        Drop = 1,
        Pickup = 2,
        YesTrl = 3,
    }

}
