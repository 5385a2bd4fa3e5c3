namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Размерности
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// Размерность не задана
        /// </summary>
        None,
        /// <summary>
        /// Мольная доля
        /// </summary>
        MoleFrac,
        /// <summary>
        /// Объемная доля
        /// </summary>
        VolFrac,
        /// <summary>
        /// Массовая доля
        /// </summary>
        MassFrac,
        /// <summary>
        /// Мольные млн доли
        /// </summary>
        MolePPM,
        /// <summary>
        /// Объемная млн доля
        /// </summary>
        VolPPM,
        /// <summary>
        /// Массовая млн доля
        /// </summary>
        MassPPM,
        /// <summary>
        /// Мольные млрд доли
        /// </summary>
        MolePPB,
        /// <summary>
        /// Объемная млрд доля
        /// </summary>
        VolPPB,
        /// <summary>
        /// Массовая млрд доля
        /// </summary>
        MassPPB,
        /// <summary>
        /// Массовая концентрация мг/дм3
        /// </summary>
        MgDm3,
        /// <summary>
        /// Массовая концентрация мг/м3
        /// </summary>
        MgM3,
        /// <summary>
        /// Массовая концентрация г/м3
        /// </summary>
        GM3,
        /// <summary>
        /// Массовая концентрация г/дм3
        /// </summary>
        GDm3,
        /// <summary>
        /// Массовая концентрация мг/см3
        /// </summary>
        MgCm3,
        Undefined = None,
        MolFraction = MoleFrac,
        MolarFraction = MoleFrac,
        Mole = MoleFrac,
        MolePercent = MoleFrac,
        PercentMole = MoleFrac,
        Percent = MoleFrac,
        Percentage = MoleFrac,
        percentage = MoleFrac,
        E_molar = MoleFrac,
        Div = MoleFrac,
        Calibration = MoleFrac,
        Conc = MoleFrac,
        PercentMass = MassFrac,
        PercentVolume = VolFrac,
        Ppm = MassPPM,
        PpmMole = MolePPM,
        ppm_v = VolPPM,
        uml_m3 = VolPPM,
        mg_m3 = MgM3,
        mgpm3 = MgM3,
        MilligramPerCubicMeter = MgM3,
        kg_m3 = GM3,
        ug_l = MgDm3,
    }
}
