/*
 * Runs the client side of the remote, with two kinds of connection. A lasting message socket
 * (TCPSocket) carries small MPPPXML commands both ways. List and cover-art payloads come over
 * short separate TCP connections to the data port. Text from the message socket goes through
 * onData, which cuts it into complete MPPPXML elements and dispatches on id to the UI updaters, to
 * GetListBox or GetCoverArt, or to CacheSystem. The constructor builds ListBoxSystem and
 * CacheSystem on the same list, so the pool id and MD5 that a 106 message sets are the ones
 * GetListBox saves under. Start must run before any XMLSend method, since those write to the
 * socket it creates.
 */
namespace WindowsMobile6Client
{
    using System;
    using System.Text;
    using System.Net;
    using System.Net.Sockets;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using System.Drawing;



    public class ProntoScriptFunctions
    {
        // Member variables.
        private static System.Int32 waiticon = 0;
        /// <summary>
        /// Set by WaitStart and cleared by WaitStop; Timer_Tick reads it to choose between
        /// animating and shutting the spinner down.
        /// </summary>
        private static System.Boolean waiting = false;
        /// <summary>
        /// Static like _form, so constructing another instance replaces the clock and form all
        /// instances use.
        /// </summary>
        private static System.Windows.Forms.Timer _clock;
        private static MainForm _form;
        private static Socket _dialogpleasewaitsocket;
        private TCPSocket socket;
        private TCPSocket ListBoxsocket;
        /// <summary>
        /// Static gate read by Reconnect; AllowReconnect(false) stops every automatic reconnect.
        /// </summary>
        private static bool allowreconnect = true;
        /// <summary>
        /// Text from earlier receives that did not yet form a whole MPPPXML element; onData puts it
        /// in front of the next receive, and onConnect empties it.
        /// </summary>
        private string partialMessage = "";
       
        // Properties.
        public ListBoxSystem Listbox;
        public CacheSystem Cache;

        // Delegate declaration.
        private delegate void DataReceivedHandler(string data, Socket socket);

        // Delegates.
        private delegate void SetWaitStartCallback();
        private delegate void SetShowDialogPleaseWaitCallback();
        private delegate void SetHideDialogPleaseWaitCallback();
        private delegate void SetFillListBoxCallback(string _requesttype, MPProntoXMLListBox xmlData);
        private delegate void SetToggleFunctionButtonCallback(string data);
        private delegate void SetUpdateCurrentTrackArtistTitleCallback(string title, string artist, string album, string duration);
        private delegate void SetUpdateProgessBarCallback(int data);
        private delegate void SetUpdateElapsedTimeCallback(string data);
        private delegate void SetUpdatePlayerStatusIconCallback(string data);
        private delegate void SetResetCurrentTrackInfoCallback();
        private delegate void SetUpdateAlbumArtCallback(Image img);

        public ProntoScriptFunctions(MainForm mainform)
        {
            _form = mainform;
            Listbox = new ListBoxSystem(mainform);
            // The cache holds this same ListBoxSystem, so saving and loading copy its lists
            // directly.
            Cache = new CacheSystem(Listbox);
            _clock = new System.Windows.Forms.Timer();
            // The timer is only created here; WaitStart sets its interval and enables it.
            _clock.Tick += new EventHandler(Timer_Tick);
        }

        private void Timer_Tick(Object sender, EventArgs eArgs)
        {
            if (sender == _clock)
            {
                // After WaitStop the next tick hides the placeholder and stops the clock, so the
                // spinner lingers for up to one interval.
                if (waiting == false)
                {
                    _form.WAITICONPLACEHOLDER.Visible = false;
                    _clock.Enabled = false;
                    return;
                }
                
                string _message = "Connecting ";

                // Five frames in turn: "|", "/", "-", "\", "-"; for example waiticon 3 shows
                // "Connecting \".
                switch (waiticon)
                {
                    case 0:
                        _message = _message + '|';
                        break;
                    case 1:
                        _message = _message + '/';
                        break;
                    case 2:
                        _message = _message + '-';
                        break;
                    case 3:
                        _message = _message + '\\';
                        break;
                    case 4:
                        _message = _message + '-';
                        break;
                }

                _form.WAITICONPLACEHOLDER.Text = _message;
                waiticon++;
                // Wrapping after 4 gives a five-tick cycle, 2.5 seconds at the 500 interval set in
                // WaitStart.
                if (waiticon > 4)
                {
                    waiticon = 0;
                }
            }
        }

