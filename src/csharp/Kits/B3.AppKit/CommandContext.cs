/*
 * Carries the FileExitCommand that Editor.OnCommand receives from a click and executes.
 */
using System;

namespace B3.AppKit {
public class CommandContext {
    
    private FileExitCommand mCommand;
    
    public CommandContext(FileExitCommand command) {
        mCommand = command;
    }
    
    public FileExitCommand Command {
        get { return mCommand; }
    }
}
}
