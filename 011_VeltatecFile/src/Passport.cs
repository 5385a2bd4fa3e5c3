using System;
using System.IO;
using Veltatec.File.Extensions;

namespace Veltatec.File
{
    /// <summary>
    /// Sample passport read from the "Passport" stream of a document.
    /// </summary>
    public class Passport
    {
        /// <summary>
        /// Подпись пасспорта файла
        /// </summary>
        private const uint Signature = 0xE04561CC;

        /// <summary>
        /// Версия пасспорта исходных данных
        /// </summary>
        private const uint Version = 3;

        #region Свойства
        /// <summary>
        /// Номер пробы
        /// </summary>
        public string Sample1 { get; set; }
        /// <summary>
        /// Доп. параметры
        /// </summary>
        public string DopParameters { get; set; }
        /// <summary>
        /// Номер партии
        /// </summary>
        public string Queue { get; set; }
        /// <summary>
        /// Детектор
        /// </summary>
        public string Detector { get; set; }
        /// <summary>
        /// Метод
        /// </summary>
        public string Method { get; set; }
        /// <summary>
        /// Элюент
        /// </summary>
        public string Eluent { get; set; }
        /// <summary>
        /// Реагент
        /// </summary>
        public string Reagent { get; set; }
        /// <summary>
        /// Аналитик
        /// </summary>
        public string Operator { get; set; }
        public string ChrmName { get; set; }
        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Место нахождения
        /// </summary>
        public string Place { get; set; }
        /// <summary>
        /// Колонка
        /// </summary>
        public string Column { get; set; }
        /// <summary>
        /// Номер в серии
        /// </summary>
        public int NumInSeria { get; set; }
        /// <summary>
        /// Градуировка
        /// </summary>
        public int Graduation { get; set; }
        /// <summary>
        /// Пробирка
        /// </summary>
        public int Viala { get; set; }
        /// <summary>
        /// Номер колонки
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Номер свидетельства
        /// </summary>
        public int Annamber { get; set; }
        /// <summary>
        /// Объем дозирования
        /// </summary>
        public double Volume { get; set; }
        /// <summary>
        /// Разведение
        /// </summary>
        public double Dilution { get; set; }
        /// <summary>
        /// Норма
        /// </summary>
        public double Norm { get; set; }
        /// <summary>
        /// Продолжительность
        /// </summary>
        public double Duration { get; set; }
        /// <summary>
        /// Размер
        /// </summary>
        public double Size { get; set; }
        /// <summary>
        /// Диаметр
        /// </summary>
        public double Diamiter { get; set; }
        /// <summary>
        /// Длина
        /// </summary>
        public double Length { get; set; }
        /// <summary>
        /// Время
        /// </summary>
        public double Time { get; set; }
        /// <summary>
        /// Расход элюента
        /// </summary>
        public double EluentFlow { get; set; }
        /// <summary>
        /// Температура элюента
        /// </summary>
        public double EluentTemperature { get; set; }
        /// <summary>
        /// Давление элюента
        /// </summary>
        public double EluentPressuer { get; set; }
        /// <summary>
        /// Расход реагента
        /// </summary>
        public double ReagentFlow { get; set; }
        /// <summary>
        /// Температура реагента
        /// </summary>
        public double ReagentTemperature { get; set; }
        /// <summary>
        /// Давление реагента
        /// </summary>
        public double ReagentPressuer { get; set; }
        /// <summary>
        /// Станция
        /// </summary>
        public string Station { get; set; }
        /// <summary>
        /// Шумы
        /// </summary>
        public double Noise { get; set; }
        /// <summary>
        /// Дрейф нуля на минуту
        /// </summary>
        public double ZeroDrift { get; set; }
        /// <summary>
        /// Дата хроматограммы
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Дата аттестации
        /// </summary>
        public DateTime AnDate { get; set; }
        /// <summary>
        /// Комментарий
        /// </summary>
        public string Comment { get; set; }
        #endregion



        /// <summary>
        /// Fields are read in stream order, so moving, adding or dropping a read shifts every later
        /// field. Throws on a wrong signature or a version newer than Version; older versions are
        /// accepted. Fields missing from older versions keep their previous values.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            uint signature = reader.ReadUInt32();
            uint version = reader.ReadUInt32();
            if (signature != Signature || version > Version)
            {
                throw new Exception(
                    string.Format("Signature or version is bad (signature={0:X}, version={1})",
                        signature,
                        version));
            }
            Sample1 = reader.ReadCString();
            DopParameters = reader.ReadCString();
            Volume = reader.ReadDouble();
            Dilution = reader.ReadDouble();
            Norm = reader.ReadDouble();
            // Dates are stored as unsigned seconds since the Unix epoch in UTC and exposed in
            // local time. A stored 86400 gives exactly one day after the epoch.
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            date = date.AddSeconds(reader.ReadUInt32());
            Date = date.ToLocalTime();
            Place = reader.ReadCString();
            Method = reader.ReadCString();
            Duration = reader.ReadDouble();
            Viala = reader.ReadInt32();
            NumInSeria = reader.ReadInt32();
            Graduation = reader.ReadInt32();
            Operator = reader.ReadCString();
            Detector = reader.ReadCString();
            Column = reader.ReadCString();
            Number = reader.ReadInt32();
            Size = reader.ReadDouble();
            Diamiter = reader.ReadDouble();
            Length = reader.ReadDouble();
            Time = reader.ReadDouble();
            Eluent = reader.ReadCString();
            EluentFlow = reader.ReadDouble();
            EluentPressuer = reader.ReadDouble();
            EluentTemperature = reader.ReadDouble();
            Reagent = reader.ReadCString();
            ReagentFlow = reader.ReadDouble();
            ReagentPressuer = reader.ReadDouble();
            ReagentTemperature = reader.ReadDouble();
            // Same epoch conversion as for Date.
            date= new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            date = date.AddSeconds(reader.ReadUInt32());
            AnDate = date.ToLocalTime();
            Annamber = reader.ReadInt32();
            Queue = reader.ReadCString();
            Comment = reader.ReadCString();
            // Station exists only from version 2.
            if (version >= 2)
            {
                Station = reader.ReadCString();
            }
            // Noise and ZeroDrift exist only from version 3. For any version,
            // VeltatecDoc.CalculateNoiseDrift overwrites them.
            if (version >= 3)
            {
                Noise = reader.ReadDouble();
                ZeroDrift = reader.ReadDouble();
            }
        }
    }
}