        public void WaitStart()
        {
            if (_form.WAITICONPLACEHOLDER.InvokeRequired)
            {
                SetWaitStartCallback d = new SetWaitStartCallback(WaitStart);
                _form.WAITICONPLACEHOLDER.Invoke(d, new object[] { });
            }
            else
            {
                // The flag is set before the clock starts, so the first tick animates rather than
                // hiding the spinner.
                waiting = true;
                _form.WAITICONPLACEHOLDER.Visible = true;
                _clock.Interval = 500;
                _clock.Enabled = true;
            }
        }

        public void WaitStop()
        {
            // Touches no control, so it needs no Invoke; the visible change happens in the next
            // Timer_Tick on the UI thread.
            waiting = false;
        }

        public void ShowDialogPleaseWait()
        {
            if (_form.DIALOGPLEASEWAIT.InvokeRequired)
            {
                SetShowDialogPleaseWaitCallback d = new SetShowDialogPleaseWaitCallback(ShowDialogPleaseWait);
                _form.DIALOGPLEASEWAIT.Invoke(d, new object[] { });
            }
            else
            {
                _form.DIALOGPLEASEWAIT.Text = "Please Wait...";
                _form.DIALOGPLEASEWAIT.Visible = true;
                // Lets the form paint the label before the caller moves on to blocking socket
                // work.
                Application.DoEvents();
            }
        }

        public void HideDialogPleaseWait()
        {
            if (_form.DIALOGPLEASEWAIT.InvokeRequired)
            {
                SetHideDialogPleaseWaitCallback d = new SetHideDialogPleaseWaitCallback(HideDialogPleaseWait);
                _form.DIALOGPLEASEWAIT.Invoke(d, new object[] { });
            }
            else
            {
                _form.DIALOGPLEASEWAIT.Visible = false;
            }
        }

        /// <summary>
        /// Escapes the characters that XML reserves (such as &amp; and &lt;), so that file names sent
        /// with XMLSendPlayFile keep the message well formed.
        /// </summary>
        public string XMLEncode(string xmlstring)
        {
            return System.Security.SecurityElement.Escape(xmlstring);
        }

        public void XMLSendPingAlive()
        {
            // A lone space, not an MPPPXML element.
            socket.SendData(" ");
        }

        public void XMLSendAction(string action)
        {
            // Id 0 carries the action text as data.
            string xmlmessage = "<MPPPXML>"
            + "<id>"
            + 0
            + "</id>"
            + "<data>"
            + action
            + "</data>"
            + "</MPPPXML>"; 
            socket.SendData(xmlmessage);
        }


        public void XMLSendPlayFile(int index)
        {
            // An index outside FileNameList sends nothing; the server gets the stored path, not
            // the caption shown.
            if (index >= 0 && index < Listbox.FileNameList.Count)
            {
                string xmlmessage = "<MPPPXML>"
                + "<id>"
                + 1
                + "</id>"
                + "<data>"
                + XMLEncode(Listbox.FileNameList[index])
                + "</data>"
                + "</MPPPXML>"; 
                socket.SendData(xmlmessage);
            }
        }
        public void XMLSendRequestPlaylistList()
        {
            // Requests 2 to 7 carry only an id and differ only in its value.
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 2 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestDirectortList()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 3 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestArtistList()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 4 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestAlbumList()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 5 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestGenreList()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 6 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }

        public void XMLSendRequestConsoleList()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 7 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }

