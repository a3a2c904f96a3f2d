namespace MPProntoProServer
{
  /// <summary>
  /// Ids of the messages that the client sends (see the id table in the client's MPProntoXML.cs).
  /// </summary>
  public enum MessageRanges
  {
    Command = 0,
    PlayFile = 1,
    SetListboxPlaylist = 2,
    SetListboxDirectory = 3,
    SetListboxArtist = 4,
    SetListboxAlbum = 5,
    SetListboxGenre = 6,
    SetListboxNowPlaying = 7,
    SetProntoSettings = 8,
    RequestToClearCache = 9,
    RequestToDoCompleteListbox = 10,
    UpdateTrackInfo = 11,
    RequestSteppingHistory = 12,
    SystemStandby = 13
  }
}
