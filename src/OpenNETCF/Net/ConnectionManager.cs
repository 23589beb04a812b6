/*
 * Declares a sequential-layout struct that carries connection request parameters to native code,
 * plus public enums for connection priority and connect mode. The struct's field order and sizes
 * must stay as they are for marshaling.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenNETCF.Net
{
	#region Native

	[StructLayout(LayoutKind.Sequential)]
	internal struct ConnectionInfo
	{
	   public UInt32 cbSize;
	   public UInt32 dwParams;
	   public UInt32 dwFlags;
	   public UInt32 dwPriority;
	   public Int32  bExclusive;
	   public Int32  bDisabled;
	   public Guid   guidDestNet;
	   public IntPtr hWnd;
	   public UInt32 uMsg;
	   public UInt32 lParam;
	   public UInt32 ulMaxCost;
	   public UInt32 ulMinRcvBw;
	   public UInt32 ulMaxConnLatency;
	}

	#endregion

	#region Public Enums

	/// <summary>
	/// Each value is a single bit.
	/// </summary>
	public enum ConnectionPriority
	{
      Voice=0x00020000,
      UserInteractive=0x00008000,
      UserBackground=0x00002000,
      UserIdle=0x00000800,
      HighPriorityBackground=0x00000200,
      IdleBackground=0x00000080,
      ExternalInteractive=0x00000020,
      LowBackground=0x00000008,
      Cached=0x00000002
	}

	public enum ConnectionMode
	{
		Synchronous,
		Asynchronous
	}

	#endregion
}
