/*
 * Maps an XML document whose root element is MPPPXML to a list of items for XmlSerializer. Each
 * repeated listboxitem element becomes one item of the nested class, which holds the text and file
 * child elements as strings. Both classes keep public parameterless constructors, which
 * XmlSerializer needs in order to create them when reading.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace WindowsMobile6Client
{
    [XmlRoot("MPPPXML")]
    public class MPProntoXMLListBox : Message
    {
        private List<XMLlistboxitemItem> _data;

        public MPProntoXMLListBox()
        {
        }

        public MPProntoXMLListBox(List<XMLlistboxitemItem> data)
        {
            Data = data;
        }

        /// <summary>
        /// Because XmlElement is on a list, items are written as sibling listboxitem elements
        /// directly under the root, with no wrapping element.
        /// </summary>
        [XmlElement("listboxitem")]
        public List<XMLlistboxitemItem> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        [XmlRoot("listboxitem")]
        public class XMLlistboxitemItem
        {
            private string _text;
            private string _file;

            public XMLlistboxitemItem()
            {
            }

            public XMLlistboxitemItem(string _text, string _file)
            {
                this.text = _text;
                this.file = _file;
            }

            [XmlElement("text")]
            public string text
            {
                get { return _text; }
                set { _text = value; }
            }

            [XmlElement("file")]
            public string file
            {
                get { return _file; }
                set { _file = value; }
            }
        }
    }
}
