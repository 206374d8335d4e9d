/*
 * A read-only text window that starts hidden, receives a file handed to the handler and routes it
 * by extension. mccot and mcdoct files are passed to Contributor and the process exits. Document,
 * contribution and review packages go through OpenWithDialog, after which the process also exits.
 * Any other file is parsed as XML, and each element child of its root goes to
 * HandleInstantMessage. Log and Open1 write messages into the text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using B3;
using B3.AppKit;
using B3.CoreKit;
using B3.XmlKit;

namespace App.EMailRequestHandlerApp {
public class EMailRequestHandlerEditor : SimpleTextEditor {
    
    public override String RegistryRoot {
        get { return "Request Handler"; }
    }
    
    public EMailRequestHandlerEditor() {
        SupportsFind = false;
        StartupHidden = true;
        ReadOnly = true;
        ClientSize = new Size(300, 150);
    }

    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
    }
    
    public override void Init() {
        TestFolders = new StringList();
        TestFolders.Add(@"R:\B3\Source.Net\Applications\App.EMailRequestHandler\TestFolder");
        TestFolderPattern = "*.test";
        TestFilePattern = "*.mcrequest";
        base.Init();
        TextBox.WordWrap = true;
    }
    
    /// <summary>
    /// Appends each message to the text box and resets the caret to position 0 with no selection.
    /// </summary>
    public override void Log(String tab, String message) {
        Dialog.AddMultilineText(TextBox, message);
        TextBox.SelectionStart = 0;
        TextBox.SelectionLength = 0;
    }
    
    public override bool OnCommand(CommandContext cc) {
        return base.OnCommand(cc);
    }
    
    protected override void BuildMainMenu(MenuStrip menu) {
        BuildFileMenu(menu);
    }
    
    protected override void BuildFileMenuItems(ToolStripMenuItem menu) {
        new FileExitCommand().AddTo(this, menu);
    }
    
    protected override void Open1(IUrl url) {
        try {
            Open2(url);
        } catch (Exception ex) {
            Dialog.AddMultilineText(TextBox, ex.Message);
            TextBox.SelectionLength = 0;
            throw;
        }
    }
    
    protected void Open2(IUrl url) {
        // mccot and mcdoct files are never shown here. If a Contributor path is registered and its
        // file exists, the file is passed to it. Either way the window closes and the message loop
        // exits.
        if (url.HasExtensionIn("mccot")) {
            IUrl contributor = Registry.GetTorbeTraApplicationPath("Contributor");
            
            if (contributor != null && contributor.DoesFileExist()) {
                UA.TryOpenRemoteTorbeTraFile("b3-is-torbetra-contributor", "Contributor", url);
                Close();
                System.Windows.Forms.Application.Exit();
                return;
            } else {
                Close();
                System.Windows.Forms.Application.Exit();
                return;
            }
        } else if (url.HasExtensionIn("mcdoct")) {
            IUrl contributor = Registry.GetTorbeTraApplicationPath("Contributor");
            
            if (contributor != null && contributor.DoesFileExist()) {
                UA.TryOpenRemoteTorbeTraFile("b3-is-torbetra-contributor", "Contributor", url);
                Close();
                System.Windows.Forms.Application.Exit();
                return;
            } else {
                Close();
                System.Windows.Forms.Application.Exit();
                return;
            }
        } else if (url.HasExtensionIn("mcdoc;fltrev;bltrev;exps;mcco")) {
            // If the .NET check fails, the method returns without closing or exiting.
            if (!UA.CheckDotNetThree(LocalizedStrings.Get(20, "Open Document"))) {
                return;
            }
            
            try {
                using (OpenWithDialog d = new OpenWithDialog()) {
                    d.Url = url;
                    d.Run(this);
                }
            } finally {
                Close();
                System.Windows.Forms.Application.Exit();
            }
            return;
        }
        
        // Non-element children of the root, such as comments or text, are skipped.
        XmlDocument doc = new XmlDocument();
        XmlDocumentWrapper.Load(doc, url);
        
        foreach (XmlNode it in doc.DocumentElement) {
            if (it is XmlElement) {
                HandleInstantMessage((XmlElement)it);
            }
        }
    }
    
    protected override void BuildToolStrips1() {
        base.BuildToolStrips1();
    }
    
    protected override void BuildStandardToolStripItems(ToolStrip strip) {
        new FileExitCommand().AddTo(this, strip);
    }
}
}
