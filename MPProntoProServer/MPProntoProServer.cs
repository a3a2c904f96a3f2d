using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using MediaPortal.GUI.Library;
using MediaPortal.TagReader;
using MediaPortal.Freedb;
using MediaPortal.Util;
using MediaPortal.Music.Database;
using MediaPortal.Playlists;
using MediaPortal.Profile;

using MediaPortal.Configuration;
using MediaPortal.GUI.Music;

using MediaPortal.Player;


using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Web;

using System.Runtime.InteropServices;

using MPProntoProServer;


namespace MPProntoProServer
{
    public class SocketCommunicationServer
    {
      // Number of bytes to expect
      private const int PACKET_SIZE = 5012;

      public delegate void DataRecievedHandler(string data, Socket socket);
      public delegate void ClientConnectedHandler(Socket socket);

      private DataRecievedHandler DataReceivedHandler;
      private ClientConnectedHandler m_clientConnectedHandler;

      public event DataRecievedHandler DataReceived
      {
        add { DataReceivedHandler += value; }
        remove { DataReceivedHandler -= value; }
      }

      public event ClientConnectedHandler ClientConnected
      {
        add { m_clientConnectedHandler += value; }
        remove { m_clientConnectedHandler -= value; }
      }

      public AsyncCallback pfnWorkerCallBack;

      private Socket m_mainSocket;
      private ArrayList m_workerSocketList = ArrayList.Synchronized(new ArrayList());
      private int m_clientCount = 0;

      public void Start(int port)
      {
        Log.Debug("MPProntoPro:[MPProntoProServer-Start] - Starting socket communication server");

        try
        {
          // Create the listening socket...
          m_mainSocket= new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);

          // Bind to local IP Address...
          IPEndPoint ipLocal = new IPEndPoint ( IPAddress.Any, port);
          m_mainSocket.Bind( ipLocal );

          // Start listening...
          m_mainSocket.Listen (4);

         // Create the call back for any client connections...
          m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
        }
        catch(SocketException se)
        {
          Log.Debug("MPProntoPro:[MPProntoProServer-Start]: unmanaged EXCEPTION!!, {0} ", se.Message);
        }
      }

      public void Stop()
      {
        Log.Debug("MPProntoPro:[MPProntoProServer-Stop] - Closing sockets");
        CloseSockets();
      }

