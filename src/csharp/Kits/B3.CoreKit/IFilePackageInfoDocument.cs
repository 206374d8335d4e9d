/*
 * The fields of a package's info document; Save writes changes back.
 */
using System;

namespace B3.CoreKit {
public interface IFilePackageInfoDocument {
    String SourceProject { get; }
    DateTime ReturnDate { get; set; }
    void Save();
}
}
