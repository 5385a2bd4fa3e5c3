/*
 * Holds one reading, a GazeRezhim mode plus six float values, and renders it as one bracketed line
 * of labelled fields.
 */
using System;
using System.Net.Sockets;

namespace Veltatec.Device
{
    public struct GaseData
    {
        public GazeRezhim Mode;
        public float Set;
        public float Measured;
        public float Consumption;
        public float FlapVoltage;
        public float PressureIn;
        public float PressureOut;
        public override string ToString()
        {
            // Each float prints with three decimals using the current culture's number format, and
            // Mode prints through its own ToString.
            return String.Format("[Режим={0} Задано={1:F3} Изм={2:F3} Q={3:F3} Vкл={4:F3} Pвх={5:F3} Pвых={6:F3}]", Mode, Set, Measured, Consumption, FlapVoltage, PressureIn, PressureOut);
        }
    }
}
