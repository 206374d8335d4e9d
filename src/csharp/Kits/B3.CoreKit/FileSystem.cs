/*
 * Process-wide file helper reached through Shared: it opens packages read-only or for update,
 * copies files, and sets the read-only flag.
 */
using System;
using System.IO;

namespace B3.CoreKit {
public class FileSystem {
    
    private static FileSystem mShared = new FileSystem();
    
    public static FileSystem Shared {
        get { return mShared; }
    }
    
    public IFilePackage OpenReadOnlyPackage(IUrl url) {
        return new FilePackage(url, false);
    }
    
    public IFilePackage OpenPackage(IUrl url) {
        return new FilePackage(url, true);
    }
    
    public void CopyFile(IUrl from, IUrl to) {
        // Creates the target folder first, doing nothing when it exists; the copy then overwrites
        // any existing target.
        Directory.CreateDirectory(to.ToFolder().ToFileSystemPath());
        File.Copy(from.ToFileSystemPath(), to.ToFileSystemPath(), true);
    }
    
    public void SetReadOnly(IUrl url, bool readOnly) {
        new FileInfo(url.ToFileSystemPath()).IsReadOnly = readOnly;
    }
    
    public void TrySetReadOnly(IUrl url, bool readOnly) {
        try {
            // Any failure is swallowed.
            SetReadOnly(url, readOnly);
        } catch {}
    }
}
}