      private void OnClientConnect(IAsyncResult asyn)
      {
        Log.Debug("MPProntoPro:[MPProntoProServer-OnClientConnect] - Client connected");
        try
        {
          Socket workerSocket = m_mainSocket.EndAccept (asyn);

          Log.Debug("MPProntoPro:[MPProntoProServer-OnClientConnect]: .... client: {0}", workerSocket.RemoteEndPoint.ToString());
          Log.Debug("MPProntoPro:[MPProntoProServer-OnClientConnect]: .... ip    : {0}", ((IPEndPoint)workerSocket.RemoteEndPoint).Address.ToString());
          m_workerSocketList.Add(workerSocket);


          SocketAsyncEventArgs e = new SocketAsyncEventArgs();

          byte[] data = new byte[PACKET_SIZE];
          e.SetBuffer(data, 0, data.Length);
          e.Completed += new EventHandler<SocketAsyncEventArgs>(OnSocketReceive);

          e.UserToken = workerSocket;
          e.AcceptSocket = workerSocket;

          if (m_clientConnectedHandler != null)
          {
            m_clientConnectedHandler(workerSocket);
          }

          // Reception starts after ClientConnected is raised, so the connect handler has set up
          // the client before its data is handled. A receive that completes at once (data already
          // waiting) raises no Completed event, so it is handled here.
          if (!workerSocket.ReceiveAsync(e))
            OnSocketReceive(workerSocket, e);

          // Accepting is re-armed only after the new client is set up; after a socket error (a
          // client gone before it was set up) it is re-armed below, after Stop it is not.
          m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);  
        }
        catch(ObjectDisposedException)
        {
          Log.Debug("MPProntoPro:[MPProntoProServer-OnClientConnect]: socket has been closed unexpectedly");
        }
        catch(SocketException se )
        {
          Log.Debug("MPProntoPro:[MPProntoProServer-OnClientConnect]: unmanaged EXCEPTION!!, {0} ", se.Message);
          m_mainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
        }
      }

      private void OnSocketReceive(object sender, SocketAsyncEventArgs e)
      {
        // Zero bytes means the peer closed the connection; that and any socket error both close
        // this client.
        if (e.BytesTransferred > 0 && e.SocketError == SocketError.Success)
        {
          // Read the data from the client socket. 
          string data = Encoding.UTF8.GetString( e.Buffer, e.Offset, e.BytesTransferred);          
          
          if (DataReceivedHandler != null)
          {
            DataReceivedHandler(data, e.AcceptSocket);
          }

          //and again start receiving but on the same socket
          try
          {
              // The same event args and buffer are reused for the next receive, so the handler
              // must finish with the string before this call, which it does since the string is a
              // copy. A receive that completes at once raises no Completed event, so it is handled
              // here.
              if (!e.AcceptSocket.ReceiveAsync(e))
                OnSocketReceive(sender, e);
          }
          catch // can happen in some cases that connection is lost at the same time we call ReceiveAsyn, so this client is closed
          {
              CloseSocket(e.UserToken as Socket);
          }
        }
        else
        {
          Log.Debug("MPProntoPro:[OnSocketReceive]: Closed socket after client disconnected");
          Log.Debug("MPProntoPro:[OnSocketReceive]: ---- Socket Error: {0}", e.SocketError.ToString());
          Log.Debug("MPProntoPro:[OnSocketReceive]: ---- Bytes Recieved: {0}", e.BytesTransferred.ToString());
          CloseSocket(e.UserToken as Socket);
        }

      } // end OnSocketReceive

      public void SendMsgToOneClient(string msg , Socket workerSocket)
      {
        // Outgoing text is ASCII encoded, so characters outside ASCII become "?" while incoming
        // data is read as UTF-8.
        byte[] byData = System.Text.Encoding.ASCII.GetBytes(msg);                    
        if ( workerSocket != null && workerSocket.Connected )
        {  
          // The send runs on the calling thread, so a client gets its messages in the order they
          // are sent (a status of stop, then play, say); send errors go unseen here.
          try
          {
            workerSocket.Send(byData);
          }
          catch (Exception)
          {
          }
        }
        else
        {
          // cannot deliver message , so remove the client from list
          m_workerSocketList.Remove(workerSocket); 
        }
      }

      public void SendMsgToClientAndDiskconnect(byte[] data , Socket workerSocket)
      {
        if ( workerSocket != null && workerSocket.Connected )
        { 
          workerSocket.Send(data);
          workerSocket.Close();
        }        
        // Removal happens whether or not the send succeeded or the socket was still connected.
        m_workerSocketList.Remove(workerSocket);                              
      }

      public void SendMsgToClientAndDiskconnect(string msg , Socket workerSocket)
      {
        if ( workerSocket != null && workerSocket.Connected )
        {               
          byte[] byData = System.Text.Encoding.ASCII.GetBytes(msg);                    
          workerSocket.Send(byData);
          workerSocket.Close();
        }        
        m_workerSocketList.Remove(workerSocket);                              
      }

      //Send msg to all clients -------------------------
      public void SendMsgToAllClients(byte[] data)
      {        
        Socket workerSocket;           
        // Uses a synchronous send per client, so a slow client delays the rest; a failed send is
        // skipped. A copy of the list is walked, as a receive on another thread may remove a client.
        object[] workerSockets = m_workerSocketList.ToArray();
        for (int i = 0 ; i < workerSockets.Length; i++)
        {
          workerSocket = (Socket)workerSockets[i];
          if (workerSocket != null && workerSocket.Connected)
          {
            try
            {
              workerSocket.Send(data);
            }
            catch (Exception)
            {
            }
          }
        }
      }

      public void SendMsgToAllClients(string msg)
      {        
        // A copy of the list is walked, as a disconnected client is removed from it on the way.
        object[] workerSockets = m_workerSocketList.ToArray();
        for (int i = 0 ; i < workerSockets.Length; i++)
        {
          SendMsgToOneClient(msg , (Socket)workerSockets[i]);                             
        }
      }

      private void CloseSockets()
      {
        if (m_mainSocket != null)
        {
          m_mainSocket.Close();
        }
        
        Socket workerSocket;
        // Sockets are closed but left in the list; a closed one's receive may remove it meanwhile
        // on another thread, so a copy of the list is walked.
        object[] workerSockets = m_workerSocketList.ToArray();
        for (int i = 0 ; i < workerSockets.Length; i++)
        {
          workerSocket = (Socket)workerSockets[i];
          if (workerSocket != null && workerSocket.Connected)
          {                    
            workerSocket.Close();
            workerSocket = null;
          }
        }
      }

      private void CloseSocket(Socket socket)
      {
        // send a shutdown msg
        if (socket != null)
        {
            try
            {
                //Terminates sends and receives
                socket.Shutdown(SocketShutdown.Send);

                Log.Debug("MPProntoPro:[CloseSocket]: Shutdown performed");
            }
            catch (Exception)
            {
            }

            // Close the socket
            socket.Close(); 

            Log.Debug("MPProntoPro:[CloseSocket]: Close performed");

            // and remove it from the socket list
            m_workerSocketList.Remove(socket);
        }
      }

    } // end SocketCommunicationServer

    internal class WindowsCoreFunctions
    {
        #region suspend windows API
        [DllImport("Powrprof.dll", SetLastError = true)]
        private static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);
        #endregion

        [STAThread]
        public static void PutSystemToSleep()
        {
            // Requests sleep rather than hibernation, with wake events left enabled.
            SetSuspendState(false, false, false);
        }
    } // end WindowsCoreFunctions

    public class MediaDatabase
    {
        static private MusicDatabase m_database = MusicDatabase.Instance;

        private static MusicTag GetTrackTag(MusicDatabase dbs, string strFile, bool useID3)
        {
          MusicTag tag = null;
          
          Song song = new Song();
          // A database hit skips the file tag reader; the fallback title is the filename without
          // extension, with empty artist and album.
          if (!dbs.GetSongByFileName(strFile, ref song))
          {
            // get tags from file
            if (useID3)
            {
              tag = MediaPortal.TagReader.TagReader.ReadTag(strFile);
              
              // A tag whose title equals localized string 4543 is treated as unreadable, and the
              // filename is shown instead.
              if (tag != null && tag.Title != GUILocalizeStrings.Get(4543))
              {
                return tag;
              }
            }

            //could not read any tags, just show filename in GUI list and load into playlist
            song.Title = Path.GetFileNameWithoutExtension(strFile);
            song.Artist = string.Empty;
            song.Album = string.Empty;
          }

          //convert song (fetched from db) into a MusicTag object
          return song.ToMusicTag();

        }//MusicTag GetTrackTag(MusicDatabase dbs, string strFile, bool useID3)

        private static MusicTag GetTrackTag(CDTrackDetail cdTrack)
        {
          //check if musiccd is loaded
          if (GUIMusicFiles.MusicCD == null)
          {
            return null;
          }
        
            MusicTag tag = new MusicTag();
             tag.Artist = GUIMusicFiles.MusicCD.Artist;
             tag.Album = GUIMusicFiles.MusicCD.Title;
             tag.Genre = GUIMusicFiles.MusicCD.Genre;
             tag.Year = GUIMusicFiles.MusicCD.Year;
             tag.Duration = cdTrack.Duration;
             tag.Title = cdTrack.Title;
       
           return tag;
         }//MusicTag GetTrackTag(CDTrackDetail cdTrack)

        #region static methods for getting tags trough server plugin, which has alot different sources!

        public static MusicTag GetTrackTags(string fileName)
        {
          bool isCD = IsCdTrack(fileName);
          MusicDatabase dbs = MusicDatabase.Instance;
          if (!isCD)
            return GetTrackTag(dbs, fileName, true);
          else
          {
            PlayList playList = PlayListPlayer.SingletonPlayer.GetPlaylist(PlayListType.PLAYLIST_MUSIC); //Only supports "MUSIC" playlist type
            int playlistPos = PlayListPlayer.SingletonPlayer.CurrentSong;
            // The current position comes from the music playlist only, so CD tracks queued in
            // another playlist type are not found here.
            PlayListItem item = playList[playlistPos];
            if (item == null)
              return null;

            int count = playList.Count;
            int currPos = 0;
            // On the last track the next position wraps to 0.
            if (playlistPos < count - 1)
              currPos = playlistPos + 1;

            PlayListItem nextItem = playList[currPos];

               //when playing audio CD tracks, the playlist contains musictag's
              MusicTag tag = null;

               if (isCD)
               {
                  tag = (MusicTag)item.MusicTag;
               }

               //still try to fetch from cache if no tag in playlist
               if (tag == null && GUIMusicFiles.MusicCD != null)
               {
                   //get cd track number
                 int trackinx = GetCDATrackNumber(fileName);
                   //check if null reference
                   if (trackinx < GUIMusicFiles.MusicCD.Tracks.Length)
                   {
                     CDTrackDetail track = GUIMusicFiles.MusicCD.getTrack(trackinx);
                     tag = GetTrackTag(track);
                   }
                }

                return tag;

          }//else
           
        }

         static private bool IsCdTrack(string fileName)
         {
            string ext = Path.GetExtension(fileName).ToLower();
            return ext == ".cda";
         }

         static private int GetCDATrackNumber(string strFile)
         {
           string strNumber = string.Empty;
           int pos = strFile.IndexOf(".cda");
           if (pos >= 0)
           {
             pos--;
             // The loop stops at index 0 without reading it, so a digit in the first character is
             // never collected; the walk goes backwards from the character just before ".cda" and
             // prepends each digit, e.g. "Track07.cda" gives "07" and then 7.
             while (Char.IsDigit(strFile[pos]) && pos > 0)
             {
               strNumber = strFile[pos] + strNumber;
               pos--;
             }

           }

           // An empty or non-numeric string makes Convert.ToInt32 throw, so a name without digits
           // before ".cda" falls back to track 1.
           try
           {
             return Convert.ToInt32(strNumber);
           }
           catch (Exception)
           {
               //not a valid track number
               //just return the first track
           }

           return 1;
         }//int GetCDATrackNumber(string strFile)

        #endregion


        #region static methods to fetch media lists from mp

         public static void GetListOfConsoleTrack(ListBox prontolistbox)
         {
             PlayList playlist;
             PlayListPlayer playerMusic = PlayListPlayer.SingletonPlayer;

           prontolistbox.Clear();

           // The temporary music playlist takes priority whenever it holds any items.
           if(playerMusic.GetPlaylist(PlayListType.PLAYLIST_TEMP_MUSIC).Count>0) //PLAYLIST_TEMP_MUSIC
            playlist = playerMusic.GetPlaylist(PlayListType.PLAYLIST_TEMP_MUSIC);
           else //PLAYLIST_MUSIC
            playlist = playerMusic.GetPlaylist(PlayListType.PLAYLIST_MUSIC);

           foreach (PlayListItem item in playlist)
           {
             prontolistbox.AddItem(item.FileName, item.FileName);
           }

         }//void GetListOfConsoleTrack(ListBox prontolistbox)


       /// <summary>
       /// Only checks that each temp playlist file is present in the list box; removed or reordered
       /// entries are not detected, and when the temp playlist is empty this always returns false.
       /// </summary>
       public static bool CheckConsoleTrackListUpdateNeeded(ListBox prontolistbox)
       {
         bool UpdateProntoTrackListItem = false;
         PlayList playlist;
         PlayListPlayer playerMusic = PlayListPlayer.SingletonPlayer;

         if (playerMusic.GetPlaylist(PlayListType.PLAYLIST_TEMP_MUSIC).Count > 0) //PLAYLIST_TEMP_MUSIC
         {
            playlist = playerMusic.GetPlaylist(PlayListType.PLAYLIST_TEMP_MUSIC);

            foreach (PlayListItem item in playlist)
            {               
              if(prontolistbox.ContainsFileName(item.FileName)==false)
              {
                 UpdateProntoTrackListItem = true;
                 break;
            }

          }
        }
         return UpdateProntoTrackListItem;
       }//End: CheckConsoleTrackListUpdateNeeded(ListBox prontolistbox)



        public static void GetListOfPlayLists(ListBox prontolistbox)
        {
          prontolistbox.Clear();

          string playlistdir = string.Empty;

          using (var xmlreader = new MediaPortal.Profile.Settings(Config.GetFile(Config.Dir.Config, "MediaPortal.xml")))
          {
              //First try and locate using default Playlistfolder
              playlistdir = xmlreader.GetValueAsString("music", "playlists", string.Empty);
              playlistdir = MediaPortal.Util.Utils.RemoveTrailingSlash(playlistdir);
          }//using (Settings xmlreader = new Settings(...))

          //Doublecheck error
          if (Directory.Exists(playlistdir) == false)
            return;

          // Files are listed grouped by extension in this order, not sorted by name across types.
          string[] extensions = new string[4];
          extensions[0] = "*.m3u";
          extensions[1] = "*.pls";
          extensions[2] = "*.b4s";
          extensions[3] = "*.wpl";

          DirectoryInfo di = new DirectoryInfo(playlistdir);

          foreach (string ext in extensions)
          {
            var files = di.GetFiles(ext);
            foreach (var file in files)
            {
              prontolistbox.AddItem(file.Name, file.FullName);
            }
          }

      }//void GetListOfPlayLists(ListBox prontolistbox)

    public static void GetListOfAlbums(ListBox prontolistbox, string album)
    {
      string strItem;      
      prontolistbox.Clear();

      if (string.IsNullOrEmpty(album)) // display albums
      {
        List<AlbumInfo> info = new List<AlbumInfo>();
        m_database.GetAllAlbums(ref info);

        foreach (var item in info.OrderBy(a => a.Album))
        {                                             
          strItem = item.Album;
          // The album artist is appended to the caption only, while the album name alone is kept
          // as the value passed back for browsing.
          if (item.AlbumArtist.Length > 0)
            strItem += " - " + item.AlbumArtist;

          prontolistbox.AddItem(strItem, item.Album);
        }
      }
      else
      {        
        // The ".." entry has an empty file name; AddToPlaylist skips it by its caption.
        prontolistbox.AddItem("..", "");

        ArrayList songList = new ArrayList();
        m_database.GetSongsByAlbum(album, ref songList);
        List<Song> songs = new List<Song>(from Song s in songList select s);

        foreach (var song in songs.OrderBy(s => s.Track).ThenBy(s => s.Title))
        {
          strItem = string.Format("{0} - {1}", song.Artist, song.Title);
          prontolistbox.AddItem(strItem, song.FileName);
        }

      }//else
    }//void GetListOfAlbums(ListBox prontolistbox)




    public static void GetListOfArtists(ListBox prontolistbox, string artist)
    {
      string strItem;
      prontolistbox.Clear();

      if (string.IsNullOrEmpty(artist)) // display artists
      {
        ArrayList artistList = new ArrayList();
        m_database.GetAllArtists(ref artistList);
        List<string> artists = new List<string>(from string a in artistList select a);
        artists.Sort();

        foreach (var item in artists)
        {
          prontolistbox.AddItem(item, item);
        }
      }
      else
      {
        //proceed and display songlist
        List<Song> songs = new List<Song>();
        m_database.GetSongsByArtist(artist, ref songs);
        prontolistbox.AddItem("..", "");

        foreach (var song in songs.OrderBy(s => s.Title))
        {
          strItem = string.Format("{0} - {1}", song.Artist, song.Title);
          prontolistbox.AddItem(strItem, song.FileName);
        }
      }//else
    }//void GetListOfArtists(ListBox prontolistbox)



    public static void GetListOfGenres(ListBox prontolistbox, string genre)
    {
      string strItem;
      prontolistbox.Clear();

      if (string.IsNullOrEmpty(genre)) // display genres
      {
        ArrayList genreList = new ArrayList();
        m_database.GetGenres(ref genreList);
        foreach (string item in genreList)
        {
          prontolistbox.AddItem(item, item);
        }        
      }
      else
      {        
        prontolistbox.AddItem("..", "");

        List<Song> songs = new List<Song>();
        m_database.GetSongsByGenre(genre, ref songs);

        foreach (var song in songs.OrderBy(s => s.Title))
        {
          strItem = string.Format("{0} - {1}", song.Artist, song.Title);
          prontolistbox.AddItem(strItem, song.FileName);
        }
      }//else
    }//void GetListOfGenres(ListBox prontolistbox, string genre)

        public static void GetListOfDirectories(ListBox prontolistbox, string directory)
        {          
          string sharename, sharepath, strName;

          prontolistbox.Clear(); 
          
         if (string.IsNullOrEmpty(directory))// goto rootpath
         {
           // This opens "MediaPortal.xml" by bare name, unlike the other readers here, which
           // resolve it through the config directory.
           using (var xmlreader = new MediaPortal.Profile.Settings("MediaPortal.xml"))
           {
             // Shares are read as numbered pairs, at most 128, and reading stops at the first
             // index whose name or path is empty, so a gap hides all later shares.
             for (int i = 0; i < 128; i++)
             {
               sharename = String.Format("sharename{0}", i);
               sharepath = String.Format("sharepath{0}", i);


               strName = xmlreader.GetValueAsString("music", sharename, "");
               string strPath = xmlreader.GetValueAsString("music", sharepath, "");
               if (strPath.Length == 0 || strName.Length == 0)
                 break;

               prontolistbox.AddItem(strName, strPath);
             }
           }//using (Settings xmlreader = new Settings("MediaPortal.xml"))

         }
         else
         {           
           VirtualDirectory directories = new VirtualDirectory();
           directories.SetExtensions(MediaPortal.Util.Utils.AudioExtensions);
           directories.LoadSettings("music");
           List<GUIListItem> items = directories.GetDirectoryExt(directory);  
           foreach (GUIListItem item in items)
           {                                  
               prontolistbox.AddItem(item.Label, item.Path); 
           }
         
         }//else
        
        }//void GetListOfDirectories(ListBox prontolistbox, string directory)

        #endregion



        #region load playlist methods, maybe these belongs in a seperate class

        public static void PlayPlaylist(string playlistName, ref PlayList playlist)
        {
          string playlistdir = string.Empty;

          using (var xmlreader = new MediaPortal.Profile.Settings(Config.GetFile(Config.Dir.Config, "MediaPortal.xml")))
          {
              //First try and locate using default Playlistfolder
              playlistdir = xmlreader.GetValueAsString("music", "playlists", string.Empty);
              playlistdir = MediaPortal.Util.Utils.RemoveTrailingSlash(playlistdir);
          }//using (Settings xmlreader = new Settings(...))

          //Doublecheck error
          string playlistfilepath = Path.Combine(playlistdir, playlistName);
          // The combined path is rejected unless it resolves inside the playlist folder, so a name
          // holding ".." or an absolute path cannot load a file from elsewhere.
          if (!IsInsideFolder(playlistdir, playlistfilepath))
            return;

          PlayList loadplaylist = GetPlaylistByPath(playlistfilepath);
          
          //abort if it turns out that the file doesnt exist or cant be loaded
          if (File.Exists(playlistfilepath) == false || loadplaylist == null)
            return;

          // The caller's playlist is cleared only after the new one loaded, so a failed load
          // leaves the old tracks in place.
          playlist.Clear(); //remove tracks of old playlist

          playlist.Name = loadplaylist.Name;

          foreach (PlayListItem item in loadplaylist)
          {
            playlist.Add(item);
          }

        }

    private static bool IsInsideFolder(string baseDir, string path)
    {
      // An empty configured folder is checked against the current working directory instead.
      string root = string.IsNullOrEmpty(baseDir) ? Directory.GetCurrentDirectory() : Path.GetFullPath(baseDir);
      root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      // The base directory is given a trailing separator before the prefix test, so a sibling
      // folder such as "Playlists2" does not match a base of "Playlists"; comparing full paths
      // also resolves ".." segments before the check.
      return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    private static PlayList GetPlaylistByPath(string path)
    {
      // Returns null only when a known format fails to load; an unsupported extension yields an
      // empty playlist rather than null.
      switch (Path.GetExtension(path).ToLower())
      {
        case ".m3u":
          PlayListM3uIO playlistm3uIo = new PlayListM3uIO();
          PlayList playlistm3u = new PlayList();
          if (playlistm3uIo.Load(playlistm3u, path))
          { return playlistm3u; }
          break;
        case ".pls":
          PlayListPLSIO playlistplsIo = new PlayListPLSIO();
          PlayList playlistpls = new PlayList();
          if (playlistplsIo.Load(playlistpls, path))
          { return playlistpls; }
          break;
        case ".b4s":
          PlayListB4sIO playlistb4sIo = new PlayListB4sIO();
          PlayList playlistb4s = new PlayList();
          if (playlistb4sIo.Load(playlistb4s, path))
          { return playlistb4s; }
          break;
        case ".wpl":
          PlayListWPLIO playlistwplIo = new PlayListWPLIO();
          PlayList playlistwpl = new PlayList();
          if (playlistwplIo.Load(playlistwpl, path))
          { return playlistwpl; }
          break;
        default:
          return new PlayList(); //unsupported extension, empty playlist
      }//switch (Path.GetExtension(path).ToLower())

      return null; //playlist could not be loaded

    }//private PlayList GetPlaylistByPath(string path)

    /// <summary>
    /// Appends to the given playlist without clearing it, so the returned index is only the
    /// playlist position when the playlist was empty before the call.
    /// </summary>
    public static int AddToPlaylist(List<ListBoxItem> listboxcontent, ref PlayList playlist, string filetobeplayed)
    {
      int currentPlayingSong = 0, i = 0;
      
      // The index counts only items that are added, so it matches the playlist position even when
      // ".." or missing files are skipped.
      foreach (ListBoxItem boxitem in listboxcontent)
      {
        //check  means
        //1. not the  '..' button and
        //2. an existing file
        if (boxitem._caption_ != ".." && File.Exists(boxitem._filename_))
        {
          // If the requested file is not in the list, 0 is returned and playback starts at the
          // first added track.
          if (boxitem._filename_ == filetobeplayed)
            currentPlayingSong=i; //index of playlist to set as current
          
          PlayListItem playlistItem = new PlayListItem();
          playlistItem.Type = PlayListItem.PlayListItemType.Audio;
          playlistItem.FileName = boxitem._filename_;
          playlistItem.Description = boxitem._caption_;
          playlistItem.MusicTag = GetTrackTags(boxitem._filename_);

          // set the duration of the PlaylistItem
          if(playlistItem.MusicTag != null) 
             playlistItem.Duration = ((MusicTag)playlistItem.MusicTag).Duration;
          
          playlist.Add(playlistItem);
          i++;
        }
      }//foreach (ListBoxItem element in playlistcontent)

      return currentPlayingSong;
    }//End: AddToPlaylist

#endregion



    }//End : MediaDatabase


}//End: namespace MPProntoProServer

