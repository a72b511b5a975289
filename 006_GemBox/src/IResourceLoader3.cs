using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal interface IResourceLoader3
{
	byte[] ReadResource(string name);
}
