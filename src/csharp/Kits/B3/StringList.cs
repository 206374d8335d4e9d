/*
 * A List<String> under its own name, adding no members.
 */
using System;
using System.Collections.Generic;

namespace B3 {
public class StringList : List<String> {
}
}