/// <summary>
/// Simple XML object, used to create and parse xml packages exchanged between the plugin and the hardware 
/// </summary>
[XmlRoot("MPPPXML")]
public class MPPPXML
{
    private int _id;
    private string _data;
    private int _code;
    private int _maxatonce;
    private int _cachebuffers;

    /// <summary>
    /// Gets or sets the message ID
    /// </summary>
    /// <value>The message ID</value>
    [XmlElement("id")]
    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    /// <summary>
    /// Gets or sets the data embedded into the xml package 
    /// <para>Only used in certain packages</para>
    /// </summary>
    /// <value>The embedded data</value>
    [XmlElement("data")]
    public string Data
    {
        get { return _data; }
        set { _data = value; }
    }


    [XmlElement("code")]
    public int Code
    {
        get { return _code; }
        set { _code = value; }
    }

   [XmlElement("maxatonce")]
    public int MaxEntriesAtOnce
    {
        get { return _maxatonce; }
        set { _maxatonce = value; }
    }

   [XmlElement("cachebuffers")]
    public int CacheBuffers
    {
        get { return _cachebuffers; }
        set { _cachebuffers = value; }
    }
}//public class MPPPXML

/// <summary>
/// Simple wrapper for XML serialization
/// 
/// Usage:
///   string XMLstr1 = XMLSerialization.SerializeObject(Encoding.ASCII, new MPPPXML());
///   MPPPXML XMLObj1 = XMLSerialization.DeserializeObject&lt;MPPPXML&gt;(Encoding.ASCII, XMLstr1);
///  
/// </summary>
public class XMLSerialization
{
  #region Methods
  public static T DeserializeObject<T>(System.Text.Encoding encoding, string xml)
  {
    try
    {
      using (MemoryStream memoryStream = new MemoryStream(StringToByteArray(encoding, xml)))
      {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // DTDs are rejected and no resolver is set, so input cannot pull in external entities; any
        // parse error returns the type's default, which is null for classes.
        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
        readerSettings.XmlResolver = null;
        using (XmlReader xmlReader = XmlReader.Create(memoryStream, readerSettings))
        {
          return (T)serializer.Deserialize(xmlReader);
        }
      }
    }
    catch
    {
      return default(T);
    }
  }

