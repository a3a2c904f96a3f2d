using System;
using System.IO;
using Microsoft.Win32;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using MediaPortal.GUI.Library;
using MediaPortal.Playlists;
using MediaPortal.Player;
using MediaPortal.InputDevices;
using System.Timers;
using TimeSpan = System.TimeSpan;
using MediaPortal.Util;
using MediaPortal.Configuration;


namespace MPProntoProServer
{

  [PluginIcons("MPProntoProServer.MediaPortalProntoIcon_enabled.png", "MPProntoProServer.MediaPortalProntoIcon_disabled.png")]
  public class ProntoProServer : IPlugin, ISetupForm
  {
    // Plugin Settings
    internal const String InputHandler = "IrTrans mediacenter";

    // Running internally
    private SocketCommunicationServer serverXML;
    private SocketCommunicationServer serverData;
    private string global_CurrentFileName = "";
    private string global_CurrentArtist = "-";
    private string global_CurrentTitle = "-";
    private string global_CurrentAlbum = "-";
    private string global_CurrentDuration = "-";
    private string global_CurrentCoverArtFileName = "";
    private string global_PlayerStatus = "PLAYERSTATUS_STOP";
    private bool global_PauseHasBeenHandled = true;
    private g_Player.MediaType global_CurrentType;
    private PlayListPlayer PlaylistPlayer;
    private System.Timers.Timer UpdateTimer;
    private InputHandler inputHandler;
    private List<RemoteClient> clientlist = new List<RemoteClient>();
    private TimeSpan UpdateInterval = new TimeSpan(0,0,1);

    public ProntoProServer() {
      SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
    }

    public RemoteClient GetClientUsingSocket(Socket socket) {
      foreach (RemoteClient thisClient in clientlist) {
        if (thisClient._ipaddress_ == ((System.Net.IPEndPoint)socket.RemoteEndPoint).Address.ToString()) {
          Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: EXISTING Client retrieved"); 
          return thisClient;
        }
      } //foreach

      // not found
      return null;
    } //GetClientUsingSocket

    
/////////////////////////////////////////////////////////////////////////////////////////////
//  Suspend and resume handling
/////////////////////////////////////////////////////////////////////////////////////////////
    private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e) {
      Log.Debug("MPProntoPro:[SystemEvents_PowerModeChanged]: SystemPowerModeChanged event raised");

      switch (e.Mode)
      {
        case PowerModes.Resume:
          Log.Debug("....Resume from Suspend, START MPProntoPro service");
          this.Start();
          break;
        case PowerModes.Suspend:
          Log.Debug("....Suspend or Hybernation detected, STOP MPProntoPro service");
          this.Stop();
          break;
        case PowerModes.StatusChange:
          break;
        default:
          break;
      }
    } //SystemEvents_PowerModeChanged

    /// <summary>
    /// Stop the plugin and all process
    /// </summary>
    public void Stop() {
      Log.Debug("MPProntoPro:[Stop]: Stopping socket services voor Messages and Data");
        inputHandler = null;
      serverXML.Stop();
      serverData.Stop();
    } //Stop

