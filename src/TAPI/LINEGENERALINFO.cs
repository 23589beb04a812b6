/*
 * Mirrors a native line information block field by field, with sequential layout and one-byte
 * packing; each string is found by an offset and size pair within the returned buffer.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TAPI
{
	#region Structures
	[StructLayout(LayoutKind.Sequential,Pack=1)]
	public class LINEGENERALINFO
	{
		public int	dwManufacturerOffset;
		public int	dwManufacturerSize;

		public int dwModelOffset;
		public int dwModelSize;

		public int dwNeededSize;

		public int dwRevisionOffset;
		public int dwRevisionSize;

		public int dwSerialNumberOffset;
		public int dwSerialNumberSize;

		public int dwSubscriberNumberOffset;
		public int dwSubscriberNumberSize;

		public int dwTotalSize;
		public int dwUsedSize;
	}
	#endregion
}