  public static string SerializeObject<T>(System.Text.Encoding encoding, T obj)
  {
    try
    {
      MemoryStream memoryStream = new MemoryStream();
      using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, encoding))
      {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        xs.Serialize(xmlTextWriter, obj);
      }

      // The stream is read after the writer is disposed; ToArray still works on a closed
      // MemoryStream.
      return ByteArrayToString(encoding, memoryStream.ToArray());
    }
    catch
    {
      // Any serialization failure yields an empty string, not an exception.
      return string.Empty;
    }
  }
  
  private static byte[] StringToByteArray(System.Text.Encoding encoding, String xml)
  {
    return encoding.GetBytes(xml);
  }
  
  private static string ByteArrayToString(System.Text.Encoding encoding, byte[] byteArray)
  {
    return encoding.GetString(byteArray);
  }
  #endregion
}//End class: XMLSerialization


#region ProntoXMLMessage


/// <summary>
/// Message structures for constructing (and optionally only display structures constructed).
/// </summary>
public class ProntoXMLMessage
{
  public static string UpdatePlayerStatus(string status)
    {
      return "<MPPPXML>" +
                    "<id>101</id>" +
                    "<data>" + EncodeSpecialHTMLChars(status) + "</data>" +
                    "</MPPPXML>";
    }



