namespace WindowsMobile6Client
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Holds up to 20 saved list box contents, indexed by a cache id that the server assigns. Each
    /// slot also keeps its own checksum and last selected index.
    /// </summary>
    public class CacheSystem
    {
        // Member variables.
        private CachePoolItem[] _cachepool;
        private ListBoxSystem _LB;
        private int[] _itemindex;
        private string[] _md5;
        /// <summary>
        /// The fields below are never read in this class.
        /// </summary>
        private Int32 _currentcache = 0;
        private Boolean _dirtycache = false;
        private Int32 _currentcachepoolinuse;
        private Int32 _nextfreecachepool;
        private Int32 _cachesinuse = 4;

        public CacheSystem(ListBoxSystem listbox) 
        {
            _LB = listbox;
            // Slot ids from the server must be in the range 0..19. Any other id throws
            // IndexOutOfRangeException from these arrays.
            _itemindex = new int[20];
            _md5 = new string[20];
            _cachepool = new CachePoolItem[20]; // caches for grow over time, we limit cache storage to 20 full listboxes
            for (int i = 0; i < 20; i++)
            {
                _cachepool[i] = new CachePoolItem();
                _itemindex[i] = -1; // none cached
                // "0" is the marker for an empty slot. A list whose checksum equals "0" would
                // match an empty slot.
                _md5[i] = "0";  // none cached
            }
        }

        public void ClearAllCaches()
        {
            // run this when user chagnes home directory on Mediaportal
            for (int i = 0; i < 20; i++)
            {
                // clear out all buffers
                _cachepool[i].FileNameList.Clear();
                _cachepool[i].ListBoxItems.Clear();
                _itemindex[i] = -1;
                _md5[i] = "0";
            }
        }

        /// <summary>
        /// Succeeds only when both the checksum and the item count match the stored slot. Otherwise
        /// the list box is left untouched and false is returned, so the caller can ask for a
        /// retransmit.
        /// </summary>
        public bool LoadFromCache(int id, string MD5, int size)
        {
            // check if cache background details match my protocol md5 and itemcount
            if (MD5 == _md5[id] && size == _cachepool[id].ListBoxItems.Count)
            {
                // pre-requisites are checked, cache is valid
                // clear the content of the list box
                _LB.Clear();
                // Load the list box from the lected cache tree.
                for (int i = 0; i < _cachepool[id].ListBoxItems.Count; i++)
                {
                    _LB.Add(_cachepool[id].ListBoxItems[i], _cachepool[id].FileNameList[i]);
                }
                // Restores the selection that was saved for this slot after the items are
                // reloaded.
                _LB.ItemIndex = _itemindex[id];
                _LB.RepaintCounters();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Copies the list box contents into the slot. The slot is cleared first because SetContent
        /// appends rather than replacing.
        /// </summary>
        public void SaveToCache(int cachepoolid, string MD5)
        {
            // Because we are putting new data into the cache. I'll clear it out for you.
            _cachepool[cachepoolid].ListBoxItems.Clear();
            _cachepool[cachepoolid].FileNameList.Clear();

            _cachepool[cachepoolid].SetContent(_LB.ListBoxItems,_LB.FileNameList);
            _itemindex[cachepoolid] = _LB.ItemIndex;
            _md5[cachepoolid] = MD5;
        }

        /// <summary>
        /// Called before switching to another slot, so that returning to the old list restores
        /// where the user was.
        /// </summary>
        public void SaveItemIndex(int cachepoolid) // just save the position in the cached list.
        {
            _itemindex[cachepoolid] = _LB.ItemIndex;
        }
    }

    internal class CachePoolItem
    {
        // Properties.
        public List<string> ListBoxItems = new List<string>();
        public List<string> FileNameList = new List<string>(); // holds the actual file names (path), array index matches ListBoxItems
        private Int32 _lasttransferreditem = -1;

        /// <summary>
        /// Appends to the existing contents, so callers must clear the lists first or the entries
        /// will be duplicated.
        /// </summary>
        public void SetContent(List<string> caption, List<string> filename)
        {
            ListBoxItems.AddRange(caption);
            FileNameList.AddRange(filename);
        }
    }
}
