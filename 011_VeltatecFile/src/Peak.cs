/*
 * Holds chromatogram peaks and derives their measurements from the shared RawData signal.
 * PeaksTable.Load reads peak records through Peak.Load and links peaks into groups through their
 * Right and Left indices. UpdatePeaks then gives each group one straight baseline with
 * SetBaseLine. Next, SetProperties computes each peak's time, height, area, half-height width and
 * plate count. Last, SubsArea subtracts the areas of peaks that lie inside another peak's span.
 * Data must be set on the table before Load, because UpdatePeaks reads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Veltatec.File.Extensions;

namespace Veltatec.File
{
    public class Peak
    {
        public enum Edges
        {
            NoEdge = 0x0,
            Front =  0x1,
            Back =  0x2
            ,
            Automark = 0x3,
            AutomarkEndgroup = 0x4
        }
        public enum PeakType
        {
            PtNormal = 0,
            PtRider = 1,
            PtGroup = 2
        }
        public const string DopParIndexes = "Индекс";

        public string Comment { get; set; }
        public double Concent { get; set; }
        public double Time { get; private set; }
        public double Area { get; private set; }
        public double Height { get; private set; }
        public int Number { get; set; }
        public bool Fiducial { get; set; }
        public int Flags { get; set; }
        public bool BeginGroup { get; set; }
        /// <summary>
        /// Index of the previous peak in the same group, or -1. Only PeaksTable.Load sets it,
        /// working back from the other peak's Right.
        /// </summary>
        public int Left { get; set; }
        /// <summary>
        /// Index of the next peak in the same group, or -1 when the peak ends its group or stands
        /// alone.
        /// </summary>
        public int Right { get; set; }
        /// <summary>
        /// Baseline heights at Back and Front. SetBaseLine sets them for grouped peaks;
        /// SetProperties sets them for standalone ones.
        /// </summary>
        public double BackHeight { get; private set; }
        public double FrontHeight { get; private set; }
        public double Front { get; set; }
        public double Back { get; set; }
        public double Width { get { return Back - Front; } }
        public double Width05h { get; set; }
        public double PlatesCount { get; set; }
        public Dictionary<string, string> DopParams { get; set; }
        /// <summary>
        /// Both links start at -1, so a new peak counts as standalone until PeaksTable links it.
        /// </summary>
        public Peak()
        {
            DopParams = new Dictionary<string, string>();
            Left = -1;
            Right = -1;
        }

        public void SetProperties(RawData data)
        {
            double dt = data.Dt;
            int ifront = data.GetIndex(Front), iback = data.GetIndex(Back);
            // Clamps the scan indices to at least 1 and at most Length-2.
            if (iback > data.Values.GetUpperBound(0) - 1)
                iback = data.Values.GetUpperBound(0) - 1;
            if (ifront < 1)
                ifront = 1;
            // The signal interpolated at the exact boundary times. It is used for the partial
            // trapezoids at both ends of the area.
            double valueFront = data.GetValue(Front);
            double valueBack = data.GetValue(Back);

            // A standalone peak takes its baseline ends from the signal itself. A linked peak
            // keeps the shared group baseline set earlier by SetBaseLine.
            if (Left < 0 && Right < 0)
            {
                FrontHeight = valueFront;
                BackHeight = valueBack;
            }

            // When both boundaries fall within one sample step, the result is a degenerate peak
            // centred between them with zero height and area.
            if (iback < ifront)
            {
                Time = (Front + Back) / 2.0;
                Height = 0;
                Area = 0;
                Width05h = (Front - Back) / 2.0;
                PlatesCount = 0;
            }
            else
            {
                Time = 0.0;
                Height = Double.MinValue;
                Area = 0;
                int imax = 0;
                // Height is the largest absolute distance of a sample from the straight baseline
                // between (Front, FrontHeight) and (Back, BackHeight), and Time is that sample's
                // time. Area meanwhile sums the raw samples.
                for (int i = ifront; i <= iback; i++)
                {
                    double time = data.GetTime(i);
                    double r = Math.Abs(data[i] - RawData.Approx(time, Front, Back, FrontHeight, BackHeight));
                    if (Height < r)
                    {
                        imax = i;
                        Time = time;
                        Height = r;
                    }
                    Area += data[i];
                }
                // Trapezoid rule: the sample sum times dt, minus half the two end samples, plus
                // the slivers between Front and the first sample and between the last sample and
                // Back. With dt 1 and samples 2, 4, 2, the core is 8 minus 2, giving 6.
                Area *= dt;
                Area -= dt * (data[ifront] + data[iback]) / 2.0;
                Area += (valueFront + data[ifront]) * (data.GetTime(ifront) - Front) / 2.0;
                Area += (valueBack + data[iback]) * (Back - data.GetTime(iback)) / 2.0;

                int i0Desc = ifront;
                // The half-height threshold line starts at the first sample raised by Height/2 and
                // rises by the end samples' slope per index. i1 is the first sample from the front
                // that reaches the line, and i2 is the last from the back; both scans stop at the
                // maximum.
                double kline = (data[iback] - data[ifront]) / (iback - ifront);
                double yline = data[ifront] + Height / 2.0;
                int i1 = ifront;
                for (; i1 < imax; i1++)
                {
                    if (data[i1] >= (i1 - i0Desc) * kline + yline)
                        break;
                }

                int i2 = iback;

                while (i2 > imax)
                {
                    if (data[i2] >= (i2 - i0Desc) * kline + yline)
                        break;
                    i2--;
                }

                // Counts samples inclusively, so i1 = 10 and i2 = 14 with dt 0.5 give a width of
                // 2.5.
                Width05h = (i2 - i1 + 1) * dt;
            }
            // Removes the trapezoid under the baseline, leaving only the area above it. This also
            // runs for degenerate peaks.
            Area -= (FrontHeight + BackHeight) * (Back - Front) / 2.0;

            //вычисление числа т.т.
            if (Area > 0)
                PlatesCount = 2.0 * 3.1415926 * Math.Pow(Time * Height / Area, 2);
            else
                PlatesCount = 0.0;
        }


        /// <summary>
        /// Subtracts the area of a nested peak and recomputes the plate count
        /// 2π(Time·Height/Area)². For example, Time 10, Height 5 and Area 25 give 8π, about 25.1.
        /// An area that is not positive gives 0.
        /// </summary>
        public void SubsArea(double a1)
        {
            Area -= a1;
            //вычисление числа т.т.
            if (Area > 0)
                PlatesCount = 2.0 * 3.1415926 * Math.Pow(Time * Height / Area, 2);
            else
                PlatesCount = 0.0;
        }

        /// <summary>
        /// Puts the baseline ends on the line through the signal at t1 and t2. For example, a
        /// signal of 10 at t1 = 1 and 20 at t2 = 3 gives a height of 15 at Front = 2.
        /// </summary>
        public void SetBaseLine(double t1, double t2, RawData data)
        {
            var x1 = data.GetValue(t1);
            var x2 = data.GetValue(t2);
            FrontHeight = RawData.Approx(Front, t1, t2, x1, x2);
            BackHeight = RawData.Approx(Back, t1, t2, x1, x2);
        }

        public void Load(BinaryReader reader, int ver, int number = -1)
        {
            Number = number;
            if (ver == 0)
            {
                // Version 0 is a fixed 112-byte record: three doubles (Back before Front), a
                // 32-byte comment, Right, 48 reserved bytes and a final int. This size is why
                // PeaksTable divides the stream length by 112.
                Back = reader.ReadDouble();
                Front = reader.ReadDouble();
                Concent = reader.ReadDouble();
                Comment = Encoding.Default.GetString(reader.ReadBytes(32));
                Right = reader.ReadInt32();
                // reserved
                reader.ReadBytes(48);
                reader.ReadInt32();
                Left = -1;
                Fiducial = false;
            }
            else
            {
                Front = reader.ReadDouble();
                Back = reader.ReadDouble();
                Concent = reader.ReadDouble();
                // Later versions store the comment as a length-prefixed string. From version 2 on,
                // a fiducial flag follows as a nonzero int.
                Comment = reader.ReadCString();
                Right = reader.ReadInt32();
                if (ver >= 2)
                    Fiducial = reader.ReadInt32() != 0;
            }
            // Below version 3 this reads nothing, so old records keep an empty dictionary.
            DopParams.Load(reader, ver);
        }

        public class PeakBuff
        {
            protected enum CommAnonym
            {
                CommLength = 32
            };

            public double Back { get; set; }
            public double Concent;
            public double Front { get; set; }
            public byte[] Comment = new byte[32];
            public int Right;
            public byte[] Reserved = new byte[48];
        }
    }


    public class PeaksTable: List<Peak>
    {
        public enum SignatureAnonym : uint
        {
            Signature1 = 0x125FFE11,
            Signature2 = 0xA2D28C45
        };
        public enum VersionAnonym
        {
            Version = 4
        };
        public enum FindType
        {
            FtBegin = 0,
            FtFront = 1,
            FtPlato = 2,
            FtBack = 3
        }
        public class CompEvent
        {
            public int EventNum;
            public double EventParam;
            public double EventStart;
        };

        public const double PointsPerPeak = 15.0;
        public List<double> Maximas;

        //*********переменные********
        public int NPeakStart, NGroupStart, MFindType;

        public double MPeakThresh, MGroupThresh, MAssim, MMinHeight,
            MMinArea, MMinTime, MMinWidth, MNoise, MRiderHeight;

        public Dictionary<string, string> CommonDopParams;
        public Dictionary<int, CompEvent> EList;

        /// <summary>
        /// The signal read by UpdatePeaks. VeltatecDoc replaces it through SetData before calling
        /// Load.
        /// </summary>
        public RawData Data = new RawData();

        public PeaksTable()
        {
            CommonDopParams = new Dictionary<string, string>();
            this.NPeakStart = this.NGroupStart = -1;
            MPeakThresh = MGroupThresh = 0;
            MMinHeight = MMinArea = MMinTime = MMinWidth = 0;
            MAssim = 1;
            MFindType = 0;
            MNoise = 0;
        }
        /// <summary>
        /// Either two signature words, a version no greater than 4, a count, the records and a
        /// common parameter dictionary; or, without the signatures, a bare run of 112-byte version
        /// 0 records. Streams shorter than 8 bytes leave the table empty.
        /// </summary>
        public void Load(BinaryReader reader)
        {
            Clear();
            if (reader.BaseStream.Length < 2 * sizeof(uint))
                return;
            int ver = 0;
            uint Signature1 = reader.ReadUInt32();
            uint Signature2 = reader.ReadUInt32();

            bool newversion = (Signature1 == 0x125FFE11 && Signature2 == 0xA2D28C45);

            if (!newversion)
            {
                // Without the signatures, the first bytes already belong to a record, so reading
                // restarts at the beginning.
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
            }

            long count;
            if (newversion)
            {
                ver = reader.ReadInt32();
                if (ver > (int)PeaksTable.VersionAnonym.Version)
                    throw new Exception("Version is bad");
                count = reader.ReadInt32();
            }
            else
            {
                // For example, a 560-byte stream holds 5 old records; leftover bytes are ignored.
                count = reader.BaseStream.Length / (112);
            }

            for (int i = 0; i < count; i++)
            {
                var peak = new Peak();
                peak.Load(reader, ver, i);
                Add(peak);
            }
            CommonDopParams.Load(reader, ver);
            // Turns the forward Right links into back links. If peak 2 has Right 3, peak 3 gets
            // Left 2. A Right that points outside the table is reset to -1.
            for (int i = 0; i < count; i++)
            {
                int Right = this[i].Right;
                if (Right >= 0 && Right < count)
                    this[Right].Left = i;
                else
                    this[i].Right = -1;
            }
            UpdatePeaks();
        }

        public void SetData( RawData data)
        {
            this.Data = data;
        }

        public void UpdatePeaks()
        {
            for (int i = 0; i < this.Count; ++i)
            {
                // Only a group's first peak has Right set and Left unset. From it, the walk
                // follows Right to the last peak. Every member then gets one baseline from the
                // first peak's Front to the last peak's Back.
                if (this[i].Right >= 0 && this[i].Left < 0)
                {
                    int last = this[i].Right;
                    for (int j = last; (j = this[j].Right) >= 0; last = j) ;
                    double t1 = this[i].Front, t2 = this[last].Back;
                    for (int j = i;; )
                    {
                        this[j].SetBaseLine(t1, t2, this.Data);
                        int n = this[j].Right;
                        if (n < 0)
                            break;
                        j = n;
                    }
                }
            }
            // Runs after the baselines, because SetProperties keeps the heights set there for
            // linked peaks.
            for (int i = 0; i < this.Count; ++i)
                this[i].SetProperties(this.Data);
            // For every ordered pair of peaks, a peak whose span lies within another's has its
            // area subtracted from the enclosing peak.
            for (int i = 0; i < this.Count; ++i)
            {
                double f1 = this[i].Front;
                double f2 = this[i].Back;
                for (int j = 0; j < this.Count; ++j)
                    if (i != j)
                    {
                        double s1 = this[j].Front;
                        double s2 = this[j].Back;
                        if (s1 >= f1 && s2 <= f2)
                            this[i].SubsArea(this[j].Area);
                    }
            }
        }
    }
}