  public static string UpdateCurrentTrackInfo( string title, string artist, string album, string duration)
  {
      string message = "<MPPPXML><id>102</id>";
      message += "<artist>" + EncodeSpecialHTMLChars(artist) + "</artist>";
      message += "<title>" + EncodeSpecialHTMLChars(title) + "</title>";
      message += "<album>" + EncodeSpecialHTMLChars(album) + "</album>";
      message += "<duration>" + EncodeSpecialHTMLChars(duration) + "</duration>";
      message += "</MPPPXML>";


    return message;
  }


  public static string UpdateProgessBar(string percentage, string timeindex)
    {
      return "<MPPPXML>" +
                    "<id>100</id>" +
                    "<code>" + EncodeSpecialHTMLChars(percentage) + "</code>" +
                    "<data>" + EncodeSpecialHTMLChars(timeindex) + "</data>" +
                    "</MPPPXML>";
    }

  public static string UpdateCoverArt(string newcoverartfilename)
    {
      // Only whether a file name was given is sent, as code 1 or 0; the name itself is never sent.
      if (newcoverartfilename.Length > 0)
        return "<MPPPXML><id>103</id><code>1</code><data></data></MPPPXML>";
      else
        return "<MPPPXML><id>103</id><code>0</code><data></data></MPPPXML>"; 
    }  
    

