/*
 * Holds one process-wide ExternalImageManager, reached through the static Shared instance that is
 * created with the class.
 */
using System;

namespace B3.AppKit {
public class ApplicationResources {
    
    private static ApplicationResources mShared = new ApplicationResources();
    private ExternalImageManager mExternalImageManager = new ExternalImageManager();
    
    public static ApplicationResources Shared {
        get { return mShared; }
    }
    
    public ExternalImageManager ExternalImageManager {
        get { return mExternalImageManager; }
    }
}
}
