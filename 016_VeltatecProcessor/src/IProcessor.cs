/*
 * Declares the contract of a chromatogram processor, and the closing partial declaration makes
 * WorkProcessor implement it. Nearly every operation takes a flow number, and chromatograms are
 * passed by Guid: one id with an assay date for single assays, Guid lists for calibration and
 * checks, or a mixture-to-chromatograms dictionary for the generic path. Most calls report their
 * outcome as a bool, while a few return a Guid, a tuple or an int instead.
 */
using System;
using System.Collections.Generic;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Processor;

/// <summary>
///     Интерфейс процессора
/// </summary>
public interface IProcessor
{
    /// <summary>
    ///     Обработка хроматограммы ГОСТ 31371.7-2008
    /// </summary>
    bool Gost3137172008AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool Gost3137172008AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate);

    bool Gost3137172008CalibrationAssayProcessing(int currentFlow, List<Guid> param);

    /// <summary>
    /// A caller that omits calibrationCheck gets 10.0; every other calibration signature here has
    /// no such threshold argument.
    /// </summary>
    bool StaticCalibrationAssayProcessing(int currentFlow, List<Guid> param, double calibrationCheck = 10.0);

    bool Gost3137172008ControlAssayProcessing(int currentFlow, List<Guid> param);

    /// <summary>
    /// Unlike the other single-chromatogram calls, this one returns a Guid rather than a bool, and
    /// it takes a Unit. isMassConcentration stays false unless the caller passes true.
    /// </summary>
    Guid ProcessingChromatogram(int currentFlow, Guid id, Unit unit, DateTime assayDate,
        bool isMassConcentration = false);

    /// <summary>
    /// When mixtureCount is omitted, the check is asked for two mixtures.
    /// </summary>
    bool ActiveMixturesIdentityCheck(int currentFlow, int mixtureCount = 2);

    /// <summary>
    /// The argument order differs from the processing calls: the Guid list comes before the flow.
    /// firstMixture is true by default, so a caller must pass false explicitly for the other case.
    /// </summary>
    bool Gost533672009CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true);

    /// <summary>
    /// It takes two separate Guid lists, unlike the linear variant at 42, which takes a single
    /// list.
    /// </summary>
    bool Gost533672009CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2);

    bool Gost533672009AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool Gost533672009AbsoluteCalibrationProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool Gost533672009LinearCalibrationAssayProcessing(int currentFlow, List<Guid> param);

    bool Gost533672009LinearAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);


    /// <summary>
    /// It takes no arguments and returns nothing, so any effect must be on the implementer's own
    /// state.
    /// </summary>
    void DiscardChromatograms();

    bool GenericCalibrationAssayCheck(List<Guid> param, CalibrationOptions options, int currentMixture);

    /// <summary>
    /// Each Guid key maps to its own list of chromatogram Guids, and the options object drives the
    /// calibration rather than a standard-specific method name.
    /// </summary>
    bool GenericCalibrationAssayProcessing(
        int currentFlow,
        CalibrationOptions options,
        Dictionary<Guid, List<Guid>> mixturesChromatograms);

    bool GenericAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    /// <summary>
    /// Both results come back through out parameters, so every normal return must assign noise and
    /// drift, even when the call returns false.
    /// </summary>
    bool ProcessNullChromatogram(int channel, out double noise, out double drift);

    /// <summary>
    ///     Проверки хроматографа перед поверкой.
    /// </summary>
    /// <param name="channel">Канал (детектор).</param>
    /// <param name="currentFlow">Текущий расход.</param>
    /// <param name="detector">Детектор поверки.</param>
    Tuple<Guid, bool> VerificationAssayProcessing(
        int channel,
        int currentFlow,
        VerificationDetector detector);

    /// <summary>
    /// verificationResult is passed by ref, so the implementation can read the caller's value and
    /// also replace it.
    /// </summary>
    bool VerificationProcessing(
        VerificationOptions verificationOptions,
        ref VerificationResult verificationResult);

    bool Gost347232021AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool Gost347232021LinearAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    bool Gost347232021CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2);

    bool Gost347232021LinearCalibrationAssayProcessing(int currentFlow, List<Guid> param);

    bool Gost347232021CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true);

    bool CheckPGH10001VerificationMixture(int channel, VerificationDetector verificationDetector);

    bool Gost3137172020MixturesCheck(MethodType methodType, int currentFlow);

    bool Gost3137172020BCalibrationAssayProcessing(int currentFlow, List<Guid> param);
    /// <summary>
    /// atype = 0 here and atype = default elsewhere give the same value when omitted.
    /// </summary>
    bool Gost3137172020BAssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = 0);

    #region GOST_31371.7-2020_method_C2

    bool Gost3137172020C2AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = 0);

    // Калибровка по смесям. Проверка
    int Gost3137172020C2CalibrationControlAssayProcessing(int currentFlow, List<Guid> param);

    /// <summary>
    /// firstMixture defaults to true, the same as the other CalibrationAssayCheck members.
    /// </summary>
    bool Gost3137172020C2CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true);

    bool Gost3137172020C2CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2);

    //Проверка калибровки 
    bool HasActiveCalibration(int currentFlow, CalibrationFormula calibrationFormula);

    #endregion

    #region GOST_35228-2024

    /// <summary>
    ///     Калибровка - первый этап.
    /// </summary>
    bool Gost352282024CalibrationAssayProcessing(int currentFlow, List<Guid> param1, List<Guid> param2);

    bool Gost352282024CalibrationAssayCheck(List<Guid> param, int currentFlow, bool firstMixture = true);

    bool Gost352282024AssayProcessing(int currentFlow, Guid id, DateTime assayDate, AssayType atype = default);

    /// <summary>
    /// isLinear is false unless the caller passes true.
    /// </summary>
    bool Gost352282024MixturesCheck(int currentFlow, bool isLinear = false);

    #endregion
}

public partial class WorkProcessor : IProcessor
{
}
