using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

using Microsoft.Win32;

namespace EMailRequestHandler.Tests {
// A test's own folder and TorbeTra applications; none is registered until the test registers it.
public abstract class HandlerTest : IDisposable {
    
    /// <summary>
    /// Every app the tests may register; each is cleared before and after a test.
    /// </summary>
    private static readonly String[] Apps = { "Contributor", "Contribute", "Flare", "Blaze" };
    
    // Kept after the test: Mono's Save dialog reports a folder it has shown that is gone.
    protected readonly String mFolder = Path.Combine(Path.GetTempPath(), "handler-" + Guid.NewGuid().ToString("N"));
    
    protected HandlerTest() {
        Directory.CreateDirectory(mFolder);
        // Clears registrations left by an earlier run, so each test starts with none.
        Dispose();
    }
    
    public void Dispose() {
        foreach (String it in Apps) {
            Register(it, null);
        }
    }
    
    protected static void Register(String app, String path) {
        if (path == null) {
            // false: an absent key is no error.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\TorbeTra\" + app, false);
        } else {
            // Needs write access to HKEY_LOCAL_MACHINE.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TorbeTra\" + app)) {
                key.SetValue("Path", path);
            }
        }
    }
    
    // A file of the test's folder, with the text.
    protected String MakeFile(String name, String text) {
        String path = Path.Combine(mFolder, name);
        
        File.WriteAllText(path, text);
        return path;
    }
    
    // A package whose info document names the source project.
    protected String MakePackage(String name, String sourceProject) {
        String path = Path.Combine(mFolder, name);
        
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create)) {
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("PackageInfo.xml").Open())) {
                w.Write("<PackageInfo SourceProject=\"" + new Uri(sourceProject) + "\" />");
            }
        }
        return path;
    }
    
    /// <summary>
    /// The stored ReturnDate text of the package's info document.
    /// </summary>
    protected static String ReturnDate(String package) {
        using (ZipArchive zip = ZipFile.OpenRead(package)) {
            using (StreamReader r = new StreamReader(zip.GetEntry("PackageInfo.xml").Open())) {
                return System.Xml.Linq.XElement.Parse(r.ReadToEnd()).Attribute("ReturnDate").Value;
            }
        }
    }
    
    protected static RadioButton Option(Form dialog, String name) {
        // Looks among the dialog's direct children only.
        return (RadioButton)dialog.Controls[name];
    }
    
    protected static void Click(Form dialog, String name) {
        ((Button)dialog.Controls[name]).PerformClick();
    }
}
}
