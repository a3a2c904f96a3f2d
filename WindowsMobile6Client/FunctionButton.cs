/*
 * Gives six function buttons fixed integer values, zero through five, in declared order.
 */
namespace WindowsMobile6Client
{
    public enum FunctionButton
    {
        NOWPLAYINGBUTTON = 0,
        DIRECTORYBUTTON = 1,
        ALBUMBUTTON = 2,
        ARTISTBUTTON = 3,
        PLAYLISTBUTTON = 4,
        GENREBUTTON = 5
    }
}
