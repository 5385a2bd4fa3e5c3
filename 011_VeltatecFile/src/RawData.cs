/*
 * Holds a uniformly sampled signal as a start time T0, a step Dt and a value array. It provides
 * interpolation, trapezoid areas, and noise and drift estimates. LoadValues and LoadTimes fill it
 * from two streams, and GetIndex, GetTime, GetValue and Approx convert between times and samples.
 * For noise, GetBestNoiseDrift and GetCenterNoise choose windows and GetSliceNoise copies each one
 * via Slice. GetNoise then compares the copy with its FilterLowpass1d moving average and its
 * GetLinearRegression slope.
 */
using System;
using System.IO;
using System.Linq;

namespace Veltatec.File
{
    /// <summary>
    /// Result for one window: the largest deviation from the smoothed signal, the absolute slope
    /// scaled by 60, and the window's start and end times.
    /// </summary>
    public struct NoiseDriftData
    {
        public double Noise;
        public double Drift;
        public double T1;
        public double T2;
    }

    public class RawData
    {
        public double T0 { get; set; }
        public double Dt { get; set; }
        public double[] Values;

        /// <summary>
        /// Approx treats time steps closer than this as equal.
        /// </summary>
        private const double Tolerance = 1e-10;

        public RawData( )
        {
            T0 = 0.0;
            Dt = 1.0;
        }

        /// <summary>
        /// Least-squares line value = k·time + b. For example, times 0, 1, 2 with values 1, 3, 5
        /// give d = 6, k = 2 and b = 1. Empty or degenerate input gives k = b = 0, and a single
        /// sample gives a line through the origin.
        /// </summary>
        public void GetLinearRegression(out double k, out double b)
        {
            double eps = 1e-100;
            if (this.Values.Length == 0)
            {
                k = b = 0; return;
            }
    
            double sx = 0, sy = 0, sxx = 0, sxy = 0;
            for (int i = 0; i < Values.Length; ++i)
            {
                double x = GetTime(i);
                double y = this[i];
                sx += x;
                sy += y;
                sxy += x * y;
                sxx += x * x;
            }
            if (Values.Length == 1)
            {
                k = Math.Abs(sx) < eps ? 0 : sy / sx;
                b = 0; return;
            }
            double d = Values.Length * sxx - sx * sx;
            if (Math.Abs(d) < eps)
            {
                k = b = 0; return;
            }
            k = (Values.Length * sxy - sx * sy) / d;
            b = (sy - k * sx) / Values.Length;
        }

        /// <summary>
        /// Moving average over 2·range+1 samples, with the edges padded by repeating the first and
        /// last sample. Nothing is written unless the window is shorter than n. For example, range
        /// 1 and src 3, 6, 9, 12 give dst 4, 6, 9, 11.
        /// </summary>
        public void FilterLowpass1d(ref double[] dst, ref double[] src, int n, int range)
        {
            int j;
            int sum_width = 2 * range + 1;
            if (sum_width >= n)
                return;
    
            int n1 = n - 1;

            // подсчитаем сумму первых range отсчетов
            double new_sum = 0;
            for (j = 0; j < range; j++)
            {
                new_sum += src[j];
            }

            // вычислим усредненные отсчеты первого экрана
            new_sum += (range + 1) * src[0];
            for (j = 0; j <= range; j++)
            {
                new_sum += src[j + range] - src[0];
                dst[j] = new_sum / sum_width;
            }

            // основной цикл усреднения
            for (j = range + 1; j < n - range; j++)
            {
                // Slides the window by one sample: adds the entering value and drops the leaving
                // one.
                new_sum += src[j + range] - src[j - range - 1];
                dst[j] = new_sum / sum_width;
            }

            // вычислим усредненные отсчеты последнего экрана
            for (j = n - range; j < n; j++)
            {
                // Past the end, the entering value is the last sample.
                new_sum += src[n1] - src[j - range - 1];
                dst[j] = new_sum / sum_width;
            }
        }

