/*
 * Loads a chromatogram document from a compound file. The Raw_data and Time streams fill RawData,
 * Table fills the peaks table, and Passport fills the passport. Each public Read method opens the
 * file and loads only the parts whose Is...Read flag is still false; any exception is reported as
 * false. Data must be loaded and handed to the peaks table before the table is read, because
 * loading peaks recomputes them from the signal. ReadAll and ReadPeaks keep that order.
 */
using System;
using System.IO;
using System.Text;
using OpenMcdf;

namespace Veltatec.File
{
    public class VeltatecDoc
    {
        public FileInfo File { get; set; }
        
        public PeaksTable Peaks { get; set; }
        public Passport Passport { get; set; }
        public RawData Data { get; set; }
        
        /// <summary>
        /// Each flag is set only after its part loads without error. A failed part can therefore be
        /// retried, and a finished part is not read again.
        /// </summary>
        public bool IsPeaksRead { get; set; } = false;
        public bool IsPassportRead { get; set; } = false;
        public bool IsDataRead { get; set; } = false;

        public bool IsAllRead { get { return IsPeaksRead && IsPassportRead && IsDataRead; } }

        public VeltatecDoc()
        {
            this.Peaks = new PeaksTable();
            this.Passport = new Passport();
            this.Data = new RawData();
        }

        /// <summary>
        /// Конструктор принимающий параметры и создающий запись
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        public VeltatecDoc(string fileName) : this(new FileInfo(fileName))
        {
        }

        /// <summary>
        /// Конструктор принимающий параметры и создающий запись
        /// </summary>
        /// <param name="file">Файл</param>
        public VeltatecDoc(FileInfo file) : this()
        {
            this.File = file;
        }

        /// <summary>
        /// Returns false when the file is missing or any read throws; parts read before the failure
        /// stay loaded and flagged. When everything is already read, the file is not opened.
        /// </summary>
        public bool ReadAll()
        {
            if (!this.File.Exists)
                return false;
            try
            {
                if (!IsPeaksRead || !IsDataRead || !IsPassportRead)
                {
                    using (RootStorage rdr = RootStorage.OpenRead(this.File.FullName))
                    {
                        if (!IsDataRead)
                        {
                            ReadData(rdr);
                        }

                        // Runs even when the data was read earlier, so the table always uses the
                        // current RawData.
                        Peaks.SetData(Data);
                        
                        if (!IsPeaksRead)
                        {
                            ReadPeaks(rdr);
                        }
                        if(!IsPassportRead)
                        {
                            ReadPassport(rdr);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs all three parts. It searches 10-time-unit windows moved by 0.5 and writes the
        /// chosen noise and drift into the passport. If the signal is shorter than one window, the
        /// passed-in values are copied unchanged.
        /// </summary>
        public bool CalculateNoiseDrift(ref NoiseDriftData noiseDriftData)
        {
            if (!IsAllRead)
                return false;
            Data.GetBestNoiseDrift(10.0, 0.5, ref noiseDriftData);
            this.Passport.Noise = noiseDriftData.Noise;
            this.Passport.ZeroDrift = noiseDriftData.Drift;
            return true;
        }

        public bool ReadData()
        {
            if (!this.File.Exists) 
                return false;
            try
            {
                if (!IsDataRead)
                {
                    using (RootStorage rdr = RootStorage.OpenRead(this.File.FullName))
                    {
                        ReadData(rdr);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool ReadPeaks()
        {
            if (!this.File.Exists)
                return false;
            try
            {
                if (!IsPeaksRead)
                {
                    using (RootStorage rdr = RootStorage.OpenRead(this.File.FullName))
                    {
                        // Loading peaks recomputes them from the signal, so the data is read first
                        // if it is missing.
                        if (!IsDataRead)
                        {
                            ReadData(rdr);
                        }
                        Peaks.SetData(Data);
                        ReadPeaks(rdr);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool ReadPassport()
        {
            if (!this.File.Exists) 
                return false;
            try
            {
                if (!IsPassportRead)
                {
                    using (RootStorage passportFile = RootStorage.OpenRead(this.File.FullName))
                    {
                        ReadPassport(passportFile);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IsDataRead is set only after both streams load. If the Time stream fails, the values
        /// stay loaded but the flag stays false, so the next call reads both streams again.
        /// </summary>
        private void ReadData(Storage rootStorage)
        {
            using (Stream stream = rootStorage.OpenStream("Raw_data"))
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default))
            {
                Data.LoadValues(reader);
            }

            using (Stream stream = rootStorage.OpenStream("Time"))
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default))
            {
                Data.LoadTimes(reader);
            }
            IsDataRead = true;
        }

        private void ReadPeaks( Storage rootStorage)
        {
            using (Stream stream = rootStorage.OpenStream("Table"))
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default))
            {
                // Load clears the table first, so reading again replaces the peaks instead of
                // appending to them.
                Peaks.Load(reader);
            }
            IsPeaksRead = true;
        }

        private void ReadPassport(Storage rootStorage)
        {
            using (Stream stream = rootStorage.OpenStream("Passport"))
            using (BinaryReader reader = new BinaryReader(stream, Encoding.Default))
            {

                this.Passport.Read(reader);
            }
            IsPassportRead = true;
        }
    }
}
