/*
 * Entry point of the e-mail request handler: Main builds the application, runs its shared start-up
 * and hands a new EMailRequestHandlerEditor to RunEditor. The overrides supply the registry root,
 * the localized title, the file-extension install and the window icon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using B3;
using B3.AppKit;
using B3.CoreKit;
using B3.XmlKit;

namespace App.EMailRequestHandlerApp {
public class EMailRequestHandlerApplication : B3.AppKit.Application {
    
    public override String RegistryRoot {
        get { return "EMail Request Handler"; }
    }
    
    public override String Title {
        get { return LocalizedStrings.Get(1, "TorbeTra EMail Request Handler"); }
    }
    
    public EMailRequestHandlerApplication() {
    }
    
    protected override void RegisterFileExtensions() {
        B3.InstallEMailRequestHandlerKit.EMailRequestHandlerFileExtensions.Install();
    }
    
    protected override void InitShared() {
        base.InitShared();
        
        // The window icon is the small system icon of the running executable itself.
        Icon = ApplicationResources.Shared.ExternalImageManager.LoadSystemSmallIcon(Url.ExecutablePath);
    }
    
    [STAThread]
    static void Main() {
        EMailRequestHandlerApplication app = new EMailRequestHandlerApplication();
        app.StartUpShared();
        
        Editor editor = new EMailRequestHandlerEditor();
        
        B3.AppKit.Application.Shared.RunEditor(editor);
    }
}
}