        /// <summary>
        /// Scans windows of the given time length, moved along by step. It keeps up to 100 windows
        /// with the lowest drift and returns the one among them with the lowest noise. For example,
        /// Dt 0.5, window 10 and step 0.5 give 20-sample windows one sample apart, so 100 samples
        /// yield 81 windows. A series shorter than one window leaves noiseDriftData unchanged.
        /// </summary>
        public void GetBestNoiseDrift(double window, double step,
            ref NoiseDriftData noiseDriftData )
        {
            int sw = (int)Math.Floor(window / Dt);
            int ss = Math.Max(1, (int)Math.Floor(step / Dt));
            int i;
            int x = 0;

            if (Values.Length < sw)
                return;

            var list = new NoiseDriftData[(Values.Length - sw) / ss + 1];
            for (i = 0; i < list.Length; ++i)
            {
                var slice = new NoiseDriftData
                {
                    T1 = GetTime(x),
                    T2 = GetTime(x + sw)
                };
                GetSliceNoise(x, sw, out slice.Noise, out slice.Drift);
                list[i] = slice;
                x += ss;
            }
            // Starting at MaxValue lets the first candidate win.
            noiseDriftData.Noise = double.MaxValue;
            foreach (var slice in list.OrderBy(s => s.Drift).Take(100))
            {
                if (slice.Noise < noiseDriftData.Noise)
                    noiseDriftData = slice;
            }
        }

        public void GetCenterNoise(out double noise, out double drift, out double t1, out double t2)
        {
            noise = drift = t1 = t2 = 0;

            // A window of 10 time units centred in the series. Shorter series leave all outputs at
            // zero.
            int sw = (int)Math.Floor(10.0 / Dt);
            if (Values.Length < sw + 2)
                return;
            int x = (int)Math.Floor(Values.Length / 2.0 - sw / 2);
            if (x < 0)
                x = 0;
            t1 = GetTime(x);
            t2 = GetTime(x + sw);

            GetSliceNoise(x, sw, out noise, out drift);
        }

        public void GetSliceNoise(int start, int len, out double noise, out double drift)
        {
            RawData temp = new RawData();
            Slice(start, len, ref temp);
            temp.GetNoise(out noise, out drift);
        }

        public void GetNoise(out double noise, out double drift)
        {
            noise = drift = 0;

            // The smoothing half-width is one sixth of a time unit, counted in samples. A series
            // that cannot hold one full window gives zero noise and drift.
            int smooth_width = (int) Math.Floor( (1.0 / 6.0) / Dt);
            if (Values.Length <= (2 * smooth_width + 1))
                return;

            double[] smoothed = new double[this.Values.Length];

            FilterLowpass1d(ref smoothed, ref this.Values, this.Values.Length, smooth_width);

            double k, b;
            GetLinearRegression(out k, out b);

            // A zero regression also covers the empty and degenerate cases.
            if (k == 0 && b == 0)
                return;

            // Noise is the largest absolute gap between the raw and smoothed samples.
            drift = Math.Abs(k* 60);
            for (int i = 0; i < this.Values.Length; ++i)
            {
                double y = this[i] - smoothed[i];
                if (Math.Abs(y) > noise)
                    noise = Math.Abs(y);
            }
        }

        /// <summary>
        /// Trapezoid integral between two times given in either order, with indices clamped to the
        /// array. For example, samples 2, 4, 2 give (8 − 2)·Dt.
        /// </summary>
        public double GetArea(double time1, double time2)
        {
            if (time2 < time1)
            {
                double d = time1;
                time1 = time2;
                time2 = d;
            }
            var i1 = GetIndex(time1);
            var i2 = GetIndex(time2);

            var len = Values.Length;
            if (i1 < 0)
                i1 = 0;
            if (i2 >= len)
                i2 = len - 1;
            double area = 0;
            for (int i = i1; i <= i2; ++i)
                area += Values[i];
            area -= (this.Values[i1] + this.Values[i2]) / 2;
            return area * this.Dt;
    }