    /// <summary>
    /// Start processing
    /// </summary>
    public void Start() {
      Log.Debug("MPProntoPro:[Start]: MPProntoPro Server starting");

      // Initialize the player
      this.PlaylistPlayer = PlayListPlayer.SingletonPlayer;
      inputHandler = new InputHandler(InputHandler);
     
      g_Player.PlayBackStarted += new g_Player.StartedHandler(g_Player_PlayBackStarted);
      g_Player.PlayBackStopped += new g_Player.StoppedHandler(g_Player_PlayBackStopped);
      g_Player.PlayBackEnded += new g_Player.EndedHandler(g_Player_PlayBackEnded);

      // Initialize running environment
      // Start the listeners
      // serverXML
      // This socket listens for commands from pronto, like a command to start playing a file,
      // next, pause, stop and what-so-ever
      Log.Debug("MPProntoPro:[Start]: .... Starting socket server for Messages");
      serverXML = new SocketCommunicationServer();
      serverXML.Start(Settings.PortMessage);
      serverXML.DataReceived += new SocketCommunicationServer.DataRecievedHandler(ServerXMLOnDataReceived);
			serverXML.ClientConnected += new SocketCommunicationServer.ClientConnectedHandler(ServerXMLOnClientConnect);
      
      Log.Debug("MPProntoPro:[Start]: .... Starting socket server for Data");
      // serverData
      // This socket sends and receives data that might be larger than what could be handled
      // by pronto while not in setup mode.
      // Like receiving an directory listing while adding new songs to the playlist
      serverData = new SocketCommunicationServer();
	  serverData.Start(Settings.PortData);
	  serverData.DataReceived += new SocketCommunicationServer.DataRecievedHandler(ServerDataOnDataReceived);
      serverData.ClientConnected += new SocketCommunicationServer.ClientConnectedHandler(ServerDataOnClientConnect);
    
	  Log.Debug("MPProntoPro:[Start]: .... Starting internal timer");
      UpdateTimer = new System.Timers.Timer(UpdateInterval.TotalMilliseconds);
      UpdateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);

