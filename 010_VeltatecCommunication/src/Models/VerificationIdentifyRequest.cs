using System;

namespace Veltatec.Communication.Models
{
    /// <summary>
    /// Identifies the instrument, its owner, mixture and software for a verification.
    /// Metrology_Part_Hash holds the checksum of the metrology-relevant DLL, and
    /// Metrology_Part_Hash_Algorithm names the method used to compute it.
    /// </summary>
    public class VerificationIdentifyRequest
    {
        public Guid Instrument_UUID { get; set; }
        public VerificationMixtureInfo Mixture { get; set; }
        public string Owner { get; set; }
        public string Module_List { get; set; }
        /// <summary> Название программного обеспечения
        /// </summary>
        public string PO_Name { get; set; }
        /// <summary> Версия программного обеспечения
        /// </summary>
        public string PO_Version { get; set; }
        /// <summary> Метрологически значимая часть ПО (*.dll) - имя файла </summary>
        public string Metrology_Part_Name { get; set; }
        /// <summary> Метрологически значимая часть ПО (*.dll) - версия </summary>
        public string Metrology_Part_Version { get; set; }
        /// <summary> Метрологически значимая часть ПО (*.dll) - цифровой идентификатор файла (контрольная сумма) </summary>
        public string Metrology_Part_Hash { get; set; }
        /// <summary> Метрологически значимая часть ПО (*.dll) - алгоритм вычисления цифрового идентификатора файла (контрольной суммы) </summary>
        public string Metrology_Part_Hash_Algorithm { get; set; }

    }
}