        public double GetTime(int index)
        {
            return T0 + Dt * index;
        }

        /// <summary>
        /// Floors, so a time between two samples maps to the earlier one. The result can fall
        /// outside the array.
        /// </summary>
        public int GetIndex(double time)
        {
            return (int)Math.Floor((time - T0) / Dt);
        }

        /// <summary>
        /// Interpolates linearly between neighbouring samples. Outside the range it extrapolates
        /// from the first two or the last two samples, so it needs at least two.
        /// </summary>
        public double GetValue(double time)
        {
            int i = GetIndex(time);
            if (i < 0)
            {
                return Approx(time,
                    // ReSharper disable once ArrangeThisQualifier
                    this.GetTime(0),
                    // ReSharper disable once ArrangeThisQualifier
                    this.GetTime(1),
                    // ReSharper disable once ArrangeThisQualifier
                    this[0],
                    // ReSharper disable once ArrangeThisQualifier
                    this[1]);
            }

            if (i >= Values.GetUpperBound(0))
            {
                return Approx(time,
                    // ReSharper disable once ArrangeThisQualifier
                    this.GetTime(Values.GetUpperBound(0) - 1),
                    // ReSharper disable once ArrangeThisQualifier
                    this.GetTime(Values.GetUpperBound(0)),
                    // ReSharper disable once ArrangeThisQualifier
                    this[Values.GetUpperBound(0) - 1],
                    // ReSharper disable once ArrangeThisQualifier
                    this[Values.GetUpperBound(0)]);
            }
            return Approx(time, GetTime(i), GetTime(i + 1), this[i], this[i+1]);
        }

        public double this[int index]
        {
            get { return Values[index]; }
            set { Values[index] = value; }
        }

        /// <summary>
        /// Value at t on the line through (t1, y1) and (t2, y2); for example, Approx(1.5, 1, 2, 10,
        /// 20) is 15. When t1 and t2 are nearly equal, it returns y1 instead of dividing by almost
        /// zero.
        /// </summary>
        public static double Approx(double t, double t1, double t2, double y1, double y2)
        {
            if (Math.Abs(t2 - t1) < Tolerance)
                return y1;
            return y1 + (t - t1) * (y2 - y1) / (t2 - t1);
        }

        /// <summary>
        /// Treats the stream as 4-byte floats. Trailing bytes too short for a float are not read.
        /// </summary>
        public void LoadValues(BinaryReader reader)
        {
            var n = reader.BaseStream.Length / sizeof(Single);
            Values = new double[n];
            for (int i = 0; i < n; ++i)
                Values[i] = reader.ReadSingle();
        }

        /// <summary>
        /// Reads only the first two times, as T0 and the step; times 2.0 and 2.5 give T0 2 and Dt
        /// 0.5. Streams under 12 bytes get the defaults 0 and 1.
        /// </summary>
        public void LoadTimes(BinaryReader reader)
        {
            if (reader.BaseStream.Length < 3 * sizeof(Single))
            {
                T0 = 0;
                Dt = 1;
                return;
            }
            T0 = reader.ReadSingle();
            Dt = reader.ReadSingle() - T0;
        }

        /// <summary>
        /// Copies len samples from start, keeping Dt and setting T0 to the slice's start time.
        /// Samples past the end stay zero.
        /// </summary>
        public void Slice(int start, int len, ref RawData rawData)
        {
            rawData.Dt = Dt;
            rawData.T0 = GetTime(start);
            rawData.Values = new double[len];
            var stop = start + len;
            if (stop > Values.Length)
                stop = Values.Length;

            for (int i = start; i < stop; ++i)
            {
                rawData[i - start] = Values[i];
            }
        }
    }
}
