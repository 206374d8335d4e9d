/*
 * Base for modal dialogs. OnLoad sets the localized strings, hooks the Click of each direct child
 * control to OnControlClicked, and calls OnDialogInit before the Load event is raised. OnShown
 * calls OnDialogVisible. A click on the control named mOK runs the validate and accept hooks that
 * subclasses override. Static helpers build FileDialog filters and keep each named dialog's last
 * folder in the current user's registry under the application's RegistryRoot.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;

using B3.CoreKit;

namespace B3.AppKit {
public class Dialog : Form {
    
    private String mHelpSystemCSHID;
    private bool mPreviewMode;
    private ExecContext mExecContext = new ExecContext();
    
    public String HelpSystemCSHID {
        get { return mHelpSystemCSHID; }
        set { mHelpSystemCSHID = value; }
    }
    
    public bool PreviewMode {
        get { return mPreviewMode; }
        set { mPreviewMode = value; }
    }
    
    public ExecContext ExecContext {
        get { return mExecContext; }
    }
    
    public DialogResult Run(IWin32Window owner) {
        return ShowDialog(owner);
    }
    
    public virtual void InitLocalizedStrings() {
    }
    
    protected override void OnLoad(EventArgs e) {
        InitLocalizedStrings();
        
        // Only direct children are hooked, so a control inside a panel or group box never reaches
        // OnControlClicked.
        foreach (Control it in Controls) {
            it.Click += delegate(Object sender, EventArgs a) { OnControlClicked((Control)sender); };
        }
        OnDialogInit(e);
        base.OnLoad(e);
    }
    
    protected override void OnShown(EventArgs e) {
        base.OnShown(e);
        OnDialogVisible(e);
    }
    
    // The OK button (mOK) validates the input, accepts it and closes the dialog.
    protected virtual bool OnControlClicked(Control c) {
        // Returns false for any other control, so an override can handle its own buttons and fall
        // back to this one.
        if (c.Name != "mOK") {
            return false;
        }
        CancelEventArgs e = new CancelEventArgs();
        
        // A subclass sets e.Cancel to keep the dialog open, for example after telling the user
        // what to fix; then nothing is accepted.
        OnValidateInput(e);
        
        if (!e.Cancel) {
            OnAcceptInput(EventArgs.Empty);
            // On a modal form this closes it and makes Run return OK.
            DialogResult = DialogResult.OK;
        }
        return true;
    }
    
    protected virtual void OnDialogInit(EventArgs e) {
    }
    
    protected virtual void OnDialogVisible(EventArgs e) {
    }
    
    protected virtual void OnValidateInput(CancelEventArgs e) {
    }
    
    protected virtual void OnAcceptInput(EventArgs e) {
    }
    
    public static void AddMultilineText(TextBoxBase box, String text) {
        if (box.TextLength > 0) {
            box.AppendText(Environment.NewLine);
        }
        box.AppendText(text);
    }
    
    protected static void AddFilterExtension(FileDialog d, String description, String extension) {
        // For example, "Text" and "txt" give "Text (*.txt)|*.txt".
        AddFilter(d, description + " (*." + extension + ")|*." + extension);
    }
    
    protected static void AddFilterAll(FileDialog d) {
        AddFilter(d, "All Files (*.*)|*.*");
    }
    
    private static void AddFilter(FileDialog d, String filter) {
        // Pairs are appended with "|" in call order, so the first filter added is the one the
        // dialog selects by default.
        d.Filter = String.IsNullOrEmpty(d.Filter) ? filter : d.Filter + "|" + filter;
    }
    
    // The folder last used under the key, kept in the current user's registry, else the default folder.
    protected static void RestoreNamedFileDialog(FileDialog d, String key, IUrl defaultFolder) {
        using (RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(FileDialogsKey)) {
            String folder = k == null ? null : k.GetValue(key) as String;
            
            // A stored folder wins over defaultFolder; with neither, InitialDirectory is left
            // unchanged.
            if (folder == null && defaultFolder != null) {
                folder = defaultFolder.ToFileSystemPath();
            }
            if (folder != null) {
                d.InitialDirectory = folder;
            }
        }
    }
    
    protected static void StoreNamedFileDialog(FileDialog d, String key) {
        // A relative or empty FileName stores nothing.
        if (!Path.IsPathRooted(d.FileName)) {
            return;
        }
        using (RegistryKey k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(FileDialogsKey)) {
            k.SetValue(key, Path.GetDirectoryName(d.FileName));
        }
    }
    
    private static String FileDialogsKey {
        // Needs Application.Shared; the path ends with the application's RegistryRoot and
        // FileDialogs, so each application keeps its own folders.
        get { return @"Software\TorbeTra\" + Application.Shared.RegistryRoot + @"\FileDialogs"; }
    }
}
}