        public void XMLSendClientConfig(int entries, int cache)
        {
            // Sent on every connect with the per-fetch entry count and buffer count from Settings.
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 8 + "</id>"
            + "<maxatonce>" + entries + "</maxatonce>"
            + "<cachebuffers>" + cache + "</cachebuffers>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendCacheInconsistancy(int cachepoolid)
        {
            // Id 10 names the pool slot whose cached copy did not match, in the code element.
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 10 + "</id>"
            + "<code>" + cachepoolid + "</code>"
            + "</MPPPXML>";
            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestTrackArtistTitleUpdate()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 11 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestWalkThroughHistory(int direction)
        {
            // The direction value goes in code; the server gives it meaning.
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 12 + "</id>"
            + "<code>" + direction + "</code>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }
        public void XMLSendRequestGotoSleep()
        {
            string xmlmessage = "<MPPPXML>"
            + "<id>" + 13 + "</id>"
            + "</MPPPXML>";

            socket.SendData(xmlmessage);
        }

        public void onConnect(Socket socket)
        {
            // Cleared so text left over from an earlier connection is not joined to the first
            // message on this one.
            partialMessage = "";
            WaitStop();
            // The config goes out on every connect, reconnects included, before any other command.
            XMLSendClientConfig( Settings._EntriesAtOne_, Settings._CacheBuffers_);
        }

        /// <summary>
        /// I/O error, error, close and timeout all end in Reconnect, which acts only once the
        /// socket reports itself disconnected.
        /// </summary>
        public void onIOError(SocketException e)
        {
            Reconnect();
        }

        public void onError(SocketException e)
        {
            Reconnect();
        }

        public void onClose()
        {
            Reconnect();
        }

        public void onTimeOut()
        {
            Reconnect();
        }

        /// <summary>
        /// A single receive can contain several messages, or only part of one. The regex pulls out
        /// each complete MPPPXML element; partial trailing text is kept and joined to the next
        /// receive, which brings the rest of that message.
        /// </summary>
        public void onData(string _data, Socket socket)
        {
            // Retrieve response xml data
            string REGEX_PATTERN = "\\s*?<\\s*?MPPPXML\\s*?>.*?[^<]*<\\/[^>]*?MPPPXML.*?>";
            string DerivedData;
            MPProntoXML XMLResponseScript;

            // Earlier leftover text comes first, so a message split across two receives is whole
            // again.
            _data = partialMessage + _data;
            MatchCollection messages = Regex.Matches(_data, REGEX_PATTERN);
            Match last = messages.Count > 0 ? messages[messages.Count - 1] : null;
            // If nothing matched, all the text is kept; otherwise only what follows the last
            // match. For example, "<MPPPXML>A</MPPPXML><MPP" yields one message and keeps "<MPP"
            // for the next receive.
            partialMessage = last == null ? _data : _data.Substring(last.Index + last.Length);
          
            foreach (Match Message in messages)
            {
                // Analyze Message
                DerivedData = Message.ToString();

                // Each message is parsed and handled on its own, so one that fails to parse or
                // throws in its handler is dropped without stopping the rest.
                try
                {
                    XMLResponseScript = MPProntoXML.FromXml<MPProntoXML>(DerivedData);

                    // What kind of message did we receive from our remote peer?
                    if (XMLResponseScript.id == 100)
                    {
                        // Update StatusBar
                        UpdateElapsedTime(XMLResponseScript.data);
                        // For id 100, code is the progress bar value and data the elapsed-time
                        // text.
                        UpdateProgessBar(XMLResponseScript.code);
                    }
                    else if (XMLResponseScript.id == 101)
                    {
                        // Update PlayerStatusIcon
                        UpdatePlayerStatusIcon(XMLResponseScript.data);
                    }
                    else if (XMLResponseScript.id == 102)
                    {
                        // Update current playing info
                        UpdateCurrentTrackArtistTitle(XMLResponseScript.title, XMLResponseScript.artist, XMLResponseScript.album, XMLResponseScript.duration);
                    }
                    else if (XMLResponseScript.id == 103) // Request Album Cover from Mediaportal
                    {
                        // weather 1 = art exists, 0 = not exists
                        if (XMLResponseScript.code == 0 || Settings._DownloadAlbumArt_ == false)
                        {
                            // The default cover is shown when the server has no art (code 0) or
                            // downloads are off in Settings; any other code changes nothing.
                            UpdateAlbumArt(_form.DEFAULTALBUMCOVER.Image);
                        }
                        else if (XMLResponseScript.code == 1)
                        {
                           // Fetches over a separate data connection inline, so onData handles no
                           // further messages until the image is done.
                           GetCoverArt();
                        }
                    }
                    else if (XMLResponseScript.id == 106) // Server Sends a new cache tree
                    {
                        // The position in the outgoing pool slot is stored before CashePoolID
                        // moves on, so returning to that list restores the selection.
                        Cache.SaveItemIndex(Listbox.CashePoolID);
                        Listbox.TotalItems = XMLResponseScript.listsize;
                        Listbox.MD5 = XMLResponseScript.MD5;
                        Listbox.CashePoolID = XMLResponseScript.cacheid;         // mediaportal is telling us to start caching here
                        // The total, MD5 and pool id are set first because GetListBox saves the
                        // fetched list under them.
                        GetListBox("newlistbox");
                    }
                    else if (XMLResponseScript.id == 107) // Server Sends More Enteries at the end of the cache tree
                    {
                        // Appends to the current list and re-saves the same pool slot with all of
                        // it.
                        GetListBox("moreentries");
                    }
                    else if (XMLResponseScript.id == 108) // Server Says Reload From Cache seems to be inconsistant, re-transmit
                    {
                        // For id 108 the slot is tried first: LoadFromCache compares the MD5 and
                        // localsize with what it holds, refills the list box on a match, and on a
                        // mismatch id 10 asks the server to send that list again.
                        Cache.SaveItemIndex(Listbox.CashePoolID);
                        Listbox.TotalItems = XMLResponseScript.listsize;
                        Listbox.CashePoolID = XMLResponseScript.cacheid;
                        Listbox.MD5 = XMLResponseScript.MD5;
                        // try to load from cache

                        if (Cache.LoadFromCache(XMLResponseScript.cacheid, XMLResponseScript.MD5, XMLResponseScript.localsize) == false)
                        {
                            // cache was inconsitant 
                            // we are here because the checksum of the folder list has changed
                            // or the size of the list has changed. Request a new list from the server
                            XMLSendCacheInconsistancy(XMLResponseScript.cacheid);
                        }
                    }
                    else if (XMLResponseScript.id == 110) // Server Sends Function Button Hilite Command
                    {
                        // which function button to highlite 
                        ToggleFunctionButton(XMLResponseScript.data);
                    }
                }
                catch
                {
                    // Ooooops...
                }
            }
        }

        // delegate for thread synchronization
        public void FillListBox(string _requesttype, MPProntoXMLListBox xmlData)
        {
            // Invoke blocks the fetching thread until the UI thread has filled the list.
            if (_form.LISTBOX.InvokeRequired)
            {
                SetFillListBoxCallback d = new SetFillListBoxCallback(FillListBox);
                _form.LISTBOX.Invoke(d, new object[] { _requesttype, xmlData });
            }
            else
            {
                if (_requesttype == "newlistbox")
                {
                    // Only a new list is cleared; "moreentries" adds to what is already there.
                    Listbox.Clear();
                }

                foreach (var e in xmlData.Data)
                {
                    Listbox.Add(e.text, e.file);
                }

                if (_requesttype == "newlistbox")
                {
                    // Clear leaves ListBoxFirstItem at -1, so with MAXSCREENITEMS 10 this gives -1
                    // + 10 - 1 = 8.
                    Listbox.ListBoxLastItem = Listbox.ListBoxFirstItem + Listbox.MAXSCREENITEMS - 1;
                }

                // All items to list box received, set cunter to match list box contents
                Listbox.RepaintCounters();
            }
        }

       public void UpdateAlbumArt(Image img)
        {
            // The UI updaters below share one pattern: from another thread the method re-queues
            // itself through Invoke with the same arguments.
            if (_form.ALBUMART.InvokeRequired) 
            { 
                SetUpdateAlbumArtCallback d = new SetUpdateAlbumArtCallback(UpdateAlbumArt);
                _form.ALBUMART.Invoke(d, new object[] { img });
            } 
            else 
            {
              _form.ALBUMART.Image = img;
              _form.ALBUMART.SizeMode = PictureBoxSizeMode.StretchImage;  // proper scale'in
            }
        }

        public void ToggleFunctionButton(string button)
        {
            if (_form.NOWPLAYINGBUTTON.InvokeRequired)
            {
                SetToggleFunctionButtonCallback d = new SetToggleFunctionButtonCallback(ToggleFunctionButton);
                _form.NOWPLAYINGBUTTON.Invoke(d, new object[] { button });
            }
            else
            {
                // Reset All Function Buttons to Inactive State
                _form.NOWPLAYINGBUTTON.BackColor = Color.Gray;
                _form.DIRECTORYLISTBUTTON.BackColor = Color.Gray;
                _form.ALBUMLISTBUTTON.BackColor = Color.Gray;
                _form.ARTISTLISTBUTTON.BackColor = Color.Gray;
                _form.PLAYLISTBUTTON.BackColor = Color.Gray;
                _form.GENREBUTTON.BackColor = Color.Gray;

                // Highlite the button received from our remote Friend
                if (button == "NOWPLAYINGBUTTON")
                {
                    // The names from the server differ from the control names, for example
                    // "DIRECTORYBUTTON" lights DIRECTORYLISTBUTTON; any other name leaves all six
                    // buttons grey.
                    _form.NOWPLAYINGBUTTON.BackColor = Color.Green;
                }
                else if (button == "DIRECTORYBUTTON")
                {
                    _form.DIRECTORYLISTBUTTON.BackColor = Color.Green;
                }
                else if (button == "ALBUMBUTTON")
                {
                    _form.ALBUMLISTBUTTON.BackColor = Color.Green;
                }
                else if (button == "ARTISTBUTTON")
                {
                    _form.ARTISTLISTBUTTON.BackColor = Color.Green;
                }
                else if (button == "PLAYLISTBUTTON")
                {
                    _form.PLAYLISTBUTTON.BackColor = Color.Green;
                }
                else if (button == "GENREBUTTON")
                {
                    _form.GENREBUTTON.BackColor = Color.Green;
                }
            }
        }


       public void UpdateCurrentTrackArtistTitle(string title, string artist, string album, string duration)
        {
            // One check on LABELARTIST covers all four labels, which belong to the same form and
            // thread.
            if (_form.LABELARTIST.InvokeRequired) 
            { 
                SetUpdateCurrentTrackArtistTitleCallback d = new SetUpdateCurrentTrackArtistTitleCallback(UpdateCurrentTrackArtistTitle);
                _form.LABELARTIST.Invoke(d, new object[] { title, artist, album, duration });
            } 
            else 
            {
                _form.LABELARTIST.Text = artist;
                _form.LABELALBUM.Text = album;
                _form.LABELTITLE.Text = title;
                _form.LABELDURATION.Text = duration; 
            }
        }

       public void UpdateProgessBar(int data)
        {
            // ProgressBar.Value throws if data lies outside the bar's Minimum to Maximum; from
            // onData that exception is caught and the update is lost.
            if (_form.PROGRESBAR.InvokeRequired) 
            { 
                SetUpdateProgessBarCallback d = new SetUpdateProgessBarCallback(UpdateProgessBar);
                _form.LABELTIMEELAPSED.Invoke(d, new object[] { data });
            } 
            else 
            {
                // Trigger Repaint Events...
                _form.PROGRESBAR.Value = data; 
                _form.LABELTIMEELAPSED.Invalidate();    
            }
        }

        public void UpdateElapsedTime(string data)
        {
            if (_form.LABELTIMEELAPSED.InvokeRequired) 
            { 
                SetUpdateElapsedTimeCallback d = new SetUpdateElapsedTimeCallback(UpdateElapsedTime);
                _form.LABELTIMEELAPSED.Invoke(d, new object[] { data });
            } 
            else 
            { 
                _form.LABELTIMEELAPSED.Text = data; 
            }
        }

        public void UpdatePlayerStatusIcon(string data)
        {
            if (_form.PLAYERSTATUS.InvokeRequired) 
            {
                SetUpdatePlayerStatusIconCallback d = new SetUpdatePlayerStatusIconCallback(UpdatePlayerStatusIcon);
                _form.PLAYERSTATUS.Invoke(d, new object[] { data });
            }
            else 
            { 
                // Any other status string leaves the text as it was.
                if (data.Equals("PLAYERSTATUS_STOP")) 
                { 
                    _form.PLAYERSTATUS.Text = "STOPPED";
                } 
                else if (data.Equals("PLAYERSTATUS_PLAY")) 
                { 
                    _form.PLAYERSTATUS.Text = "PLAYING";
                }
                else if (data.Equals("PLAYERSTATUS_PAUSE")) 
                { 
                    _form.PLAYERSTATUS.Text = "PAUSED";
                }
            }
        }

        /// <summary>
        /// Opens its own short connection to the data port, sends "listbox", reads until the server
        /// closes the connection, then deserializes the whole reply and fills and caches the list.
        /// The request type is passed to FillListBox unchanged.
        /// </summary>
        public void GetListBox(string _requesttype)
        {
            string xmlData = "";
            byte[] bytes = new byte[1024];
            // Starts at 1 so the do-while enters its first pass.
            int bytesRec = 1;

            ShowDialogPleaseWait();

            // Get Host IPAddress and Port Number
            IPEndPoint ipServerEndPoint = new IPEndPoint(IPAddress.Parse(Settings._MediaPortalIP_), Settings._DataPort_);

            Socket senderSocket = new Socket(
            AddressFamily.InterNetwork,
            SocketType.Stream,
            ProtocolType.Tcp);

            try
            {
                // Try Connecting to Remote Host
                senderSocket.Connect(ipServerEndPoint);
            }
            catch (SocketException)
            {
                // On a failed connect the wait dialog is hidden, and the message box shows
                // "ListboxGet" as its text, with "Error connecting" as its caption.
                senderSocket.Close();
                HideDialogPleaseWait();
                MessageBox.Show("ListboxGet", "Error connecting");
                return;
            }

            if (senderSocket.Connected)
            {
                // bytes now points at the 7-byte request array, so each Receive below reads at
                // most 7 bytes.
                bytes = Encoding.ASCII.GetBytes("listbox");
                senderSocket.Send(bytes);

                // Get Response from server
                do
                {
                    try
                    {
                        // Receive returns 0 once the server shuts down its side, which ends the
                        // loop; ASCII decoding turns any byte above 127 into '?'.
                        bytesRec = senderSocket.Receive(bytes);
                        xmlData = xmlData + Encoding.ASCII.GetString(bytes, 0, bytesRec);
                    }
                    catch
                    {
                        // A receive error ends the loop with whatever has arrived; if that is not
                        // whole XML, the parse below fails.
                        break; // uncomplete xml data, will cause it to fail
                    }
                }
                while (bytesRec > 0);

                senderSocket.Shutdown(SocketShutdown.Both);
                senderSocket.Close();

                // convert response from xml serialized file to MPProntoXML Object
                try
                {
                    // Parse failures are swallowed, so the list box and cache stay as they were.
                    MPProntoXMLListBox ListboxResponse = Message.FromXml<MPProntoXMLListBox>(xmlData);

                    if (ListboxResponse.Data != null)
                    {
                        FillListBox(_requesttype, ListboxResponse);
                        // The whole list as it now stands is written to the slot, replacing what
                        // was there, including after "moreentries".
                        Cache.SaveToCache(Listbox.CashePoolID,Listbox.MD5);
                    }
                }
                catch
                {
                   
                }
            }

            // Reached on every path past the connect, so the dialog never stays up.
            HideDialogPleaseWait();
        }

        /// <summary>
        /// Same data-port exchange as GetListBox, asking for "albumart" and collecting raw image
        /// bytes in a MemoryStream.
        /// </summary>
        public void GetCoverArt()
        {
            byte[] bytes = new byte[1024];
            int bytesRec = 1;

            ShowDialogPleaseWait();

            // Get Host IPAddress and Port Number
            IPEndPoint ipServerEndPoint = new IPEndPoint(IPAddress.Parse(Settings._MediaPortalIP_), Settings._DataPort_);

            Socket senderSocket = new Socket(
            AddressFamily.InterNetwork,
            SocketType.Stream,
            ProtocolType.Tcp);

            // Try Connecting to Remote Host
            try
            {
                senderSocket.Connect(ipServerEndPoint);
            }
            catch (SocketException)
            {
                senderSocket.Close();
                HideDialogPleaseWait();
                Console.WriteLine("Unable to connect to server.");
                return;
            }

            if (senderSocket.Connected)
            {
                // The request array is 8 bytes, which caps each Receive below at 8 bytes.
                bytes = Encoding.ASCII.GetBytes("albumart");
                senderSocket.Send(bytes);

                // Get Response from server
                System.IO.MemoryStream MyMemoryStream = new System.IO.MemoryStream();
                do
                {
                    try
                    {
                        bytesRec = senderSocket.Receive(bytes);
                        MyMemoryStream.Write(bytes, 0, bytesRec);
                    }
                    catch
                    {
                        // The dialog is hidden early here, and the bytes received so far are still
                        // decoded below.
                        HideDialogPleaseWait();
                        break; // uncomplete image data, will cause it to fail
                    }
                }
                while (bytesRec > 0);

                senderSocket.Shutdown(SocketShutdown.Both);
                senderSocket.Close();

                // show cover art; bytes that are no image leave the cover as it is
                MyMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                try
                {
                    // On success the stream stays open, since Image.FromStream needs its stream
                    // for the image's whole lifetime.
                    Image imageTaken = Image.FromStream(MyMemoryStream);
                    UpdateAlbumArt(imageTaken); 
                }
                catch (ArgumentException)
                {
                    MyMemoryStream.Dispose();
                }
            }

            HideDialogPleaseWait();
        }

        public void ResetCurrentTrackInfo()
        {
            if (_form.LABELARTIST.InvokeRequired)
            {
                SetResetCurrentTrackInfoCallback d = new SetResetCurrentTrackInfoCallback(ResetCurrentTrackInfo);
                _form.LABELARTIST.Invoke(d, new object[] { });
            }
            else
            {
                // Back to the idle display; runs before every connect and reconnect.
                _form.LABELARTIST.Text = "-";
                _form.LABELALBUM.Text = "-";
                _form.LABELDURATION.Text = "-";
                _form.LABELTITLE.Text = "-";
                _form.LABELTIMEELAPSED.Text = "00:00";
                _form.PLAYERSTATUS.Text = "STOPPED";
                _form.ALBUMART.Image = _form.DEFAULTALBUMCOVER.Image;
                _form.PROGRESBAR.Value = 0;
            }
        }

        public void _CloseConnection_()
        {
            // Closes only a connected socket; Start must have run, or socket is null.
            if (socket.Connected())
            {
                socket.closeconnection();
            }
        }

        public void AllowReconnect(bool permission)
        {
            allowreconnect = permission;
        }

        public void Reconnect()
        {
            if (socket.Connected() == false)
            {
                // Checked only after the socket reports itself disconnected.
                if (allowreconnect == false)
                    return;

                ResetCurrentTrackInfo();
                WaitStart();
                // A fresh TCPSocket each time, with all six handlers wired again; the old object
                // is simply dropped.
                socket = new TCPSocket();
                socket.onData += new TCPSocket.DataRecievedHandler(this.onData);
                socket.onConnect += new TCPSocket.ClientConnectedHandler(this.onConnect);
                socket.onIOError += new TCPSocket.IOErrorHandler(this.onIOError);
                socket.onError += new TCPSocket.ErrorHandler(this.onError);
                socket.onClose += new TCPSocket.CloseHandler(this.onClose);
                socket.onTimeOut += new TCPSocket.TimeOutHandler(this.onTimeOut);
                // Same endpoint and 3000 argument as Start; a successful connect lands in
                // onConnect, which stops the spinner and resends the config.
                socket.connect(Settings._MediaPortalIP_, Settings._MessagePort_, 3000);
            }
        }

        public void Start()
        {
            // Clears any leftover UI state before the spinner starts.
            HideDialogPleaseWait();
            ResetCurrentTrackInfo();
            WaitStart();
         
            socket = new TCPSocket();

            socket.onData += new TCPSocket.DataRecievedHandler(this.onData);
            socket.onConnect += new TCPSocket.ClientConnectedHandler(this.onConnect);
            socket.onIOError += new TCPSocket.IOErrorHandler(this.onIOError);
            socket.onError += new TCPSocket.ErrorHandler(this.onError);
            socket.onClose += new TCPSocket.CloseHandler(this.onClose);
            socket.onTimeOut += new TCPSocket.TimeOutHandler(this.onTimeOut);

            try
            {
                // Connection progress arrives later through the handlers wired above.
                socket.connect(Settings._MediaPortalIP_, Settings._MessagePort_, 3000);
            }
            catch (InvalidCastException e)
            {
                throw e;
            }
        }
    }
}
