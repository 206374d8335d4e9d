using System;
using System.Drawing;
using System.Windows.Forms;

using B3.CoreKit;

namespace B3.AppKit {
public class ExternalImageManager {
    
    // The small icon that the system shows for the file.
    public Icon LoadSystemSmallIcon(IUrl url) {
        // The extracted icon is disposed; the resized copy returned belongs to the caller.
        using (Icon icon = Icon.ExtractAssociatedIcon(url.ToFileSystemPath())) {
            return new Icon(icon, SystemInformation.SmallIconSize);
        }
    }
}
}