      Log.Debug("MPProntoPro:[Start]: MPProntoPro Server IS STARTED successfully");
    } //Start

    private void ServerDataOnClientConnect(Socket socket) {
	} //ServerDataOnClientConnect

	
    private void ServerXMLOnClientConnect(Socket socket) {
      RemoteClient remoteClient;

      Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: Client connected");
      remoteClient = GetClientUsingSocket(socket);

      if (remoteClient == null) {
        remoteClient = new RemoteClient(((System.Net.IPEndPoint) socket.RemoteEndPoint).Address.ToString());
        clientlist.Add(remoteClient);
        Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: NEW Client added for IP: {0}", remoteClient._ipaddress_);
      } //if

      remoteClient._socket_ = socket;
	
      Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: .... Initiating update for function buttons, track info, player status and album art on client");
      serverXML.SendMsgToOneClient(ProntoXMLMessage.SetFunctionButton(remoteClient._listboxmode_), socket);
      serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdateCurrentTrackInfo(global_CurrentTitle, global_CurrentArtist, global_CurrentAlbum, global_CurrentDuration), socket);
      serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdatePlayerStatus(global_PlayerStatus), socket);
      serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdateCoverArt(global_CurrentCoverArtFileName), socket);

      if (remoteClient.ListBoxItemCount > 0) {
        // send existing  listbox
        Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: .... Send EXISTING listbox to pronto, hopefully this is in cache");
        serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
      } else {
        // send new list box to client
        Log.Debug("MPProntoPro:[ServerXMLOnClientConnect]: .... Send new listbox to pronto");
        UpdateProntoListBoxList(remoteClient, "");
        serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
      } //if
    }  //ServerXMLOnClientConnect

    private void ServerDataOnDataReceived(string data, Socket socket) {
      RemoteClient remoteClient;

      // find the client based upon the ip-address
      remoteClient = GetClientUsingSocket(socket);

      // either 
      // a. transfer the album art, will be like transferring directories, 
      // b. sent a complete listbox to the pronto. The pronto might ask for this fr some reasons
      if (data.ToLower() == "albumart") {
        Log.Debug("MPProntoPro:[ServerDataOnDataReceived]: Received request to upload album art");
        // do we have any album art?
        if (File.Exists(global_CurrentCoverArtFileName)) {
          //Open the File
          FileStream fs = new FileStream(global_CurrentCoverArtFileName, FileMode.Open,FileAccess.Read, FileShare.Read);
          BinaryReader br = new BinaryReader(fs);
          Byte[] bytes = new Byte[fs.Length];
          int read;
          while((read = br.Read(bytes, 0, bytes.Length)) != 0);
          br.Close();
          fs.Close();

          // sent it to the client
          serverData.SendMsgToClientAndDiskconnect(bytes, socket);
        } //if the file exists

      } else if (data.ToLower() == "listbox") {
        Log.Debug("MPProntoPro:[ServerDataOnDataReceived]: Received request to upload listbox");
        MediaPortal.TagReader.MusicTag tag;

        // build whole list
        List<ListBoxItem> lbitems = remoteClient.ListBoxGetItemsToTransfer();
        string Message = "<MPPPXML>";

        if (lbitems.Count > 0) {
          foreach (ListBoxItem resultitem in lbitems) {
            Message += "<listboxitem>";

            switch (remoteClient._listboxmode_) {
              case ProntoListBoxMode.Playlist:
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._caption_) + "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
              case ProntoListBoxMode.Album:
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._caption_) + "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
              case ProntoListBoxMode.Artist:
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._caption_) + "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
              case ProntoListBoxMode.Directory:
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._caption_) + "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
              case ProntoListBoxMode.Genre:
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._caption_) + "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
              case ProntoListBoxMode.PlayingNow:
                tag = MediaDatabase.GetTrackTags(resultitem._filename_);
                Message += "<text>" + ProntoXMLMessage.EncodeSpecialHTMLChars(Right("00" + tag.Track.ToString(), 2)) + ". ";
                Message += ProntoXMLMessage.EncodeSpecialHTMLChars(tag.Title) + " - ";
                Message += ProntoXMLMessage.EncodeSpecialHTMLChars(tag.Artist);
                Message += "</text>";
                Message += "<file>" + ProntoXMLMessage.EncodeSpecialHTMLChars(resultitem._filename_) + "</file>";
                break;
            } //switch

            Message += "</listboxitem>";
          } //foreach
        } //if

        Message += "</MPPPXML>";
        serverData.SendMsgToClientAndDiskconnect(Message, socket);
      } //if
    } //ServerDataOnDataReceived


    private void ServerXMLOnDataReceived(string data, Socket socket) {
      MPPPXML incomingXMLData;
      RemoteClient remoteClient;

      try {
        // inside the try: a socket that has failed a send may have lost its remote end point
        remoteClient = GetClientUsingSocket(socket);
        incomingXMLData = XMLSerialization.DeserializeObject<MPPPXML>(Encoding.UTF8, data);

        switch (incomingXMLData.Id) {
          // in case of IrTrans (PNP Extender) the IrTrans software calls MediaPortal with a string value: e.g. mp keys,forward
          // we don't need to use WM_Appcommand for IrTrans on MediaPortal because it does use linked PLA remote commands to MP
          case (int)MessageRanges.Command:
          Log.Debug("MPProntoPro:[OnDataReceived]: mapping command {0} to MediaPortal", incomingXMLData.Data.ToLower());
          this.inputHandler.MapAction(incomingXMLData.Data.ToLower());
          break;

        case (int)MessageRanges.PlayFile:
          Log.Debug("MPProntoPro:[OnDataReceived]: play file {0}", incomingXMLData.Data);
          if (File.Exists(incomingXMLData.Data)) {
            PlayListPlayer player = MediaPortal.Playlists.PlayListPlayer.SingletonPlayer;
            string strFileExtension = System.IO.Path.GetExtension(incomingXMLData.Data);

            // what is it, playlist or mediafile?
            switch (strFileExtension.ToLower()) {
              case ".m3u":
              case ".pls":
              case ".b4s":
              case ".wpl":
              // is playlist
              Log.Debug("MPProntoPro:[OnDataReceived]: ... this is a Playlist, send this file to MediaPortal");
              PlayList playlist = PlaylistPlayer.GetPlaylist(PlayListType.PLAYLIST_MUSIC);
              MediaDatabase.PlayPlaylist(incomingXMLData.Data, ref playlist);
              if (player.GetPlaylist(PlayListType.PLAYLIST_MUSIC).Count > 0) {
                player.Reset();
                player.CurrentPlaylistType = PlayListType.PLAYLIST_MUSIC;
                player.Play(0);
              } //if
              break;
              default:
              // must be mediafile
              Log.Debug("MPProntoPro:[OnDataReceived]: ... this is a music file, build playlist and invoke MediaPortal");
              playlist = player.GetPlaylist(PlayListType.PLAYLIST_MUSIC);

              g_Player.Stop();

              playlist = PlaylistPlayer.GetPlaylist(PlayListType.PLAYLIST_MUSIC);
              playlist.Clear();
              playlist.Name = "";

              // clear existing content from playlist
              player.Reset();

              // add files and play the selected file
              int selectedIndex = MediaDatabase.AddToPlaylist(remoteClient._listbox_._items_, ref playlist, incomingXMLData.Data);

              // check if file is being played back allready
              if (player.GetPlaylist(PlayListType.PLAYLIST_MUSIC).Count > 0) {
                player.Reset();
                player.CurrentPlaylistType = PlayListType.PLAYLIST_MUSIC;
                player.Play(selectedIndex);
              } //if
              break;
            } //switch
          } else {
            // probably a directory (or Album, Artist, Playlist, etc, a folder)
            switch (remoteClient._listboxmode_) {
              case ProntoListBoxMode.PlayingNow:
              case ProntoListBoxMode.Directory:
              case ProntoListBoxMode.Album:
              case ProntoListBoxMode.Artist:
              case ProntoListBoxMode.Playlist:
              case ProntoListBoxMode.Genre:
                UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
                serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
                break;
              default:
                Log.Debug("MPProntoPro:[OnDataReceived]: play file {0} DOES NOT EXIST", incomingXMLData.Data);
                break;
            } //switch
          } //if
          break;

          // this means: Pronto is requesting to update the Playlist list
        case (int)MessageRanges.SetListboxPlaylist:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload Playlist list");
          remoteClient._listboxmode_ = ProntoListBoxMode.Playlist;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update the Directory list
        case (int)MessageRanges.SetListboxDirectory:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload Directory list");
          remoteClient._listboxmode_ = ProntoListBoxMode.Directory;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update the Artist list
        case (int)MessageRanges.SetListboxArtist:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload Artist list");
          remoteClient._listboxmode_ = ProntoListBoxMode.Artist;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update the Album list
        case (int)MessageRanges.SetListboxAlbum:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload Album list");
          remoteClient._listboxmode_ = ProntoListBoxMode.Album;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update the Genre list
        case (int)MessageRanges.SetListboxGenre:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload Genre list");
          remoteClient._listboxmode_ = ProntoListBoxMode.Genre;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update the NowPlaying list
        case (int)MessageRanges.SetListboxNowPlaying:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to upload NowPlaying list");
          remoteClient._listboxmode_ = ProntoListBoxMode.PlayingNow;
          this.UpdateProntoListBoxList(remoteClient, incomingXMLData.Data);
          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(true, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto has some settings for us
        case (int)MessageRanges.SetProntoSettings:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received client settings");
          Log.Debug("MPProntoPro:[OnDataReceived]: --- set max number of items to tansfer at once to: {0}", incomingXMLData.MaxEntriesAtOnce);
          Log.Debug("MPProntoPro:[OnDataReceived]: --- set max number of Cache Buffers to {0}",incomingXMLData.CacheBuffers);
          remoteClient.MaxEntriesAtOnce = incomingXMLData.MaxEntriesAtOnce;
          remoteClient.CachePoolSize = incomingXMLData.CacheBuffers;
          break;

        // this means: Pronto is requesting us to clear all server based caching
        case (int)MessageRanges.RequestToClearCache:
          Log.Debug("MPProntoPro:[OnDataReceived]: --- Received request to Clear all server based caches");
          remoteClient._cache_.ClearAllCaches();
          break;

        // if at listbox recall, the requested cache entry isn't match anymore. 
        // The code sends a message that it requests a recall of the whole listbox
        case (int)MessageRanges.RequestToDoCompleteListbox:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to download complete listbox due to cache inconsistency in buffer {0}", incomingXMLData.Code);
          serverXML.SendMsgToOneClient(remoteClient.ListboxHandleCacheInconsistency(incomingXMLData.Code, remoteClient._listboxmode_), socket);
          break;

        // this means: Pronto is requesting to update te album, title, track and duration time of the song that is being played
        case (int)MessageRanges.UpdateTrackInfo:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request for Album, Title, Track, Duration update");
          this.serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdateCurrentTrackInfo(global_CurrentTitle, global_CurrentArtist, global_CurrentAlbum, global_CurrentDuration), socket);
          this.serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdatePlayerStatus(global_PlayerStatus), socket);
          this.serverXML.SendMsgToOneClient(ProntoXMLMessage.SetFunctionButton(remoteClient._listboxmode_), socket);
          this.serverXML.SendMsgToOneClient(ProntoXMLMessage.UpdateCoverArt(global_CurrentCoverArtFileName), socket);
          break;

        // this means: Pronto is requesting to step through our history, that means:
        //             to get the previous or next entry of a listbox that has been freshly
        //             constructed. The code gives us back then the previous listbox mode.
        case (int)MessageRanges.RequestSteppingHistory:
          Log.Debug("MPProntoPro:[OnDataReceived]: Received request to step through history by {0}", incomingXMLData.Code);

          if (incomingXMLData.Code < 0)
            remoteClient._listboxmode_ = remoteClient.HistoryGetPrev();
          else if (incomingXMLData.Code > 0)
            remoteClient._listboxmode_ = remoteClient.HistoryGetNext();

          if (incomingXMLData.Code != 0)
            serverXML.SendMsgToOneClient(ProntoXMLMessage.SetFunctionButton(remoteClient._listboxmode_), socket);

          serverXML.SendMsgToOneClient(remoteClient.ListBoxToPronto(false, remoteClient._listboxmode_), socket);
          break;

		  case (int)MessageRanges.SystemStandby:
			WindowsCoreFunctions.PutSystemToSleep();
			break;
          } //switch
      } catch {
        Log.Debug("MPProntoPro:[OnDataReceived]: unmanaged EXCEPTION!!, data: {0} ", data);
        Log.Debug("MPProntoPro:[OnDataReceived]: data length: {0} ", data.Length);
        Log.Debug("MPProntoPro:[OnDataReceived]: socket connected {0}", socket.Connected);
      }
	} //OnDataReceived


    void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e) {
      string ProntoMessage="";

      if(g_Player.Playing && !g_Player.Paused) {
        if (!global_PauseHasBeenHandled) {
          // Status changes to 'playing'
          // from 'paused'
          // to   'playing'
          global_PauseHasBeenHandled = true;
          global_PlayerStatus = "PLAYERSTATUS_PLAY";
          ProntoMessage = ProntoXMLMessage.UpdatePlayerStatus("PLAYERSTATUS_PLAY");
          serverXML.SendMsgToAllClients(ProntoMessage);
        } //if

        double Duration = g_Player.Duration;
        double CurrentPosition = g_Player.CurrentPosition;
        ProntoMessage = ProntoXMLMessage.UpdateProgessBar(((int)(CurrentPosition / Duration * 100)).ToString(), FormatTime((int)CurrentPosition));
        serverXML.SendMsgToAllClients(ProntoMessage);
      } else {
        if (global_PauseHasBeenHandled) {
        // Status changes to 'paused'
        // from 'playing'
        // to   'paused'
          global_PauseHasBeenHandled = false;
          global_PlayerStatus = "PLAYERSTATUS_PAUSE";
          ProntoMessage = ProntoXMLMessage.UpdatePlayerStatus("PLAYERSTATUS_PAUSE");
          serverXML.SendMsgToAllClients(ProntoMessage);
        } //if
      } //if
    } //UpdateTimer_Elapsed

    private void g_Player_PlayBackEnded(g_Player.MediaType type, string filename) {
      Log.Debug("MPProntoPro:[g_Player_PlayBackEnded]: Updating player status on pronto");
      UpdateTimer.Stop();

      // Status changes to 'stop'
      // from 'paused' or 'playing' ->'stop'
      // to   'stop'
      global_PlayerStatus = "PLAYERSTATUS_STOP";
      string ProntoMessage = ProntoXMLMessage.UpdatePlayerStatus("PLAYERSTATUS_STOP");
      serverXML.SendMsgToAllClients(ProntoMessage);
    } //g_Player_PlayBackEnded

    private void g_Player_PlayBackStopped(g_Player.MediaType type, int stoptime, string filename) {
      Log.Debug("MPProntoPro:[g_Player_PlayBackStopped]: Updating player status on pronto");
      UpdateTimer.Stop();

      // Status changes to 'stop'
      // from 'paused' or 'playing' ->'stop'
      // to   'stop'
      global_PlayerStatus = "PLAYERSTATUS_STOP";
      string ProntoMessage = ProntoXMLMessage.UpdatePlayerStatus("PLAYERSTATUS_STOP");
      serverXML.SendMsgToAllClients(ProntoMessage);
    } //g_Player_PlayBackStopped

    private void g_Player_PlayBackStarted(g_Player.MediaType type, string filename) {
      Log.Debug("MPProntoPro:[g_Player_PlayBackStarted]: Updating player status, track info, album art on pronto");
      string ProntoMessage="";
      string newArtFilename="";

      global_CurrentFileName = filename;
      global_CurrentType = type;

      // Status changes to 'play'
      // from 'stop'
      // to   'play'
      global_PlayerStatus = "PLAYERSTATUS_PLAY";
      ProntoMessage = ProntoXMLMessage.UpdatePlayerStatus("PLAYERSTATUS_PLAY");
      serverXML.SendMsgToAllClients(ProntoMessage);

      MediaPortal.TagReader.MusicTag tag = MediaDatabase.GetTrackTags(filename);
      global_CurrentArtist = tag.Artist;
      global_CurrentTitle = tag.Title;
      global_CurrentAlbum = tag.Album;
      global_CurrentDuration = this.FormatTime(tag.Duration);

      ProntoMessage = ProntoXMLMessage.UpdateCurrentTrackInfo(global_CurrentTitle, global_CurrentArtist, global_CurrentAlbum, global_CurrentDuration);
      serverXML.SendMsgToAllClients(ProntoMessage);

      // Play back should be at 0 (start)
      serverXML.SendMsgToAllClients(ProntoXMLMessage.UpdateProgessBar("1", FormatTime(0)));

      // cover art
      newArtFilename = GetCoverArtFilename(filename);

      // the new name is stored before the clients hear of it, as they ask for the art at once
      string previousArtFilename = global_CurrentCoverArtFileName;
      global_CurrentCoverArtFileName = newArtFilename;

      // only change the file image in client if there is a new cover art
      if (newArtFilename != previousArtFilename)
        serverXML.SendMsgToAllClients(ProntoXMLMessage.UpdateCoverArt(newArtFilename));

      foreach (RemoteClient thisClient in clientlist) {
        if (thisClient._listboxmode_ == ProntoListBoxMode.PlayingNow) {
          Log.Debug("MPProntoPro:[g_Player_PlayBackStarted] - In Now Playing mode, update listbox on client: {0}",thisClient._ipaddress_);
          this.UpdateProntoListBoxList(thisClient, "");
          serverXML.SendMsgToOneClient(thisClient.ListBoxToPronto(true, thisClient._listboxmode_), thisClient._socket_);
        } //if
      } //foreach

      UpdateTimer.Start();
    } //g_Player_PlayBackStarted

    private void UpdateProntoListBoxList(RemoteClient client, string data) {
      switch (client._listboxmode_) {
        case ProntoListBoxMode.Playlist:
        MediaDatabase.GetListOfPlayLists(client._listbox_);
        break;
        case ProntoListBoxMode.Album:
        MediaDatabase.GetListOfAlbums(client._listbox_, data);
        break;
        case ProntoListBoxMode.Artist:
        MediaDatabase.GetListOfArtists(client._listbox_, data);
        break;
        case ProntoListBoxMode.Genre:
        MediaDatabase.GetListOfGenres(client._listbox_, data);
        break;
        case ProntoListBoxMode.Directory:
        MediaDatabase.GetListOfDirectories(client._listbox_, data);
        break;
        case ProntoListBoxMode.PlayingNow:
        MediaDatabase.GetListOfConsoleTrack(client._listbox_);
        break;
      } //switch
    } //UpdateProntoListBoxList

