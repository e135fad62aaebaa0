/*
 * Runs a TCP command server for a video service. A background thread binds a listener on a port,
 * 11000 unless the constructor is given one, and accepts clients. Each client is read
 * asynchronously, and ProcessData turns its pipe-delimited text messages into DVREvent
 * notifications for the host. A second background thread drops sockets that no longer respond from
 * ClientList, the socket-to-client-type map that the accept, read, logon and broadcast paths share
 * under a lock. The host answers through the SendResult methods, but the camera-list replies and
 * event broadcasts work only for DVR addresses first registered with SetDVR and filled with
 * SetCameraList.
 */
namespace GXVideoServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel ;
    using System.Diagnostics;
    using System.Linq ;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;


    public class CGXVideoServer
    {
        // Size of receive buffer.
        private const int _bufferSize = 16392;
        // Thread signal.
        private static ManualResetEvent allDone = new ManualResetEvent(false);
        /// <summary>
        /// Keeps the SocketStart accept loop running; once the loop ends, the listener is closed.
        /// </summary>
        private static bool _isRunning = true;
        /// <summary>
        /// SocketStart sets slot 0 through ServerThread once it returns, whether the accept loop
        /// ended or setup failed.
        /// </summary>
        private static WaitHandle[] waitHandles = new WaitHandle[] { new AutoResetEvent(false) };
        // State object for reading client data asynchronously
        private class StateObject
        {
            // Client  socket.
            public Socket workSocket = null;
            // Receive buffer.
            public byte[] buffer = new byte[_bufferSize];
            // Received data string.
            public StringBuilder sb = new StringBuilder();
        }
        private bool isconnected;
        /// <summary>
        /// Listening socket created in SocketStart; it is static, so every instance of the class
        /// shares it, and CloseDVRServer also uses it.
        /// </summary>
        static Socket listener = null;

        /// <summary>
        /// Set to true by SocketStart when anything in it throws, such as binding a port already in
        /// use; GetListeningStatus reports it.
        /// </summary>
        private bool gDuplicatedListening = false;
        /// <summary>
        /// Set by SocketStart right after a successful bind or in its catch block;
        /// GetListeningStatus spins on it, so it marks the point where the bind outcome is known.
        /// </summary>
        private bool isFinishThread = false;
        private Thread serverThread;
        private Thread CheckThread;

        /// <summary>
        /// Blocks the caller, checking every 50 ms, until SocketStart has either bound the port or
        /// failed, then returns true when it failed.
        /// </summary>
        public bool GetListeningStatus()
        {
            while (isFinishThread == false)
            {
                Thread.Sleep(50);
            }

            return gDuplicatedListening;
        }

        /// <summary>
        /// Gives the server thread 20 ms and the check thread 200 ms to finish before aborting
        /// each; both are background threads, so they also end with the process.
        /// </summary>
        public void Closing()
        {
            if ((this.serverThread != null) && (this.serverThread.IsAlive))
            {
                if (this.serverThread.Join(20) == false)
                    this.serverThread.Abort();
            }

            if ((this.CheckThread != null) && (this.CheckThread.IsAlive))
            {
                if (this.CheckThread.Join(200) == false)
                    this.CheckThread.Abort();
            }
        }


        /// <summary>
        /// Camera names per DVR address, filled by SetDVR and SetCameraList and read by
        /// SendResultAsCameraList; SendEventRaised also checks its keys before broadcasting.
        /// </summary>
        private Dictionary<string, Collection<string>> dvrList = new Dictionary<string, Collection<string>>();
        /// <summary>
        /// Camera map per DVR address kept beside dvrList; SetDVR adds the same key to both, and
        /// the Ex list methods read this one.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> dvrListEx = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Listening port used when the parameterless constructor runs.
        /// </summary>
        private int gport = 11000;
        /// <summary>
        /// Every accepted socket with the client type declared at Logon, None until then; accesses
        /// in the accept, read, check, logon and broadcast paths go through lock(ClientList).
        /// </summary>
        private Dictionary<Socket, ClientType> ClientList = new Dictionary<Socket, ClientType>();
        /// <summary>
        /// File version of this assembly, sent to each client as the reply to Logon.
        /// </summary>
        private string DllVersion = "";

        /// <summary>
        /// Starts listening at once on port 11000. The server thread receives this instance as its
        /// parameter so the static ServerThread can call SocketStart on it, and the check thread
        /// begins pruning ClientList.
        /// </summary>
        public CGXVideoServer()
        {
            this.serverThread = new Thread(new ParameterizedThreadStart(ServerThread));
            this.serverThread.IsBackground = true;
            this.serverThread.Start(this);

            this.CheckThread = new Thread(new ThreadStart(ConnectionCheck));
            this.CheckThread.IsBackground = true;
            this.CheckThread.Start();

            this.DllVersion = CGXVideoServer.GetProductVersion();
        }

        /// <summary>
        /// Same start-up as the parameterless constructor but on ListenPort; gport must be set
        /// before the server thread starts, because SocketStart reads it from that thread.
        /// </summary>
        public CGXVideoServer(int ListenPort)
        {
            this.gport = ListenPort;
            
            this.serverThread = new Thread(new ParameterizedThreadStart(ServerThread));
            this.serverThread.IsBackground = true;
            this.serverThread.Start(this);

            this.CheckThread = new Thread(new ThreadStart(ConnectionCheck));
            this.CheckThread.IsBackground = true;
            this.CheckThread.Start();

            this.DllVersion = CGXVideoServer.GetProductVersion();
        }

        /// <summary>
        /// Reads the file version resource of the assembly that contains this class, found through
        /// the assembly's file path.
        /// </summary>
        public static string GetProductVersion()
        {
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return myFileVersionInfo.FileVersion;
        }

        /// <summary>
        /// Win32 call that makes hWndChild a child window of hWndNewParent; it returns zero on
        /// failure, and SetLastError lets SetParentWindow read the error code afterwards.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Returns the text between the first str1 and the next str2 after it, matched
        /// case-insensitively, or an empty string when either is missing. For Between("a[x]b", "[",
        /// "]"), p1 is 1 and p2 is 3, so the substring starts at 2 with length 3 - 1 - 1 = 1,
        /// giving "x".
        /// </summary>
        private static string Between(string str, string str1, string str2)
        {
            int p1 = 0;
            int p2 = 0;
            string r = "";
            p1 = str.IndexOf(str1, StringComparison.InvariantCultureIgnoreCase);
            if (p1 > -1)
            {
                p2 = str.IndexOf(str2, p1 + 1, StringComparison.InvariantCultureIgnoreCase);
                if (p2 > -1)
                {
                    r = str.Substring(p1 + str1.Length, p2 - p1 - str1.Length);
                }
            }
            return r;
        }

        private static bool IsSocketConnected(Socket s)
        {
            try
            {
                // Poll with SelectRead waits up to 500 microseconds and is true when data is
                // readable or the connection was closed. Readable with nothing available therefore
                // means the peer closed, and that counts as disconnected, as do a false Connected
                // and a SocketException.
                return !((s.Poll(500, SelectMode.SelectRead) && (s.Available == 0)) || !s.Connected);
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Thread entry point: runs the blocking accept loop for the instance passed in and sets
        /// waitHandles[0] once that loop returns.
        /// </summary>
        private static void ServerThread(Object param)
        {
            AutoResetEvent state = (AutoResetEvent)waitHandles[0];
            CGXVideoServer server = (CGXVideoServer)param;
            server.SocketStart(server.gport);
            state.Set();
        }

        /**
         * Camera event 이벤트 핸들러를 정의한다.
         */
        public delegate void DVREventHandler(object sender, CommandEventArgs e);
        /// <summary>
        /// Raised on the reading thread for each command ProcessData accepts, with the client
        /// socket so the handler can answer through the SendResult methods; the next read from that
        /// client is posted only after the handler returns.
        /// </summary>
        public event DVREventHandler DVREvent;

        private void OnDVREvent(CommandEventArgs e)
        {
            // Copying the delegate first means the null check and the call use the same subscriber
            // list even if a subscriber detaches in between.
            DVREventHandler handler = this.DVREvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Every 3 seconds removes sockets that IsSocketConnected reports as gone. Iterating over a
        /// ToList snapshot lets entries be removed inside the loop, and swallowing exceptions keeps
        /// the thread alive. Sockets removed here are not closed, and no event is raised for them.
        /// </summary>
        private void ConnectionCheck()
        {
            while (true)
            {
                Thread.Sleep(3000);

                // Skips the lock while no client is connected.
                if (ClientList.Count < 1) continue;

                try
                {
                    lock (ClientList)
                    {
                        foreach (var client in ClientList.ToList())
                        {
                            if (!IsSocketConnected(client.Key))
                            {
                                ClientList.Remove(client.Key);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Binds a TCP socket on port, then, while _isRunning holds, posts one BeginAccept at a
        /// time and waits for acceptCallback to signal before posting the next.
        /// </summary>
        private void SocketStart(int port)
        {
            try
            {
                String hostName = System.Net.Dns.GetHostName();
                IPHostEntry ipEntry = System.Net.Dns.GetHostEntry(hostName);

                // IPAddress.Any accepts connections on every local IPv4 interface.
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, port);

                listener = new Socket(localEndPoint.Address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                listener.Bind(localEndPoint);
                // Releases GetListeningStatus with a successful bind; a failure goes to the catch
                // block instead.
                isFinishThread = true;

                while (_isRunning)
                {
                    allDone.Reset();
                    // Listen is called again on every pass with a backlog of 10 pending
                    // connections.
                    listener.Listen(10);
                    listener.BeginAccept(new AsyncCallback(acceptCallback), listener);
                    // Waits up to 60 minutes for acceptCallback; on timeout the event is set here,
                    // and the loop posts another accept while the earlier one is still pending.
                    bool isSignaled = allDone.WaitOne(new TimeSpan(0, 60, 0));
                    if (!isSignaled)
                    {
                        allDone.Set();
                    }
                }
                listener.Close();
            }
            catch (Exception)
            {
                // Any exception, including a failed bind, is recorded as a duplicate listener and
                // also releases GetListeningStatus.
                gDuplicatedListening = true;
                isFinishThread = true;
            }

        }
        /// <summary>
        /// Completes one accept, records the new socket, wakes the accept loop and starts the first
        /// read into a fresh StateObject that belongs to that socket alone.
        /// </summary>
        private void acceptCallback(IAsyncResult ar)
        {
            try
            {
                // Get the socket that handles the client request.
                Socket listener = (Socket)ar.AsyncState;
                if (listener != null)
                {
                    Socket handler = listener.EndAccept(ar);
                    // The type stays None until a Logon message calls SetClientType, so
                    // SendEventRaised skips this client until then.
                    lock (ClientList) ClientList.Add(handler, ClientType.None);

                    // Signal the main thread to continue.
                    allDone.Set();

                    // Create the state object.
                    StateObject state = new StateObject();
                    state.workSocket = handler;
                    // Reads at most _bufferSize bytes; readCallback parses them and posts the next
                    // read.
                    handler.BeginReceive(state.buffer, 0, _bufferSize, 0, new AsyncCallback(readCallback), state);
                }
            }
            catch (Exception)
            {
                // Accept the next connection all the same.
                allDone.Set();
            }
        }

        /// <summary>
        /// Runs for each completed read. A closed peer is closed here, removed from ClientList and
        /// announced with an AllClear event. Otherwise the bytes are decoded as UTF-8 and passed to
        /// ProcessData before the next read is posted, so commands from one client are handled in
        /// order.
        /// </summary>
        private void readCallback(IAsyncResult ar)
        {
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;
            try
            {
                // Read data from the client socket. 
                if (!IsSocketConnected(handler))
                {
                    handler.Close();
                    isconnected = false;
                    lock (ClientList) ClientList.Remove(handler);
                    // The AllClear event carries only this socket, with empty or zero values in
                    // every other field.
                    OnDVREvent(new CommandEventArgs(handler, TCommand.AllClear, "", "", 0, "", 0, "", "", PTZDirection.None, ClientType.None, IntPtr.Zero, 0, 0, "", 0, 0, 0, "",""));
                    return;
                }
                // EndReceive returns 0 when the peer has shut down sending; that case closes the
                // socket but leaves its ClientList entry for ConnectionCheck to remove.
                int bytesRead = handler.EndReceive(ar);
                if (bytesRead > 0)
                {

                    // There  might be more data, so store the data received so far.
                    state.sb.Append(Encoding.UTF8.GetString(state.buffer, 0, bytesRead));

                    // Each read goes to ProcessData as one message and the builder is cleared
                    // afterwards, so nothing carries over between reads: text that arrives in two
                    // reads is parsed as two messages.
                    if (state.sb.ToString().Length > 0)
                    {
                        ProcessData(handler, state.sb.ToString());
                    }
                    state.sb.Clear();

                    //  Get the rest of the data. 
                    handler.BeginReceive(state.buffer, 0, _bufferSize, 0, new AsyncCallback(readCallback), state);
                }
                else
                {
                    handler.Close();
                }
            }
            catch (Exception)
            {
                // A failed receive closes the socket and drops it from ClientList without raising
                // AllClear.
                handler.Close();
                lock (ClientList) ClientList.Remove(handler);
                return;
            }
        }

        /// <summary>
        /// Starts an asynchronous send and returns at once, so the SendResult methods report true
        /// once the send is started rather than delivered; an exception from BeginSend becomes
        /// false in those callers.
        /// </summary>
        private void Send(Socket handler, String data)
        {
            // Convert the string data to byte data using UTF-8, the encoding that commands are read in.
            byte[] byteData = Encoding.UTF8.GetBytes(data);
            // Begin sending the data to the remote device.
            handler.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(sendCallback), handler);
        }

        private void sendCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                StateObject state = (StateObject)ar.AsyncState;
                Socket handler = state.workSocket;

                // Complete sending the data to the remote device.
                handler.EndSend(ar);

                StateObject newstate = new StateObject();
                newstate.workSocket = handler;
                handler.BeginReceive(newstate.buffer, 0, _bufferSize, 0, new AsyncCallback(readCallback), newstate);
            }
            catch (Exception)
            {
            }
        }

        private bool InitializeServer(int port)
        {
            return true;
        }

        /// <summary>
        /// Finds the client by comparing remote endpoint text, address and port, instead of the
        /// socket reference, and updates the first match only.
        /// </summary>
        private void SetClientType(Socket handler, ClientType AppType)
        {
            lock (ClientList)
            {
                foreach (var key in ClientList.Keys)
                {
                    if (key.RemoteEndPoint.ToString() == handler.RemoteEndPoint.ToString())
                    {
                        ClientList[key] = AppType;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Parses one message of the form command|DVR address|fields into a CommandEventArgs and
        /// raises DVREvent. Returns false for fewer than two tokens, an unknown command, too few
        /// fields for the command or a parse failure. Returns true once the switch completes, even
        /// when a case ends without raising the event.
        /// </summary>
        private bool ProcessData(Socket handler, string StrReceived)
        {
            try
            {
                char[] delimiterChars = { '|' };
                // A trailing '|' yields an empty last token that the length checks count:
                // "cmd|ip|cam|2|" splits into five tokens.
                string[] strArray = StrReceived.Split(delimiterChars);
                int TokenSize = strArray.Length;

                if (2 > TokenSize) return false;

                // Int32.Parse throws on non-numeric text, which the outer catch turns into false;
                // a number with no matching case falls to the default branch.
                TCommand command = (TCommand)(Int32.Parse(strArray[0]));
                string DvrIpAddress = strArray[1];

                int nPort = 0;
                int nChannel = 0;
                string CamShortName = string.Empty;
                string CameraID = string.Empty;
                string useraccount = string.Empty;
                string password = string.Empty;
                // Defaults for the fields a command does not carry; they are still passed to
                // CommandEventArgs.
                IntPtr hWnd = new IntPtr();
                int height = 300;
                int width = 200;
                string szArchive = string.Empty;
                int nStartFrame =0;
                int nEndFrame = 0;
                int nCurrentFrame = 0;
                string sessionkey = "";
                PTZDirection ptzDirection = PTZDirection.None;

                switch (command)
                {
                    case TCommand.Logon:
                        // Logon needs port, channel, account, password and client type in tokens 2
                        // to 6.
                        if (TokenSize < 7) return false;
                        nPort = Int32.Parse(strArray[2]);
                        nChannel = Int32.Parse(strArray[3]);
                        useraccount = strArray[4];
                        password = strArray[5];
                        ClientType AppType = (ClientType)(Int32.Parse(strArray[6]));

                        SetClientType(handler, AppType);

                        // The version reply goes out with the GetVersion command and an empty DVR
                        // address, and it is started 100 ms before the Logon event is raised.
                        this.SendResultAsString(handler, TCommand.GetVersion, "", DllVersion);
                        Thread.Sleep(100);

                        OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, AppType, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        
                        break;
                    case TCommand.Logoff:
                        OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        break;
                    case TCommand.GotoPTZ:
                        // GotoPTZ reads a camera name and a direction number. The session key in
                        // token 4 is taken only when more than five tokens exist:
                        // "cmd|ip|cam|2|key|" has six tokens counting the trailing empty one, so
                        // key is used, but "cmd|ip|cam|2|key" has five, so it is not. The cases
                        // below follow the same rule one token after their last field.
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        ptzDirection = (PTZDirection)(Int32.Parse(strArray[3]));
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, ptzDirection, ClientType.None, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, ptzDirection, ClientType.None, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;
                    case TCommand.GetCameraList:
                    // Both list requests raise the event with only the command and DVR address
                    // filled; the list replies themselves are built by SendResultAsCameraList and
                    // SendResultAsCameraListEx.
                    case TCommand.GetCameraListEx:
                        OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, IntPtr.Zero, 0, 0,szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        break;
                    case TCommand.PTZPreset:
                        // PTZPreset and CustomAction read camera name and camera ID, and, unlike
                        // the other commands, report ClientType.Service in the event.
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        CameraID = strArray[3];
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.Service, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.Service, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;
                    case TCommand.CustomAction:
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        CameraID = strArray[3];
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.Service, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.Service, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;

                    case TCommand.OpenLive:
                        // OpenLive reads camera name, window handle, then height and width in that
                        // order; a handle that does not parse makes the method return false.
                        if (6 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            // The handle is sent as a decimal 32-bit integer and widened to
                            // IntPtr.
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            return false;
                        }
                        height = Int32.Parse(strArray[4]);
                        width = Int32.Parse(strArray[5]);
                        if (7 < TokenSize)
                        {
                            sessionkey = strArray[6];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, height, width, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, height, width, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        break;

                    case TCommand.OpenArchive:
                        // OpenArchive adds archive name and start, end and current frame numbers
                        // in tokens 6 to 9 after the window fields.
                        if (10 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        height = Int32.Parse(strArray[4]);
                        width = Int32.Parse(strArray[5]);
                        szArchive = strArray[6];
                        nStartFrame = Int32.Parse(strArray[7]);
                        nEndFrame = Int32.Parse(strArray[8]);
                        nCurrentFrame = Int32.Parse(strArray[9]);
                        if (11 < TokenSize)
                        {
                            sessionkey = strArray[10];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, height, width, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, height, width, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        break;

                    case TCommand.StopLive:
                        // StopLive, StopArchive, PlayFrame and PauseFrame carry only camera name
                        // and window handle; height and width go out as 0.
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;
                    case TCommand.StopArchive:
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;

                    case TCommand.PlayFrame:
                    case TCommand.PauseFrame:
                        if (4 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        if (5 < TokenSize)
                        {
                            sessionkey = strArray[4];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        break;
                    case TCommand.SetPosition:
                        // SetPosition carries camera name, handle, archive name and three frame
                        // numbers, with the session key in token 8 when more than nine tokens
                        // exist.
                        if (8 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        szArchive = strArray[4];
                        nStartFrame = Int32.Parse(strArray[5]);
                        nEndFrame = Int32.Parse(strArray[6]);
                        nCurrentFrame = Int32.Parse(strArray[7]);
                        if (9 < TokenSize)
                        {
                            sessionkey = strArray[8];
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, sessionkey, ""));
                        }
                        else
                        {
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        }
                        
                        break;

                    case TCommand.ResizeWindow:
                        if (6 > TokenSize) return false;
                        CamShortName = strArray[2];
                        try
                        {
                            hWnd = (IntPtr)(Int32.Parse(strArray[3]));
                        }
                        catch
                        {
                            break;
                        }
                        int NewHeight = Int32.Parse(strArray[4]);
                        int NewWidth = Int32.Parse(strArray[5]);
                        // A new size is forwarded only when both values are positive; otherwise
                        // nothing is raised and the message still counts as handled.
                        if (NewHeight > 0 && NewWidth > 0)
                            OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, hWnd, NewHeight, NewWidth, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        break;
                    case TCommand.Polling:
                        // Polling needs only command and address, which the check at the top
                        // already guarantees.
                        if (2 > TokenSize) return false;
                        OnDVREvent(new CommandEventArgs(handler, command, useraccount, password, nPort, DvrIpAddress, nChannel, CamShortName, CameraID, PTZDirection.None, ClientType.None, IntPtr.Zero, 0, 0, szArchive, nStartFrame, nEndFrame, nCurrentFrame, "", ""));
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool CloseDVRServer()
        {
            try
            {
                listener.Close();
                listener.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replies with "command|address|1|" on success or "command|address|0|" on failure, the
        /// command written as its numeric value.
        /// </summary>
        public bool SendResultAsBoolean(Socket handler, TCommand command, string DvrIpaddress, bool succeeded)
        {
            try
            {
                string s = string.Empty;
                s = (Int32)(command) + "|" + DvrIpaddress + "|";
                if (succeeded == true)
                {
                    s = s + "1|";
                }
                else
                {
                    s = s + "0|";
                }

                Send(handler, s);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replies with "command|address|result|"; strResult is inserted as is, so a '|' inside it
        /// adds fields for the receiver.
        /// </summary>
        public bool SendResultAsString(Socket handler, TCommand command, string DvrIpaddress, string strResult)
        {
            try
            {
                string s = string.Empty;
                s = (int)command + "|" + DvrIpaddress + "|" + strResult + "|";

                Send(handler, s);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reports a window handle change as "command|address|camera|old|new|", with both handles
        /// written as decimal numbers.
        /// </summary>
        public bool SendResultAsHandle(Socket handler, TCommand command, string DvrIpaddress, string CameraName, IntPtr OldHandle, IntPtr NewHandle)
        {
            try
            {
                string s = string.Empty;
                s = (int)command + "|" + DvrIpaddress + "|" + CameraName + "|" + OldHandle + "|" + NewHandle + "|";

                Send(handler, s);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as SendResultAsHandle, with the camera ID inserted after the camera name.
        /// </summary>
        public bool SendResultAsHandleEx(Socket handler, TCommand command, string DvrIpaddress, string CameraName, string CameraID, IntPtr OldHandle, IntPtr NewHandle)
        {
            try
            {
                string s = string.Empty;
                s = (int)command + "|" + DvrIpaddress + "|" + CameraName  + "|" + CameraID + "|" + OldHandle + "|" + NewHandle + "|";

                Send(handler, s);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Registers a DVR address with empty camera lists in both dvrList and dvrListEx; a
        /// duplicate leaves the existing lists untouched and returns false.
        /// </summary>
        public bool SetDVR(string DvrIpaddress)
        {
            if (dvrList.ContainsKey(DvrIpaddress))
            {
                return false;
            }
            Collection<string> camlist = new Collection<string>();
            dvrList.Add(DvrIpaddress, camlist);

            Dictionary<string, string> camlistEx = new Dictionary<string,string>();
            dvrListEx.Add(DvrIpaddress, camlistEx);

            return true;
        }

        /// <summary>
        /// Replaces the stored camera names of a registered DVR with camlist's items, copied one by
        /// one; an unknown address returns false.
        /// </summary>
        public bool SetCameraList(string DvrIpaddress, Collection<string> camlist)
        {
            if (!dvrList.ContainsKey(DvrIpaddress))
            {
                return false;
            }
            foreach (KeyValuePair<string, Collection<string>> entry in dvrList)
            {
                if (entry.Key == DvrIpaddress)
                {
                    entry.Value.Clear();
                    foreach (string cam in camlist)
                    {
                        entry.Value.Add(cam);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Dictionary overload: replaces the stored camera map of a DVR registered in dvrListEx
        /// with the pairs of camlist.
        /// </summary>
        public bool SetCameraList(string DvrIpaddress, Dictionary<string, string> camlist)
        {
            if (!dvrListEx.ContainsKey(DvrIpaddress))
            {
                return false;
            }
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in dvrListEx)
            {
                if (entry.Key == DvrIpaddress)
                {
                    entry.Value.Clear();
                    foreach (KeyValuePair<string,string> item in camlist)
                    {
                        entry.Value.Add(item.Key, item.Value);
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Hands back the stored collection itself rather than a copy, so changes made through
        /// camlist alter dvrList.
        /// </summary>
        private bool GetCameraList(string DvrIpaddress, ref Collection<string> camlist)
        {
            if (!dvrList.ContainsKey(DvrIpaddress))
            {
                return false;
            }
            foreach (KeyValuePair<string, Collection<string>> entry in dvrList)
            {                
                if (entry.Key == DvrIpaddress)
                {
                    camlist = entry.Value;
                }
            }
            return true;
        }

        /// <summary>
        /// Like the overload above, but for the map in dvrListEx; the caller receives the stored
        /// dictionary itself.
        /// </summary>
        private bool GetCameraList(string DvrIpaddress, ref Dictionary<string, string> camlist)
        {
            if (!dvrListEx.ContainsKey(DvrIpaddress))
            {
                return false;
            }
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in dvrListEx)
            {
                if (entry.Key == DvrIpaddress)
                {
                    camlist = entry.Value;
                }
            }
            return true;
        }


        /// <summary>
        /// Sends a registered DVR's camera names as one or more messages
        /// "command|address|flag|name|name|...|". Names are grouped so each group's summed name
        /// length stays at or below 16000 characters; separators and header are not counted, and a
        /// single name longer than that travels in a group of its own.
        /// </summary>
        public bool SendResultAsCameraList(Socket handler, string DvrIpaddress)
        {
            List<Collection<string>> _tempitems = new List<Collection<string>>();
            Collection<string> items = new Collection<string>();
            try
            {
                if (!dvrList.ContainsKey(DvrIpaddress))
                {
                    return false;
                }
                foreach (KeyValuePair<string, Collection<string>> entry in dvrList)
                {
                    if (entry.Key == DvrIpaddress)
                    {
                        int index = 0;
                        int itemcount = 0;
                        foreach (string item in entry.Value)
                        {
                            items.Add(item);
                            itemcount += item.Length;
                            index++;

                            // For names of lengths 9000 and 8000, the sum reaches 17000, so the
                            // 8000 name is taken out. The group holding the 9000 name is stored as
                            // a copy, and a new group starts with the 8000 name and a count of
                            // 8000.
                            if (itemcount > 16000)
                            {
                                items.Remove(item);
                                Collection<string> tempitems = new Collection<string>();
                                foreach (string itm in items)
                                {
                                    tempitems.Add(itm);
                                }

                                _tempitems.Add(tempitems);

                                items.Clear();
                                items.Add(item);
                                itemcount = item.Length;
                            }
                        }

                        // With no split, the working group is the only message, so an empty list
                        // still sends one message with flag 1 and no names.
                        if (_tempitems.Count == 0)
                        {
                            _tempitems.Add(items);
                            break;
                        }
                        else
                        {
                            // Otherwise the last partial group is appended; Contains compares
                            // references, and the stored groups are copies, not this working
                            // collection.
                            if (_tempitems.Contains(items)) break;
                            _tempitems.Add(items);
                            break;
                        }
                    }
                }

                foreach (KeyValuePair<string, Collection<string>> entry in dvrList)
                {
                    if (entry.Key == DvrIpaddress)
                    {
                        string s = string.Empty;
                        // Every message carries the GetCameraList command number, and only the
                        // final message has flag 1, which marks the end of the list.
                        int command = (int)TCommand.GetCameraList;
                        int listcount = _tempitems.Count();
                        int ncnt = 0;
                        foreach (Collection<string> temp in _tempitems)
                        {
                            ncnt++;
                            if (ncnt == listcount)
                            {
                                s = command + "|" + DvrIpaddress + "|1|";
                            }
                            else
                            {
                                s = command + "|" + DvrIpaddress + "|0|";
                            }

                            foreach (string item in temp)
                            {
                                s = s + item + '|';
                            }

                            Send(handler, s);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same grouping and framing as SendResultAsCameraList over dvrListEx, with each entry
        /// written as key,value and counted as key length plus value length.
        /// </summary>
        public bool SendResultAsCameraListEx(Socket handler, string DvrIpaddress)
        {
            List<Dictionary<string, string>> _tempitems = new List<Dictionary<string, string>>();
            Dictionary<string, string> items = new Dictionary<string, string>();
            try
            {
                if (!dvrListEx.ContainsKey(DvrIpaddress))
                {
                    return false;
                }
                foreach (KeyValuePair<string, Dictionary<string, string>> entry in dvrListEx)
                {
                    if (entry.Key == DvrIpaddress)
                    {
                        int index = 0;
                        int itemcount = 0;
                        foreach (KeyValuePair<string,string> item in entry.Value)
                        {
                            items.Add(item.Key, item.Value);
                            itemcount = itemcount + item.Key.Length + item.Value.Length;
                            index++;

                            if (itemcount > 16000)
                            {
                                items.Remove(item.Key);
                                Dictionary<string,string> tempitems = new Dictionary<string,string>();
                                foreach (KeyValuePair<string,string> itm in items)
                                {
                                    tempitems.Add(itm.Key, itm.Value);
                                }

                                _tempitems.Add(tempitems);

                                items.Clear();
                                items.Add(item.Key, item.Value);
                                itemcount = item.Key.Length + item.Value.Length;
                            }
                        }

                        if (_tempitems.Count == 0)
                        {
                            _tempitems.Add(items);
                            break;
                        }
                        else
                        {
                            if (_tempitems.Contains(items)) break;
                            _tempitems.Add(items);
                            break;
                        }
                    }
                }

                foreach (KeyValuePair<string, Dictionary<string,string>> entry in dvrListEx)
                {
                    if (entry.Key == DvrIpaddress)
                    {
                        string s = string.Empty;
                        int command = (int)TCommand.GetCameraListEx;
                        int listcount = _tempitems.Count();
                        int ncnt = 0;
                        foreach (Dictionary<string, string> temp in _tempitems)
                        {
                            ncnt++;
                            if (ncnt == listcount)
                            {
                                s = command + "|" + DvrIpaddress + "|1|";
                            }
                            else
                            {
                                s = command + "|" + DvrIpaddress + "|0|";
                            }

                            foreach (KeyValuePair<string,string> item in temp)
                            {
                                s = s + item.Key + "," + item.Value + '|';
                            }

                            Send(handler, s);
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Broadcasts "command|address|camera|time|text|" to every client that logged on as
        /// Service, starting each send under the ClientList lock. An address not registered through
        /// SetDVR returns false and sends nothing.
        /// </summary>
        public bool SendEventRaised(TCommand evtcmd, string DvrIpaddress, string camera, string EventTime, string EventString = "")
        {
            try
            {
                if (!dvrList.ContainsKey(DvrIpaddress))
                {
                    return false;
                }
                string s = string.Empty;
                int command = (int)evtcmd;
                s = command + "|" + DvrIpaddress + "|" + camera + "|" + EventTime + "|" + EventString + "|";
				
                lock (ClientList)
                {
                    foreach (var key in ClientList.Keys)
                    {
                        if (ClientList[key] == ClientType.Service )
                        {
                            Send(key, s);
                        }
                    }
                }
                
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same broadcast as SendEventRaised with CameraID appended as the last field, after
        /// EventString.
        /// </summary>
        public bool SendEventRaisedEx(TCommand evtcmd, string DvrIpaddress, string camera, string CameraID, string EventTime, string EventString = "")
        {
            try
            {
                if (!dvrList.ContainsKey(DvrIpaddress))
                {
                    return false;
                }
                string s = string.Empty;
                int command = (int)evtcmd;
                s = command + "|" + DvrIpaddress + "|" + camera + "|" + EventTime + "|" + EventString + "|" + CameraID + "|";

                lock (ClientList)
                {
                    foreach (var key in ClientList.Keys)
                    {
                        if (ClientList[key] == ClientType.Service )
                        {
                            Send(key, s);
                        }
                    }
                }
                
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Re-parents the window OldHandle under NewHandle. On failure the Win32 error code is
        /// written to the Windows event log as an error entry, and false is returned.
        /// </summary>
        public bool SetParentWindow(IntPtr OldHandle, IntPtr NewHandle)
        {
            if(SetParent(OldHandle, NewHandle) == IntPtr.Zero)
            {
                int result = Marshal.GetLastWin32Error();
                EventLog.WriteEntry("DranetiaVideoService", "SetParentWindow : " + result.ToString(), EventLogEntryType.Error);

                Marshal.GetLastWin32Error();
                return false;
            }
            return true;
        }
    }
}
