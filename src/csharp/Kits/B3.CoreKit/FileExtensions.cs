/*
 * Extension lists in the semicolon-separated form that IUrl.HasExtensionIn takes.
 */
using System;

namespace B3.CoreKit {
public static class FileExtensions {
    public const String ReviewPackage = "fltrev;bltrev";
}
}
