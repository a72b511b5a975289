using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IStreamBuffer : IDisposable
{
	Stream BaseStream();
	long Position();
	void SetPosition(long position);
	int ReadByte1();
	int ReadByte2();
	int ReadWord();
	int ReadDoubleWord();
	void Skip(int count);
}
