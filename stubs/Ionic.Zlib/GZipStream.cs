// Stand-in for DotNetZip (Ionic.Zlib.GZipStream): hands on to System.IO.Compression; not DotNetZip's code.
// It takes the project's own Ionic.Zlib.CompressionMode (src/Ionic/Zlib/ZlibEnum.cs: Compress = 0, Decompress = 1, the
// opposite numbers of System.IO.Compression's), so it is built into the game's assembly beside that file (see
// src/Assembly-CSharp.csproj) and maps the mode by name.
using System.IO;

namespace Ionic.Zlib
{
	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode)
			: base(stream, mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress)
		{
		}
	}
}
