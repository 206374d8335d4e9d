/*
 * Exit command: AddTo puts an "E&xit" menu item or an "Exit" tool strip button on an editor. Each
 * click goes through Editor.OnCommand with a CommandContext, and Execute closes that editor.
 */
using System;
using System.Windows.Forms;

namespace B3.AppKit {
public class FileExitCommand {
    
    public void AddTo(Editor editor, ToolStripMenuItem menu) {
        menu.DropDownItems.Add(Bind(editor, new ToolStripMenuItem("E&xit")));
    }
    
    public void AddTo(Editor editor, ToolStrip strip) {
        strip.Items.Add(Bind(editor, new ToolStripButton("Exit")));
    }
    
    public void Execute(Editor editor) {
        editor.Close();
    }
    
    private ToolStripItem Bind(Editor editor, ToolStripItem item) {
        item.Click += delegate { editor.OnCommand(new CommandContext(this)); };
        return item;
    }
}
}
