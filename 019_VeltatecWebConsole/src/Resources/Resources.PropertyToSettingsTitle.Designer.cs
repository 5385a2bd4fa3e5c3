namespace Veltatec.WebConsole.Resources {
    public partial class Resources {
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C2H6S Этил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024EthylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024EthylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C2H6SЭтил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024EthylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024EthylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее количество серы Общее количество серы Общее количество серы.
        /// </summary>
        public static string Property_Gost352282024GenericSulphur {
            get {
                return ResourceManager.GetString("Property_Gost352282024GenericSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее количество серы, мг/кг.
        /// </summary>
        public static string Property_Gost352282024GenericSulphurMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024GenericSulphurMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на H2S Сероводород Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024HydrogenSulphideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024HydrogenSulphideMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на H2SСероводород Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024HydrogenSulphideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024HydrogenSulphideMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Изобутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024IsobutylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024IsobutylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10SИзобутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024IsobutylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024IsobutylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S Изопропилмеркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024IsopropylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024IsopropylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8SИзопропилмеркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024IsopropylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024IsopropylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8SMetalTе Метилэтилдисульфид Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylethylDisulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylethylDisulfideMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8SMetalTеМетилэтилдисульфид Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylethylDisulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylethylDisulfideMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S Метилэтилсульфид Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylEthylSulfideMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylEthylSulfideMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8SМетилэтилсульфид Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylEthylSulfideMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylEthylSulfideMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CH4S Метил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CH4SМетил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024MethylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024MethylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S Пропил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024PropylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024PropylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8SПропил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024PropylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024PropylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Втор-бутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024SecButylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024SecButylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10SВтор-бутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024SecButylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024SecButylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Трет-бутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024TertButylMercaptanMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024TertButylMercaptanMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10SТрет-бутил меркаптан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024TertButylMercaptanMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024TertButylMercaptanMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H8S Циклический сульфид, тиацикленпентан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024ThiacyclopentaneMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024ThiacyclopentaneMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H8SЦиклический сульфид, тиацикленпентан Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024ThiacyclopentaneMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024ThiacyclopentaneMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H4S Тиофен Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024ThiopheneMassMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024ThiopheneMassMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H4SТиофен Массовая доля серы.
        /// </summary>
        public static string Property_Gost352282024ThiopheneMassPercent {
            get {
                return ResourceManager.GetString("Property_Gost352282024ThiopheneMassPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее количество меркаптана Сумма меркаптановой серы Сумма меркаптановой серы Сумма меркаптановой серы (сумма массовых долей всех компонентов, определяемых в единицах содержания серы)  Сумма меркаптановой серы (сумма массовых долей всех компонентов, определяемых в единицах содержания серы).
        /// </summary>
        public static string Property_Gost352282024TotalMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost352282024TotalMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общее количество меркаптана, мг/кг.
        /// </summary>
        public static string Property_Gost352282024TotalMercaptanSulphurMgKg {
            get {
                return ResourceManager.GetString("Property_Gost352282024TotalMercaptanSulphurMgKg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Бутил меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009ButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009ButylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CS2 Сероуглерод, серы.
        /// </summary>
        public static string Property_Gost533672009CarbonDisulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009CarbonDisulfideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на COS Сульфид карбонила, серы.
        /// </summary>
        public static string Property_Gost533672009CarbonylSulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009CarbonylSulfideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Диэтилсульфид, серы.
        /// </summary>
        public static string Property_Gost533672009DiethylSulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009DiethylSulfideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C2H6S Диметилсульфид, серы.
        /// </summary>
        public static string Property_Gost533672009DimethylSulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009DimethylSulfideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C2H6S Этилмеркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009EthylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009EthylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Суммарное количество серы, серы.
        /// </summary>
        public static string Property_Gost533672009GenericSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009GenericSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на H2S Сероводород, серы.
        /// </summary>
        public static string Property_Gost533672009HydrogenSulphideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009HydrogenSulphideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H10S Изобутилмеркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009IsobutylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009IsobutylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S iPрил Меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009IsopropylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009IsopropylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S Methylethyl Сульфид, серы.
        /// </summary>
        public static string Property_Gost533672009MethylEthylSulfideSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009MethylEthylSulfideSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CH4S Метил меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009MethylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009MethylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C3H8S Пропилместанапан, серы.
        /// </summary>
        public static string Property_Gost533672009PropylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009PropylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H9S сек Масло Меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009SecButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009SecButylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H9S Tert Butyl Меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009TertButylMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009TertButylMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на C4H4S Тиофен, серы.
        /// </summary>
        public static string Property_Gost533672009ThiopheneSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009ThiopheneSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TMrC итоговый Меркаптан, серы.
        /// </summary>
        public static string Property_Gost533672009TotalMercaptanSulphur {
            get {
                return ResourceManager.GetString("Property_Gost533672009TotalMercaptanSulphur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Бутан.
        /// </summary>
        public static string RelativeCoefficients_Butane {
            get {
                return ResourceManager.GetString("RelativeCoefficients_Butane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string RelativeCoefficients_None {
            get {
                return ResourceManager.GetString("RelativeCoefficients_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пропан.
        /// </summary>
        public static string RelativeCoefficients_Propane {
            get {
                return ResourceManager.GetString("RelativeCoefficients_Propane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Некорректная хроматограмма.
        /// </summary>
        public static string RelRespFactCalcBadChromaError {
            get {
                return ResourceManager.GetString("RelRespFactCalcBadChromaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Дефектная хроматограмма.
        /// </summary>
        public static string RelRespFactCalcDefectChromaError {
            get {
                return ResourceManager.GetString("RelRespFactCalcDefectChromaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Невозможно определить длину одиночного пика (из-за диффузии пиков)..
        /// </summary>
        public static string RelRespFactCalcDiffLengthError {
            get {
                return ResourceManager.GetString("RelRespFactCalcDiffLengthError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///ПГС не соответствует градуировочной смеси.
        /// </summary>
        public static string RelRespFactCalcDiffMixtureError {
            get {
                return ResourceManager.GetString("RelRespFactCalcDiffMixtureError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Отсутствуют необходимые пики в эталонной и аттестуемой хроматограммах.
        /// </summary>
        public static string RelRespFactCalcDiffPeaksError {
            get {
                return ResourceManager.GetString("RelRespFactCalcDiffPeaksError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Один и тот же градуировочный газ не может быть эталонным и аттестуемым одновременно.
        /// </summary>
        public static string RelRespFactCalcIncompleteMixtureError {
            get {
                return ResourceManager.GetString("RelRespFactCalcIncompleteMixtureError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Среди компонентов не найден градуировочный газ.
        ///Не переключился кран КС?
        ///Эталонный газ не содержит всех компонентов, необходимых для градуировки.
        /// </summary>
        public static string RelRespFactCalcNoMixtureError {
            get {
                return ResourceManager.GetString("RelRespFactCalcNoMixtureError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена подходящая эталонная хроматограмма..
        /// </summary>
        public static string RelRespFactCalcNotFoundMixtureError {
            get {
                return ResourceManager.GetString("RelRespFactCalcNotFoundMixtureError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Взяты одни и те же хроматограммы для расчета.
        /// </summary>
        public static string RelRespFactCalcSameChromaError {
            get {
                return ResourceManager.GetString("RelRespFactCalcSameChromaError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка расчета относительного отклика.
        ///Неизвестный способ градуировки.
        /// </summary>
        public static string RelRespFactCalcUnknownCalibrationType {
            get {
                return ResourceManager.GetString("RelRespFactCalcUnknownCalibrationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на -=Многие=-.
        /// </summary>
        public static string ResponseFactorsEditBy {
            get {
                return ResourceManager.GetString("ResponseFactorsEditBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 
        ///Мультипликатор.
        /// </summary>
        public static string ResponseFactorsTitleMultK {
            get {
                return ResourceManager.GetString("ResponseFactorsTitleMultK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 
        ///Мультипликатор N.
        /// </summary>
        public static string ResponseFactorsTitleMultN {
            get {
                return ResourceManager.GetString("ResponseFactorsTitleMultN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 
        ///Не выбрано.
        /// </summary>
        public static string ResponseFactorsTitleName {
            get {
                return ResourceManager.GetString("ResponseFactorsTitleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 
        ///Идентификатор.
        /// </summary>
        public static string ResponseFactorsTitleNameid {
            get {
                return ResourceManager.GetString("ResponseFactorsTitleNameid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на =.
        /// </summary>
        public static string SafeZoneTypeEQ {
            get {
                return ResourceManager.GetString("SafeZoneTypeEQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше.
        /// </summary>
        public static string SafeZoneTypeGT {
            get {
                return ResourceManager.GetString("SafeZoneTypeGT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше или равно.
        /// </summary>
        public static string SafeZoneTypeGTE {
            get {
                return ResourceManager.GetString("SafeZoneTypeGTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше.
        /// </summary>
        public static string SafeZoneTypeLT {
            get {
                return ResourceManager.GetString("SafeZoneTypeLT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше или равно.
        /// </summary>
        public static string SafeZoneTypeLTE {
            get {
                return ResourceManager.GetString("SafeZoneTypeLTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ≠.
        /// </summary>
        public static string SafeZoneTypeNEQ {
            get {
                return ResourceManager.GetString("SafeZoneTypeNEQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует.
        /// </summary>
        public static string SafeZoneTypeNone {
            get {
                return ResourceManager.GetString("SafeZoneTypeNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не входит в интервал.
        /// </summary>
        public static string SafeZoneTypeNRNG {
            get {
                return ResourceManager.GetString("SafeZoneTypeNRNG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Входит в интервал.
        /// </summary>
        public static string SafeZoneTypeRNG {
            get {
                return ResourceManager.GetString("SafeZoneTypeRNG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждение метода.
        /// </summary>
        public static string SchewhartOptionsCount {
            get {
                return ResourceManager.GetString("SchewhartOptionsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Критерий.
        /// </summary>
        public static string SchewhartOptionsCriterion {
            get {
                return ResourceManager.GetString("SchewhartOptionsCriterion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на из.
        /// </summary>
        public static string SchewhartOptionsOutOf {
            get {
                return ResourceManager.GetString("SchewhartOptionsOutOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на подряд.
        /// </summary>
        public static string SchewhartOptionsPoints {
            get {
                return ResourceManager.GetString("SchewhartOptionsPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить.
        /// </summary>
        public static string SchewhartOptionsReset {
            get {
                return ResourceManager.GetString("SchewhartOptionsReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить.
        /// </summary>
        public static string SchewhartOptionsStandardImage {
            get {
                return ResourceManager.GetString("SchewhartOptionsStandardImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порог срабатывания.
        /// </summary>
        public static string SchewhartOptionsThreshold {
            get {
                return ResourceManager.GetString("SchewhartOptionsThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Использование критериев контроля норм точности (СТ РК).
        /// </summary>
        public static string SchewhartOptionsUseStandard {
            get {
                return ResourceManager.GetString("SchewhartOptionsUseStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Использование карт Шухарта.
        /// </summary>
        public static string SchewhartOptionsUseWER {
            get {
                return ResourceManager.GetString("SchewhartOptionsUseWER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вых. 120мВ.
        /// </summary>
        public static string SchewhartOptionsWERImage {
            get {
                return ResourceManager.GetString("SchewhartOptionsWERImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПТ-008.
        /// </summary>
        public static string Sensor_001 {
            get {
                return ResourceManager.GetString("Sensor_001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПТ-009.
        /// </summary>
        public static string Sensor_002 {
            get {
                return ResourceManager.GetString("Sensor_002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПТ-010.
        /// </summary>
        public static string Sensor_003 {
            get {
                return ResourceManager.GetString("Sensor_003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПД-132.
        /// </summary>
        public static string Sensor_004 {
            get {
                return ResourceManager.GetString("Sensor_004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПТ-007А.
        /// </summary>
        public static string Sensor_005 {
            get {
                return ResourceManager.GetString("Sensor_005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ДРН1.
        /// </summary>
        public static string Sensor_006 {
            get {
                return ResourceManager.GetString("Sensor_006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ПТ-007.
        /// </summary>
        public static string Sensor_007 {
            get {
                return ResourceManager.GetString("Sensor_007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль K3.
        /// </summary>
        public static string Sensor_008 {
            get {
                return ResourceManager.GetString("Sensor_008", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль K4).
        /// </summary>
        public static string Sensor_009 {
            get {
                return ResourceManager.GetString("Sensor_009", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть.
        /// </summary>
        public static string Sensor_010 {
            get {
                return ResourceManager.GetString("Sensor_010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        public static string Sensor_011 {
            get {
                return ResourceManager.GetString("Sensor_011", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Датчик.
        /// </summary>
        public static string Sensor_Empty {
            get {
                return ResourceManager.GetString("Sensor_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Встроенный.
        /// </summary>
        public static string SensorEmbedded {
            get {
                return ResourceManager.GetString("SensorEmbedded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на КС в положении &quot;Аттестуемый газ&quot; сброшен.
        /// </summary>
        public static string SensorMsgLReset {
            get {
                return ResourceManager.GetString("SensorMsgLReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на КС в положении &quot;Градуировочный газ&quot; сброшен.
        /// </summary>
        public static string SensorMsgReset {
            get {
                return ResourceManager.GetString("SensorMsgReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не выбран.
        /// </summary>
        public static string SensorNone {
            get {
                return ResourceManager.GetString("SensorNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновить.
        /// </summary>
        public static string SensorsLabelUpdate {
            get {
                return ResourceManager.GetString("SensorsLabelUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Справочник датчиков.
        /// </summary>
        public static string SensorsTitleIndex {
            get {
                return ResourceManager.GetString("SensorsTitleIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс.
        /// </summary>
        public static string SensorsTitleReset {
            get {
                return ResourceManager.GetString("SensorsTitleReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на °C.
        /// </summary>
        public static string SensorUnit_DegreeCelsius {
            get {
                return ResourceManager.GetString("SensorUnit_DegreeCelsius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на кПа.
        /// </summary>
        public static string SensorUnit_kPa {
            get {
                return ResourceManager.GetString("SensorUnit_kPa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на л/ч.
        /// </summary>
        public static string SensorUnit_Lh {
            get {
                return ResourceManager.GetString("SensorUnit_Lh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ppm.
        /// </summary>
        public static string SensorUnit_VolPPM {
            get {
                return ResourceManager.GetString("SensorUnit_VolPPM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить преобразование состава.
        /// </summary>
        public static string SettingsActionComponentTransformationsCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionComponentTransformationsCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить единицу измерения.
        /// </summary>
        public static string SettingsActionComponentUnitCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionComponentUnitCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить концентрацию.
        /// </summary>
        public static string SettingsActionConcentrationsCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionConcentrationsCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить расчет расхода.
        /// </summary>
        public static string SettingsActionFlowMethodsCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionFlowMethodsCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать вручную.
        /// </summary>
        public static string SettingsActionResponseFactorCreateManual {
            get {
                return ResourceManager.GetString("SettingsActionResponseFactorCreateManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Коэффициентыопределяемых компонентов.
        /// </summary>
        public static string SettingsActionResponseFactorsEdit {
            get {
                return ResourceManager.GetString("SettingsActionResponseFactorsEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задать расписание.
        /// </summary>
        public static string SettingsActionSchedulerCreate {
            get {
                return ResourceManager.GetString("SettingsActionSchedulerCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить очередь операций.
        /// </summary>
        public static string SettingsActionSchedulerResetSequence {
            get {
                return ResourceManager.GetString("SettingsActionSchedulerResetSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить датчик.
        /// </summary>
        public static string SettingsActionSensorCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionSensorCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить параметры датчика.
        /// </summary>
        public static string SettingsActionSensorOptionsCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionSensorOptionsCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить параметры поверки.
        /// </summary>
        public static string SettingsActionVerificationOptionsCreateNew {
            get {
                return ResourceManager.GetString("SettingsActionVerificationOptionsCreateNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для изменения параметров Telegram-бота требуется перезапустить программу (как минимум сервис VeltatecBot_LKS).
        /// </summary>
        public static string SettingsMsgBotRestartRequired {
            get {
                return ResourceManager.GetString("SettingsMsgBotRestartRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить группу?.
        /// </summary>
        public static string SettingsMsgComponentGroupDelete {
            get {
                return ResourceManager.GetString("SettingsMsgComponentGroupDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить границы диапазона?.
        /// </summary>
        public static string SettingsMsgComponentRangeDelete {
            get {
                return ResourceManager.GetString("SettingsMsgComponentRangeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить сдвиг пика?.
        /// </summary>
        public static string SettingsMsgComponentTimeBiasDelete {
            get {
                return ResourceManager.GetString("SettingsMsgComponentTimeBiasDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить формулу преобразований?.
        /// </summary>
        public static string SettingsMsgComponentTransformationDelete {
            get {
                return ResourceManager.GetString("SettingsMsgComponentTransformationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить единицу измерения?.
        /// </summary>
        public static string SettingsMsgComponentUnitDelete {
            get {
                return ResourceManager.GetString("SettingsMsgComponentUnitDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить значение концентрации?.
        /// </summary>
        public static string SettingsMsgConcentrationDelete {
            get {
                return ResourceManager.GetString("SettingsMsgConcentrationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать хроматограмму с текущим составом смеси.
        /// </summary>
        public static string SettingsMsgConcentrationEdit {
            get {
                return ResourceManager.GetString("SettingsMsgConcentrationEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить преобразование компонента?.
        /// </summary>
        public static string SettingsMsgExternalComponentDelete {
            get {
                return ResourceManager.GetString("SettingsMsgExternalComponentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить расчет расхода?.
        /// </summary>
        public static string SettingsMsgFlowMethodDelete {
            get {
                return ResourceManager.GetString("SettingsMsgFlowMethodDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хоите удалить смесь?.
        /// </summary>
        public static string SettingsMsgMixtureDelete {
            get {
                return ResourceManager.GetString("SettingsMsgMixtureDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Эта смесь предопределена и не может быть изменена.
        ///Чтобы изменить параметры смеси, создайте ее копию.
        /// </summary>
        public static string SettingsMsgMixtureReadonly {
            get {
                return ResourceManager.GetString("SettingsMsgMixtureReadonly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить таблицу относительных откликов?.
        /// </summary>
        public static string SettingsMsgRelativeResponseTableDelete {
            get {
                return ResourceManager.GetString("SettingsMsgRelativeResponseTableDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить коэффициент?.
        /// </summary>
        public static string SettingsMsgResponseFactorDelete {
            get {
                return ResourceManager.GetString("SettingsMsgResponseFactorDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите закрыть операцию?.
        ///Это приведет к закрытию сценария.
        ///Новый сценарий может быть создан на следующем шаге..
        /// </summary>
        public static string SettingsMsgSchedulerDelete {
            get {
                return ResourceManager.GetString("SettingsMsgSchedulerDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, выберите один или несколько компонентов для группы &apos;..
        /// </summary>
        public static string SettingsMsgSelectComponentsForGroup {
            get {
                return ResourceManager.GetString("SettingsMsgSelectComponentsForGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, выберите один или несколько компонентов для формулы &apos;..
        /// </summary>
        public static string SettingsMsgSelectComponentsForTransformation {
            get {
                return ResourceManager.GetString("SettingsMsgSelectComponentsForTransformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, выберите один или несколько клапанов для метода расхода &apos;..
        /// </summary>
        public static string SettingsMsgSelectValvesForFlow {
            get {
                return ResourceManager.GetString("SettingsMsgSelectValvesForFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить датчик?.
        /// </summary>
        public static string SettingsMsgSensorDelete {
            get {
                return ResourceManager.GetString("SettingsMsgSensorDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить параметры датчика?.
        /// </summary>
        public static string SettingsMsgSensorOptionsDelete {
            get {
                return ResourceManager.GetString("SettingsMsgSensorOptionsDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет данных о концентрации в эталонной ПГС. 
        ///Для расчета относительного отклика и неопределенности по формулам МИ 2070 (ВНИИМС, ВНИИФТРИ)
        ///требуется указать концентрацию.
        ///Рекомендуется проверить концентрации в:.
        /// </summary>
        public static string SettingsMsgUncertaintyEdit {
            get {
                return ResourceManager.GetString("SettingsMsgUncertaintyEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите удалить параметры поверки?.
        /// </summary>
        public static string SettingsMsgVerificationOptionsDelete {
            get {
                return ResourceManager.GetString("SettingsMsgVerificationOptionsDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Telegram-бот.
        /// </summary>
        public static string SettingsSidebarBot {
            get {
                return ResourceManager.GetString("SettingsSidebarBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетные методы.
        /// </summary>
        public static string SettingsSidebarCalc {
            get {
                return ResourceManager.GetString("SettingsSidebarCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Составные компоненты.
        /// </summary>
        public static string SettingsSidebarComponentGroup {
            get {
                return ResourceManager.GetString("SettingsSidebarComponentGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Преобразования состава.
        /// </summary>
        public static string SettingsSidebarComponentTransformations {
            get {
                return ResourceManager.GetString("SettingsSidebarComponentTransformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Консоль.
        /// </summary>
        public static string SettingsSidebarConsole {
            get {
                return ResourceManager.GetString("SettingsSidebarConsole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общие.
        /// </summary>
        public static string SettingsSidebarGeneral {
            get {
                return ResourceManager.GetString("SettingsSidebarGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал событий.
        /// </summary>
        public static string SettingsSidebarLog {
            get {
                return ResourceManager.GetString("SettingsSidebarLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Градуировочные смеси.
        /// </summary>
        public static string SettingsSidebarMixture {
            get {
                return ResourceManager.GetString("SettingsSidebarMixture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Modbus.
        /// </summary>
        public static string SettingsSidebarModbus {
            get {
                return ResourceManager.GetString("SettingsSidebarModbus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поверочное оборудование.
        /// </summary>
        public static string SettingsSidebarPUK {
            get {
                return ResourceManager.GetString("SettingsSidebarPUK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таблицы относительных откликов.
        /// </summary>
        public static string SettingsSidebarRelativeResponseTable {
            get {
                return ResourceManager.GetString("SettingsSidebarRelativeResponseTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отчеты.
        /// </summary>
        public static string SettingsSidebarReport {
            get {
                return ResourceManager.GetString("SettingsSidebarReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сценарии.
        /// </summary>
        public static string SettingsSidebarScheduler {
            get {
                return ResourceManager.GetString("SettingsSidebarScheduler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры карт Шухарта.
        /// </summary>
        public static string SettingsSidebarSchewhartOptions {
            get {
                return ResourceManager.GetString("SettingsSidebarSchewhartOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стартовый состав.
        /// </summary>
        public static string SettingsSidebarStartup {
            get {
                return ResourceManager.GetString("SettingsSidebarStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Telegram бот.
        /// </summary>
        public static string SettingsTitleBot {
            get {
                return ResourceManager.GetString("SettingsTitleBot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команды.
        /// </summary>
        public static string SettingsTitleButtonAction {
            get {
                return ResourceManager.GetString("SettingsTitleButtonAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетные методы.
        /// </summary>
        public static string SettingsTitleCalc {
            get {
                return ResourceManager.GetString("SettingsTitleCalc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать хроматограмму с текущим составом смеси.
        /// </summary>
        public static string SettingsTitleChooseChromatogram {
            get {
                return ResourceManager.GetString("SettingsTitleChooseChromatogram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Составные компоненты.
        /// </summary>
        public static string SettingsTitleComponentGroup {
            get {
                return ResourceManager.GetString("SettingsTitleComponentGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить группу.
        /// </summary>
        public static string SettingsTitleComponentGroupCreate {
            get {
                return ResourceManager.GetString("SettingsTitleComponentGroupCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить группу.
        /// </summary>
        public static string SettingsTitleComponentGroupDelete {
            get {
                return ResourceManager.GetString("SettingsTitleComponentGroupDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать группу.
        /// </summary>
        public static string SettingsTitleComponentGroupEdit {
            get {
                return ResourceManager.GetString("SettingsTitleComponentGroupEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить границы диапазона.
        /// </summary>
        public static string SettingsTitleComponentRangeCreate {
            get {
                return ResourceManager.GetString("SettingsTitleComponentRangeCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить границы диапазона.
        /// </summary>
        public static string SettingsTitleComponentRangeDelete {
            get {
                return ResourceManager.GetString("SettingsTitleComponentRangeDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать границы диапазона.
        /// </summary>
        public static string SettingsTitleComponentRangeEdit {
            get {
                return ResourceManager.GetString("SettingsTitleComponentRangeEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диапазоны.
        /// </summary>
        public static string SettingsTitleComponentRanges {
            get {
                return ResourceManager.GetString("SettingsTitleComponentRanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить сдвиг пика.
        /// </summary>
        public static string SettingsTitleComponentTimeBiasCreate {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTimeBiasCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить сдвиг пика.
        /// </summary>
        public static string SettingsTitleComponentTimeBiasDelete {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTimeBiasDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать сдвиг пика.
        /// </summary>
        public static string SettingsTitleComponentTimeBiasEdit {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTimeBiasEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сдвиги пиков.
        /// </summary>
        public static string SettingsTitleComponentTimeBiases {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTimeBiases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить формулу преобразований.
        /// </summary>
        public static string SettingsTitleComponentTransformationCreate {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTransformationCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить формулу преобразований.
        /// </summary>
        public static string SettingsTitleComponentTransformationDelete {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTransformationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать формулу преобразований.
        /// </summary>
        public static string SettingsTitleComponentTransformationEdit {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTransformationEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Преобразования состава.
        /// </summary>
        public static string SettingsTitleComponentTransformations {
            get {
                return ResourceManager.GetString("SettingsTitleComponentTransformations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить единицу измерения.
        /// </summary>
        public static string SettingsTitleComponentUnitCreate {
            get {
                return ResourceManager.GetString("SettingsTitleComponentUnitCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить единицу измерения.
        /// </summary>
        public static string SettingsTitleComponentUnitDelete {
            get {
                return ResourceManager.GetString("SettingsTitleComponentUnitDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать единицу измерения.
        /// </summary>
        public static string SettingsTitleComponentUnitEdit {
            get {
                return ResourceManager.GetString("SettingsTitleComponentUnitEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Единицы измерения.
        /// </summary>
        public static string SettingsTitleComponentUnits {
            get {
                return ResourceManager.GetString("SettingsTitleComponentUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавление концентрации.
        /// </summary>
        public static string SettingsTitleConcentrationCreate {
            get {
                return ResourceManager.GetString("SettingsTitleConcentrationCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление концентрации.
        /// </summary>
        public static string SettingsTitleConcentrationDelete {
            get {
                return ResourceManager.GetString("SettingsTitleConcentrationDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование концентрации.
        /// </summary>
        public static string SettingsTitleConcentrationEdit {
            get {
                return ResourceManager.GetString("SettingsTitleConcentrationEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Концентрации.
        /// </summary>
        public static string SettingsTitleConcentrations {
            get {
                return ResourceManager.GetString("SettingsTitleConcentrations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользовательские команды консоли.
        /// </summary>
        public static string SettingsTitleConsole {
            get {
                return ResourceManager.GetString("SettingsTitleConsole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить преобразование компонента.
        /// </summary>
        public static string SettingsTitleExternalComponentCreate {
            get {
                return ResourceManager.GetString("SettingsTitleExternalComponentCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить преобразование компонента.
        /// </summary>
        public static string SettingsTitleExternalComponentDelete {
            get {
                return ResourceManager.GetString("SettingsTitleExternalComponentDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать преобразование компонента.
        /// </summary>
        public static string SettingsTitleExternalComponentEdit {
            get {
                return ResourceManager.GetString("SettingsTitleExternalComponentEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Преобразования компонентов (внешние для анализатора).
        /// </summary>
        public static string SettingsTitleExternalComponents {
            get {
                return ResourceManager.GetString("SettingsTitleExternalComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глобальные параметры расчета.
        /// </summary>
        public static string SettingsTitleExternalParametersBinding {
            get {
                return ResourceManager.GetString("SettingsTitleExternalParametersBinding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить расчет расхода.
        /// </summary>
        public static string SettingsTitleFlowMethodCreate {
            get {
                return ResourceManager.GetString("SettingsTitleFlowMethodCreate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить расчет расхода.
        /// </summary>
        public static string SettingsTitleFlowMethodDelete {
            get {
                return ResourceManager.GetString("SettingsTitleFlowMethodDelete", resourceCulture);
            }
        }
    }
}
