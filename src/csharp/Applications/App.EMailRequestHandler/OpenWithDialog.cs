/*
 * Offers the actions available for a received document or review package and carries out the one
 * the user picks. The caller sets Url and runs the dialog. OnDialogInit copies Url into mOpenUrl,
 * and OnDialogVisible enables and preselects options by file extension and registered applications
 * and reads the source project from the package info. OnValidateInput then performs the chosen
 * action and cancels the close when it fails or the user backs out. mUrl keeps the received file,
 * while mOpenUrl follows any copy saved elsewhere.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using B3;
using B3.AppKit;
using B3.CoreKit;
using B3.XmlKit;

namespace App.EMailRequestHandlerApp {
public class OpenWithDialog : Dialog {
    
    /// <summary>
    /// The file as received. SaveFile takes its extension and name from here even after a copy has
    /// been saved.
    /// </summary>
    private IUrl mUrl;
    /// <summary>
    /// The file the actions work on. It starts equal to mUrl and is replaced by the saved copy
    /// after SaveFile.
    /// </summary>
    private IUrl mOpenUrl;
    
    private IContainer components;
    private Button mOK;
    private Button mCancel;
    private Label label3;
    private TextBox mFile;
    private RadioButton mXEdit;
    private RadioButton mSave;
    private RadioButton mAdd;
    private Label label2;
    private TextBox mProject;
    private RadioButton mContribution;
    private RadioButton mXEditReview;
    private RadioButton mXEditContribute;
    
    public IUrl Url {
        get { return mUrl; }
        set { mUrl = value; }
    }
    
    public OpenWithDialog() : base() {
        InitializeComponent();
        HelpSystemCSHID = "Open_With_Dialog";
    }
    
    public override void InitLocalizedStrings() {
        base.InitLocalizedStrings();

        mXEdit.Text = LocalizedStrings.Get(2, "Open for review/edit in TorbeTra Contributor");
        mSave.Text = LocalizedStrings.Get(3, "Save file to other location");
        mAdd.Text = LocalizedStrings.Get(4, "Add to Returned Topics Folder in corresponding Flare Project");
        mContribution.Text = LocalizedStrings.Get(5, "Add to Incoming Flare/Blaze Contributions Folder");

        // Reuses string 2, so this option and mXEdit show the same text.
        mXEditReview.Text = LocalizedStrings.Get(2, "Open for review/edit in TorbeTra Contributor");
        mXEditContribute.Text = LocalizedStrings.Get(6, "Open for edit in TorbeTra Contributor");
        
        Text = LocalizedStrings.Get(7, "Open With...");
        
        mOK.Text = SharedStrings.DialogOK;
        mCancel.Text = SharedStrings.DialogCancel;
        
        label3.Text = LocalizedStrings.Get(22, "File:");
        label2.Text = LocalizedStrings.Get(21, "Project:");
    }
    
    protected override bool OnControlClicked(Control c) {
        return base.OnControlClicked(c);
    }
    
    protected override void OnDialogInit(EventArgs e) {
        base.OnDialogInit(e);
        
        if (PreviewMode) {
            return;
        }
        
        mOpenUrl = mUrl;
    }
    
    protected override void OnDialogVisible(EventArgs e) {
        base.OnDialogVisible(e);

        mOK.Select();
        mFile.Text = mOpenUrl.ToFileSystemPath();
        
        // Availability depends only on the registry: an option is enabled when the named TorbeTra
        // application path is registered.
        mXEdit.Enabled = Registry.GetTorbeTraApplicationPath("Contributor") != null;
        // Edit-only opening needs a Contribute entry. When Contributor is also registered, the
        // file must be mcco or mccot; for example, a fltrev file with both entries registered
        // leaves this option disabled.
        mXEditContribute.Enabled = Registry.GetTorbeTraApplicationPath("Contribute") != null 
                && (!mXEdit.Enabled || mOpenUrl.HasExtensionIn("mcco;mccot"));

        // Adding to a project inbox is offered only for topic reviews, each checked against the
        // application that owns it.
        if (mOpenUrl.HasExtensionIn("fltrev")) {
            mAdd.Enabled = Registry.GetTorbeTraApplicationPath("Flare") != null;
        } else if (mOpenUrl.HasExtensionIn("bltrev")) {
            mAdd.Enabled = Registry.GetTorbeTraApplicationPath("Blaze") != null;
        } else {
            mAdd.Enabled = false;
        }
        
        if (mOpenUrl.HasExtensionIn("mcdoc;mcco")) {
            mContribution.Enabled = Registry.GetTorbeTraApplicationPath("Flare") != null 
                    || Registry.GetTorbeTraApplicationPath("Blaze") != null;
        } else {
            mContribution.Enabled = false;
        }

        // The label is rewritten by plain substring replacement, so it only changes if the
        // localized text contains "Flare".
        if (mOpenUrl.HasExtensionIn("bltrev")) {
            mAdd.Text = mAdd.Text.Replace("Flare", "Blaze");
        }

        // Preselects the first enabled option in a per-type order. The review option is disabled
        // for mcdoc, mcco and mccot, and the edit-only option is disabled for review packages. If
        // nothing in the chain is enabled, nothing is checked, and pressing OK reports that an
        // action must be chosen.
        if (mOpenUrl.HasExtensionIn("mcdoc")) {
            mXEditReview.Enabled = false;
            
            if (mContribution.Enabled) {
                mContribution.Checked = true;
            } else if (mXEdit.Enabled) {
                mXEdit.Checked = true;
            }
        } else if (mOpenUrl.HasExtensionIn("mcco")) {
            mXEditReview.Enabled = false;
            
            if (mContribution.Enabled) {
                mContribution.Checked = true;
            } else if (mXEditContribute.Enabled) {
                mXEditContribute.Checked = true;
            } else if (mXEdit.Enabled) {
                mXEdit.Checked = true;
            }
        } else if (mOpenUrl.HasExtensionIn("mccot")) {
            mXEditReview.Enabled = false;
            
            if (mXEditContribute.Enabled) {
                mXEditContribute.Checked = true;
            } else if (mXEdit.Enabled) {
                mXEdit.Checked = true;
            }
        } else if (mOpenUrl.HasExtensionIn(FileExtensions.ReviewPackage)) {
            mXEditContribute.Enabled = false;

            if (mXEditReview.Enabled) {
                mXEditReview.Checked = true;
            } else if (mXEdit.Enabled) {
                mXEdit.Checked = true;
            }
        }
        
        // Reads the source project from the package info. An unreadable package is reported but
        // leaves the dialog open with an empty Project box; a package without info also leaves
        // that box empty.
        try {
            using (IFilePackage zip = FileSystem.Shared.OpenReadOnlyPackage(mOpenUrl)) {
                IFilePackageInfoDocument info = zip.GetInfoDocument();
                
                if (info != null) {
                    mProject.Text = new Url(info.SourceProject).ToFileSystemPath();
                }
            }
        } catch (Exception ex) {
            ExecContext.LastException = ex;
            UA.ReportLastException(LocalizedStrings.Get(8, "Failed to open package"), ExecContext);
        }
    }
    
    protected override void OnValidateInput(CancelEventArgs e) {
        bool result = false;

        // Base validation runs first; if it has already cancelled, no action is taken.
        base.OnValidateInput(e);

        if (e.Cancel) {
            return;
        }

        // The three Contributor options act alike: a file under the Internet cache is first saved
        // elsewhere, then passed to Contributor. Declining the save, or a failed hand-off, keeps
        // the dialog open.
        if (mXEditContribute.Checked) {
            if (!SaveFileIfTemporary()) {
                e.Cancel = !result;
                return;
            }
            
            result = UA.TryOpenRemoteTorbeTraFile("b3-is-torbetra-contributor", "Contributor", mOpenUrl);
            e.Cancel = !result;
        } else if (mXEditReview.Checked) {
            if (!SaveFileIfTemporary()) {
                e.Cancel = !result;
                return;
            }
            
            result = UA.TryOpenRemoteTorbeTraFile("b3-is-torbetra-contributor", "Contributor", mOpenUrl);
            e.Cancel = !result;
        } else if (mXEdit.Checked) {
            if (!SaveFileIfTemporary()) {
                e.Cancel = !result;
                return;
            }
            
            result = UA.TryOpenRemoteTorbeTraFile("b3-is-torbetra-Contributor", "Contributor", mOpenUrl);
            e.Cancel = !result;
        } else if (mAdd.Checked) {
            // mProject holds the project path read from the package. If that project file is
            // missing, an error is shown and the dialog stays open.
            Url project = new Url(mProject.Text);
            
            if (!project.DoesFileExist()) {
                UA.Format(LocalizedStrings.Get(9, "The project {0} does not exist."), mProject.Text);
                UA.ReportException();
                e.Cancel = true;
                return;
            }
            
            // The target is the Project/Users/<current user name>/Inbox folder under the folder
            // that holds the project file.
            IUrl folder = project.ToFolder().AddFolder("Project").AddFolder("Users")
                    .AddFolder(Environment.UserName).AddFolder("Inbox");
            String name = mOpenUrl.NameWithoutExtension;
            
            // Strips a trailing parenthesized suffix together with the one character before it:
            // "Report (2)" has '(' at index 7 and becomes "Report". A name starting with '(' is
            // left as is.
            if (name.EndsWith(")")) {
                int idx = name.LastIndexOf('(');
                
                if (idx > 0) {
                    name = name.Substring(0, idx - 1);
                }
            }
            IUrl url = folder.AddFile(name, mOpenUrl.Extension);

            // Yes keeps url and overwrites, No probes for a free name, and Cancel keeps the dialog
            // open.
            if (url.DoesFileExist()) {
                UA.Format(LocalizedStrings.Get(10, 
                        "The document {0} does already exist in the project in-box.\n" + 
                        "Do you want to overwrite it or copy it with a unique name?\n\n" + 
                        "Select \"Yes\" to overwrite.\nSelect \"No\" to copy to unique name."), 
                        url.ToFileSystemPath());
                DialogResult r = UA.ConfirmYesNoCancel();
                
                if (r == DialogResult.Cancel) {
                    e.Cancel = true;
                    return;
                } else if (r == DialogResult.No) {
                    // Suffixes start at 2 with no separator, giving Report2, Report3 and so on
                    // until a name is free.
                    int idx = 2;
                    
                    while (url.DoesFileExist()) {
                        url = folder.AddFile(name + idx, mOpenUrl.Extension);
                        ++idx;
                    }
                }
            }
            
            // After a successful copy, the file is made writable and its package return date is
            // stamped. A stamping error is swallowed, so the copy still counts.
            if (UA.TryCopyFile(mOpenUrl, url)) {
                FileSystem.Shared.TrySetReadOnly(url, false);
                TryUpdateReturnedDate(url);
                UA.Format(LocalizedStrings.Get(11, "Document copied to {0}"), url.ToFileSystemPath());
                UA.ConfirmOK();
            }
        } else if (mContribution.Checked) {
            // Same flow as the project inbox, but the target is the user's contributions inbox,
            // which needs no project.
            IUrl folder = B3.CoreKit.Url.UserContributionsInbox;
            String name = mOpenUrl.NameWithoutExtension;
            
            if (name.EndsWith(")")) {
                int idx = name.LastIndexOf('(');
                
                if (idx > 0) {
                    name = name.Substring(0, idx - 1);
                }
            }
            IUrl url = folder.AddFile(name, mOpenUrl.Extension);

            if (url.DoesFileExist()) {
                UA.Format(LocalizedStrings.Get(12, 
                        "The document {0} does already exist in the Contributions Folder.\n" + 
                        "Do you want to overwrite it or copy it with a unique name?\n\n" + 
                        "Select \"Yes\" to overwrite.\nSelect \"No\" to copy to unique name."), 
                        url.ToFileSystemPath());
                DialogResult r = UA.ConfirmYesNoCancel();
                
                if (r == DialogResult.Cancel) {
                    e.Cancel = true;
                    return;
                } else if (r == DialogResult.No) {
                    int idx = 2;
                    
                    while (url.DoesFileExist()) {
                        url = folder.AddFile(name + idx, mOpenUrl.Extension);
                        ++idx;
                    }
                }
            }
            
            if (UA.TryCopyFile(mOpenUrl, url)) {
                FileSystem.Shared.TrySetReadOnly(url, false);
                TryUpdateReturnedDate(url);
                UA.Format(LocalizedStrings.Get(11, "Document copied to {0}"), url.ToFileSystemPath());
                UA.ConfirmOK();
            }
        } else if (mSave.Checked) {
            // A saved copy becomes mOpenUrl; cancelling the save dialog keeps this dialog open.
            IUrl url = SaveFile();
            
            if (url != null) {
                mOpenUrl = url;
            } else {
                e.Cancel = true;
            }
        } else {
            UA.Format(LocalizedStrings.Get(13, "Please select an action and retry"));
            UA.ReportException();
            e.Cancel = true;
        }
    }
    
    /// <summary>
    /// Returns true when the file is not under the Internet cache folder, or once a copy has been
    /// saved and mOpenUrl points at it. Returns false only when the user cancels the save dialog.
    /// The test is a plain string prefix match on the file system path.
    /// </summary>
    protected bool SaveFileIfTemporary() {
        String temp = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
        
        if (!mOpenUrl.ToFileSystemPath().StartsWith(temp)) {
            return true;
        }
        
        IUrl url = SaveFile();
        
        if (url == null) {
            return false;
        }
        
        mOpenUrl = url;
        return true;
    }
    
    /// <summary>
    /// Asks for a target, copies mOpenUrl there and makes the copy writable. Returns the new
    /// location, or null on cancel; copy errors are not caught here.
    /// </summary>
    protected IUrl SaveFile() {
        using (SaveFileDialog d = new SaveFileDialog()) {
            
            // A type filter is added only for the six listed extensions, so FilterIndex 1 selects
            // it. For others, such as exps, index 1 is the filter added by AddFilterAll.
            if (mUrl.Extension == "fltrev") {
                AddFilterExtension(d, LocalizedStrings.Get(14, "Flare Topic Review"), mUrl.Extension);
            } else if (mUrl.Extension == "bltrev") {
                AddFilterExtension(d, LocalizedStrings.Get(15, "Blaze Topic Review"), mUrl.Extension);
            } else if (mUrl.Extension == "mcdoct") {
                AddFilterExtension(d, LocalizedStrings.Get(16, "TorbeTra Document Template"), mUrl.Extension);
            } else if (mUrl.Extension == "mcdoc") {
                AddFilterExtension(d, LocalizedStrings.Get(17, "TorbeTra Document"), mUrl.Extension);
            } else if (mUrl.Extension == "mccot") {
                AddFilterExtension(d, LocalizedStrings.Get(18, "TorbeTra Flare/Blaze Contribution Template"), mUrl.Extension);
            } else if (mUrl.Extension == "mcco") {
                AddFilterExtension(d, LocalizedStrings.Get(19, "TorbeTra Flare/Blaze Contribution"), mUrl.Extension);
            }
            AddFilterAll(d);
            d.FileName = mUrl.Name;
            
            d.FilterIndex = 1;
            
            IUrl def = null;
            
            // Contribution templates use their own dialog key and default to the user's
            // contribution templates folder; all other files share the "Save" key with no default
            // folder.
            String key = "Save";
            
            if (mUrl.HasExtensionIn("mccot")) {
                key = "SaveContributionTemplate";
                def = B3.CoreKit.Url.UserContributionTemplates;
            }
            RestoreNamedFileDialog(d, key, def);
            DialogResult rc = d.ShowDialog(this);
            StoreNamedFileDialog(d, key);
            
            if (rc == DialogResult.OK) {
                IUrl url = new Url(d.FileName);
                
                // The chosen name is forced to the received file's extension, so typing another
                // extension does not change the file type.
                url = url.ToExtension(mUrl.Extension);
                FileSystem.Shared.CopyFile(mOpenUrl, url);
                FileSystem.Shared.SetReadOnly(url, false);
                return url;
            } else {
                return null;
            }
        }
    }
    
    protected override void OnAcceptInput(EventArgs e) {
        base.OnAcceptInput(e);
    }
    
    /// <summary>
    /// Opens the package for writing and sets its info document's return date to now. A missing
    /// file, or a package without an info document, is left untouched.
    /// </summary>
    public static void UpdateReturnedDate(IUrl url) {
        if (!url.DoesFileExist()) {
            return;
        }

        using (IFilePackage zip = FileSystem.Shared.OpenPackage(url)) {
            if (zip.InfoDocument != null) {
                zip.InfoDocument.ReturnDate = DateTime.Now;
                zip.InfoDocument.Save();
            }
        }
    }

    /// <summary>
    /// Swallows every exception, so a copied file that cannot be opened as a package does not stop
    /// the copy flow.
    /// </summary>
    public static void TryUpdateReturnedDate(IUrl url) {
        try {
            UpdateReturnedDate(url);
        } catch {}
    }
    
    protected override void Dispose(bool disposing) {
        if (disposing) {
            if (components != null) {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    
    /// <summary>
    /// Designer layout. All radio buttons share the form as parent, so checking one clears the
    /// others. mCancel is the CancelButton and has DialogResult Cancel.
    /// </summary>
    private void InitializeComponent() {
        this.mOK = new System.Windows.Forms.Button();
        this.mCancel = new System.Windows.Forms.Button();
        this.label3 = new System.Windows.Forms.Label();
        this.mFile = new System.Windows.Forms.TextBox();
        this.mXEdit = new System.Windows.Forms.RadioButton();
        this.mSave = new System.Windows.Forms.RadioButton();
        this.mAdd = new System.Windows.Forms.RadioButton();
        this.label2 = new System.Windows.Forms.Label();
        this.mProject = new System.Windows.Forms.TextBox();
        this.mContribution = new System.Windows.Forms.RadioButton();
        this.mXEditReview = new System.Windows.Forms.RadioButton();
        this.mXEditContribute = new System.Windows.Forms.RadioButton();
        this.SuspendLayout();
        // 
        // mOK
        // 
        this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.mOK.Location = new System.Drawing.Point(249, 300);
        this.mOK.Name = "mOK";
        this.mOK.Size = new System.Drawing.Size(75, 23);
        this.mOK.TabIndex = 5;
        this.mOK.Text = "OK";
        // 
        // mCancel
        // 
        this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.mCancel.Location = new System.Drawing.Point(331, 300);
        this.mCancel.Name = "mCancel";
        this.mCancel.Size = new System.Drawing.Size(75, 23);
        this.mCancel.TabIndex = 6;
        this.mCancel.Text = "Cancel";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(9, 12);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(26, 13);
        this.label3.TabIndex = 2;
        this.label3.Text = "File:";
        // 
        // mFile
        // 
        this.mFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.mFile.Location = new System.Drawing.Point(12, 28);
        this.mFile.Name = "mFile";
        this.mFile.ReadOnly = true;
        this.mFile.Size = new System.Drawing.Size(387, 20);
        this.mFile.TabIndex = 3;
        // 
        // mXEdit
        // 
        this.mXEdit.AutoSize = true;
        this.mXEdit.Location = new System.Drawing.Point(15, 161);
        this.mXEdit.Name = "mXEdit";
        this.mXEdit.Size = new System.Drawing.Size(164, 17);
        this.mXEdit.TabIndex = 8;
        this.mXEdit.TabStop = true;
        this.mXEdit.Text = "Open for review/edit in TorbeTra Contributor";
        this.mXEdit.UseVisualStyleBackColor = true;
        // 
        // mSave
        // 
        this.mSave.AutoSize = true;
        this.mSave.Location = new System.Drawing.Point(15, 211);
        this.mSave.Name = "mSave";
        this.mSave.Size = new System.Drawing.Size(145, 17);
        this.mSave.TabIndex = 9;
        this.mSave.TabStop = true;
        this.mSave.Text = "Save file to other location";
        this.mSave.UseVisualStyleBackColor = true;
        // 
        // mAdd
        // 
        this.mAdd.AutoSize = true;
        this.mAdd.Location = new System.Drawing.Point(15, 234);
        this.mAdd.Name = "mAdd";
        this.mAdd.Size = new System.Drawing.Size(313, 17);
        this.mAdd.TabIndex = 10;
        this.mAdd.TabStop = true;
        this.mAdd.Text = "Add to Returned Topics Folder in corresponding Flare Project";
        this.mAdd.UseVisualStyleBackColor = true;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 62);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(43, 13);
        this.label2.TabIndex = 13;
        this.label2.Text = "Project:";
        // 
        // mProject
        // 
        this.mProject.AcceptsReturn = true;
        this.mProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.mProject.Location = new System.Drawing.Point(12, 78);
        this.mProject.Name = "mProject";
        this.mProject.ReadOnly = true;
        this.mProject.Size = new System.Drawing.Size(387, 20);
        this.mProject.TabIndex = 14;
        // 
        // mContribution
        // 
        this.mContribution.AutoSize = true;
        this.mContribution.Location = new System.Drawing.Point(15, 257);
        this.mContribution.Name = "mContribution";
        this.mContribution.Size = new System.Drawing.Size(255, 17);
        this.mContribution.TabIndex = 15;
        this.mContribution.TabStop = true;
        this.mContribution.Text = "Add to Incoming Flare/Blaze Contributions Folder";
        this.mContribution.UseVisualStyleBackColor = true;
        // 
        // mXEditReview
        // 
        this.mXEditReview.AutoSize = true;
        this.mXEditReview.Location = new System.Drawing.Point(15, 115);
        this.mXEditReview.Name = "mXEditReview";
        this.mXEditReview.Size = new System.Drawing.Size(203, 17);
        this.mXEditReview.TabIndex = 16;
        this.mXEditReview.TabStop = true;
        this.mXEditReview.Text = "Open for review/edit in TorbeTra Contributor";
        this.mXEditReview.UseVisualStyleBackColor = true;
        // 
        // mXEditContribute
        // 
        this.mXEditContribute.AutoSize = true;
        this.mXEditContribute.Location = new System.Drawing.Point(15, 138);
        this.mXEditContribute.Name = "mXEditContribute";
        this.mXEditContribute.Size = new System.Drawing.Size(179, 17);
        this.mXEditContribute.TabIndex = 17;
        this.mXEditContribute.TabStop = true;
        this.mXEditContribute.Text = "Open for edit in TorbeTra Contributor";
        this.mXEditContribute.UseVisualStyleBackColor = true;
        // 
        // OpenWithDialog
        // 
        this.CancelButton = this.mCancel;
        this.ClientSize = new System.Drawing.Size(418, 335);
        this.Controls.Add(this.mXEditContribute);
        this.Controls.Add(this.mXEditReview);
        this.Controls.Add(this.mContribution);
        this.Controls.Add(this.mProject);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.mAdd);
        this.Controls.Add(this.mSave);
        this.Controls.Add(this.mXEdit);
        this.Controls.Add(this.mFile);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.mCancel);
        this.Controls.Add(this.mOK);
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(434, 250);
        this.Name = "OpenWithDialog";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
        this.Text = "Open With...";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}

}