/////////////////////////////////////////////////////////////////////////////////////////////
// Interface GUISetupForm
// contains all set of functions that are required to make the plugin visible in the 
// --- Plugin setup ---
/////////////////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Member Author of interface GUISetupForm
    /// </summary>
    /// <returns>Author name</returns>
    public string Author() {
      return "J. Sample";
    } //Author
    
    /// <summary>
    /// Member CanEnable of interface GUISetupForm
    /// Indicates whether the plugin can be enabled/disabled
    /// </summary>
    /// <returns>Yes</returns>
    public bool CanEnable() {
      return true;
    } //CanEnable
 
    /// <summary>
    /// Member DefaultEnabled of interface GUISetupForm
    /// Indicates if the plugin is enabled by default;
    /// </summary>
    /// <returns>Yes</returns>
    public bool DefaultEnabled() {
      return true;
    }

    /// <summary>
    /// Member Description of interface GUISetupForm
    /// </summary>
    /// <returns>Description text</returns>
    public string Description()
    {
      return "MediaPortal ProntoPro Interface Server for Philips ProntoPro remotes";
    } //Description

    /// <summary>
    /// Member GetWindoId of interface GUISetupForm
    /// Specifies the Id of the window that this plugin uses. Over here: the setup window
    /// </summary>
    /// <returns>Window id</returns>
    public int GetWindowId()
    {
      return 0;
    } //GetWindowId

    /// <summary>
    /// Member HasSetup of interface GUISetupForm
    /// Indicates whether the plugin offers a setup dialog. 
    /// </summary>
    /// <returns>yess, it does</returns>
    public bool HasSetup()
    {
      return true;
    } //HasSetup

    /// <summary>
    /// Member plugin of class MPProntoPro
    /// Returns the name of the plugin which is shown in the plugin menu
    /// </summary>
    /// <returns>Plugin name</returns>
    public string PluginName()
    {
      return "MPProntoPro Server";
    }

    /// <summary>
    /// Member ShowPlugin
    /// What to do in case the plugin is to be shown
    /// </summary>
    public void ShowPlugin()
    {
      MPProntoProServerSetup setup = new MPProntoProServerSetup();
      setup.ShowDialog();
      setup.Dispose();
    } //Showplugin(


