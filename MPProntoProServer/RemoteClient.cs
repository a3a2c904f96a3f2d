/*
 * Tracks one remote client's list box, cache pool and navigation history, and produces the
 * messages that tell it what to display. ListBoxToPronto decides between reusing a cached list and
 * uploading a new one. ListBoxGetItemsToTransfer then hands the list out in chunks and copies each
 * chunk's end position into the cache. A 20-row history records which cache slot and mode were
 * shown, so HistoryGetPrev and HistoryGetNext can reload an earlier list from the cache.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using System.Collections.Generic;

namespace MPProntoProServer
{
  public class RemoteClient
  {
    public Socket _socket_ = null;
    public ProntoListBoxMode _listboxmode_;
    public ListBox _listbox_;
    public CachePool _cache_;
  
    public string _ipaddress_ = "0.0.0.0";

    /// <summary>
    /// Row layout: column 0 is a cache slot id, or -1 for an empty row, and column 1 is the
    /// ProntoListBoxMode stored as an int.
    /// </summary>
    private int [,] _history_;
    private int _historyitemindex_;
    private int _historynextfreeitem_;
    private int _maxentriesatonce_ = 50000;

    public RemoteClient(string IPAdress)
    {
      _ipaddress_ = IPAdress;
      _listboxmode_ = ProntoListBoxMode.PlayingNow;
      _listbox_ = new ListBox();
      _cache_ = new CachePool();
                
      _historyitemindex_ = 0;
      _historynextfreeitem_ = 0;
      _history_ = new int[20,2];
      for (int i=0; i<20; i++)
        {
          _history_[i,0] = -1;
        }
      // Row 0 starts as slot 0 in mode 0 (PlayingNow), so navigation has a valid row before any
      // add; the first HistoryAdd overwrites it because the free index is still 0.
      _history_[_historynextfreeitem_,0]=0;

    }

    public int MaxEntriesAtOnce
    {
      get { return _maxentriesatonce_; }
      set { _maxentriesatonce_ = value; }
    }

    public int CachePoolSize
    {
      get { return _cache_._cachepoolsize_; }
      set { _cache_._cachepoolsize_ = value; }
    }

    public int ListBoxItemCount
    {
      get { return _listbox_._items_.Count; }
    }

    public List<ListBoxItem> ListBoxGetItemsToTransfer()
    {
    
      // Example: with 120 items, 50 per chunk and 100 already sent, howmany shrinks to 20, items
      // 100 to 119 are returned and the position becomes 120; the next call returns an empty list.
      int howmany = _maxentriesatonce_;

      int startat = _listbox_._lasttrasferred_;
      if (startat < _listbox_._items_.Count)
        {
          if ((startat+howmany) > _listbox_._items_.Count )
            {
              howmany = _listbox_._items_.Count - startat;
            }
                
          _listbox_._lasttrasferred_ += howmany;
          _cache_.UpdateLastTransferredItem(_listbox_._lasttrasferred_);
                
          return _listbox_._items_.GetRange(startat, howmany);
        }
      return _listbox_._items_.GetRange(0,0);
    }

    public string ListBoxToPronto(bool addtohistory, ProntoListBoxMode listboxmode)
    {
      int cacheid=-1; 
      // On a hit the transfer position comes from the cache, so a partly sent list resumes where
      // it stopped.
      if ((cacheid=_cache_.IsInCache(_listbox_._items_))!=-1)
        {
          MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[ListBoxToPronto] - CACHE HIT for this listbox in cache {0}",cacheid);
          _listbox_._lasttrasferred_ = _cache_.GetLastTransferredItem(cacheid);
          if (addtohistory)
            {
              HistoryAdd(cacheid, listboxmode);
            }
          return (ProntoXMLMessage.UseListBoxFromCache(cacheid,_cache_.CachedItemCount(cacheid),_cache_.GetMD5CheckSum(cacheid),_cache_.GetLastTransferredItem(cacheid)));
        }
      MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[ListBoxToPronto] - Listbox not in cache, returned cacheid: {0}",cacheid);
      // A miss restarts the transfer at 0 and saves the list into the next round-robin slot.
      _listbox_._lasttrasferred_ = 0;
      cacheid = _cache_.SaveToCache(_listbox_._items_,_listbox_._lasttrasferred_);
      if (addtohistory)
        {
          HistoryAdd(cacheid, listboxmode);
        }
      return (ProntoXMLMessage.UploadCompleteListBox( cacheid, _listbox_._items_.Count, _cache_.GetMD5CheckSum(cacheid)));
    }

    public string ListboxHandleCacheInconsistency(int cachepool, ProntoListBoxMode listboxmode)
    {
      // With the slot cleared and its history rows removed, the re-send below cannot hit that
      // slot, and stored history no longer points at it.
      _cache_.ClearCache(cachepool);
      HistoryDeleteCacheId(cachepool);
      return (ListBoxToPronto(true,listboxmode));
    }

    /// <summary>
    /// The bound is CachePoolSize, not the 20 rows allocated. With the default of 10, the first ten
    /// adds fill rows 0 to 9. The eleventh shifts all rows left one place and writes at row 9, and
    /// the free index returns to 10. The current index always ends on the row just written.
    /// </summary>
    public void HistoryAdd(int cachepoolid, ProntoListBoxMode listboxmode)
    {
      if (_historynextfreeitem_ < _cache_._cachepoolsize_) 
        {
          //there is space in the history
          _history_[_historynextfreeitem_,0] = cachepoolid;
          _history_[_historynextfreeitem_,1] = (int)listboxmode;
          MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[HistoryAdd] - Adding cache pool {0} to history buffer {1}",cachepoolid, _historynextfreeitem_);
        }
      else
        {
          _historynextfreeitem_--; //because at the end of this function we're going to add 1
          //the history is full so we have to shift
          MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[HistoryAdd] - Buffer full, shifting list to the left");
          for (int i=1; i<20; i++) 
            {
              _history_[i-1,0] = _history_[i,0];
              _history_[i-1,1] = _history_[i,1];
            }
          MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[HistoryAdd] - Adding cachepool {0} to history buffer {1}",cachepoolid,_historynextfreeitem_);
          _history_[_historynextfreeitem_,0] = cachepoolid;
          _history_[_historynextfreeitem_,1] = (int)listboxmode;
        }
      _historyitemindex_ = _historynextfreeitem_;
      _historynextfreeitem_++;
    }

    public void ListBoxLoadContentFromCache(int cacheid) 
    {
      _listbox_._items_.Clear();
      MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[ListBoxLoadContentFromCache] - loading listbox from cache pool {0}",cacheid);
      _listbox_._items_.AddRange(_cache_.GetContent(cacheid));
      _listbox_._lasttrasferred_ = _cache_.GetLastTransferredItem(cacheid);
      MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[ListBoxLoadContentFromCache] - loaded {0} items",_listbox_._items_.Count);
    }

    public ProntoListBoxMode HistoryGetNext()
    {
      _historyitemindex_++;
      // If the step goes past the bound or onto an empty row, the index steps back, so it stays on
      // the last valid entry.
      if (_historyitemindex_>=_cache_._cachepoolsize_ || _history_[_historyitemindex_, 0]==-1 )
        {
          _historyitemindex_--;
        }
      ListBoxLoadContentFromCache(_history_[_historyitemindex_, 0]);
      return ((ProntoListBoxMode)_history_[_historyitemindex_, 1]);
    }
    public ProntoListBoxMode HistoryGetPrev() 
    {
      if (_historyitemindex_>0)
        {
          _historyitemindex_--;
          // Skips rows emptied by HistoryDeleteCacheId; at row 0 the index stays put.
          while (_history_[_historyitemindex_, 0]==-1)
            {
              _historyitemindex_--;
            }
        }
      ListBoxLoadContentFromCache(_history_[_historyitemindex_, 0]);
      return ((ProntoListBoxMode)_history_[_historyitemindex_, 1]);
    }

    public void HistoryDeleteCacheId(int cacheid)
    {
      for (int i=19; i>=0; i--) 
        {
          // Walking from the end, the entries shifted into slot i are already checked, so
          // adjacent matches go too.
          if (_history_[i,0]==cacheid) 
            {
              for (int j=i+1; j<20; j++) 
                {
                  _history_[j-1,0]=_history_[j,0];
                  _history_[j-1,1]=_history_[j,1];
                }
              _history_[19,0]=-1;
            }
        }
    }
  }
}
