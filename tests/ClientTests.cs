/*
 * Drives the client's main form through one shared ClientWindow: each fact taps controls, clicks
 * menu items or raises form events, then polls the form or the host's captured log until the
 * expected state shows. Facts run in written order through InWrittenOrder on the same window and
 * host process, so each leaves the state the next one starts from. For example, the setup fact
 * saves 3 entries at once and then 2 again, and the last fact quits the window. Some facts reach
 * private fields such as _pronto or _powermanager to call the client's parts directly, without
 * going through the network.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using WindowsMobile6Client;
using Xunit;

namespace MPProntoPro.Tests
{
  /// <summary>
  /// Each job of the client, done in its window against the running server plug-in, then the
  /// rules they rest on; in the order written here, from the start of the window to its Quit.
  /// </summary>
  [TestCaseOrderer("MPProntoPro.Tests.InWrittenOrder", "MPProntoPro.Tests")]
  public class ClientTests : IClassFixture<ClientWindow>
  {
    /// <summary>
    /// Shared by every fact in the class; xUnit creates it once before the first fact and disposes
    /// it after the last.
    /// </summary>
    private readonly ClientWindow client;

    public ClientTests(ClientWindow client)
    {
      this.client = client;
    }

    /// <summary>Taps a function button and waits for the list that the server answers with.</summary>
    private void Show(string button, params string[] items)
    {
      // Clearing first makes WaitForItems wait for the server's new answer; otherwise a list
      // already showing the same items would pass at once.
      client.Ui(() => client.Form.LISTBOX.Items.Clear());
      client.Click(button);
      client.WaitForItems(items);
    }

    private void ShowAlbums()
    {
      // Waits for exactly these two albums, in this order.
      Show("ALBUMLISTBUTTON", "Jazz Album - Jazzer", "Rock & Roll - Rocker");
    }

    private void Play(string album, string track, string title)
    {
      ShowAlbums();
      client.Pick(album);
      // The track list arrives from the server after the pick, so it is awaited before the track
      // is picked.
      client.WaitFor(() => client.Form.LISTBOX.Items.Contains(track), track);
      client.Pick(track);
      // Both the title and PLAYING must show, because a title alone could be left over from an
      // earlier track.
      client.WaitFor(() => client.Form.LABELTITLE.Text == title && client.Form.PLAYERSTATUS.Text == "PLAYING", title + " playing");
    }

    private void Stop()
    {
      client.Click("pictureBoxSTOP");
      client.WaitFor(() => client.Form.PLAYERSTATUS.Text == "STOPPED", "stopped");
    }

    private int ElapsedSeconds()
    {
      // Reads the elapsed label as minutes and seconds, so "1:05" gives 65.
      return (int)TimeSpan.ParseExact(client.Text("LABELTIMEELAPSED"), @"m\:ss", null).TotalSeconds;
    }

    [Fact]
    public void StartShowsTheGreetingOnNowPlaying()
    {
      // Tab index 0 must be selected when the window starts.
      Assert.Equal(0, client.Ui(() => ((TabControl)client.Find("tabControlResources")).SelectedIndex));
      // Polled off the UI thread (false) because it reads only the host log; the 2 is the
      // entries-at-once field of the client config that ClientWindow writes.
      client.WaitFor(() => client.HostLog.Contains("to tansfer at once to: 2"), "the client's config at the server", false);
      client.WaitFor(() => client.Form.NOWPLAYINGBUTTON.BackColor == Color.Green, "Now Playing lit");
      Assert.Equal(Color.Gray, client.Ui(() => client.Form.ALBUMLISTBUTTON.BackColor));
      Assert.Equal("-", client.Text("LABELTITLE"));
      Assert.True(client.Ui(() => client.Form.ALBUMART.Image == client.Form.DEFAULTALBUMCOVER.Image));
      Assert.Empty(client.Items); // nothing is queued at the new server
    }

    [Fact]
    public void FunctionButtonsFetchListsAndTakeCachedOnesFromTheCache()
    {
      ShowAlbums();
      // Two of two items shown, so the whole album list came in one chunk.
      Assert.Equal("(2/2 items)", client.Text("ITEMSINLIST"));
      Assert.Equal(Color.Green, client.Ui(() => client.Form.ALBUMLISTBUTTON.BackColor));
      Show("GENREBUTTON", "Jazz", "Rock");

      // Counts the server's list uploads so far; showing the albums a second time must add none,
      // since that list now comes from the client's cache.
      int fetched = client.HostLines("Received request to upload listbox");
      ShowAlbums();
      Assert.Equal(fetched, client.HostLines("Received request to upload listbox"));

      ((ProntoScriptFunctions)client.Field("_pronto")).Cache.ClearAllCaches();
      // Once the client's caches are emptied, the server's view of them is out of date; the genre
      // list must still arrive, and the host log must name the inconsistency.
      Show("GENREBUTTON", "Jazz", "Rock");
      Assert.Contains("cache inconsistency", client.HostLog);
    }

    [Fact]
    public void MoreEntriesAppendsTheNextChunk()
    {
      // The Music share holds three entries ("..", Jazz, Rock); with 2 entries at once, the first
      // answer brings two of them and More Entries brings the third.
      Show("DIRECTORYLISTBUTTON", "Music");
      client.Pick("Music");
      client.WaitForItems("..", "Jazz");
      Assert.Equal("(2/3 items)", client.Text("ITEMSINLIST"));
      client.Click("buttonMoreEntries");
      client.WaitForItems("..", "Jazz", "Rock");
      Assert.Equal("(3/3 items)", client.Text("ITEMSINLIST"));
    }

    [Fact]
    public void PickingOpensAnEntryGoesBackAndPlaysATrack()
    {
      ShowAlbums();
      client.Pick("Rock & Roll - Rocker");
      // Opening an album puts ".." first, and picking ".." returns to the album list.
      client.WaitForItems("..", "Rocker - First Song");
      client.Pick("..");
      client.WaitForItems("Jazz Album - Jazzer", "Rock & Roll - Rocker");

      Play("Rock & Roll - Rocker", "Rocker - First Song", "First Song");
      // Select plays the picked entry again, so the host's count of "play file" lines must rise.
      int plays = client.HostLines("play file");
      client.Click("buttonSelect");
      client.WaitFor(() => client.HostLines("play file") > plays, "Select to play the picked entry", false);
      Stop();
    }

    [Fact]
    public void TransportPicturesAlbumArtTapAndVolumeActOnThePlayer()
    {
      Play("Rock & Roll - Rocker", "Rocker - First Song", "First Song");
      client.Click("pictureBoxPAUSE");
      client.WaitFor(() => client.Form.PLAYERSTATUS.Text == "PAUSED", "paused");
      client.Click("ALBUMART");
      client.WaitFor(() => client.Form.PLAYERSTATUS.Text == "PLAYING", "playing again");
      client.Click("pictureBoxNEXT");
      client.WaitFor(() => client.Form.LABELTITLE.Text == "Second Song", "next track");
      client.Click("pictureBoxPREV");
      client.WaitFor(() => client.Form.LABELTITLE.Text == "First Song", "previous track");
      client.Click("pictureBoxFFWD");
      // Fast forward must reach at least 5 seconds, and rewind must then bring the clock back to 3
      // or less.
      client.WaitFor(() => ElapsedSeconds() >= 5, "forward");
      client.Click("pictureBoxRWD");
      client.WaitFor(() => ElapsedSeconds() <= 3, "rewind");
      client.Menu("menuItemVolumeUp");
      Thread.Sleep(300); // the server takes one message a read
      client.Menu("menuItemVolumeDown");
      // Both volume commands must be logged as done.
      client.WaitFor(() => client.HostLog.Contains("'vol+' done") && client.HostLog.Contains("'vol-' done"), "volume", false);
      Stop();
    }

    [Fact]
    public void NowPlayingFollowsTheServerAndShowsAlbumArtOrTheDefaultCover()
    {
      Play("Jazz Album - Jazzer", "Jazzer - Blue", "Blue");
      // The Jazz album has no cover, so the default cover stays.
      client.WaitFor(() => client.Form.ALBUMART.Image == client.Form.DEFAULTALBUMCOVER.Image, "the default cover");

      Play("Rock & Roll - Rocker", "Rocker - First Song", "First Song");
      // The Rock album's cover is downloaded and is 20 by 20 pixels.
      client.WaitFor(() => client.Form.ALBUMART.Image.Size == new Size(20, 20), "the downloaded cover");
      Assert.Equal(new[] { "Rocker", "Rock & Roll", "0:20" }, client.Ui(() => new[] { client.Form.LABELARTIST.Text, client.Form.LABELALBUM.Text, client.Form.LABELDURATION.Text }));
      // Both the clock and the progress bar must advance on the 0:20 track.
      client.WaitFor(() => ElapsedSeconds() >= 2 && client.Form.PROGRESBAR.Value >= 10, "elapsed time and progress");

      // Bytes that are no image leave the cover as it is and take the please-wait note away.
      using (Socket data = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
      {
        // Port 0 lets the system pick a free port, and the backlog of 1 takes the single cover
        // request.
        data.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        data.Listen(1);
        // Accepts one connection, reads up to 8 bytes of the request and answers with three bytes.
        ThreadPool.QueueUserWorkItem(_ => { using (Socket peer = data.Accept()) { peer.Receive(new byte[8]); peer.Send(new byte[] { 1, 2, 3 }); } });
        // The data port points at this socket for the one GetCoverArt call only; the finally block
        // restores the real port so later facts reach the server.
        WindowsMobile6Client.Settings._DataPort_ = ((IPEndPoint)data.LocalEndPoint).Port;
        try { ((ProntoScriptFunctions)client.Field("_pronto")).GetCoverArt(); }
        finally { WindowsMobile6Client.Settings._DataPort_ = client.DataPort; }
      }
      // The 20 by 20 cover from the previous track is still shown.
      Assert.Equal(new Size(20, 20), client.Ui(() => client.Form.ALBUMART.Image.Size));
      Assert.False(client.Ui(() => client.Form.DIALOGPLEASEWAIT.Visible));
      Stop();
    }

    [Fact]
    public void SetupTabShowsSavesFillsDefaultsAndReconnectsOnLeaving()
    {
      string config = Path.Combine(ClientWindow.Bin, "MPProntoProClient.config");
      // The config as written at start; after the save, it may differ only in the entries field.
      string saved = File.ReadAllText(config);
      TabControl tabs = (TabControl)client.Find("tabControlResources");
      // Tab index 3 is the setup tab.
      client.Ui(() => tabs.SelectedIndex = 3);
      Assert.Equal(client.MessagePort.ToString(), client.Text("Settings_MessagePort"));
      Assert.Equal("2", client.Text("Settings_EntriesAtOnce"));

      // Only the entries value is valid here: an empty message port and "x" as the data port must
      // not change the stored ports, so the saved file differs only in "|2|" becoming "|3|".
      client.Ui(() => client.Find("Settings_EntriesAtOnce").Text = "3");
      client.Ui(() => client.Find("Settings_MessagePort").Text = "");
      client.Ui(() => client.Find("Settings_DataPort").Text = "x");
      client.Click("buttonSaveSettings");
      Assert.Equal(saved.Replace("|2|", "|3|"), File.ReadAllText(config));
      client.Click("buttonDefaultSettings");
      // Defaults in field order: IP, message port, data port, entries at once and cache buffers.
      Assert.Equal(new[] { "127.0.0.1", "6906", "6907", "150", "10" }, client.Ui(() => new[] { "Settings_IPAddress", "Settings_MessagePort", "Settings_DataPort", "Settings_EntriesAtOnce", "Settings_CacheBuffers" }.Select(n => client.Find(n).Text).ToArray()));

      client.Ui(() => tabs.SelectedIndex = 0);
      // Leaving the setup tab reconnects, and the server logs the newly saved entries-at-once
      // value of 3.
      client.WaitFor(() => client.HostLog.Contains("to tansfer at once to: 3"), "reconnected with the saved settings", false);

      client.Ui(() => tabs.SelectedIndex = 3);
      // Saves 2 again and reconnects, so the config and the server are back to their starting
      // values for the facts after this one.
      client.Ui(() => client.Find("Settings_EntriesAtOnce").Text = "2");
      client.Click("buttonSaveSettings");
      client.Ui(() => tabs.SelectedIndex = 0);
      client.WaitFor(() => !client.Form.WAITICONPLACEHOLDER.Visible, "connected");
    }

    [Fact]
    public void BacklightIsHeldWhileActiveAndAResumePingsTheServer()
    {
      PowerManager power = (PowerManager)client.Field("_powermanager");
      // Raise calls the form's protected OnDeactivate, as the framework would.
      client.Raise(client.Form, "OnDeactivate");
      Assert.False(power.ScreenBacklightAlwaysOn);
      client.Raise(client.Form, "OnActivated");
      Assert.True(power.ScreenBacklightAlwaysOn);

      // The trailing space keeps lines with lengths such as 10 or 100 out of the count.
      int pings = client.HostLines("data length: 1 ");
      int self = Process.GetCurrentProcess().Id;
      // Suspends the whole test process with SIGSTOP for 0.3 seconds and then continues it, so the
      // client sees the gap that a resume leaves; this needs sh and kill.
      Process.Start("sh", "-c \"kill -STOP " + self + "; sleep 0.3; kill -CONT " + self + "\"").WaitForExit();
      client.WaitFor(() => client.HostLines("data length: 1 ") > pings, "a ping after the resume", false);
    }

    [Fact]
    public void ServerGoingAwayShowsTheSpinnerAndTheClientReconnectsWhenItIsBack()
    {
      // With the host killed, the client loses its connection and shows the spinner.
      client.KillHost();
      client.WaitFor(() => client.Form.WAITICONPLACEHOLDER.Visible, "the connecting spinner");
      // The new host reads the same config file, so it listens on the same ports.
      client.StartHost();
      client.WaitFor(() => !client.Form.WAITICONPLACEHOLDER.Visible, "reconnected");
      client.WaitFor(() => client.HostLog.Contains("NEW Client added"), "the client at the new server", false);
    }

    [Fact]
    public void ConnectThatHangsIsAbandonedAfterItsTimeoutAndRetried()
    {
      using (Socket full = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
      using (Socket filler = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
      {
        // full never accepts, and filler takes its backlog of 0, so the forced reconnect to this
        // port hangs.
        full.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        full.Listen(0);
        filler.Connect(full.LocalEndPoint);
        WindowsMobile6Client.Settings._MessagePort_ = ((IPEndPoint)full.LocalEndPoint).Port;
        client.Menu("menuItemForceReconnect");
        client.WaitFor(() => client.Form.WAITICONPLACEHOLDER.Visible, "the connecting spinner");
        // After a second the port points back at the real server; up to 6 seconds are allowed for
        // the hung attempt to time out and the retry to connect.
        Thread.Sleep(1000);
        WindowsMobile6Client.Settings._MessagePort_ = client.MessagePort;
        client.WaitFor(() => !client.Form.WAITICONPLACEHOLDER.Visible, "connected after the timeout", true, 6);
      }
    }

    [Fact]
    public void OnDataTakesEveryMessageOfOneReadJoinsASplitOneAndSkipsABrokenOne()
    {
      ProntoScriptFunctions pronto = (ProntoScriptFunctions)client.Field("_pronto");
      // One read with three parts: a complete PAUSE message, which applies at once; a message with
      // a non-numeric id, which is skipped; and the start of a track message, which waits.
      pronto.onData("<MPPPXML><id>101</id><data>PLAYERSTATUS_PAUSE</data></MPPPXML><MPPPXML><id>x</id></MPPPXML>" +
        "<MPPPXML><id>102</id><artist>A</artist><title>T</ti", null);
      Assert.Equal("PAUSED", client.Text("PLAYERSTATUS"));
      Assert.NotEqual("T", client.Text("LABELTITLE"));
      // The rest of the split message completes it, so the title and artist then show.
      pronto.onData("tle><album>B</album><duration>1:00</duration></MPPPXML>", null);
      Assert.Equal(new[] { "T", "A" }, client.Ui(() => new[] { client.Form.LABELTITLE.Text, client.Form.LABELARTIST.Text }));
    }

    [Fact]
    public void CacheLoadsAListOnlyWhenChecksumAndSizeMatch()
    {
      bool[] loaded = client.Ui(() =>
      {
        // The new list system fills the form's own list box, which is where client.Items reads.
        ListBoxSystem list = new ListBoxSystem(client.Form);
        CacheSystem cache = new CacheSystem(list);
        list.Add("a", "/a");
        list.Add("b", "/b");
        // Stores the two entries under id 3 with checksum "md5".
        cache.SaveToCache(3, "md5");
        list.Clear();
        // A wrong checksum is refused, and so is a wrong size (1 instead of 2); both leave the
        // list empty, and only a matching checksum and size load it.
        return new[] { cache.LoadFromCache(3, "other", 2), cache.LoadFromCache(3, "md5", 1), list.ListBoxItems.Count > 0, cache.LoadFromCache(3, "md5", 2) };
      });
      Assert.Equal(new[] { false, false, false, true }, loaded);
      Assert.Equal(new[] { "a", "b" }, client.Items);
    }

    [Fact]
    public void FillingANewListReplacesItAndMoreEntriesAppend()
    {
      ProntoScriptFunctions pronto = (ProntoScriptFunctions)client.Field("_pronto");
      // With TotalItems at 3, the counter reads 3 of 3 after the two fills.
      pronto.Listbox.TotalItems = 3;
      pronto.FillListBox("newlistbox", Entries("a", "b"));
      // "newlistbox" replaces the list and "moreentries" appends to it.
      pronto.FillListBox("moreentries", Entries("c"));
      Assert.Equal(new[] { "a", "b", "c" }, client.Items);
      Assert.Equal("(3/3 items)", client.Text("ITEMSINLIST"));
      pronto.FillListBox("newlistbox", Entries("d"));
      Assert.Equal(new[] { "d" }, client.Items);
      // Replacing the list also replaces the file names.
      Assert.Equal(new[] { "/d" }, pronto.Listbox.FileNameList);
    }

    private static MPProntoXMLListBox Entries(params string[] texts)
    {
      // Each entry's file name is "/" plus its text, so "d" gives "/d".
      return new MPProntoXMLListBox(texts.Select(t => new MPProntoXMLListBox.XMLlistboxitemItem(t, "/" + t)).ToList());
    }

    /// <summary>Reads the client's settings file as a fresh start does, in its own application domain.</summary>
    private static string[] SettingsReadFrom(string content)
    {
      string file = Path.Combine(ClientWindow.Bin, "MPProntoProClient.config");
      string before = File.ReadAllText(file);
      // The file is restored in the finally block, even when reading throws.
      File.WriteAllText(file, content);
      // Statics are separate for each application domain, so the client's settings load afresh
      // here, and the window's settings in this domain stay as they are.
      AppDomain domain = AppDomain.CreateDomain("client settings", null, AppDomain.CurrentDomain.SetupInformation);
      try
      {
        // ReadSettings runs in the new domain and hands its array back through the domain's data.
        domain.DoCallBack(ReadSettings);
        return (string[])domain.GetData("settings");
      }
      finally
      {
        AppDomain.Unload(domain);
        File.WriteAllText(file, before);
      }
    }

    private static void ReadSettings()
    {
      // Read in this order: IP, message port, entries at once and download album art.
      AppDomain.CurrentDomain.SetData("settings", new[] { WindowsMobile6Client.Settings._MediaPortalIP_,
        WindowsMobile6Client.Settings._MessagePort_.ToString(), WindowsMobile6Client.Settings._EntriesAtOne_.ToString(),
        WindowsMobile6Client.Settings._DownloadAlbumArt_.ToString() });
    }

    [Fact]
    public void SettingsAreTakenOnlyFromASevenFieldFile()
    {
      // Seven fields: the IP comes from field 3, the message port from field 1, entries from field
      // 4 and album art from field 7.
      Assert.Equal(new[] { "127.0.0.2", "7000", "25", "False" }, SettingsReadFrom("7000|7001|127.0.0.2|25|5|60|False"));
      // With six fields, every value is the default and none comes from the file.
      Assert.Equal(new[] { "127.0.0.1", "6906", "150", "True" }, SettingsReadFrom("7000|7001|127.0.0.2|25|5|60"));
    }

    [Fact]
    public void MenuSleepsTheServerForcesAReconnectAndQuits()
    {
      client.Menu("menuItemSleep");
      // The sleep menu item makes the server log a standby call.
      client.WaitFor(() => client.HostLog.Contains("Powrprof: SetSuspendState"), "standby", false);

      int connects = client.HostLines("[ServerXMLOnClientConnect]: Client connected");
      client.Menu("menuItemForceReconnect");
      client.WaitFor(() => client.HostLines("[ServerXMLOnClientConnect]: Client connected") > connects, "a new connection", false);

      // Quit closes the window; Dispose then skips closing it again.
      client.Menu("menuItemQuit");
      client.WaitFor(() => client.Form.IsDisposed, "the window closed", false);
    }
  }

  public class InWrittenOrder : Xunit.Sdk.ITestCaseOrderer
  {
    public System.Collections.Generic.IEnumerable<T> OrderTestCases<T>(System.Collections.Generic.IEnumerable<T> testCases) where T : Xunit.Abstractions.ITestCase
    {
      // Ordering by metadata token runs the facts in the order they are written, and ClientTests
      // relies on that because the facts share one window.
      return testCases.OrderBy(t => ((Xunit.Sdk.ReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
    }
  }
}
