/*
 * Opens a package file as a zip archive, read-only or for update, and loads its info document on
 * first request. Once built, the archive owns the file stream, and Dispose closes both. In update
 * mode, disposing is also when changes, such as a saved info document, reach the file.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace B3.CoreKit {
// A TorbeTra file package: a zip archive whose entry PackageInfo.xml is its info document.
internal class FilePackage : IFilePackage {
    
    private ZipArchive mZip;
    private IFilePackageInfoDocument mInfoDocument;
    
    public FilePackage(IUrl url, bool writable) {
        FileStream stream = new FileStream(url.ToFileSystemPath(), FileMode.Open, 
                writable ? FileAccess.ReadWrite : FileAccess.Read);
        
        try {
            mZip = new ZipArchive(stream, writable ? ZipArchiveMode.Update : ZipArchiveMode.Read);
        } catch {
            stream.Dispose();
            throw;
        }
    }
    
    public IFilePackageInfoDocument InfoDocument {
        get { return GetInfoDocument(); }
    }
    
    public IFilePackageInfoDocument GetInfoDocument() {
        // Cached once found; when the entry is absent the field stays null and the lookup repeats
        // on the next call.
        if (mInfoDocument == null) {
            ZipArchiveEntry entry = mZip.GetEntry("PackageInfo.xml");
            
            if (entry != null) {
                mInfoDocument = new FilePackageInfoDocument(entry);
            }
        }
        return mInfoDocument;
    }
    
    public void Dispose() {
        mZip.Dispose();
    }
}
}
