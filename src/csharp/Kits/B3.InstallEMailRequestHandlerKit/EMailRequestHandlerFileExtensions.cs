/*
 * Associates a fixed list of file extensions with this program for the current user, through one
 * ProgId whose open command starts this executable with the file.
 */
using System;

using Microsoft.Win32;

using B3.CoreKit;

namespace B3.InstallEMailRequestHandlerKit {
public static class EMailRequestHandlerFileExtensions {
    
    private const String ProgId = "TorbeTra.EMailRequestHandler";
    
    // Registers the extensions this program opens, for the current user, to open with this program.
    public static void Install() {
        using (RegistryKey classes = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes")) {
            using (RegistryKey command = classes.CreateSubKey(ProgId + @"\shell\open\command")) {
                // Both parts are quoted so paths with spaces stay whole; the shell puts the opened
                // file's path in place of %1.
                command.SetValue("", "\"" + Url.ExecutablePath.ToFileSystemPath() + "\" \"%1\"");
            }
            foreach (String it in "mcrequest;mccot;mcdoct;mcdoc;fltrev;bltrev;exps;mcco".Split(';')) {
                using (RegistryKey ext = classes.CreateSubKey("." + it)) {
                    ext.SetValue("", ProgId);
                }
            }
        }
    }
}
}
