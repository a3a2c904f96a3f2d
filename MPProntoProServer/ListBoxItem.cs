/*
 * A caption and filename pair, the unit stored in list boxes and caches.
 */
namespace MPProntoProServer
{
  public class ListBoxItem
  {
    public string _caption_;
    public string _filename_;
    public ListBoxItem() { }
    public ListBoxItem(string Caption, string Filename) 
    {
      _caption_ = Caption;
      _filename_ = Filename;
    }
  }
}
