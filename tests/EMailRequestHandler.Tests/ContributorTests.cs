/*
 * Tests that files reach the program registered as Contributor. The tests register either the
 * program under stubs/contributor or a missing path, and read the file names it logged to a fixed
 * file in the temp folder. The constructor deletes that log, so output from an earlier test can't
 * decide this one.
 */
using System;
using System.IO;
using System.Threading;

using Xunit;

using App.EMailRequestHandlerApp;

namespace EMailRequestHandler.Tests {
public class ContributorTests : HandlerTest {
    
    private static readonly String Log = Path.Combine(Path.GetTempPath(), "torbetra-contributor.log");
    
    public ContributorTests() {
        File.Delete(Log);
    }
    
    // The stand-in Contributor of this checkout's stubs/.
    private static String StandIn {
        get {
            String folder = AppDomain.CurrentDomain.BaseDirectory;
            
            while (!Directory.Exists(Path.Combine(folder, "stubs"))) {
                // Walks up from the test output folder to the first folder that holds stubs.
                folder = Path.GetDirectoryName(folder);
            }
            return Path.Combine(folder, "stubs", "contributor");
        }
    }
    
    // The files that the stand-in was asked to open, once it has run.
    private static String[] Recorded() {
        // The program runs as a separate process, so this polls up to 100 times at 100 ms, about
        // 10 seconds, before reading.
        for (int i = 0; i < 100 && !File.Exists(Log); ++i) {
            Thread.Sleep(100);
        }
        return File.ReadAllLines(Log);
    }
    
    [Fact]
    public void TemplateGoesToContributorWhereItIsRegisteredAndTheHandlerEnds() {
        String template = MakeFile("Note.mccot", "");
        
        // Run while Contributor is unregistered; the log must later hold only the template, so
        // this run hands nothing over.
        new User().Run(MakeFile("Guide.mcdoct", ""));
        Register("Contributor", StandIn);
        new User().Run(template);
        Assert.Equal(new[] { template }, Recorded());
    }
    
    [Fact]
    public void DialogHandsTheFileToContributorOnceItIsSavedElsewhere() {
        Register("Contributor", StandIn);
        String copy = Path.Combine(mFolder, "Saved.mcdoc");
        
        new User().Use<OpenWithDialog>(d => {
            Assert.True(Option(d, "mXEdit").Checked);
            Click(d, "mOK");
        }).Answer("Cancel").Use<OpenWithDialog>(d => Click(d, "mOK")).SaveAs(copy)
                .Run(MakePackage("Topic.mcdoc", MakeFile("Manual.flprj", "")));
        Assert.Equal(new[] { copy }, Recorded());
    }
    
    [Fact]
    public void ContributorThatCannotStartIsReportedAndTheDialogStays() {
        Register("Contributor", Path.Combine(mFolder, "missing"));
        User user = new User();
        
        // Starting fails, the single error box is answered OK, and the dialog comes back to be
        // cancelled.
        user.Use<OpenWithDialog>(d => Click(d, "mOK")).SaveAs(Path.Combine(mFolder, "Saved.mcdoc")).Answer("OK")
                .Use<OpenWithDialog>(d => Click(d, "mCancel")).Run(MakePackage("Topic.mcdoc", MakeFile("Manual.flprj", "")));
        Assert.Single(user.Messages);
        Assert.False(File.Exists(Log));
    }
}
}
