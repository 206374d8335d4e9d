/*
 * Tests of the dialog that asks what to do with a package file. They check which options it
 * enables for the registered apps, and how it reports a file that is not a package, a missing
 * choice or a missing project. They also check where each option copies the package, including
 * name clashes in the inbox and the folder remembered for saving.
 */
using System;
using System.IO;

using Microsoft.Win32;
using Xunit;

using App.EMailRequestHandlerApp;

namespace EMailRequestHandler.Tests {
public class OpenWithDialogTests : HandlerTest {
    
    /// <summary>
    /// Selects Add after checking it is enabled, then presses OK.
    /// </summary>
    private static void Add(OpenWithDialog d) {
        Assert.True(Option(d, "mAdd").Enabled);
        Option(d, "mAdd").Checked = true;
        Click(d, "mOK");
    }
    
    private String Inbox {
        // The inbox beside the project file in mFolder: Project, Users, the current user name,
        // then Inbox.
        get { return Path.Combine(mFolder, "Project", "Users", Environment.UserName, "Inbox"); }
    }
    
    [Fact]
    public void DialogShowsTheFileItsProjectAndTheOptionsOfWhatIsRegistered() {
        // Only one app is registered, so Add names it, the options that need other apps stay
        // disabled, and the review option is the default.
        Register("Blaze", "/opt/blaze");
        String project = MakeFile("Manual.flprj", "");
        String file = MakePackage("Topic.bltrev", project);
        
        new User().Use<OpenWithDialog>(d => {
            Assert.Equal(file, d.Controls["mFile"].Text);
            Assert.Equal(project, d.Controls["mProject"].Text);
            Assert.True(Option(d, "mAdd").Enabled);
            Assert.EndsWith("corresponding Blaze Project", Option(d, "mAdd").Text);
            Assert.False(Option(d, "mXEdit").Enabled);
            Assert.False(Option(d, "mContribution").Enabled);
            Assert.True(Option(d, "mXEditReview").Checked);
            Click(d, "mCancel");
        }).Run(file);
    }
    
    [Fact]
    public void FileThatIsNoPackageIsReportedAndTheDialogStays() {
        User user = new User();
        
        // The error box comes before the dialog, which then opens anyway and is cancelled.
        user.Answer("OK").Use<OpenWithDialog>(d => Click(d, "mCancel")).Run(MakeFile("Topic.mcdoc", "no zip"));
        Assert.StartsWith("Failed to open package", user.Messages[0]);
    }
    
    [Fact]
    public void AddToReturnedTopicsCopiesIntoTheProjectInbox() {
        Register("Flare", "/opt/flare");
        // The copy drops the " (2)" suffix: "Topic (2).fltrev" lands as "Topic.fltrev".
        String copy = Path.Combine(Inbox, "Topic.fltrev");
        User user = new User();
        
        user.Use<OpenWithDialog>(Add).Answer("OK").Run(MakePackage("Topic (2).fltrev", MakeFile("Manual.flprj", "")));
        Assert.Equal("Document copied to " + copy, user.Messages[0]);
        // The copy must carry a ReturnDate stamped into its info document.
        Assert.NotEmpty(ReturnDate(copy));
    }
    
    [Fact]
    public void InboxFileThatExistsIsKeptOnCancelCopiedUniquelyOnNoAndOverwrittenOnYes() {
        Register("Flare", "/opt/flare");
        String file = MakePackage("Topic.fltrev", MakeFile("Manual.flprj", ""));
        
        Directory.CreateDirectory(Inbox);
        File.WriteAllText(Path.Combine(Inbox, "Topic.fltrev"), "old");
        File.WriteAllText(Path.Combine(Inbox, "Topic2.fltrev"), "old");
        
        // Cancel on the clash keeps the file and shows the dialog again; No picks the next free
        // name, Topic3, since Topic and Topic2 exist.
        new User().Use<OpenWithDialog>(Add).Answer("Cancel").Use<OpenWithDialog>(Add).Answer("No").Answer("OK").Run(file);
        Assert.NotEmpty(ReturnDate(Path.Combine(Inbox, "Topic3.fltrev")));
        Assert.Equal("old", File.ReadAllText(Path.Combine(Inbox, "Topic.fltrev")));
        
        // Yes overwrites Topic.fltrev in place.
        new User().Use<OpenWithDialog>(Add).Answer("Yes").Answer("OK").Run(file);
        Assert.NotEmpty(ReturnDate(Path.Combine(Inbox, "Topic.fltrev")));
    }
    
    [Fact]
    public void NoOptionOrAMissingProjectIsReportedAndTheDialogStays() {
        String gone = Path.Combine(mFolder, "Gone.flprj");
        User user = new User();
        
        // OK with no action selected gets "Please select an action and retry"; after registering,
        // Add fails only on the project that was never created.
        user.Use<OpenWithDialog>(d => Click(d, "mOK")).Answer("OK").Use<OpenWithDialog>(d => Click(d, "mCancel"))
                .Run(MakePackage("Topic.mcdoc", gone));
        Register("Flare", "/opt/flare");
        user.Use<OpenWithDialog>(Add).Answer("OK").Use<OpenWithDialog>(d => Click(d, "mCancel"))
                .Run(MakePackage("Topic.fltrev", gone));
        Assert.Equal(new[] { "Please select an action and retry", "The project " + gone + " does not exist." }, 
                user.Messages);
    }
    
    [Fact]
    public void AddToIncomingContributionsCopiesIntoTheContributionsInbox() {
        Register("Flare", "/opt/flare");
        // The unique folder name keeps the copy in the user's real contributions inbox from
        // clashing; " (1)" is dropped as with Add.
        String name = Path.GetFileName(mFolder);
        String copy = Path.Combine(B3.CoreKit.Url.UserContributionsInbox.ToFileSystemPath(), name + ".mcdoc");
        
        new User().Use<OpenWithDialog>(d => {
            Assert.True(Option(d, "mContribution").Checked);
            Click(d, "mOK");
        }).Answer("OK").Run(MakePackage(name + " (1).mcdoc", MakeFile("Manual.flprj", "")));
        Assert.NotEmpty(ReturnDate(copy));
        // The copy lies outside mFolder, so it is removed here.
        File.Delete(copy);
    }
    
    [Fact]
    public void SaveToOtherLocationCopiesIntoTheFolderLastUsed() {
        String folder = Directory.CreateDirectory(Path.Combine(mFolder, "saved")).FullName;
        
        // Presets the folder that the dialog's save step restores for the key Save.
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\TorbeTra\EMail Request Handler\FileDialogs")) {
            key.SetValue("Save", folder);
        }
        new User().Use<OpenWithDialog>(d => {
            Option(d, "mSave").Checked = true;
            Click(d, "mOK");
        }).SaveAs("Copy").Run(MakePackage("Topic.mcdoc", MakeFile("Manual.flprj", "")));
        // Given only "Copy", the save lands in the remembered folder with the package's extension
        // added.
        Assert.NotEmpty(File.ReadAllBytes(Path.Combine(folder, "Copy.mcdoc")));
    }
}
}
