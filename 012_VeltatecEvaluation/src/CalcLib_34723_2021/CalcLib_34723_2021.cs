/*
 * Drives the native GOST 34723-2021 calibration in one call. Chromatograms and their mixtures are
 * converted into native structs in CoTaskMem memory and the library runs over them. Its result
 * components and messages are then copied into managed lists, and the input memory is released.
 * Results stay in the two list fields until the next RunCalc and are read through the getters. The
 * native structs reference one another through IntPtr fields, so their field order and fixed array
 * sizes define the layout the library sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Veltatec.DataBase.Models;

namespace Veltatec.Evaluation.CalcLib_34723_2021
{
    public struct tNullChrm { public string name; public double t0, dt; public int arraySize; public IntPtr dataArray; }
    public struct mixComp { public string name, intName; public double conc, edgMinC, U; }
    public struct tGradMix { public string name; public int qtyComps; public IntPtr compsList; }
    public struct tСhrmPeak { public string name, intName; public double area, height; }
    public struct tChrm { public string name; public bool isGrad; public double pressure, temp; public int qtyPeaks; public IntPtr peaksList, gradMix; }
    public struct tCalcSettings { public int qtySymAfterDot; public bool enPressCorrect, enTempCorrect, isNonLinearDetector; public double noise; }
    public struct tResPeak { public IntPtr chrm, origPeak; public double correctArrea, q; }

    public struct tResMix
    {
        public IntPtr mix;
        public bool mix_isOK;
        /// <summary>
        /// Three pointers are stored inline in the struct rather than behind a separate pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public IntPtr[] mixChrmsList;
    }

    public struct tMixData
    {
        public IntPtr mix, mixComp;
        public int qtyGradPeaks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public IntPtr[] gradPeaks;
        public double gradConc_U0, avH, sumH, noiseTo_H;
        public bool noise_isOK;
        public double avA, sumA, minA, maxA, Ra, Ra_norm;
        public bool Ra_ok;
    }

    public struct tDataGradSgment { public IntPtr mix_1, mix_2; public double coef_n, coef_e, lg_coef_e; public bool Ra_ok; }
    public struct tCtrlMixData { public IntPtr comp, mix; public double U, R; public bool R_ok; }

    /// <summary>
    /// Read from the library's result array with a stride of Marshal.SizeOf(tResComp), so each
    /// ByValArray SizeConst must match the native arrays or every later element is read at the
    /// wrong offset.
    /// </summary>
    public struct tResComp
    {
        public string name, intName;
        public double MM;
        public int qtyAnPeaks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public IntPtr[] anPeaks;
        public int qtyMix;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public IntPtr[] mixData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public double[] K;
        public double sumK, minK, maxK, avK, Rk, Rk_norm;
        public bool Rk_ok;
        public int qtyGradSegment;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public IntPtr[] gradSegments;
        public bool Ra_ok;
        public double avH, sumH;
        public bool H_isOK;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)] public double[] C;
        public double sumC, minC, maxC, avC, Rc, U0c, Rc_norm;
        public bool Rc_ok;
        public double Uc, CS, C_edgMin, C_gm3, C_ppm;
        public IntPtr ctrlMix, ctrlPeak;
        public double ctrlC, ctrl_R, ctrl_U0;
        public bool ctrl_R_ok;
    }

    public struct tMsgObject { public IntPtr chrm, mix, peak, comp; }
    /// <summary>
    /// msgType marshals as the int value of SysTypeMsg: Info 0, Warning 1, Error 2.
    /// </summary>
    public struct tSysMSG { public int msgID; public SysTypeMsg msgType; public bool m_isActive; public int qtyObjects; public IntPtr objects; }

    public enum SysTypeMsg { Info, Warning, Error }

    /// <summary>
    /// Numbered from 0 in declaration order. M_NOT_PASSED_RK and M_NOT_PASSED_RA add no values;
    /// they alias ICM_ErrCheck_K and ICM_ErrCheck_A.
    /// </summary>
    public enum IdCalcMsg
    {
        ICM_NullMSG,
        ICM_WrngLowQtyAnChrms,
        ICM_ErrLowQtyMix,
        ICM_ErrInputData,
        ICM_ErrInputDataLow,
        ICM_ErrLowQtyGradChrms,
        ICM_ErrLowQtyNonLinearMix,
        ICM_ErrNullChrm,
        ICM_ErrNullChrm_Len,
        ICM_ErrPressureChrm,
        ICM_ErrTempChrm,
        ICM_WrngMixCompNoName,
        ICM_WrngLowQtyGradMixChrms,
        ICM_ErrGradChrmMixNull,
        ICM_ErrMixGost,
        ICM_InfCompHeight,
        ICM_WrngPeakNotFound,
        ICM_WrngGradPeakNoMix,
        ICM_Wrng_GradCompNotAllChrms,
        ICM_Wrng_AnCompNotAllChrms,
        ICM_ErrCheck_K,
        ICM_ErrCheck_A,
        ICM_ErrCheck_C,
        ICM_ErrCtrlMix,
        ICM_ErrCtrlDifConc,
        ICM_ErrPeakCorrectArea,
        ICM_ErrPeakNoice,
        ICM_ErrAvK,
        ICM_ErrAvA,
        ICM_ErrCompMixTbl_1,
        ICM_ErrRangeGradTable_1,
        ICM_ErrRk,
        ICM_ErrRa,
        ICM_ErrAvC,
        ICM_ErrRc,
        ICM_ErrCompAnTbl_1,
        ICM_ErrRangeAnTable_1,
        ICM_ErrMM,
        ICM_ErrCompAnTbl_D1,
        ICM_WrongMsg,
        M_CALIBRATION_TABLE_CONTINUE,
        M_NOT_PASSED_RK = ICM_ErrCheck_K,
        M_NOT_PASSED_RA = ICM_ErrCheck_A,
    }

    /// <summary>
    /// P/Invoke-обёртка CalcLib_34723_2021.dll (ГОСТ 34723-2021): градуировка по хроматограммам двух смесей.
    /// </summary>
    public class CalcLib_34723_2021
    {
        private const string Dll = "CalcLib_34723_2021.dll";

        /// <summary>
        /// Run takes the pointers built by RunCalc. Results are then read separately through
        /// GetResComps and GetMessages, so those must be called after it.
        /// </summary>
        [DllImport(Dll, EntryPoint = "RunCalc")] private static extern int Run(IntPtr chrms, int count, IntPtr nullChrm, IntPtr settings);
        [DllImport(Dll)] private static extern IntPtr GetResComps(out int count);
        [DllImport(Dll)] private static extern IntPtr GetMessages(out int count);

        /// <summary>
        /// Значение, которым библиотека отмечает отсутствие результата.
        /// </summary>
        public readonly double minDBL = double.MinValue;

        /// <summary>
        /// RunCalc replaces these lists instead of clearing them, so a list taken from a getter
        /// before a run keeps the earlier results.
        /// </summary>
        private List<ResComp> _components = new List<ResComp>();
        private List<SysMSG> _messages = new List<SysMSG>();

        public List<ResComp> GetResultComponentsList() => _components;

        public List<SysMSG> GetResultMessages() => _messages;

        /// <summary>
        /// Хроматограммы chromatograms1 сняты по смеси mixture1, chromatograms2 - по mixture2 (может быть null).
        /// </summary>
        public void RunCalc(List<Chromatogram> chromatograms1, List<Chromatogram> chromatograms2, NullChrm nullChrm,
            Mixture mixture1, Mixture mixture2, CalcSettings settings)
        {
            // Passed by ref to every To_tСhrm conversion; each pointer it holds afterwards is
            // freed once after the run.
            var gradMixtures = new Dictionary<string, IntPtr>();
            // The first set comes first in the native array, then the second; a null second set
            // adds nothing.
            var chrms = ToChrms(chromatograms1, mixture1).Concat(ToChrms(chromatograms2, mixture2))
                .Select(x => x.To_tСhrm(ref gradMixtures)).ToArray();
            var pChrms = MarshalHelpers.GetArrayPointer(chrms);
            // Without a null chromatogram the library receives IntPtr.Zero.
            var pNull = nullChrm == null ? IntPtr.Zero : ToPtr(nullChrm.To_tNullChrm());
            var pSettings = ToPtr(new tCalcSettings
            {
                qtySymAfterDot = settings.qtySymAfterDot,
                enPressCorrect = settings.enPressCorrect,
                enTempCorrect = settings.enTempCorrect,
                isNonLinearDetector = settings.isNonLinearDetector,
                noise = settings.noise,
            });

            Run(pChrms, chrms.Length, pNull, pSettings);
            var pComps = GetResComps(out var count);
            // Component i lies at pComps + i * SizeOf(tResComp); a count of 0 leaves an empty
            // list.
            _components = Enumerable.Range(0, count).Select(i => IntPtr.Add(pComps, i * Marshal.SizeOf(typeof(tResComp))).ToResComp()).ToList();
            var pMessages = GetMessages(out count);
            _messages = Enumerable.Range(0, count).Select(i => IntPtr.Add(pMessages, i * Marshal.SizeOf(typeof(tSysMSG))).ToSysMSG()).ToList();

            // The nested memory of each chromatogram element is released before the array block,
            // since freeing the block first would leave those elements unreadable.
            for (var i = 0; i < chrms.Length; i++)
                IntPtr.Add(pChrms, i * Marshal.SizeOf(typeof(tChrm))).FreeMemory<tChrm>();
            Marshal.FreeCoTaskMem(pChrms);
            foreach (var pMix in gradMixtures.Values)
            {
                pMix.FreeMemory<tGradMix>();
                Marshal.FreeCoTaskMem(pMix);
            }
            pNull.FreeMemory<tNullChrm>();
            Marshal.FreeCoTaskMem(pNull);
            pSettings.FreeMemory<tCalcSettings>();
        }

        /// <summary>
        /// Allocates a CoTaskMem block of the marshalled size of T and copies value into it;
        /// fDeleteOld is false because the block is new. The caller owns the block.
        /// </summary>
        private static IntPtr ToPtr<T>(T value)
        {
            var ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(T)));
            Marshal.StructureToPtr(value, ptr, false);
            return ptr;
        }

        /// <summary>
        /// A null chromatogram list yields nothing. With a mixture, every chromatogram of the set
        /// shares one GradMix and is marked as gradient; without one, gradMix stays null. The
        /// Select is lazy and runs when RunCalc builds its array.
        /// </summary>
        private static IEnumerable<Chrm> ToChrms(List<Chromatogram> chromatograms, Mixture mixture)
        {
            // Each mixture concentration becomes a component under its NameId and its GOST
            // 34723-2021 name from ToGost347232021Name.
            var gradMix = mixture == null ? null : new GradMix
            {
                name = mixture.Id.ToString(),
                compsList = mixture.Concentrations.Select(x => new MixComp
                {
                    name = x.NameId, intName = Evaluation.ToGost347232021Name(x.NameId), conc = x.Concentration, U = x.Uncertainty,
                }).ToList(),
            };

            // Temperature is fixed at 20, and pressure comes from each chromatogram's atmosphere
            // pressure.
            return (chromatograms ?? new List<Chromatogram>()).Select(x => new Chrm
            {
                name = x.Id.ToString(),
                isGrad = gradMix != null,
                gradMix = gradMix,
                pressure = x.AtmospherePressure,
                temp = 20,
                peaksList = x.Peaks.Select(p => new СhrmPeak
                {
                    name = p.NameId, intName = Evaluation.ToGost347232021Name(p.NameId), area = p.Area, height = p.Height,
                }).ToList(),
            });
        }
    }
}
