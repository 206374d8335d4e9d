using System;

using Microsoft.Win32;

namespace B3.CoreKit {
public static class Registry {
    
    // An installed TorbeTra application's program file, or null when it is not installed.
    public static IUrl GetTorbeTraApplicationPath(String app) {
        // Null when the key is missing or its Path value is absent or empty.
        using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TorbeTra\" + app)) {
            String path = key == null ? null : key.GetValue("Path") as String;
            
            return String.IsNullOrEmpty(path) ? null : new Url(path);
        }
    }
}
}
