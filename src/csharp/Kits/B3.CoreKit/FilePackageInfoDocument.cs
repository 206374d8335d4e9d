/*
 * Loads the info entry into an XmlDocument once, in the constructor. The properties read and
 * change that copy, and only Save writes it back into the entry.
 */
using System;
using System.IO;
using System.Xml;

namespace B3.CoreKit {
// <PackageInfo SourceProject="path or file URL of the project file" ReturnDate="xs:dateTime" />
internal class FilePackageInfoDocument : IFilePackageInfoDocument {
    
    private System.IO.Compression.ZipArchiveEntry mEntry;
    private XmlDocument mDoc = new XmlDocument();
    
    public FilePackageInfoDocument(System.IO.Compression.ZipArchiveEntry entry) {
        mEntry = entry;
        
        using (Stream s = entry.Open()) {
            mDoc.Load(s);
        }
    }
    
    public String SourceProject {
        get { return mDoc.DocumentElement.GetAttribute("SourceProject"); }
    }
    
    public DateTime ReturnDate {
        // A missing or malformed ReturnDate makes XmlConvert throw; values are kept with the local
        // time offset.
        get { return XmlConvert.ToDateTime(mDoc.DocumentElement.GetAttribute("ReturnDate"), XmlDateTimeSerializationMode.Local); }
        set { mDoc.DocumentElement.SetAttribute("ReturnDate", XmlConvert.ToString(value, XmlDateTimeSerializationMode.Local)); }
    }
    
    public void Save() {
        using (Stream s = mEntry.Open()) {
            // Truncating first keeps a shorter document from leaving old bytes behind.
            s.SetLength(0);
            mDoc.Save(s);
        }
    }
}
}
