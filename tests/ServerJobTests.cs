/*
 * Talks to the running server plug-in through Remote connections: it sends MPPPXML messages whose
 * id picks the request and checks the numbered replies in the order they arrive. Helpers build
 * messages, select a list mode, play a track from the Rock & Roll album and stop the player. Each
 * fact that plays a track stops the player again before it ends. The setup fact runs the server's
 * setup dialog in a fresh application domain and answers it from a timer on the dialog's own
 * message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using MPProntoProServer;
using Xunit;

namespace MPProntoPro.Tests
{
  /// <summary>Each job of the server plug-in, from remotes on its two ports.</summary>
  public class ServerJobTests
  {
    private static string Msg(int id, string inner = "")
    {
      // For example, Msg(5) gives "<MPPPXML><id>5</id></MPPPXML>".
      return "<MPPPXML><id>" + id + "</id>" + inner + "</MPPPXML>";
    }

    private static void Select(Remote remote, int mode)
    {
      remote.Send(Msg(mode));
      remote.ExpectList();
    }

    /// <summary>Plays a track from the album list, so the album is the queue.</summary>
    private static void PlayFromAlbum(Remote remote, string file)
    {
      Select(remote, 5);
      // "&amp;" escapes the ampersand in the XML text.
      remote.Send(Msg(1, "<data>Rock &amp; Roll</data>"));
      remote.ExpectList();
      remote.Send(Msg(1, "<data>" + file + "</data>"));
      remote.Expect(101, "PLAYERSTATUS_PLAY");
    }

    private static void Stop(Remote remote)
    {
      remote.Send(Msg(0, "<data>stop</data>"));
      remote.Expect(101, "PLAYERSTATUS_STOP");
    }

    [Fact]
    public void GreetingOnConnectSendsStateAndListThenCacheHitOnReconnect()
    {
      Remote first = new Remote();
      // A remote that resets its connection before the server gets to it leaves the server accepting.
      using (TcpClient gone = new TcpClient("127.0.0.1", TestServer.MessagePort))
        gone.LingerState = new LingerOption(true, 0);
      // The greeting arrives in this order: 110, 102, 101, 103, 106.
      first.Expect(110, "NOWPLAYINGBUTTON");
      first.Expect(102);
      first.Expect(101);
      first.Expect(103);
      first.Expect(106);
      Select(first, 5);
      first.Dispose();

      using (Remote again = new Remote(first.Address))
      {
        again.Expect(110, "ALBUMBUTTON");
        // Reconnecting from the same address answers the album list with a 108 reply instead of
        // sending it again.
        Assert.Contains("<listsize>2</listsize>", again.Expect(108));
      }
    }

    private static string Tag(string message, string tag)
    {
      // Returns the text of the tag's first occurrence, so "<MD5>ab</MD5>" gives "ab".
      return message.Split(new[] { "<" + tag + ">", "</" + tag + ">" }, 0)[1];
    }

    [Fact]
    public void ListModesShowTheirListsAndBrowseIntoEntriesAndBack()
    {
      using (Remote remote = Remote.Greeted())
      {
        Select(remote, 2);
        Assert.Equal(new[] { "mix.m3u" }, remote.Chunk());
        Select(remote, 4);
        Assert.Equal(new[] { "Jazzer", "Rocker" }, remote.Chunk());
        Select(remote, 5);
        Assert.Equal(new[] { "Jazz Album - Jazzer", "Rock & Roll - Rocker" }, remote.Chunk());
        remote.Send(Msg(6));
        string genres = remote.Expect(106);
        Assert.Equal(new[] { "Jazz", "Rock" }, remote.Chunk());

        remote.Send(Msg(1, "<data>Rock</data>"));
        remote.Expect(106);
        Assert.Equal(new[] { "..", "Rocker - First Song", "Rocker - Second Song" }, remote.Chunk());
        // Empty data goes back up, and the 108 reply has the same MD5 as the earlier list.
        remote.Send(Msg(1, "<data></data>"));
        Assert.Equal(Tag(genres, "MD5"), Tag(remote.Expect(108), "MD5"));

        remote.Send(Msg(3));
        string shares = remote.Expect(106);
        Assert.Equal(new[] { "Music" }, remote.Chunk());
        remote.Send(Msg(1, "<data>" + TestServer.Music + "</data>"));
        string music = remote.Expect(106);
        Assert.Equal(new[] { "..", "Jazz", "Rock" }, remote.Chunk());
        remote.Send(Msg(1, "<data>" + Path.Combine(TestServer.Music, "Rock") + "</data>"));
        remote.Expect(106);
        Assert.Equal(new[] { "..", "01 First.mp3", "02 Second.mp3" }, remote.Chunk());
        remote.Send(Msg(1, "<data>" + TestServer.Music + "</data>"));
        Assert.Equal(Tag(music, "MD5"), Tag(remote.Expect(108), "MD5"));
        remote.Send(Msg(1, "<data></data>"));
        Assert.Equal(Tag(shares, "MD5"), Tag(remote.Expect(108), "MD5"));
      }
    }

    [Fact]
    public void ListboxSendsChunksOfMaxEntriesThenNothing()
    {
      using (Remote remote = Remote.Greeted())
      {
        // With 2 entries at once, the Rock genre's three entries come as 2, then 1, then an empty
        // chunk.
        remote.Send(Msg(8, "<maxatonce>2</maxatonce><cachebuffers>10</cachebuffers>"));
        Select(remote, 6);
        remote.Send(Msg(1, "<data>Rock</data>"));
        remote.ExpectList();
        Assert.Equal(2, remote.Chunk().Count);
        Assert.Equal(new[] { "Rocker - Second Song" }, remote.Chunk());
        Assert.Empty(remote.Chunk());

        remote.Send(Msg(1, "<data>" + TestServer.RockSecond + "</data>"));
        remote.Expect(101, "PLAYERSTATUS_PLAY");
        Select(remote, 7);
        Assert.Equal(new[] { "01. First Song - Rocker", "02. Second Song - Rocker" }, remote.Chunk());
        Stop(remote);
      }
    }

    [Fact]
    public void AlbumartSendsTheCoverOfThePlayingTracksFolder()
    {
      using (Remote remote = Remote.Greeted())
      {
        PlayFromAlbum(remote, TestServer.RockFirst);
        // The track reaches 0:01 before the cover is requested.
        remote.Expect(100, "<data>0:01</data>");
        Assert.Equal(File.ReadAllBytes(Path.Combine(TestServer.Music, "Rock", "folder.jpg")), remote.Data("albumart"));
        Stop(remote);
      }
    }

    [Fact]
    public void PlayingPushesStateToAllClientsAndMovesThroughTheQueue()
    {
      using (Remote watcher = Remote.Greeted())
      using (Remote remote = Remote.Greeted())
      {
        Select(watcher, 7);
        PlayFromAlbum(remote, TestServer.RockSecond);
        watcher.Expect(101, "PLAYERSTATUS_PLAY");
        // The watcher shows the queue, so it also gets the new queue list.
        watcher.Expect(102, "<title>Second Song</title>");
        Assert.Contains("<listsize>2</listsize>", watcher.ExpectList());
        Assert.Equal(new[] { "01. First Song - Rocker", "02. Second Song - Rocker" }, watcher.Chunk());
        remote.Expect(100, "<data>0:01</data>", 3);

        remote.Send(Msg(0, "<data>prev</data>"));
        remote.Expect(102, "<title>First Song</title>");
        // The forward skips end with a stop reply and then the second song's details.
        for (int i = 0; i < 4; i++)
          remote.Send(Msg(0, "<data>fwd</data>"));
        remote.Expect(101, "PLAYERSTATUS_STOP");
        remote.Expect(102, "<title>Second Song</title>");

        remote.Send(Msg(2));
        remote.ExpectList();
        remote.Send(Msg(1, "<data>" + Path.Combine(TestServer.Playlists, "mix.m3u") + "</data>"));
        // The mix.m3u playlist starts with Blue.
        remote.Expect(102, "<title>Blue</title>");
        Stop(remote);
      }
    }

    [Fact]
    public void RemoteCommandsPauseResumeAndStopThePlayer()
    {
      using (Remote remote = Remote.Greeted())
      {
        PlayFromAlbum(remote, TestServer.RockFirst);
        remote.Send(Msg(0, "<data>PAUSE</data>"));
        remote.Expect(101, "PLAYERSTATUS_PAUSE", 3);
        // While paused, no time message (id 100) may arrive.
        Assert.True(remote.Quiet(100, 1.5));
        remote.Send(Msg(0, "<data>pause</data>"));
        remote.Expect(101, "PLAYERSTATUS_PLAY", 3);
        Stop(remote);
      }
    }

    [Fact]
    public void CacheHistoryTrackInfoAndStandbyRequests()
    {
      using (Remote remote = Remote.Greeted())
      {
        // Only log lines written after this point are checked at the end.
        int logStart = TestServer.Log.ToString().Length;
        Select(remote, 6);
        remote.Send(Msg(5));
        string albums = remote.Expect(106);
        remote.Send(Msg(12, "<code>-1</code>"));
        remote.Expect(110, "GENREBUTTON");
        remote.Expect(108);
        remote.Send(Msg(12, "<code>1</code>"));
        remote.Expect(110, "ALBUMBUTTON");
        Assert.Equal(Tag(albums, "MD5"), Tag(remote.Expect(108), "MD5"));

        remote.Send(Msg(5));
        Assert.Equal(Tag(albums, "cacheid"), Tag(remote.Expect(108), "cacheid"));
        remote.Send(Msg(9));
        remote.Send(Msg(5));
        string cacheid = Tag(remote.Expect(106), "cacheid");
        remote.Send(Msg(10, "<code>" + cacheid + "</code>"));
        Assert.NotEqual(cacheid, Tag(remote.Expect(106), "cacheid"));

        remote.Send(Msg(11));
        remote.Expect(102);
        remote.Expect(101);
        remote.Expect(110, "ALBUMBUTTON");
        remote.Expect(103);

        remote.Send(Msg(13));
        remote.Send(Msg(11));
        remote.Expect(102);
        string log = TestServer.Log.ToString().Substring(logStart);
        Assert.True(!log.Contains("unmanaged EXCEPTION"), log);
      }
    }

    /// <summary>
    /// Opens the setup dialog as the host's configuration program does, and once it shows, types
    /// two ports and answers with the given button. Returns the ports shown and the file after.
    /// </summary>
    private static string AnswerSetup(string portMessage, string portData, Func<Form, IButtonControl> button)
    {
      string shown = null;
      // A Windows Forms Timer ticks on this thread only while a message loop runs here, which is
      // while ShowPlugin's dialog is open.
      Timer timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        foreach (MPProntoProServerSetup setup in Application.OpenForms.OfType<MPProntoProServerSetup>().ToList())
        {
          // Stops first so that later ticks do not answer the dialog again.
          timer.Stop();
          shown = setup.textBoxPortMessage.Text + ";" + setup.textBoxPortData.Text;
          setup.textBoxPortMessage.Text = portMessage;
          setup.textBoxPortData.Text = portData;
          button(setup).PerformClick();
          setup.Close();
        }
      };
      timer.Start();
      new ProntoProServer().ShowPlugin();
      timer.Dispose();
      return shown + " -> " + File.ReadAllText("MPProntoProServer.config");
    }

    private static void UseSetupDialog()
    {
      // Makes errors in the dialog throw into the test instead of showing the thread-exception
      // dialog.
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
      // OK first, then Cancel: the second call shows the 7006 and 7007 stored by OK, and Cancel
      // leaves the file as it is.
      AppDomain.CurrentDomain.SetData("result", new[] {
        AnswerSetup("7006", "7007", f => f.AcceptButton), AnswerSetup("7008", "7009", f => f.CancelButton) });
    }

    [Fact]
    public void SetupDialogShowsTheStoredPortsAndStoresTypedOnesOnOkNotOnCancel()
    {
      TestServer.EnsureStarted();
      // The first dialog shows the stored 6001;6002 and OK stores 7006;7007; the second dialog
      // shows those, and the file after Cancel is unchanged.
      Assert.Equal(new[] { "6001;6002 -> portmessage=7006;portdata=7007", "7006;7007 -> portmessage=7006;portdata=7007" },
        (string[])ServerRuleTests.FreshStart("setup", "portmessage=6001;portdata=6002", UseSetupDialog));
    }
  }
}
