using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NorleRio
{
    #region "Reference Classes"
    /// <summary>
    /// Per-receive state: buffer holds one network read, and dbuf accumulates one framed message
    /// across reads.
    /// </summary>
    public class StateObject
    {
        public const int BufferSize = 256;

        public byte[] buffer = new byte[BufferSize];        // Receive buffer for each block
        public int blockLen;                                // Length of buffer data
        public byte[] dbuf = new byte[0];                   // Buffer to accumulate status
        public Socket workSocket;                           // TCP server socket
        public bool firstBlock = true;
        public bool blkOk = false;
    }
    #endregion

    public class ClientSocket
    {
        public delegate void NotifyEventHandler(NotifyCommand command, object data);
        public event NotifyEventHandler Notify;                         // re-raised locally

        public bool Connected
        {
            get
            {
                if (_socket == null)
                    return false;
                if (!_socket.Connected)
                    return false;
                try
                {
                    // A socket with a pending error reports as not connected, even when
                    // Socket.Connected is still true.
                    return (!_socket.Poll(1, SelectMode.SelectError));
                }
                catch
                {
                    return false;
                }
            }
        }

        private Socket _socket = null;                                  // shared pda serial socket
        private bool _disconnecting = false;                            // set true when in process of disconnectiong (suppress reporting)
        /// <summary>
        /// Starts signalled; it is reset before each async operation and set again by any
        /// notification, so Disconnect can wait for an outstanding callback.
        /// </summary>
        private ManualResetEvent _asyncEvent = new ManualResetEvent(true);//for safe shutdown
        private byte blkCount;                                          // 1st rcv block count
        private AsyncCallback _connectCallback;
        private AsyncCallback _sendCallback;
        private AsyncCallback _receiveCallback;


        public ClientSocket()
        {
            _connectCallback = new AsyncCallback(ConnectCallback);
            _sendCallback = new AsyncCallback(SendCallback);
            _receiveCallback = new AsyncCallback(ReceiveCallback);
        }

        public string Connect(string address, int port)
        {
            string result = "";                         // return empty if connection is made
            // Any existing socket is closed first, so each Connect begins with one fresh socket.
            Disconnect();
            try
            {
                IPAddress ipAddress = IPAddress.Parse(address);
                IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _asyncEvent.Reset();
                // The connect is synchronous, so _connectCallback is not used on this path.
                _socket.Connect(remoteEP);
                if (!Connected)
                {
                    result = "Failed to connect";
                }
                else
                {
                    // The receive loop must be started before anyone is notified of the
                    // connection.
                    Receive();//prepare to receive response
                    RaiseNotifyEvent(NotifyCommand.Connected, Connected);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }
        public void Disconnect()
        {
            if (_socket == null)
                return;
            _disconnecting = true;
            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch { }
            try
            {
                _socket.Close();
                // Waits up to 5 seconds for a pending callback to raise its notification;
                // _disconnecting stays true until then, so that notification is suppressed.
                _asyncEvent.WaitOne(5000, true);//wait for call back to exit
            }
            catch { }
            _disconnecting = false;
        }
        public void Send(byte[] data, int len)
        {
            // The outgoing block count is kept so the first block of the reply can be matched
            // against it in ReceiveCallback.
            if (data.Length >= 5)                      // save sending block count for reference
            {
                // If byte 2 is '%', the count is read from byte 6 instead of byte 4.
                if (data[2] == '%')
                    blkCount = data[6];                // for NL% messages
                else
                    blkCount = data[4];
            }
            _asyncEvent.Reset();                        // set the gate for async send event
            _socket.BeginSend(data, 0, len, 0, _sendCallback, true);
        }
        public void Receive()
        {
            StateObject state = new StateObject();
            state.workSocket = _socket;
            _asyncEvent.Reset();                        // set gate for async receive event
            _socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, _receiveCallback, state);
        }

        private void RaiseNotifyEvent(NotifyCommand command, object data)
        {
            // The gate is released even when the event is suppressed during disconnect, so
            // Disconnect never waits the full timeout.
            _asyncEvent.Set();                      // release gate on any event back
            if (Notify != null && !_disconnecting)
                Notify(command, data);
        }
        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                _socket.EndConnect(ar);
                RaiseNotifyEvent(NotifyCommand.Connected, Connected);
            }
            catch (SocketException e)
            {
                RaiseNotifyEvent(NotifyCommand.Error, "Code: " + e.ErrorCode.ToString());
            }
        }
        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                int bytesSent = _socket.EndSend(ar);
                RaiseNotifyEvent(NotifyCommand.SentData, null);
            }
            catch (Exception ex)
            {
                RaiseNotifyEvent(NotifyCommand.Error, ex.Message);
            }
        }
        //---------------------------------------------
        private void ReceiveCallback(IAsyncResult ar)
        {
            // NOTE:  This callback is called once for each StateObject.BufferSize of data received

            try
            {
                // Retrieve the state object and the handler socket from the asynchronous state object.
                StateObject state = (StateObject)ar.AsyncState;                   // 1st block is saved in buffer[0]
                            
                Socket handler = state.workSocket;

                // Read data from the client socket. 
                int bytesRead = handler.EndReceive(ar);
                // A read of no bytes means the server closed the connection: reported as an error,
                // so the next send connects again, instead of reading the closed socket for ever.
                if (bytesRead == 0)
                {
                    RaiseNotifyEvent(NotifyCommand.Error, "Connection closed");
                    return;
                }

                // This code is designed to recognize the framing required by the application layer protocol and work with
                // a fragmented block of data from the wire.  Therefore we cannot just copy the buffer blindly since this
                // buffer could be a fragment of the transmitted message.  We use the sync byte (0x05) at start and the
                // block count (same in all blocks) to recognize the fragmentation.

                if (state.firstBlock)
                {
                    if (bytesRead >= 4)                                             // status bytes
                    {
                        // The first block's three header bytes after the sync byte are dropped;
                        // dbuf keeps the sync byte followed by the data from byte 4 onward.
                        state.dbuf = new byte[bytesRead - 3];                       // first block does not have a valid leading block count
                        state.dbuf[0] = state.buffer[0];                            // sync byte
                        // Length is little-endian in bytes 1 and 2; for example, 0x10 0x01 gives
                        // 0x0110 = 272 following bytes.
                        state.blockLen = (state.buffer[2] << 8) | state.buffer[1];  // number of following bytes to follow for total data length
                        Array.Copy(state.buffer, 4, state.dbuf, 1, bytesRead - 4);  // Data starts at 5th byte in each block
                        // A zero count always passes; any other count must equal the last count
                        // sent.
                        state.blkOk = (state.buffer[3] == 0 || state.buffer[3] == blkCount);// if block count is 0 then it does not have  to match (file transfer broken into parts)
                        state.firstBlock = false;
                    }
                    else if (bytesRead > 0)                                         // error response
                    {
                        // A read of 1 to 3 bytes is treated as a short error reply: only the sync
                        // byte is kept, and the message completes at once.
                        state.dbuf = new byte[1];
                        state.dbuf[0] = state.buffer[0];                            // sync byte
                        state.blockLen = 0;
                        state.blkOk = true;
                        state.firstBlock = false;
                    }
                }
                else
                {
                    // Later reads are appended whole, because continuation fragments have no
                    // header to strip.
                    byte[] oldBuf = (byte[])state.dbuf.Clone();
                    state.dbuf = new byte[oldBuf.Length + bytesRead];
                    Array.Copy(oldBuf, state.dbuf, oldBuf.Length);
                    Array.Copy(state.buffer, 0, state.dbuf, oldBuf.Length, bytesRead);
                }

                // All of the framed data has been received, so process it
                
                if (state.dbuf.Length >= state.blockLen + 1)                                 // one sync byte + leading block count fore each block
                {
                    if (state.blkOk)
                        RaiseNotifyEvent(NotifyCommand.ReceivedData, state.dbuf);
                    else
                        RaiseNotifyEvent(NotifyCommand.Error, "Bad block count");
                    // The state is reset before the next receive, so the next read is parsed as a
                    // new first block.
                    state.firstBlock = true;
                    state.blockLen = 0;
                    state.dbuf = new byte[0];
                    handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, _receiveCallback, state);
                }
                else
                {
                    handler.BeginReceive(state.buffer, 0, StateObject.BufferSize, SocketFlags.None, _receiveCallback, state);
                }
            }
            catch (Exception ex)
            {
                // An exception with this exact message text is not reported.
                if (ex.Message != "System.Net.Sockets.Socket")          // I cannot suppress this msg in CE!
                    RaiseNotifyEvent(NotifyCommand.Error, ex.Message);
            }
        }
   }
}
