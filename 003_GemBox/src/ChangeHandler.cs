using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal delegate void ChangeHandler(object sender, DataChangedEventArgs e);