  public static string UploadCompleteListBox(int cachepool, int listsize, string MD5checksum)
  {
    return "<MPPPXML><id>106</id>" +
                  "<cacheid>" + cachepool.ToString() + "</cacheid>" +
                  "<listsize>" + listsize.ToString() + "</listsize>" +
                  "<MD5>" + MD5checksum + "</MD5>" +                  
                  "</MPPPXML>";
  }


  public static string UseListBoxFromCache(int cachepool, int listsize, string MD5checksum, int lasttrasferreditem)
  {
    return "<MPPPXML><id>108</id>" +
                "<cacheid>" + cachepool.ToString() + "</cacheid>" +
                "<listsize>" + listsize.ToString() + "</listsize>" +
                "<MD5>" + MD5checksum + "</MD5>" +
                "<localsize>" + lasttrasferreditem.ToString() + "</localsize>" +
                "</MPPPXML>";
  }



  public static string SetFunctionButton(ProntoListBoxMode mode)
    {
      string functionmode;
      // Any other mode falls back to the now playing button.
      switch (mode)
      {
        case ProntoListBoxMode.PlayingNow: functionmode = "NOWPLAYINGBUTTON"; break;
        case ProntoListBoxMode.Directory: functionmode = "DIRECTORYBUTTON"; break;
        case ProntoListBoxMode.Album: functionmode = "ALBUMBUTTON"; break;
        case ProntoListBoxMode.Artist: functionmode = "ARTISTBUTTON"; break;
        case ProntoListBoxMode.Playlist: functionmode = "PLAYLISTBUTTON"; break;
        case ProntoListBoxMode.Genre: functionmode = "GENREBUTTON"; break;
        default : functionmode = "NOWPLAYINGBUTTON"; break;                        
      }


      return "<MPPPXML>" +
                      "<id>110</id>" +
                      "<data>" + functionmode + "</data>" +
                      "</MPPPXML>";
      
    }//End SetFunctionButton



  /// <summary>
  /// Encodes reserved characters in XML into their proper representations. There are five of these characters
  /// which are reserved, and will generate errors in the XML.
  /// </summary>
  /// <param name="text">The text to be encoded</param>
  /// <returns>The encoded equivalents for the special XML characters in the supplied parameter.</returns>
  public static string EncodeSpecialHTMLChars(string text)
  {
    // HtmlEncode also turns some non-ASCII characters into numeric entities, which keeps them
    // intact through the ASCII send.
    return System.Web.HttpUtility.HtmlEncode(text);
  }//End: EncodeSpecialHTMLChars(string text)

} //End : ProntoXMLMessage
#endregion
