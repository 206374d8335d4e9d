/*
 * Base main window. Init takes the title and icon from Application.Shared and builds the menu and
 * tool strip through overridable hooks. Open reports any failure of the subclass's Open1 in an
 * error box instead of throwing. Commands come back through OnCommand, which runs them on this
 * editor.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using B3.CoreKit;

namespace B3.AppKit {
public abstract class Editor : Form {
    
    private bool mSupportsFind = true;
    private bool mStartupHidden;
    
    public abstract String RegistryRoot { get; }
    
    public bool SupportsFind {
        get { return mSupportsFind; }
        set { mSupportsFind = value; }
    }
    
    // A hidden editor shows its window only after the files on the command line are opened.
    public bool StartupHidden {
        get { return mStartupHidden; }
        set { mStartupHidden = value; }
    }
    
    public virtual void Init() {
        Text = Application.Shared.Title;
        Icon = Application.Shared.Icon;
        
        MenuStrip menu = new MenuStrip();
        
        // WinForms docks the last-added control first, so the menu, added after the tool strip,
        // sits above it.
        BuildMainMenu(menu);
        BuildToolStrips1();
        MainMenuStrip = menu;
        Controls.Add(menu);
    }
    
    protected virtual void BuildMainMenu(MenuStrip menu) {
    }
    
    protected void BuildFileMenu(MenuStrip menu) {
        ToolStripMenuItem file = new ToolStripMenuItem("&File");
        
        BuildFileMenuItems(file);
        menu.Items.Add(file);
    }
    
    protected virtual void BuildFileMenuItems(ToolStripMenuItem menu) {
    }
    
    protected virtual void BuildToolStrips1() {
        ToolStrip strip = new ToolStrip();
        
        BuildStandardToolStripItems(strip);
        Controls.Add(strip);
    }
    
    protected virtual void BuildStandardToolStripItems(ToolStrip strip) {
    }
    
    public void Open(IUrl url) {
        try {
            // After such a report RunEditor goes on to the next file.
            Open1(url);
        } catch (Exception ex) {
            // "{0}" keeps braces in the exception text from being read as format items.
            UA.Format("{0}", ex.Message);
            UA.ReportException();
        }
    }
    
    protected abstract void Open1(IUrl url);
    
    public virtual bool OnCommand(CommandContext cc) {
        cc.Command.Execute(this);
        return true;
    }
    
    public abstract void Log(String tab, String message);
    
    public void HandleInstantMessage(XmlElement message) {
        // For example, <message>Review due</message> logs "Review due" under the tab "message".
        Log(message.Name, message.InnerText);
    }
}
}
