using System.Collections.Generic;

namespace Veltatec.Evaluation.CalcLib_34723_2021
{
    public class MixComp
    {
        public string name { get; set; }
        public string intName { get; set; }
        public double edgMinC { get; set; }
        public double conc { get; set; }
        public double U { get; set; }
    }
    public class GradMix
    {
        public GradMix()
        {
            compsList = new List<MixComp>();
        }
        public string name { get; set; }
        public List<MixComp> compsList { get; set; }
    }
    /// <summary>
    /// Defaults: no pressure or temperature correction, linear detector, 10 digits after the point,
    /// noise 5e-12.
    /// </summary>
    public class CalcSettings
    {
        public CalcSettings()
        {
            enPressCorrect = false;
            enTempCorrect = false;
            isNonLinearDetector = false;
            qtySymAfterDot = 10;
            noise = 5e-12;
        }
        public int qtySymAfterDot { get; set; }
        public bool enPressCorrect { get; set; }
        public bool enTempCorrect { get; set; }
        public bool isNonLinearDetector { get; set; }
        public double noise { get; set; }
    }
    public class СhrmPeak
    {
        public string name { get; set; }
        public string intName { get; set; }
        public double area { get; set; }
        public double height { get; set; }
    }
    public class Chrm
    {
        public Chrm()
        {
            peaksList = new List<СhrmPeak>();
        }
        /// <summary>
        /// Shallow copy: peaksList and gradMix are shared with the source, so editing peaks in one
        /// changes the other.
        /// </summary>
        public Chrm(Chrm chrm)
        {
            name = chrm.name;
            isGrad = chrm.isGrad;
            gradMix = chrm.gradMix;
            pressure = chrm.pressure;
            temp = chrm.temp;
            peaksList = chrm.peaksList;
        }
        public string name { get; set; }
        public bool isGrad { get; set; }
        public List<СhrmPeak> peaksList { get; set; }
        public GradMix gradMix { get; set; }
        public double pressure { get; set; }
        public double temp { get; set; }
    }
    /// <summary>
    /// Baseline record: samples in dataArray start at t0 with spacing dt.
    /// </summary>
    public class NullChrm
    {
        public string name { get; set; }
        public double[] dataArray { get; set; }
        public double t0 { get; set; }
        public double dt { get; set; }
    }

    public class ResMix
    {
        public ResMix()
        {
            mixChrmsList = new List<Chrm>();
        }
        public GradMix mix { get; set; }             // Смесь из библиотеки смесей
        public bool mix_isOK { get; set; }           // Смесь найдена в библиотеке смесей
        public List<Chrm> mixChrmsList { get; set; } // Хроматограммы проставщие данную смесь
    }
    public class ResPeak
    {
        public Chrm chrm { get; set; }             // Хроматограмма
        public СhrmPeak origPeak { get; set; }     // Пик на хроматограмме
        /// <summary>
        /// Per-peak value q_ij used in the calibration calculations.
        /// </summary>
        public double q { get; set; }              // q_ij 
        public double correctArrea { get; set; }   // Площадь исправленная на установленный нуль и шум. 
    }

    public class MixData
    {
        public MixData()
        {
            gradPeaks = new List<ResPeak>();
        }
        public ResMix mix { get; set; }             // Смесь из библиотеки смесей 
        public MixComp mixComp { get; set; }        // Компонент смеси который содержится в списке целевых компонентов
        public List<ResPeak> gradPeaks { get; set; } // Хроматограммы с данным компонентном

        /// <summary>
        /// Used only when the component is not pure in the mixture.
        /// </summary>
        public double gradConc_U0 { get; set; }     //  U0 в случае если компонент присутствует в смеси не в чистом виде (Normalize). Необходимо для подсчета K.

        #region  H
        public double avH { get; set; }         // Средняя высота пиков относительно нуля с учетом нуля
        public double sumH { get; set; }        // Сумма высот
        /// <summary>
        /// Noise relative to height; noise_isOK holds the result of that check.
        /// </summary>
        public double noiseTo_H  { get; set; }
        public bool noise_isOK { get; set; }
        #endregion

        #region  A
        public double avA { get; set; }              // Средняя площадь
        public double sumA { get; set; }             // Сумма площадей
        public double minA { get; set; }             // Минимальное значение
        public double maxA { get; set; }             // Максимальное значение
        /// <summary>
        /// Ra is the area spread, and Ra_norm is that spread divided by concentration.
        /// </summary>
        public double Ra { get; set; }               // RA
        public double Ra_norm { get; set; }          // RA/C
        public bool Ra_ok { get; set; }             // RA_Check
        #endregion
    }
    public class CtrlMixData
    {
        public MixComp comp { get; set; } 
        public GradMix mix { get; set; } 

