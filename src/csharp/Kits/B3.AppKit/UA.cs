/*
 * Shows message boxes with the application's Title as caption and the text of the last Format
 * call. The Try methods and CheckDotNetThree catch or detect failure themselves, show it as an
 * error and return false, so callers only branch on the result.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using B3.CoreKit;

namespace B3.AppKit {
// User interaction: Format sets the message that the next call shows.
public static class UA {
    
    /// <summary>
    /// Shared by all callers and null until the first Format; each box shows whatever was formatted
    /// last.
    /// </summary>
    private static String mMessage;
    
    public static void Format(String text, params Object[] args) {
        mMessage = String.Format(text, args);
    }
    
    public static void ReportException() {
        Show(MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    
    public static DialogResult ConfirmYesNoCancel() {
        return Show(MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
    }
    
    public static void ConfirmOK() {
        Show(MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    
    public static void ReportLastException(String title, ExecContext context) {
        // Needs LastException to be set. For example, the title "Copy failed" with the message
        // "Access denied" shows the two separated by a blank line.
        Format("{0}\n\n{1}", title, context.LastException.Message);
        ReportException();
    }
    
    public static bool TryCopyFile(IUrl from, IUrl to) {
        try {
            FileSystem.Shared.CopyFile(from, to);
            return true;
        } catch (Exception ex) {
            Format("{0}", ex.Message);
            ReportException();
            return false;
        }
    }
    
    // The .NET Framework 3.0 brought the WindowsBase assembly that package support needs.
    public static bool CheckDotNetThree(String title) {
        // Type.GetType returns null, without throwing, when the assembly can't be loaded.
        if (Type.GetType("System.IO.Packaging.Package, WindowsBase, Version=3.0.0.0, Culture=neutral, " 
                + "PublicKeyToken=31bf3856ad364e35") != null) {
            return true;
        }
        Format("{0}\n\nThis needs the Microsoft .NET Framework 3.0.", title);
        ReportException();
        return false;
    }
    
    // Hands the file to the installed TorbeTra application by starting its program with the file.
    public static bool TryOpenRemoteTorbeTraFile(String channel, String app, IUrl url) {
        try {
            IUrl program = Registry.GetTorbeTraApplicationPath(app);
            
            if (program == null) {
                // Thrown to reach the catch below, which reports it like any start failure.
                throw new InvalidOperationException("TorbeTra " + app + " is not installed.");
            }
            // The path is quoted so that one with spaces stays a single argument.
            ProcessStartInfo info = new ProcessStartInfo(program.ToFileSystemPath(), 
                    "\"" + url.ToFileSystemPath() + "\"");
            
            info.UseShellExecute = false;
            // Disposing frees only the Process object; the started program keeps running.
            Process.Start(info).Dispose();
            return true;
        } catch (Exception ex) {
            Format("{0}", ex.Message);
            ReportException();
            return false;
        }
    }
    
    private static DialogResult Show(MessageBoxButtons buttons, MessageBoxIcon icon) {
        return MessageBox.Show(mMessage, Application.Shared.Title, buttons, icon);
    }
}
}
