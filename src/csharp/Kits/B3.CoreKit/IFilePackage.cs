/*
 * A package opened by FileSystem; disposing it closes the file.
 */
using System;

namespace B3.CoreKit {
public interface IFilePackage : IDisposable {
    IFilePackageInfoDocument InfoDocument { get; }
    IFilePackageInfoDocument GetInfoDocument();
}
}
