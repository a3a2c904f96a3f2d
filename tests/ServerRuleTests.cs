/*
 * Checks the server's list, cache, history, playlist and settings rules, mostly by calling them
 * directly on in-memory objects rather than over sockets. The cache and history tests build lists
 * and clients with small helpers and check, step by step, which slot or mode each call returns.
 * The playlist test needs the shared test server's folders. The settings test runs each read in a
 * fresh application domain, so every run loads settings from its own config file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaPortal.Playlists;
using MPProntoProServer;
using Xunit;

namespace MPProntoPro.Tests
{
  /// <summary>The rules that the server's jobs rest on.</summary>
  public class ServerRuleTests
  {
    private static List<ListBoxItem> Items(params string[] captions)
    {
      return captions.Select(c => new ListBoxItem(c, "/music/" + c)).ToList();
    }

    private static RemoteClient ClientWith(params string[] captions)
    {
      RemoteClient client = new RemoteClient("127.0.0.1");
      foreach (string caption in captions)
        client._listbox_.AddItem(caption, "/music/" + caption);
      return client;
    }

    [Fact]
    public void CachePoolFillsFourSlotsRoundRobinAndFindsListsByContent()
    {
      CachePool pool = new CachePool();
      // Five lists against four slots, so the fifth save has to wrap around.
      List<List<ListBoxItem>> lists = Enumerable.Range(0, 5).Select(i => Items("a" + i, "b" + i)).ToList();

      // The second argument is 0 on every save; the test expects the slots 0, 1, 2, 3 and then 0
      // again.
      Assert.Equal(new[] { 0, 1, 2, 3, 0 }, lists.Select(l => pool.SaveToCache(l, 0)).ToArray());
      // Slot 0 now holds lists[4], so the first list is no longer found.
      Assert.Equal(-1, pool.IsInCache(lists[0]));
      Assert.Equal(0, pool.IsInCache(lists[4]));
      Assert.Equal(2, pool.IsInCache(Items("a2", "b2")));
      // Same items in a different order must miss, so the match depends on order as well as
      // content.
      Assert.Equal(-1, pool.IsInCache(Items("b2", "a2")));
      Assert.Equal(-1, pool.IsInCache(new List<ListBoxItem>()));

      pool.ClearCache(2);
      Assert.Equal(-1, pool.IsInCache(lists[2]));
      pool.ClearAllCaches();
      Assert.Equal(-1, pool.IsInCache(lists[4]));
    }

    [Fact]
    public void ListIsSentInChunksAndACacheHitResumesWhereTheTransferStopped()
    {
      RemoteClient client = ClientWith("a", "b", "c", "d", "e");
      client.MaxEntriesAtOnce = 2;
      // A first send of a list is expected to be a full send (106).
      Assert.Contains("<id>106</id>", client.ListBoxToPronto(true, ProntoListBoxMode.Album));

      Assert.Equal(new[] { "a", "b" }, client.ListBoxGetItemsToTransfer().Select(i => i._caption_));
      Assert.Equal(new[] { "c", "d" }, client.ListBoxGetItemsToTransfer().Select(i => i._caption_));
      // Four of the five items have gone out in two chunks, so sending the same list again is
      // expected to be a cache hit (108) that reports 4 items already held.
      string hit = client.ListBoxToPronto(true, ProntoListBoxMode.Album);
      Assert.Contains("<id>108</id>", hit);
      Assert.Contains("<localsize>4</localsize>", hit);
      Assert.Equal(new[] { "e" }, client.ListBoxGetItemsToTransfer().Select(i => i._caption_));
      // Once every item has gone out, a further request yields an empty chunk.
      Assert.Empty(client.ListBoxGetItemsToTransfer());
    }

    [Fact]
    public void HistoryDropsItsOldestEntryWhenFullAndStopsAtBothEnds()
    {
      RemoteClient client = ClientWith("x");
      // With a size of 3, the fourth add must push out the Album entry.
      client.CachePoolSize = 3;
      client.HistoryAdd(0, ProntoListBoxMode.Album);
      client.HistoryAdd(1, ProntoListBoxMode.Artist);
      client.HistoryAdd(2, ProntoListBoxMode.Genre);
      client.HistoryAdd(3, ProntoListBoxMode.Playlist);

      Assert.Equal(ProntoListBoxMode.Genre, client.HistoryGetPrev());
      Assert.Equal(ProntoListBoxMode.Artist, client.HistoryGetPrev());
      // A third step back stays on Artist, the oldest entry left.
      Assert.Equal(ProntoListBoxMode.Artist, client.HistoryGetPrev());
      Assert.Equal(ProntoListBoxMode.Genre, client.HistoryGetNext());
      Assert.Equal(ProntoListBoxMode.Playlist, client.HistoryGetNext());
      Assert.Equal(ProntoListBoxMode.Playlist, client.HistoryGetNext());
    }

    [Fact]
    public void CacheInconsistencyDropsEveryHistoryEntryOfTheSlotAndSendsTheListAgain()
    {
      RemoteClient client = ClientWith("a", "b");
      client.HistoryAdd(0, ProntoListBoxMode.Album);
      client.HistoryAdd(1, ProntoListBoxMode.Artist);
      // The same slot is added twice; deleting slot 1 must remove both entries, so stepping back
      // from Genre lands on Album.
      client.HistoryAdd(1, ProntoListBoxMode.Artist);
      client.HistoryAdd(2, ProntoListBoxMode.Genre);
      client.HistoryDeleteCacheId(1);

      Assert.Equal(ProntoListBoxMode.Genre, client.HistoryGetPrev());
      Assert.Equal(ProntoListBoxMode.Album, client.HistoryGetPrev());

      client = ClientWith("a", "b");
      Assert.Contains("<cacheid>0</cacheid>", client.ListBoxToPronto(true, ProntoListBoxMode.Album));
      // Slot 0 is reported as inconsistent; the list is expected to be sent in full again, into
      // the next slot (1).
      string again = client.ListboxHandleCacheInconsistency(0, ProntoListBoxMode.Album);
      Assert.StartsWith("<MPPPXML><id>106</id><cacheid>1</cacheid><listsize>2</listsize>", again);
    }

    [Fact]
    public void PlaylistOutsideThePlaylistFolderIsRefused()
    {
      TestServer.EnsureStarted();
      // The file sits one level above the playlists folder and names a real track, so a wrongly
      // accepted load would change the playlist.
      File.WriteAllText(Path.Combine(TestServer.Folder, "outside.m3u"), "music/Jazz/01 Blue.mp3\n");
      PlayList playlist = new PlayList();
      playlist.Add(new PlayListItem { FileName = "kept" });

      MediaDatabase.PlayPlaylist("../outside.m3u", ref playlist);
      // Both the relative path and the absolute path must leave the playlist as it was.
      MediaDatabase.PlayPlaylist(Path.Combine(TestServer.Folder, "outside.m3u"), ref playlist);
      Assert.Equal(new[] { "kept" }, playlist.Select(i => i.FileName));

      // The entries in mix.m3u are relative to the playlists folder and are expected to come back
      // as full paths, in file order.
      MediaDatabase.PlayPlaylist("mix.m3u", ref playlist);
      Assert.Equal(new[] { TestServer.JazzBlue, TestServer.RockSecond }, playlist.Select(i => i.FileName));
    }

    /// <summary>Runs a job as a fresh start of the host does: in a working folder and an application domain of its own.</summary>
    internal static object FreshStart(string name, string fileContent, CrossAppDomainDelegate job)
    {
      // A GUID suffix gives each call its own folder, so runs never read each other's config.
      string folder = Path.Combine(TestServer.Folder, name + "-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      // Null writes no config file, which lets the test see the defaults.
      if (fileContent != null)
        File.WriteAllText(Path.Combine(folder, "MPProntoProServer.config"), fileContent);
      string before = Environment.CurrentDirectory;
      // A new domain with the same setup gives Settings fresh static state; the job returns its
      // result through the domain's "result" data slot.
      AppDomain domain = AppDomain.CreateDomain(name, null, AppDomain.CurrentDomain.SetupInformation);
      try
      {
        // The current directory is process-wide, so it is set only around the callback and
        // restored in finally.
        Environment.CurrentDirectory = folder;
        domain.DoCallBack(job);
        return domain.GetData("result");
      }
      finally
      {
        Environment.CurrentDirectory = before;
        AppDomain.Unload(domain);
      }
    }

    private static int[] PortsReadFrom(string fileContent)
    {
      return (int[])FreshStart("settings", fileContent, ReadPorts);
    }

    private static void ReadPorts()
    {
      // The ports are recorded as loaded, before they are overwritten, so the test sees what was
      // read from the file and not what is saved.
      AppDomain.CurrentDomain.SetData("result", new[] { Settings.PortMessage, Settings.PortData });
      Settings.PortMessage = 7001;
      Settings.PortData = 7002;
      Settings.Save();
    }

    [Fact]
    public void SettingsReadAndWriteTheConfigFileAndKeepDefaultsOtherwise()
    {
      TestServer.EnsureStarted();
      Assert.Equal(new[] { 6001, 6002 }, PortsReadFrom("portmessage=6001;portdata=6002"));
      Assert.Equal(new[] { 6906, 6907 }, PortsReadFrom(null));
      // "x" fails to parse and keeps the 6906 default, and the token "other" is ignored.
      Assert.Equal(new[] { 6906, 6002 }, PortsReadFrom("portmessage=x;portdata=6002;other"));

      // Every settings run saves 7001 and 7002, so any of the folders shows the same text.
      string folder = Directory.GetDirectories(TestServer.Folder, "settings-*").First();
      Assert.Equal("portmessage=7001;portdata=7002", File.ReadAllText(Path.Combine(folder, "MPProntoProServer.config")));
    }
  }
}
