/*
 * Fixed-layout record of a device number and exactly 112 floats, for unmanaged marshalling.
 */
using System.Runtime.InteropServices;

namespace Veltatec.Link
{
    public struct VeltatecGaseData
    {
        public int deviceNumber;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 112)]
        public float[] Data;
    }
}