/////////////////////////////////////////////////////////////////////////////////////////////
// Helper functions
/////////////////////////////////////////////////////////////////////////////////////////////
    public bool GetHome(out string strButtonText, out string strButtonImage,out string strButtonImageFocus, out string strPictureImage)
    {
        strButtonText = strButtonImage = strButtonImageFocus = strPictureImage = string.Empty;
        return false;	//Action handler is used so button should not be added to home automatically
    } //GetHome



    private string FormatTime(long seconds) {
      TimeSpan ts = new TimeSpan(0,0,(int)seconds);
      if (ts.Hours == 0)
        return string.Format("{0}:{1}", ts.Minutes, ts.Seconds.ToString().PadLeft(2, '0'));
      else
        return string.Format("{0}:{1}:{2}", ts.Hours, ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'));
    } //FormatTime

    public static string Left(string param, int length) {
        return param.Substring(0, length);
    } //Left

    public static string Right(string param, int length) {
        return param.Substring(param.Length - length, length);
    } //Right

    public static string Mid(string param, int startIndex, int length) {
        return param.Substring(startIndex, length);
    }//Mid

    public static string Mid(string param, int startIndex) {
        return param.Substring(startIndex);
    } //Mid

    public static string GetCoverArtFilename(string songFilename) {
      string artFilename = MediaPortal.Util.Utils.GetCoverArt(System.IO.Path.GetDirectoryName(songFilename), "folder");
      string artFilenameLarge = MediaPortal.Util.Utils.GetLargeCoverArtName(System.IO.Path.GetDirectoryName(songFilename), "folder");

      try {
        if (File.Exists(artFilename))
          return artFilename;
        else if (File.Exists(artFilenameLarge))
          return artFilenameLarge;
        else
          return "";
      } catch (Exception e) {
        Log.Error(e);
        return "";
      }
    } //GetCoverArtFilename

  } //ProntoProServer Plugin
} //Namespace MPProntoProServer
