/*
 * Holds the last exception of a dialog's work, for UA.ReportLastException to show.
 */
using System;

namespace B3.AppKit {
public class ExecContext {
    
    private Exception mLastException;
    
    public Exception LastException {
        get { return mLastException; }
        set { mLastException = value; }
    }
}
}