        public double U { get; set; }
        public double R { get; set; }
        public bool   R_ok { get; set; }
    }

    /// <summary>
    /// Calibration segment between two adjacent mixtures; mix_1 holds the more concentrated one.
    /// </summary>
    public class DataGradSgment
    {
        public MixData mix_1 { get; set; } //  более концентрированная смесь
        public MixData mix_2 { get; set; } //  менее концентрированная смесь
        /// <summary>
        /// Segment coefficients; lg_coef_e is stored alongside coef_e as its logarithm.
        /// </summary>
        public double coef_n { get; set; }
        public double coef_e { get; set; }
        public double lg_coef_e { get; set; }
        public bool   Ra_ok { get; set; }       // RA_Check Rj - норм для сегмента
    }

    public class ResComp
    {
        #region Matrix element
        public ResComp() 
        {
            anPeaks = new List<ResPeak>();                         // Пики компонента определенные при анализе
            mixData = new List<MixData>();
            gradSegments = new List<DataGradSgment>();
        }
        #endregion
        #region General Part
        public string name { get; set; }                   // Название компонента
        public string intName { get; set; }                // Внутреннее название компонента
        public double MM { get; set; }
        public List<ResPeak> anPeaks { get; set; }         // Пики компонента определенные при анализе
        public List<MixData> mixData { get; set; }
        #endregion


    #region K Коэффициенты отклика
        /// <summary>
        /// One response coefficient per mixture, and sumK, minK, maxK, avK and Rk are aggregates
        /// over it.
        /// </summary>
        public double[] K { get; set; }    // Коэффициенты отклика K_i 
        public double sumK { get; set; }
        public double minK { get; set; }
        public double maxK { get; set; }
        public double avK { get; set; }
        public double Rk { get; set; }
        public double Rk_norm { get; set; }
        public bool Rk_ok { get; set; }

        public List<DataGradSgment> gradSegments { get; set; } // DataGradSgment          
    #endregion

    // Для расчета по высотам
    #region H пиков
        public bool Ra_ok { get; set; }      // RA_Check Rj - норм для сегмента

        public double avH { get; set; }      // Средняя высота пиков относительно нуля с учетом нуля для всех смесей
        public double sumH { get; set; }     // Сумма высот для всех смесей
        public bool H_isOK { get; set; }
    #endregion

        #region Ci
        /// <summary>
        /// Per-mixture concentrations, with the aggregates and check that follow.
        /// </summary>
        public double[] C { get; set; }
        public double sumC { get; set; }
        public double minC { get; set; }
        public double maxC { get; set; }
        public double avC { get; set; }
        public double Rc { get; set; }
        public double U0c { get; set; }
        public double Rc_norm { get; set; }
        public bool Rc_ok { get; set; }

        /// <summary>
        /// Concentrations of the component in several units.
        /// </summary>
        public double Uc { get; set; }            // расчетная концентрация  компонента
        public double CS { get; set; }            // С для компонента с контрольной смеси
        public double C_edgMin { get; set; }
        public double C_gm3 { get; set; }
        public double C_ppm { get; set; }
        #endregion

        #region Контрольная смесь
        public CtrlMixData ctrlMix { get; set; }     // Данные для контрольной смеси
        /// <summary>
        /// Only the first peak of the control mixture is kept.
        /// </summary>
        public ResPeak ctrlPeak { get; set; }        // Результат анализа первого пика контрольной смеси
        public double ctrlC { get; set; }            // Концентрация 
        public double ctrl_R { get; set; }
        public double ctrl_U0 { get; set; }
        public bool ctrl_R_ok { get; set; }
        #endregion
    }

    /// <summary>
    /// Links a message to the chromatogram, mixture, peak or component it concerns; any of them may
    /// be null.
    /// </summary>
    public class MsgObject
    {
        public Chrm chrm { get; set; }
        public GradMix mix { get; set; }
        public СhrmPeak peak { get; set; }
        public ResComp comp { get; set; }
    }

    public class SysMSG
    {
        public SysMSG()
        {
            objects = new List<MsgObject>();
        }
        /// <summary>
        /// Flags whether the message is in effect.
        /// </summary>
        public bool m_isActive { get; set; }
        public IdCalcMsg msgID { get; set; }
        public string msgText { get; set; }
        public SysTypeMsg msgType { get; set; }
        public List<MsgObject> objects { get; set; }
    }
}
