/*
 * Fixed English captions for the OK and Cancel buttons of dialogs.
 */
using System;

namespace B3.AppKit {
public static class SharedStrings {
    
    public static String DialogOK {
        get { return "OK"; }
    }
    
    public static String DialogCancel {
        get { return "Cancel"; }
    }
}
}
