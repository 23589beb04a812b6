/*
 * Declares delegates for device discovery results and errors, and enums for notification commands
 * and stop view filters.
 */
using Franson.BlueTools;
using System.Net.Sockets;
using NorleRio;

namespace SolneLor
{
    #region Delegates

	public delegate void DiscoveryErrorHandler(object sender, string message);
	public delegate void DiscoveryEventHandler(object sender, Device[] devices);

    #endregion  delegate
}

namespace NorleRio
{
    public enum NotifyCommand
	{
		/// <summary>
		/// Only Connected is pinned to 0; the rest follow as 1 to 3.
		/// </summary>
		Connected = 0,
		SentData,
		ReceivedData,
        Error
	}

	public enum ViewStopType
	{
		All,
		Delivery,
		Pickup,
		TrailerPick,
		TrailerDrop,
		Start,
		End,
	}
}
