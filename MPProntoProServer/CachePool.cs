/*
 * Keeps a pool of list snapshots so that a list already sent can be reused. CacheItem holds one
 * snapshot with its transfer position, compares itself item by item with a candidate list, and
 * hashes its captions into an MD5 hex string. CachePool allocates 20 slots but fills and searches
 * only the first _cachesinuse of them, writing new snapshots round robin. Callers save with
 * SaveToCache, look up with IsInCache, then read a slot's content, count, checksum or position by
 * its index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
namespace MPProntoProServer
{
  /* 
     The CachePool class keeps track of the cache pool. 
     For simplicity sake it has a fixed size (20) array of listboxes
     that are used in round robin fashion.
     The cache replacement algorithm is kept simple. It doesn't track how many times a request to
     a particular cache hits or how often cache content is actually requested by the clients.

     The CachePool class also maintains the md5 checksum which is used to identify
     changes between listboxes.
  */

  public class CacheItem
  {
    private List<ListBoxItem> _cache = new List<ListBoxItem>();
    /// <summary>
    /// Transfer position stored with the snapshot: -1 after construction or Clear, otherwise
    /// whatever SetContent or the setter last gave it.
    /// </summary>
    private int _lasttransferreditem=-1;
  
    public CacheItem() { }
    
    public int Count 
    {
      get { return _cache.Count; }
    }
    public int LastTransferredItem
    {
      get { return _lasttransferreditem; }
      set { _lasttransferreditem = value; }
    }
    public void Clear() 
    {
      _lasttransferreditem = -1;
      _cache.Clear();
    }
    /// <summary>
    /// Positional comparison: lengths must be equal and every index must hold the same filename and
    /// caption, so the same items in another order do not match. Two empty lists match, which is
    /// why IsInCache skips empty content.
    /// </summary>
    public bool MatchContent(List<ListBoxItem> content)
    {
      if ( content.Count != _cache.Count)
        {
          return false;
        }
      else 
        {
          for (int i=0; i<_cache.Count; i++)
            {
              if ((_cache[i]._filename_ != content[i]._filename_) || (_cache[i]._caption_ != content[i]._caption_))
                {
                  return false;
                }
            }
        }
      return true;
    }
    public string GetMD5CheckSum()
    {
      MemoryStream stream = new MemoryStream();      
      foreach (ListBoxItem item in _cache)
        {
          // The checksum covers captions only, in order, so lists differing only in filenames hash
          // the same.
          byte[] caption = Encoding.Default.GetBytes(item._caption_);
          stream.Write(caption,0,caption.Length);    
        }
      stream.Seek(0,SeekOrigin.Begin);

      MD5 md5 = MD5.Create();
      byte[] hash = md5.ComputeHash(stream);
      stream.Close();
            
      StringBuilder sb = new StringBuilder();
      // MD5 yields 16 bytes, so the result is 32 lowercase hex characters.
      for (int i=0; i<hash.Length; i++)
        {
          sb.Append(hash[i].ToString("x2"));
        }
      return sb.ToString();
    } 
    public void SetContent(List<ListBoxItem> listboxcontent, int lasttransferreditem)
    {
      // An empty list is ignored, so the slot keeps its previous content and position.
      if (listboxcontent.Count>0) 
        {
          _cache.Clear();
          // The snapshot is its own list, but it shares the ListBoxItem objects with the caller.
          _cache.AddRange(listboxcontent.GetRange(0,listboxcontent.Count));
          _lasttransferreditem = lasttransferreditem;
        }
    }
    public List<ListBoxItem> GetContent()
    {
      return _cache.GetRange(0,_cache.Count);
    }
  }

  public class CachePool
  {
    /// <summary>
    /// Not read by this class; RemoteClient uses it as the bound on its history rows.
    /// </summary>
    public int _cachepoolsize_ = 10;
    private CacheItem[] _cachepool_;    
    private int _currentcache;
    private int _currentcachepoolinuse;
    private int _nextfreecachepool ;
    /// <summary>
    /// Only slots 0 to _cachesinuse-1 are written and searched, so with 4 at most four snapshots
    /// are live although 20 are allocated.
    /// </summary>
    private int _cachesinuse  = 4 ;

    public CachePool() 
    {
      _cachepool_ = new CacheItem[20];
      for (int i=0; i<20; i++)
        {
          _cachepool_[i] = new CacheItem();
        }
    }

    public string GetMD5CheckSum(int cachepoolid)
    {
      return _cachepool_[cachepoolid].GetMD5CheckSum();
            
    }

    public void Initialize()
    {
      for (int i=0; i<20; i++)
        {
          _cachepool_[i].Clear();
        }
      _currentcache = 0;
    }

    public void ClearCache(int cachepoolid)
    {
      _cachepool_[cachepoolid].Clear();
    }

    public void ClearAllCaches()
    {
      Initialize();
    }
    
    public int IsInCache(List<ListBoxItem> content)
    {
      if (content.Count>0) 
        {
          for (int i=0; i<_cachesinuse; i++)
            {
              if (_cachepool_[i].MatchContent(content))
                {
                  return i;
                }
            }
        }
      return (-1);
    }

    public int GetLastTransferredItem(int cachepoolid)
    {
      return _cachepool_[cachepoolid].LastTransferredItem;
    }

    public int CachedItemCount(int cachepoolid)
    {
      return _cachepool_[cachepoolid].Count;
    }

    public List<ListBoxItem> GetContent(int caschepoolid)
    {
      return _cachepool_[caschepoolid].GetContent();
    }

    /// <summary>
    /// Round robin over the slots in use: with 4, saves go to 0, 1, 2, 3 and then 0 again,
    /// overwriting the oldest snapshot. The pointer advances even when SetContent ignores an empty
    /// list. The returned slot also becomes the target of UpdateLastTransferredItem.
    /// </summary>
    public int SaveToCache(List<ListBoxItem> content, int lasttransferreditem)
    {
      MediaPortal.GUI.Library.Log.Debug("MPProntoPro:[SaveToCache] - length of new list: {0} and will be stored in cache {1}",content.Count, _nextfreecachepool);
      _cachepool_[_nextfreecachepool].SetContent(content.GetRange(0,content.Count), lasttransferreditem);
      _currentcachepoolinuse = _nextfreecachepool;
      _nextfreecachepool++;
      if (_nextfreecachepool>=_cachesinuse)
        {
          _nextfreecachepool = 0;
        }
      return _currentcachepoolinuse;
    }

    /// <summary>
    /// Writes to the slot last filled by SaveToCache; a hit found through IsInCache does not change
    /// which slot that is.
    /// </summary>
    public void UpdateLastTransferredItem(int lasttransferreditem)
    {
      _cachepool_[_currentcachepoolinuse].LastTransferredItem = lasttransferreditem;
    }
   
  }
}
