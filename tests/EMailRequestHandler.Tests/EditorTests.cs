/*
 * Tests of the request handler's editor. Startup registers the extension associations and shows a
 * read-only window with a File menu, and both Exit entries close it. A request file's messages
 * appear as lines, and a malformed one is reported before the window shows.
 */
using System;
using System.Windows.Forms;

using Microsoft.Win32;
using Xunit;

using App.EMailRequestHandlerApp;

namespace EMailRequestHandler.Tests {
public class EditorTests : HandlerTest {
    
    [Fact]
    public void StartRegistersTheExtensionsAndShowsTheWindowThatFileExitCloses() {
        // Captured so its disposal can be checked after Run returns.
        EMailRequestHandlerEditor editor = null;
        
        new User().Use<EMailRequestHandlerEditor>(e => {
            editor = e;
            Assert.Equal("TorbeTra EMail Request Handler", e.Text);
            Assert.True(e.TextBox.ReadOnly);
            ToolStripMenuItem file = (ToolStripMenuItem)e.MainMenuStrip.Items[0];
            
            Assert.Equal("&File", file.Text);
            // The first File item must be Exit; its click closes the editor and ends Run.
            file.DropDownItems[0].PerformClick();
        }).Run();
        Assert.True(editor.IsDisposed);
        
        using (RegistryKey classes = Registry.CurrentUser.OpenSubKey(@"Software\Classes")) {
            String command = (String)classes.OpenSubKey(@"TorbeTra.EMailRequestHandler\shell\open\command").GetValue("");
            
            // The open command must quote both the executable and %1.
            Assert.Equal("\"" + B3.CoreKit.Url.ExecutablePath.ToFileSystemPath() + "\" \"%1\"", command);
            
            foreach (String it in "mcrequest;mccot;mcdoct;mcdoc;fltrev;bltrev;exps;mcco".Split(';')) {
                Assert.Equal("TorbeTra.EMailRequestHandler", classes.OpenSubKey("." + it).GetValue(""));
            }
        }
    }
    
    [Fact]
    public void ToolStripExitEndsTheProgram() {
        EMailRequestHandlerEditor editor = null;
        
        new User().Use<EMailRequestHandlerEditor>(e => {
            editor = e;
            // MenuStrip derives from ToolStrip, so the filter picks the tool strip; its first item
            // must be Exit.
            User.Find<ToolStrip>(e, s => !(s is MenuStrip)).Items[0].PerformClick();
        }).Run();
        Assert.True(editor.IsDisposed);
    }
    
    [Fact]
    public void RequestFileShowsEveryMessageInOrder() {
        // The comment between the two messages must add no line.
        String file = MakeFile("a.mcrequest", 
                "<request><message>Topic returned</message><!-- no message --><message>Review due</message></request>");
        
        new User().Use<EMailRequestHandlerEditor>(e => {
            Assert.Equal(new[] { "Topic returned", "Review due" }, e.TextBox.Lines);
            e.Close();
        }).Run(file);
    }
    
    [Fact]
    public void MalformedRequestFileShowsAndReportsTheError() {
        String file = MakeFile("a.mcrequest", "<request><message>Topic returned</message>");
        User user = new User();
        
        // The window shows only after the file is handled.
        user.Use<Form>(box => Assert.Empty(System.Linq.Enumerable.OfType<EMailRequestHandlerEditor>(
                System.Windows.Forms.Application.OpenForms))).Answer("OK").Use<EMailRequestHandlerEditor>(e => {
            Assert.Contains("request", user.Messages[0]);
            // The text box must show exactly the reported error text.
            Assert.Equal(user.Messages[0], e.TextBox.Text);
            e.Close();
        }).Run(file);
    }
}
}
