using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace WindowsMobile6Client
{
    class TCPSocket
    {
        /// <summary>
        /// Receive buffer of 1024 bytes, so a longer server message arrives across several onData
        /// calls and the handler must join them.
        /// </summary>
        private byte[] data = new byte[1024];//To hold data
        private int size = 1024;
        /*
         * To get update about connection and 
         * and to store data sent from server
         */
        public delegate void ClientConnectedHandler(Socket socket);
        public delegate void DataRecievedHandler(string data, Socket socket);
        public delegate void IOErrorHandler(SocketException se);
        public delegate void ErrorHandler(SocketException se);
        public delegate void CloseHandler();
        public delegate void TimeOutHandler();

        public event ClientConnectedHandler onConnect;
        public event DataRecievedHandler onData;
        public event IOErrorHandler onIOError;
        public event ErrorHandler onError;
        public event CloseHandler onClose;
        public event TimeOutHandler onTimeOut;
        public AsyncCallback _ondataCallBack;
        /// <summary>
        /// Static, so every TCPSocket instance shares one connection and a later connect replaces
        /// the earlier socket.
        /// </summary>
        private static Socket _mainSocket ;
        /// <summary>
        /// Set once by whichever comes first, the connect's completion or its timeout; the other
        /// then does nothing.
        /// </summary>
        private int _connectSettled;
        private System.Threading.Timer _connectTimer;

        public void connect(string ipaddress, int port, int timeout)
        {
            try
            {
                //Create the socket object
                _mainSocket = new Socket(AddressFamily.InterNetwork,//Using internet protocol version 4
                                                        SocketType.Stream,//Typical socket type
                                                        ProtocolType.Tcp //Using TCP (connection oriented)
                                                        );
                // IPAddress.Parse accepts only a numeric address; a host name throws
                // FormatException, which the SocketException handler does not catch.
                IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Parse(ipaddress), port);
                //Attempt connection to server
                _mainSocket.BeginConnect(ipEndPoint, new AsyncCallback(ConnectCallback), _mainSocket);
                // A connect that has not completed within the timeout is abandoned and raises onTimeOut.
                Socket pending = _mainSocket;
                _connectTimer = new System.Threading.Timer(delegate
                {
                    if (System.Threading.Interlocked.Exchange(ref _connectSettled, 1) == 0)
                    {
                        pending.Close();
                        if (onTimeOut != null)
                            onTimeOut();
                    }
                }, null, timeout, System.Threading.Timeout.Infinite);
            }
            catch (SocketException se)
            {   
                MessageBox.Show("Error wile connecting [connect]");
                if (onIOError != null)
                    onIOError(se);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, so onConnect and onData handlers must marshal to the UI
        /// thread before touching controls.
        /// </summary>
        private void ConnectCallback(IAsyncResult iar)
        {
            if (System.Threading.Interlocked.Exchange(ref _connectSettled, 1) == 1)
                return; // abandoned by the timeout
            try
            {
                //Retrieve the socket from asynchronous state object
                Socket socket = (Socket)iar.AsyncState;
                socket.EndConnect(iar);
                if (onConnect != null)
                    onConnect(socket);
                // Reading starts only after onConnect, so a handler that sends a greeting does so
                // before the first receive is posted.
                WaitForData();
            }
            catch (SocketException se)
            {
                // The failed socket is closed here, or every retry would keep one open.
                ((Socket)iar.AsyncState).Close();
                if (onIOError != null)
                    onIOError(se);
            }
        }
        public void closeconnection()
        {
            try
            {
                // Shutdown throws if the socket never connected; that is ignored so that Close
                // still runs.
                _mainSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            _mainSocket.Close();
        }

        public bool Connected(){
            if (_mainSocket == null)
                return false;
            return _mainSocket.Connected;
        }

        public void WaitForData()
        {
            try
            {
                if (_ondataCallBack == null)
                {
                    _ondataCallBack = new AsyncCallback(ReceiveData);
                }
                // Reuses the shared buffer, so the previous bytes must already be decoded before
                // the next receive is posted.
                _mainSocket.BeginReceive(data, 0, size, SocketFlags.None, _ondataCallBack, _mainSocket);
            }
            catch
            {

            }
        }
        private void ReceiveData(IAsyncResult iar)
        {
            try
            {
                //Fetch a user-defined object that contains information
                Socket s = (Socket)iar.AsyncState;

                if (s.Connected)
                {
                    int received = s.EndReceive(iar);

                    // Zero bytes means the server closed its side in order, so the link is closed
                    // here and onClose is raised.
                    if (received != 0)
                    {
                        //Take the data buffer convert it to string and call messageReceived
                        string szData = System.Text.Encoding.ASCII.GetString(data, 0, received);
                        if (onData != null)
                            onData(szData, s);
                        // Posting the next receive only after onData returns keeps messages in
                        // order but pauses reading while the handler runs.
                        WaitForData();
                    }
                    else
                    {
                        closeconnection();
                        if (onClose != null)
                            onClose();
                    }
                }
            }
            catch (SocketException)
            {
                if (onClose != null)
                    onClose();
            }

        }
        public void SendData(string msg)
        {
            // Sending while disconnected silently drops the message.
            byte[] dataToSend = System.Text.Encoding.ASCII.GetBytes(msg);
            //Check whether the socket object is null panic
            if (_mainSocket != null && _mainSocket.Connected)
            { //If connected then send data to mainsocket
                try
                {
                    _mainSocket.Send(dataToSend);
                }
                catch (SocketException se)
                {
                    if (Connected())
                        closeconnection();
                    if (onError != null)
                        onError(se);
                }
            }
        }
    }
}
