/*
 * Declares the Susi4 native library's initialize and uninitialize entry points, plus its status
 * codes as unsigned constants. Callers compare each returned status with SUSI_STATUS_SUCCESS,
 * which is zero. Every other listed value is a non-success code.
 */
using System.Runtime.InteropServices;

namespace Susi4.APIs
{
    public static class SusiLib
    {
        /// <summary>
        /// The library is resolved by name at the first call, so a missing Susi4 binary throws
        /// DllNotFoundException there rather than at startup.
        /// </summary>
        [DllImport("Susi4")]
        public static extern uint SusiLibInitialize();

        [DllImport("Susi4")]
        public static extern uint SusiLibUninitialize();
    }

    public static class SusiStatus
    {
        /// <summary>
        /// SusiWorker logs these with an X8 format. For example, NOT_FOUND prints as FFFFFBFF.
        /// </summary>
        public const uint SUSI_STATUS_NOT_INITIALIZED       = 0xFFFFFFFF;
        public const uint SUSI_STATUS_INITIALIZED           = 0xFFFFFFFE;
        public const uint SUSI_STATUS_ALLOC_ERROR           = 0xFFFFFFFD;
        public const uint SUSI_STATUS_DRIVER_TIMEOUT        = 0xFFFFFFFC;

        public const uint SUSI_STATUS_INVALID_PARAMETER     = 0xFFFFFEFF;
        public const uint SUSI_STATUS_INVALID_BLOCK_ALIGNMENT = 0xFFFFFEFE;
        public const uint SUSI_STATUS_INVALID_BLOCK_LENGTH  = 0xFFFFFEFD;
        public const uint SUSI_STATUS_INVALID_DIRECTION     = 0xFFFFFEFC;
        public const uint SUSI_STATUS_INVALID_BITMASK       = 0xFFFFFEFB;

        public const uint SUSI_STATUS_RUNNING               = 0xFFFFFEFA;
        public const uint SUSI_STATUS_UNSUPPORTED           = 0xFFFFFCFF;
        public const uint SUSI_STATUS_NOT_FOUND             = 0xFFFFFBFF;
        public const uint SUSI_STATUS_TIMEOUT               = 0xFFFFFBFE;
        public const uint SUSI_STATUS_BUSY_COLLISION        = 0xFFFFFBFD;
        public const uint SUSI_STATUS_READ_ERROR            = 0xFFFFFAFF;
        public const uint SUSI_STATUS_WRITE_ERROR           = 0xFFFFFAFE;
        public const uint SUSI_STATUS_MORE_DATA             = 0xFFFFF9FF;
        public const uint SUSI_STATUS_ERROR                 = 0xFFFFF0FF;
        /// <summary>
        /// The only zero value. SusiWorker treats anything else as failure.
        /// </summary>
        public const uint SUSI_STATUS_SUCCESS               = 0x00000000;

    }
}
