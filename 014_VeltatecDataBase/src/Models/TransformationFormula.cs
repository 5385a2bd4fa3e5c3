namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Формулы пересчета
    /// </summary>
    public enum TransformationFormula
    {
        /// <summary>
        /// Без пересчета
        /// </summary>
        None,
        /// <summary>
        /// Массовая концентрация в массовую долю
        /// </summary>
        MassConcentrationToMassPercentage,
        /// <summary>
        /// Массовая концентация в массовая концентрацию хлорорганических соединений
        /// </summary>
        MassConcentrationToOrganicallyBoundChlorinePPM,
        /// <summary>
        /// Мольная доля в массовую долю
        /// </summary>
        MolarFractionToMassFraction,
        /// <summary>
        /// Мольная доля в массовая концентрация
        /// </summary>
        MolarFractionToMassPPM,
        /// <summary>
        /// Пересчет из основной размерности в Ppm
        /// </summary>
        FractionToPPM,
        /// <summary>
        /// Массовая концентрация в массовая концентрация
        /// </summary>
        MassConcentrationToMassPPM,
        /// <summary>
        /// Массовая концентрация в массовая концентрация OBC нафты
        /// </summary>
        MassConcentrationToOBCNaphtaPPM,
        /// <summary>
        /// Мольная доля в объемная концентрация, по ГОСТ «Cмеси газов поверочные. Критерии выбора, правила разработки и применения»
        /// </summary>
        MolarFractionToVolPPMAGCC,
        /// <summary>
        /// Мольная доля в объемная концентрация
        /// </summary>
        MolarFractionToVolPPM,
        /// <summary>
        /// Мольная доля в объемная доля
        /// </summary>
        MolarFractionToVolFraction,
        /// <summary>
        /// Мольная доля в объемная доля сжиженный газа
        /// </summary>
        MolarFractionToVolFractionLiquid,
        /// <summary>
        /// Объемная доля в объемная концентрация
        /// </summary>
        PPMToFraction,
        MassConcentrationToOrganicallyBoundChlorine = MassConcentrationToOrganicallyBoundChlorinePPM,
        MolarFractionToVolPPM_AGCC = MolarFractionToVolPPMAGCC,
    }
}
