/*
 * Declares the option enums and numeric constants for the Ionic.Zlib compression code: flush
 * modes, compression levels and strategies, compress or decompress mode, and internal block-state,
 * deflate-flavor and stream-format tags. Result codes follow zlib's convention of zero for
 * success, positive values for stream end or a needed dictionary, and negative values for errors.
 */
namespace Ionic.Zlib
{
    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish,
    }

    public enum CompressionLevel
    {
        /// <summary>
        /// Each LevelN aliases a named level, so None equals Level0, BestSpeed Level1, Default
        /// Level6 and BestCompression Level9.
        /// </summary>
        None        =  0,
        Level0      =  0,
        BestSpeed   =  1,
        Level1      =  1,
        Level2      =  2,
        Level3      =  3,
        Level4      =  4,
        Level5      =  5,
        Default     =  6,
        Level6      =  6,
        Level7      =  7,
        Level8      =  8,
        BestCompression = 9,
        Level9          =9
    }

    public enum CompressionStrategy
    {
        Default         =  0,
        Filtered        =  1,
        HuffmanOnly     =  2,
    }

    public static class ZlibConstants
    {
        public const int WindowBitsMax = 15; // 32K LZ77 window
        public const int WindowBitsDefault = 15;

        public const int Z_OK            =  0;
        public const int Z_STREAM_END    =  1;
        public const int Z_NEED_DICT     =  2;
        public const int Z_STREAM_ERROR  = -2;
        public const int Z_DATA_ERROR    = -3;
        public const int Z_BUF_ERROR     = -5;

        public const int WorkingBufferSizeDefault = 16384;
        public const int WorkingBufferSizeMin = 1024;
    }

    public enum CompressionMode
    {
        Compress= 0,
        Decompress = 1,
    }

    enum BlockState
    {
        NeedMore      = 0,         // block not completed, need more input or more output
        BlockDone     = 1,         // block flush performed
        FinishStarted = 2,         // finish started, need only more output at next deflate
        FinishDone    = 3          // finish done, accept no more input or output
    }

    enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// The stream flavors use the distinct values 1950 to 1952 rather than starting at 0.
    /// </summary>
    enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

}
