namespace WindowsMobile6Client
{
    /*
     * 
     * {ID}
     * 0 = ACTION
     * 1 = PLAY TRACK
     * 2 = REQUEST PLAYLIST LIST
     * 3 = REQUEST DIRECTORY LIST
     * 4 = REQUEST ARTIST
     * 5 = REQUEST ABLUM
     * 6 = REQUEST Genre
     * 7 = REQUEST CONSOLE LIST
     * 8 = SEND CLIENT CONFIGS
     * 10 = CLIENT HAS FOUND CACHE INCONSISTANCY, PLEASE TRANSMIT...
     * 11 = SEND FETCH CURRENT TRACK ARTIST TITLE
     * 12 = WALKTROUGH IN PLAY HISTORY
     * 13 = GO TO SLEEP, DISABLE CONTINOUS UPDATE
     *
     * <data>
     * 
     * {ID} = 100 SEND STATUS UPDATE
     * {ID} = 101 SEND MEDIA STATUS
     * {ID} = 102 SEND TRACK ARTIST TITLE UPDATE
     * {ID} = 103 COVERART EXISTS, PLEASE TRANSMIT
     * {ID} = 106 SERVER NEW CACHE TREE, RELOAD FROM START
     * {ID} = 107 SERVER SENDS MORE ENTRIES
     * {ID} = 108 SERVER SAYS INCONSISTANT CACHE, PLEASE RE-TRANSMIT
     * {ID} = 110 SEND FUNCTION BUTTON HILITE COMMAND
     * 
     */

    [System.Xml.Serialization.XmlRoot("MPPPXML")]
    public class MPProntoXML : Message
    {
        // Properties.
        private int _id;
        /// <summary>
        /// Fields for every message type share this one class. Elements missing from a message are
        /// left as 0 or null.
        /// </summary>
        private int _code;
        private string _artist;
        private string _album;
        private string _data;
        private string _title;
        private string _duration;
        /// <summary>
        /// Total list length reported by the server in message 106. It is shown as the denominator
        /// of the item counter.
        /// </summary>
        private int _listsize;
        private string _MD5;
        /// <summary>
        /// Selects the client cache slot. It must be in the range 0..19.
        /// </summary>
        private int _cacheid;
        /// <summary>
        /// Count the server expects in the cached slot. Message 108 compares it with the stored
        /// slot's item count.
        /// </summary>
        private int _localsize;

        public MPProntoXML()
        {                        
        }

        public MPProntoXML(int _id, int _code, string _data)
        {
            this.id = _id;
            this.code = _code;
            this.data = _data;
        }

        /// <summary>
        /// Values 0 to 13 are client commands and 100 and above are server messages, as listed
        /// above.
        /// </summary>
        [System.Xml.Serialization.XmlElement("id")]
        public int id
        {
            get { return this._id; }
            set { _id = value; }
        }

        [System.Xml.Serialization.XmlElement("code")]
        public int code
        {
            get { return this._code; }
            set { _code = value; }
        }

        [System.Xml.Serialization.XmlElement("artist")]
        public string artist
        {
            get { return this._artist; }
            set { _artist = value; }
        }

        [System.Xml.Serialization.XmlElement("album")]
        public string album
        {
            get { return this._album; }
            set { _album = value; }
        }

        [System.Xml.Serialization.XmlElement("data")]
        public string data
        {
            get { return this._data; }
            set { _data = value; }
        }

        [System.Xml.Serialization.XmlElement("title")]
        public string title
        {
            get { return this._title; }
            set { _title = value; }
        }

        [System.Xml.Serialization.XmlElement("duration")]
        public string duration
        {
            get { return this._duration; }
            set { _duration = value; }
        }

        [System.Xml.Serialization.XmlElement("listsize")]
        public int listsize
        {
            get { return this._listsize; }
            set { _listsize = value; }
        }

        [System.Xml.Serialization.XmlElement("MD5")]
        public string MD5
        {
            get { return this._MD5; }
            set { _MD5 = value; }
        }

        [System.Xml.Serialization.XmlElement("cacheid")]
        public int cacheid
        {
            get { return this._cacheid; }
            set { _cacheid = value; }
        }

        [System.Xml.Serialization.XmlElement("localsize")]
        public int localsize
        {
            get { return this._localsize; }
            set { _localsize = value; }
        }
    }
}
