// Usings that the files of this part plainly assume (109 files have none at all).
global using System;
global using System.Collections.Generic;
global using System.Linq;
global using System.Reflection;
global using System.Runtime.Serialization;
global using System.Globalization;
