/*
 * Holds one client's current list of items and the index of the next item to send. Clear and
 * AddItem mark the list as changed, and nothing here resets that flag.
 */
using System.Collections.Generic;

namespace MPProntoProServer
{
  /*that's the list box that is holds the current content
    that needs to be transmitted when the next request arrives
    */

  public enum ProntoListBoxMode { PlayingNow, Directory, Album, Artist, Playlist, Genre };
  public class ListBox
  {
    public List<ListBoxItem> _items_ = new List<ListBoxItem>();
    public bool _prontlistboxchanged_;
    /// <summary>
    /// Index of the first item not yet sent; ListBoxGetItemsToTransfer advances it, and a cache hit
    /// restores it.
    /// </summary>
    public int _lasttrasferred_;
    private int _cachepool_;
    
    public ListBox()
    {
      _prontlistboxchanged_ = false;
      _lasttrasferred_ = 0;
      _cachepool_ = 0;
    }

    public void Clear()
    {
      _items_.Clear();
      _lasttrasferred_ = 0;
      _prontlistboxchanged_ = true;
    }

    public void AddItem(string Caption, string Filename)
    {
      _items_.Add(new ListBoxItem(Caption, Filename));
      _prontlistboxchanged_ = true;
    }

    public bool ListBoxChanged 
    {
      get { return _prontlistboxchanged_; }
    }

    /// <summary>
    /// Linear scan using case-sensitive ordinal string equality.
    /// </summary>
    public bool ContainsFileName(string filename )
    {
      foreach (ListBoxItem item in _items_)
        {
          if (item._filename_ == filename)
            {
              return true;
            }
        }
      return false;
    }

  }

  
}
