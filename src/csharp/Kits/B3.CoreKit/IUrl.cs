/*
 * A file-system location; every derived location is a new IUrl, and extensions are given without
 * their dot.
 */
using System;

namespace B3.CoreKit {
public interface IUrl {
    String Extension { get; }
    String Name { get; }
    String NameWithoutExtension { get; }
    String ToFileSystemPath();
    bool DoesFileExist();
    bool HasExtensionIn(String extensions);
    IUrl ToExtension(String extension);
    IUrl ToFolder();
    IUrl AddFolder(String name);
    IUrl AddFile(String name, String extension);
}
}
