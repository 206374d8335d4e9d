/*
 * Editor whose client area is one multiline, vertically scrolling text box. ReadOnly reads and
 * writes that box's flag, while TestFolders and the two patterns are plain stored values.
 */
using System;
using System.Windows.Forms;

using B3;

namespace B3.AppKit {
public abstract class SimpleTextEditor : Editor {
    
    private TextBox mTextBox = new TextBox();
    private StringList mTestFolders;
    private String mTestFolderPattern;
    private String mTestFilePattern;
    
    protected SimpleTextEditor() {
        mTextBox.Multiline = true;
        mTextBox.ScrollBars = ScrollBars.Vertical;
        mTextBox.Dock = DockStyle.Fill;
        // Added in the constructor, before Init adds the strips, so docking places them above it
        // and the box fills the rest.
        Controls.Add(mTextBox);
    }
    
    public TextBox TextBox {
        get { return mTextBox; }
    }
    
    public bool ReadOnly {
        get { return mTextBox.ReadOnly; }
        set { mTextBox.ReadOnly = value; }
    }
    
    public StringList TestFolders {
        get { return mTestFolders; }
        set { mTestFolders = value; }
    }
    
    public String TestFolderPattern {
        get { return mTestFolderPattern; }
        set { mTestFolderPattern = value; }
    }
    
    public String TestFilePattern {
        get { return mTestFilePattern; }
        set { mTestFilePattern = value; }
    }
}
}
