/*
 * Keeps the form's LISTBOX and two parallel lists in step: ListBoxItems holds each shown caption
 * and FileNameList holds the path at the same index. Each method that touches a control re-calls
 * itself through Control.Invoke when it runs off the UI thread. The paging fields (ItemIndex,
 * first/last item, TotalItems, MD5, CashePoolID) are set by other classes; here only Clear resets
 * the index fields. RepaintCounters shows how many items are loaded against the total.
 */
namespace WindowsMobile6Client
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class ListBoxSystem
    {
        // Member variables.
        public int CashePoolID = 0;
        /// <summary>
        /// Static, so a second ListBoxSystem replaces the form that every instance uses.
        /// </summary>
        private static MainForm _form;
        
        // Properties.
        public int TotalItems = -1;
        /// <summary>
        /// Checksum of the list now shown; the list-fetch code passes it to the cache when it
        /// saves.
        /// </summary>
        public string MD5 = "";
        public int ListBoxPrevItemIndex = -1;
        /// <summary>
        /// Selected row, or -1 when none; the cache saves and restores it per pool slot.
        /// </summary>
        public int ItemIndex = -1;
        public int ListBoxFirstItem = -1;   // from x item
        public int ListBoxLastItem = -1; // to y item
        public List<string> ListBoxItems = new List<string>();
        public List<string> FileNameList = new List<string>(); // holds the actual file names (path) array index matches ListBoxItems
        public int MAXSCREENITEMS = 10;

        // Delegates.
        private delegate void SetListBoxClearCallBack();
        private delegate void SetListBoxAddCallBack(string a, string b);
        private delegate void SetUpdateListBoxCallback(bool forecescreenupdate);
        private delegate void SetUpdateItemsInListLabelCallback(String data);

        public ListBoxSystem(MainForm mainform)
        {
            _form = mainform;
        }

        public void Clear()
        {
            // Invoke blocks the calling thread until the UI thread has run Clear.
            if (_form.LISTBOX.InvokeRequired)
            {
                SetListBoxClearCallBack d = new SetListBoxClearCallBack(Clear);
                _form.LISTBOX.Invoke(d, new object[] { });
            }
            else
            {
                // The control and both lists are emptied together so their indexes stay aligned.
                _form.LISTBOX.Items.Clear();
                ListBoxItems.Clear();
                FileNameList.Clear();
                ItemIndex = -1;
                ListBoxPrevItemIndex = -1;
                ListBoxFirstItem = -1;
                ListBoxLastItem = -1;
                RepaintCounters();
            }
        }
       
        public void Add(string newitem, string filename)
        {
            if (_form.LISTBOX.InvokeRequired)
            {
                SetListBoxAddCallBack d = new SetListBoxAddCallBack(Add);
                _form.LISTBOX.Invoke(d, new object[] { newitem, filename });
            }
            else
            {
                // Both lists are appended before the control, so index i means the same entry
                // everywhere.
                ListBoxItems.Add(newitem);
                FileNameList.Add(filename);

                _form.LISTBOX.Items.Add(newitem);
            }
        }

        public void RepaintCounters()
        {
            // For example, with 25 items loaded and TotalItems 120 the label reads "(25/120
            // items)"; before any total arrives it shows "/-1".
            UpdateItemsInListLabel("(" + ListBoxItems.Count.ToString() + "/" + TotalItems.ToString() + " items)");  
        }

        public void UpdateItemsInListLabel(String data)
        {
            if (_form.ITEMSINLIST.InvokeRequired)
            {
                SetUpdateItemsInListLabelCallback d = new SetUpdateItemsInListLabelCallback(UpdateItemsInListLabel);
                _form.ITEMSINLIST.Invoke(d, new object[] { data });
            }
            else
            {
                _form.ITEMSINLIST.Text = data;
            }
        }
    }
}
