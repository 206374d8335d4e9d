using System;

using B3;

namespace B3.CoreKit {
// No translation tables ship, so every string is the text its caller gives.
public abstract class StringManager {
    
    public static String Get(Type type, int id, String s) {
        // type, id and langs are ignored; s comes back unchanged.
        return s;
    }
    
    public static String Get(StringList langs, Type type, int id, String s) {
        return s;
    }
    
    public static String GetSL(Type type, int id, String s) {
        return s;
    }
    
    protected StringManager() {
    }
}
}
