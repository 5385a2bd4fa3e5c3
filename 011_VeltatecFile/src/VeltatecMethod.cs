using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Veltatec.File.Extensions;

namespace Veltatec.File
{
    /// <summary>
    /// Reader for chromatograph method files.
    /// </summary>
    public static class VeltatecMethod
    {
        /// <summary>
        /// Извлекает названия и времена выхода компонентов из файла метода хроматографа (,met)
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns></returns>
        public static List<KeyValuePair<string, double>> GetComponentTimes(string fileName)
        {
            // Any exception, such as a truncated file or bad lengths, yields an empty list instead
            // of propagating.
            try
            {
                List<KeyValuePair<string, double>> result = null;

                // сигнатура и версия
                using (var stream = System.IO.File.OpenRead(fileName))
                {
                    // The code page applies only to the reader's own char methods. ReadCString is
                    // called without an encoding, so single-byte strings decode with
                    // Encoding.Default.
                    using (var reader = new BinaryReader(stream, Encoding.GetEncoding(1251)))
                    {
                        int signature = reader.ReadInt32();
                        int version = reader.ReadInt32();
                        // A wrong signature, or a version outside 82..87, gives an empty list
                        // without reading further.
                        if (signature != 0x5C394583) // Signature
                            return new List<KeyValuePair<string, double>>();
                        if ((version < 82) || (version > 87)) // Version
                            return new List<KeyValuePair<string, double>>();

                        // Every field is read in file order even when discarded, because the file
                        // records no offsets. Skipping or resizing a read misaligns everything
                        // after it.
                        string name = reader.ReadCString();
                        /*string analysisMethod = */reader.ReadCString();
                        /*double sampleWeight = */reader.ReadSingle();
                        /*double sampleDilution = */reader.ReadSingle();
                        /*int length = */reader.ReadInt32(); // строка запаха не используется
                        /*int hotTime = */reader.ReadInt32();
                        /*string excuteProgram = */reader.ReadCString();
                        /*int excuteProgramVersion = */reader.ReadInt32();
                        /*double pumpFlow = */reader.ReadSingle();
                        /*double ovenTemperature = */reader.ReadSingle();
                        /*double detectorTemperature = */reader.ReadSingle();
                        /*int preparationRepeats = */reader.ReadInt32();
                        /*int actionAfter = */reader.ReadInt32();
                        /*int gpgpState1 = */reader.ReadInt32();
                        /*int gpgpState2 = */reader.ReadInt32();
                        /*int retentionIndexMethod = */reader.ReadInt32();
                        /*double retentionIndexFlowRate = */reader.ReadSingle();
                        /*double retentionIndexOvenTemperature = */reader.ReadSingle();
                        /*int standartMinHeight = */reader.ReadInt32();

                        /*string pumpType = */reader.ReadCString();
                        /*double referenceSignalOffset = */reader.ReadSingle();
                        /*double referenceHotTime = */reader.ReadSingle();
                        /*double retentionIndexReferenceMarkStart = */reader.ReadSingle();
                        /*double retentionIndexReferenceMarkEnd = */reader.ReadSingle();
                        /*double reference1Start = */reader.ReadSingle();
                        /*double reference1End = */reader.ReadSingle();
                        /*double reference2Start = */reader.ReadSingle();
                        /*double reference2End = */reader.ReadSingle();
                        int count1;
                        {
                            count1 = reader.ReadInt32();
                            // The loop bound is inclusive, so count1 + 1 event records of 24 bytes
                            // each are consumed.
                            for (int i = 0; i <= count1; i++)
                            {
                                /*int tableEvent = */reader.ReadInt32();
                                /*double tableEventStart = */reader.ReadDouble();
                                /*double tableEventParam = */reader.ReadDouble();
                                /*int tableLedDevice = */reader.ReadInt32();
                            }
                        }

                        // lEnd
                        /*double lengthByEquipment = */reader.ReadInt32();

                        // Unnamed fields here and below are read only to keep the position, so
                        // their sizes must stay as they are.
                        reader.ReadDouble();

                        /*int mark1_flag = */reader.ReadInt32();

                        /*string mark1_string = */reader.ReadCString();

                        reader.ReadInt32();

                        /*int mark1_filter = */reader.ReadInt32();

                        /*int calcMethod = */reader.ReadInt32();

                        reader.ReadInt32();

                        /*string standartFileName = */reader.ReadCString();

                        /*int areaMin = */reader.ReadInt32();

                        /*double concentrationMin = */reader.ReadDouble();

                        reader.ReadInt32();

                        // Each component record starts with its name and retention time, the only
                        // parts kept. The rest, including the nested value records, is consumed to
                        // reach the next component.
                        var componentCount = reader.ReadInt32();
                        result = new List<KeyValuePair<string, double>>();
                        for (int i = 0; i < componentCount; i++)
                        {
                            result.Add(new KeyValuePair<string, double>(
                                reader.ReadCString(), 
                                reader.ReadDouble()));
                            /*double minHeight = */reader.ReadDouble();
                            /*double minArea = */reader.ReadDouble();
                            /*double minWidth = */reader.ReadDouble();
                            /*int minLength = */reader.ReadInt32();
                            /*int calcType = */reader.ReadInt32();
                            /*double shift = */reader.ReadDouble();
                            // valueCount sizes the nested table that follows the unit string.
                            var valueCount = reader.ReadInt32();
                            /*int sortedCount = */reader.ReadInt32();
                            /*double detectionWindow = */reader.ReadDouble();
                            /*double concentration = */reader.ReadDouble();
                            /*int visibility = */reader.ReadInt32();
                            /*double standardConcentration = */reader.ReadDouble();
                            /*double responseCoefficient = */reader.ReadDouble();
                            /*string unit = */reader.ReadCString();
                            for (int j = 0; j < valueCount; j++)
                            {
                                /*double areaConcentration = */
                                reader.ReadDouble();
                                /*double concProportionCoefficient2 = */
                                reader.ReadDouble();
                                /*double heightConcentration = */
                                reader.ReadDouble();
                                /*double concProportionCoefficient = */
                                reader.ReadDouble();
                                /*double standardValue = */
                                reader.ReadDouble();
                                /*Int64 standardProvider = */
                                reader.ReadInt64();
                                /*int isVirtSt = */
                                reader.ReadInt32();
                                /*double dilution = */
                                reader.ReadDouble();
                                /*int virtRefConstants = */
                                reader.ReadInt32();
                                /*string concentrationName = */
                                reader.ReadCString();
                            }
                        }
                    }
                }
                // Callers always get a list, never null.
                return result ?? new List<KeyValuePair<string, double>>();
            }
            catch (Exception)
            {
                return new List<KeyValuePair<string, double>>();
            }
        }
    }
}
