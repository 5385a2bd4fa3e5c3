namespace Veltatec.Tools
{
    public enum NumericDataType
    {
        None = 0,

        I16,
	    Ui16,

        I32,
	    Ui32,

        I64,
	    Ui64,

        Float,
        Double,

        /// <summary>
        /// These aliases share values with earlier members, so each pair compares equal.
        /// </summary>
        Unknown = None,
        UInt16 = Ui16,
        UInt32 = Ui32,
    }
}
