/*
 * Immutable wrapper of a local path. A file: URI is turned into its local path on construction,
 * and each operation builds a new Url with System.IO.Path.
 */
using System;
using System.IO;

namespace B3.CoreKit {
public class Url : IUrl {
    
    private String mPath;
    
    public Url(String path) {
        mPath = path.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(path).LocalPath : path;
    }
    
    public static IUrl ExecutablePath {
        get { return new Url(System.Windows.Forms.Application.ExecutablePath); }
    }
    
    public static IUrl UserContributionsInbox {
        get { return UserContributions.AddFolder("Inbox"); }
    }
    
    public static IUrl UserContributionTemplates {
        get { return UserContributions.AddFolder("Templates"); }
    }
    
    private static IUrl UserContributions {
        get {
            // The contributions folder two levels below the user's documents folder; Inbox and
            // Templates sit inside it.
            return new Url(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments))
                    .AddFolder("TorbeTra").AddFolder("Contributions");
        }
    }
    
    public String Extension {
        // For example, "a/Topic.fltrev" gives "fltrev", without the dot.
        get { return Path.GetExtension(mPath).TrimStart('.'); }
    }
    
    public String Name {
        get { return Path.GetFileName(mPath); }
    }
    
    public String NameWithoutExtension {
        get { return Path.GetFileNameWithoutExtension(mPath); }
    }
    
    public String ToFileSystemPath() {
        return mPath;
    }
    
    public bool DoesFileExist() {
        return File.Exists(mPath);
    }
    
    public bool HasExtensionIn(String extensions) {
        // Compared case-insensitively, so "Topic.BLTREV" matches "fltrev;bltrev".
        foreach (String it in extensions.Split(';')) {
            if (String.Equals(it, Extension, StringComparison.OrdinalIgnoreCase)) {
                return true;
            }
        }
        return false;
    }
    
    public IUrl ToExtension(String extension) {
        // For example, "Topic.fltrev" with "mcdoc" gives "Topic.mcdoc".
        return new Url(Path.ChangeExtension(mPath, extension));
    }
    
    public IUrl ToFolder() {
        return new Url(Path.GetDirectoryName(mPath));
    }
    
    public IUrl AddFolder(String name) {
        return new Url(Path.Combine(mPath, name));
    }
    
    public IUrl AddFile(String name, String extension) {
        // The dot is added here, so extension comes without one.
        return new Url(Path.Combine(mPath, name + "." + extension));
    }
}
}
