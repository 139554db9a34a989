/*
 * Provides lazily created, shared XML reader and writer settings. Every caller gets the same
 * instances, so any change made to them affects all later readers and writers.
 */
using System.Xml;

namespace cdscommon
{
    public class cdsXml
    {
        private static XmlReaderSettings readerSettings;
        public static XmlReaderSettings ReaderSettings
        {
            get
            {
                if (readerSettings == null)
                {
                    readerSettings = new XmlReaderSettings();
                    // Closing a reader built with these settings also closes its underlying text
                    // reader.
                    readerSettings.CloseInput = true;
                }
                return readerSettings;
            }
        }

        private static XmlWriterSettings writerSettings;
        public static XmlWriterSettings WriterSettings
        { 
            get 
            {
                if (writerSettings == null)
                {
                    writerSettings = new XmlWriterSettings();
                    writerSettings.Indent = true;
                    writerSettings.CloseOutput = true;
                    // Output is indented and has no XML declaration, and closing the writer also
                    // closes its target.
                    writerSettings.OmitXmlDeclaration = true;
                }
                return writerSettings;
            }
        }
    }
}
