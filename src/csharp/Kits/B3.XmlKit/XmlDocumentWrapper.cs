/*
 * Loads an XmlDocument from the file at the url's path.
 */
using System;
using System.Xml;

using B3.CoreKit;

namespace B3.XmlKit {
public static class XmlDocumentWrapper {
    
    public static void Load(XmlDocument doc, IUrl url) {
        doc.Load(url.ToFileSystemPath());
    }
}
}
