/*
 * Six value kinds 0–5 plus aliases; for example Temperature and Ms both equal Integer (1),
 * TimeSpan equals Float (2), and Time equals DateTime (4).
 */
using System;

namespace Veltatec.DataBase.Models
{
    public enum InterventionValueType
    {
        Object = 0,
        Integer = 1,
        Float = 2,
        Boolean = 3,
        DateTime = 4,
        String = 5,
        Int = Integer,
        Double = Float,
        DecimalOldNewMultiplier1 = Float,
        TimeSpan = Float,
        BooleanOldNew = Boolean,
        StringOldNew = String,
        ObjectString = String,
        MainSubstance = String,
        Temperature = Integer,
        Ms = Integer,
        Time = DateTime,
    }
}
