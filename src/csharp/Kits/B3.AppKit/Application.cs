/*
 * Abstract program object reached through the static Shared property. StartUpShared publishes it
 * and runs the InitShared and RegisterFileExtensions hooks. It must run first, because Dialog,
 * Editor and UA read Title, Icon and RegistryRoot through Shared. RunEditor initialises an editor,
 * opens the requested files in it and runs its message loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace B3.AppKit {
public abstract class Application {
    
    private static Application mShared;
    private Icon mIcon;
    
    public static Application Shared {
        get { return mShared; }
    }
    
    public abstract String RegistryRoot { get; }
    
    public abstract String Title { get; }
    
    public Icon Icon {
        get { return mIcon; }
        set { mIcon = value; }
    }
    
    public void StartUpShared() {
        mShared = this;
        InitShared();
        RegisterFileExtensions();
    }
    
    protected virtual void InitShared() {
        System.Windows.Forms.Application.EnableVisualStyles();
    }
    
    protected virtual void RegisterFileExtensions() {
    }
    
    // Opens each file named on the command line in the editor and runs the editor's window.
    public void RunEditor(Editor editor) {
        String[] args = Environment.GetCommandLineArgs();
        
        // Element 0 is the program path, so only the later arguments are files; with none, the
        // segment is empty.
        RunEditor(editor, new ArraySegment<String>(args, 1, args.Length - 1));
    }
    
    public void RunEditor(Editor editor, IList<String> files) {
        editor.Init();
        
        if (!editor.StartupHidden) {
            editor.Show();
        }
        foreach (String it in files) {
            // Opening a file can close the editor; then the remaining files are skipped and no
            // message loop starts.
            if (editor.IsDisposed) {
                return;
            }
            editor.Open(new B3.CoreKit.Url(it));
        }
        if (!editor.IsDisposed) {
            System.Windows.Forms.Application.Run(editor);
        }
    }
}
}
