/*
 * Drives one verification of a single chromatograph channel against a remote verification server
 * as a stepwise state machine. Each Step call advances through a mixture check, identification
 * (temperature, pressure, software and mixture data sent and approved by the server), one null
 * chromatogram for noise and drift, ten analysis chromatograms, and finally sending the analytical
 * data and waiting for the server's verdict. RunLogic runs the setup branch while State is Start
 * and the assay branch afterwards; each stage returns a non-negative wait to be re-entered later,
 * or -1 to let the next stage run in the same call. The shared _verificationResult gathers
 * measurements and failure reasons and is written to the database by the failure and final paths,
 * while _verificationResponse holds the answer of the latest PerformRequest.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Tools;
using Chaos.NaCl;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Veltatec.Communication.Models;

namespace Veltatec.Logic
{
    public class VerificationPGH10001Logic : AnalysisLogic
    {
        //Http клиент (ГосПоверка)
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Ids returned by Processor.VerificationAssayProcessing, one per analysis chromatogram;
        /// RunProcessing compares its count with TotalChromatogramNumber to decide whether another
        /// assay is needed, then hands the list to the result.
        /// </summary>
        private readonly List<Guid> _verificationAssays;

        /// <summary>
        /// Set by Step once RunLogic returns a negative value; after that Step does no work and
        /// GetPurgeTime switches from PurgeTimeEx to PurgeTime.
        /// </summary>
        private bool _isFinished;

        /// <summary>
        /// Channel-specific settings picked in Initialization; null when no entry matches
        /// ChannelNum, which makes the mixture check fail the run.
        /// </summary>
        private VerificationOptions _options;

        //Метод газа-носителя (набор смесей для поверки)
        private string _nullMethod;

        //Метод анализа
        private string _mainMethod;

        //Результат поверки
        private VerificationResult _verificationResult;

        //Ответ сервера прверки (ГосПоверка)
        private VerificationResponse _verificationResponse;

        /// <summary>
        /// Advances MixtureCheck, Identification, NullChromatogram, AnalysisChromatograms,
        /// VerificationResultWait; RunProcessing also jumps straight to VerificationResultWait on a
        /// processing failure, so this state alone does not mean data is ready.
        /// </summary>
        private VerificationState _verificationState;
        /// <summary>
        /// True only after RunProcessing finishes all chromatograms and
        /// Processor.VerificationProcessing succeeds; RunVerification refuses to send data without
        /// it.
        /// </summary>
        private bool _dataCollected;

        /// <summary>
        /// Progress of InitDeviceVerification: method first sent, method confirmed, device
        /// prepared. RunProcessing clears all three after the null chromatogram so the main method
        /// is set up the same way.
        /// </summary>
        private bool _isMethodSet;
        private bool _isMethodFirstSet;
        private bool _isDeviceInit;

        /// <summary>
        /// Method assay times are requested only once per Initialization, for both methods, and
        /// this flag is not cleared between the null and analysis phases.
        /// </summary>
        private bool _isMethodTimesRequested;
        /// <summary>
        /// Last analysis time written to TaskData; the database is touched only when the looked-up
        /// time differs from it.
        /// </summary>
        private int _currentAnalysisTime;

        //JSON-настройки
        private static readonly JsonSerializerSettings _JSONsettings =
            new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver
                {
                    NamingStrategy = new LowercaseNamingStrategy()
                }
            };
 
        //Расшифровка статуса поверки (ГосПоверка)
        private static readonly Dictionary<char, string> _statusCode = new Dictionary<char, string>()
        {
            { 'N', "Неизвестно" },
            { 'G', "Идентификационные данные получены" },
            { 'I', "Идентификационные данные проверены" },
            { 'S', "Идентификационные данные не прошли проверку" },
            { 'W', "Аналитические данные получены" },
            { 'C', "Подтверждено поверителем" },
            { 'F', "Поверка не пройдена" },
            { 'E', "Поверка просрочена" },
            { 'A', "Поверка прервана" }
        };

        /// <summary>
        /// Each path is appended as-is to BotOptions.VerificationServer, so that setting must
        /// already end with the separator; identify is the first request sent, by
        /// RunIdentification.
        /// </summary>
        private static readonly string _identityRequestURI = "api/identify/";

        /// <summary>
        /// Receives the analytical data in RunVerification.
        /// </summary>
        private static readonly string _dataRequestURI = "api/verify/";

        /// <summary>
        /// Polled while the server reports status 'G' during identification or 'W' during analysis.
        /// </summary>
        private static readonly string _statusRequestURI = "api/status/";

        /// <summary>
        /// Posted by CancelVerificationRequest when the run reaches RunVerification without
        /// collected data.
        /// </summary>
        private static readonly string _breakRequestURI = "api/break/";

        /// <summary>
        /// The int packs four bytes: the low byte is the flow passed to the base, then channel
        /// number, mixture and detector. For example 0x02030105 gives flow 5, ChannelNum 1, Mixture
        /// 3 and Detector 2.
        /// </summary>
        public
        VerificationPGH10001Logic(
            int flow
            ) : base(flow & 0xFF)
        {
            // ServicePointManager is process-wide, so this affects every later connection in the
            // process, not just this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            _verificationAssays = new List<Guid>();

            _isFinished = false;

            _dataCollected = false;

            // Runs always begin with the mixture check; RunLogic moves the state forward from
            // there.
            _verificationState = VerificationState.MixtureCheck;

            // IsOk starts true and failure paths set it to false; no line here sets it back.
            // ServerId is replaced by the server's Verification_UUID after the identify request.
            _verificationResult =
                new VerificationResult
                {
                    Id = Guid.NewGuid(),
                    ServerId = Guid.Empty,
                    Created = DateTime.Now,
                    IsOk = true,
                    ChannelNum = (flow >> 8) & 0xFF,
                    Mixture = (VerificationMixture) ((flow >> 16) & 0xFF),
                    Detector = (VerificationDetector) ((flow >> 24) & 0xFF),
                    Column = "",
                    Component = "",
                    DeviceNum = "",
                    DetectorNum = ""
                };

            // Stage label that RunAssay writes to TaskData.CurrentStage; it becomes Null for the
            // null chromatogram and returns to Verification for the analysis ones.
            MainStageName = "Verification";
          
        }

        protected override
        void
        Initialization()
        {
            // Base setup runs first; then the channel options and method names are resolved and
            // the device-setup flags cleared, so a re-initialized run sets methods and requests
            // assay times again.
            base.Initialization();

            // First options entry whose ChannelNum matches the channel byte unpacked in the
            // constructor.
            _options = BotOptions.VerificationOptions.FirstOrDefault(x => x.ChannelNum == _verificationResult.ChannelNum);
            // "NONE" covers both a missing options entry and a missing key; RunLogic rejects the
            // run if either method is still "NONE".
            _nullMethod = _options?.Parameters?.Get("NullMethod", "NONE") ?? "NONE";
            _mainMethod = _options?.Parameters?.Get("Method", "NONE") ?? "NONE";
            
            _isMethodSet = false;
            _isMethodFirstSet = false;
            _isDeviceInit = false;
            _isMethodTimesRequested = false;
            _currentAnalysisTime = 0;
        }

        protected override
        void
        OnLogicError(string message = "", ErrorCodeBot reason = 0)
        {
            // Routes every error raised through OnLogicError, including calls made by base-class
            // code, to OnVerificationError with the same message and code.
            OnVerificationError(message, reason);
        }

        protected override
        int
        GetPurgeTime()
        {
            // PurgeTimeEx applies while the run is unfinished and PurgeTime once Step has marked
            // it finished.
            return (int)(_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
        }

        protected override
        long
        Step()
        {
            // RunLogic runs until it first returns a negative value; a non-negative value is
            // passed back as the wait before the next Step, and the negative one marks the run
            // finished so later calls return -1 without work.
            if (!_isFinished)
            {
                long toSleep = RunLogic(NumberFlow, "Запуск поверки");

                if (toSleep >= 0) return toSleep;
                else _isFinished = true;
            }

            return -1;
        }

        protected override
        long
        RunLogic(int flow, string message)
        {
            long toSleep;
            string msg = "";

            // Setup branch: it repeats on each call until the flow is switched and State becomes
            // RunAssayMethod; each guarded stage inside is skipped once its state has moved on.
            if (State == StatusState.Start) //ЗАМЕНА СМЕСИ (offline)
            {
                // LogicMessageShown keeps the start message to one log line across the repeated
                // calls.
                if (!LogicMessageShown)
                {
                    Logger.Info(message);
                    LogicMessageShown = true;
                }

                // Each failed check records an ExternalError result and returns -1, which Step
                // turns into a finished run.
                if (_verificationState == VerificationState.MixtureCheck)
                {
                    if (_options == null)
                    {
                        msg = "Не найдены параметры поверки";
                        CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                        return -1;
                    }
                    if (_nullMethod == "NONE" || _mainMethod == "NONE")
                    {
                        msg = "Неверно заданы методы в настройках";
                        CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                        return -1;
                    }

                    // Processor checks the mixture for this channel and detector; only a true
                    // result lets identification start.
                    if (!Processor.CheckPGH10001VerificationMixture(_verificationResult.ChannelNum, _verificationResult.Detector))
                    {
                        msg = "Ошибка при проверке поверочной смеси";
                        CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                        return -1;
                    }
                    _verificationState = VerificationState.Identification;
                }

                // RunIdentification runs to completion in this one call, including its server
                // polling; on failure it has already saved the result and raised the error.
                if (_verificationState == VerificationState.Identification)
                {
                    if (!RunIdentification()) { return -1; }

                    // Success moves to the null chromatogram, shown as stage Null with counter
                    // 1/1.
                    _verificationState = VerificationState.NullChromatogram;
                    MainStageName = "Null";
                    CurrentChromatogramNumber = 1;
                    TotalChromatogramNumber = 1;
                }
               
                // Re-entered each call while it returns a wait; -1 means the device is connected,
                // the method confirmed and the device ready.
                toSleep = InitDeviceVerification(flow);
                if (toSleep >= 0) return toSleep;

                try
                {
                    //пробоподготовка охват try-catch
                    if (!PreparationRequested && Preparation.State != PreparationState.Inactive)
                    {
                        msg = "Пробоподготовка уже выполняется";
                        CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                        return -1;
                    }

                    // RunPreparation is re-entered until it returns -1; its final state is then
                    // checked for Error.
                    toSleep = RunPreparation();
                    if (toSleep >= 0) return toSleep;

                    if (Preparation.State == PreparationState.Error)
                    {
                        msg = "Ошибка внешней пробоподготовки";
                        CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                        return -1;
                    }
                    // The chromatogram start time from preparation is copied, and RunAssay keeps
                    // it unless it is still the default value.
                    CurrentChromatogramTime = Preparation.CurrentChromatogramTime;
                }
                catch (Exception e)
                {
                    // Exceptions from the preparation stage are only logged; execution carries on
                    // to SwitchFlow.
                    Logger.Error(e);
                }

                // SwitchFlow waits like the other stages; if it finishes with the flow not
                // switched, the run ends here.
                toSleep = SwitchFlow(flow, true);
                if (toSleep >= 0) return toSleep;
                if (!IsFlowSwitched) return -1;

                // Preparation is finalized and its request flag cleared before the assay branch
                // takes over on the next call.
                State = StatusState.RunAssayMethod;
                Preparation.Finalization();
                PreparationRequested = false;

                return 1000;
            }
            else //ПОВЕРКА АНАЛИТИЧЕСКИХ КАНАЛОВ (offline)
            {
                //Анализ хроматограмм для определения нулевых составляющих, шумов и дрейфов
                toSleep = RunAssay(flow);
                // Stages run in order within one call, each returning -1 once it has nothing left
                // to do; reaching RunVerification means the earlier stages have finished or given
                // up.
                if (toSleep >= 0) return toSleep;

                //ожидание файлов хроматограмм
                toSleep = WaitForChromatogramFiles(flow);
                // A timeout here raises an error but still lets RunProcessing run in the same
                // call.
                if (toSleep >= 0) return toSleep;

                // Returns 0 after each chromatogram that needs a follow-up assay, and -1 once data
                // is collected or processing failed.
                toSleep = RunProcessing();
                if (toSleep >= 0) return toSleep;

                // RunVerification returns -1 on every path, so the run always ends after it.
                toSleep = RunVerification();
                if (toSleep >= 0) return toSleep;
                
                // Recorded here for every run that reaches verification, successful or not.
                using (IDbService database = DbFactory())
                    database.Bridge.UpdateLastActionType("Verification");
                
                return -1;
            }
        }

        private
        void
        CreateFailedVerification(string msg, VerificationFailureReasonType failureReason)
        {
            // Failure reasons accumulate, so a result may carry several; this one is added before
            // the result is stored.
            _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(failureReason, msg));
            _verificationResult.IsOk = false;
            // The failed result is saved immediately, since the run ends once the caller returns
            // -1.
            using (IDbService db = DbFactory())
            {
                db.VerificationResult.CreateVerificationResult(_verificationResult);
                db.Bridge.UpdateLastActionType("Verification");
            }
            Logger.Error(msg + ". Выполнение задания " + LogicName + " прервано.");
            // Called with defaults, so OnVerificationError receives an empty message and reason 0;
            // the detailed text goes only to the log and the result.
            OnLogicError();
        }

        //точки записи результатов в БД Bridge, а также в стиле VerificationResult.Parameters.Add
        private
        bool
        RunIdentification()
        {
            // One database session covers the whole identification, including the polling loop.
            using (IDbService database = DbFactory())
            {
                // The TaskData record with id DataIndex shows the current stage; a missing record
                // is only logged.
                TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.CurrentStage = "Identification";
                    database.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление статуса поверки: задание {0} не найдено", DataIndex);

                string msg = "";
                Guid espGuid;

                //Предстартовая температура
                string recId = _verificationResult.Id.ToString() + "_temp";
                // The reading is stored in Bridge under the result id plus "_temp" and read back
                // from there; an unparsable or missing TemperatureSensorId falls back to
                // Guid.Empty and fails the run.
                if (!Guid.TryParse(_options.Parameters.GetOrDefault("TemperatureSensorId", Guid.Empty.ToString()), out espGuid))
                    espGuid = Guid.Empty;
                if (espGuid == Guid.Empty) //не указан датчик на оппроксимации - поверка с пользовательской Т|Р не идет
                {
                    msg = "Не указан датчик температуры";
                    CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                    return false;
                }
                else if (!ExternalParameterProvider.GetExternalParameter(espGuid, recId)) // по id датчика 
                {
                    // A false result from the provider stops the run before Bridge is read.
                    msg = "Ошибка при получении температуры";
                    CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                    return false;
                }
                else
                    _verificationResult.Temperature = database.Bridge.SelectExternalParameter(recId);

                //Предстартовое Давление
                recId = _verificationResult.Id.ToString() + "_press";
                // Pressure follows the same steps under PressureSensorId and the "_press" suffix.
                if (!Guid.TryParse(_options.Parameters.GetOrDefault("PressureSensorId", Guid.Empty.ToString()), out espGuid))
                    espGuid = Guid.Empty;
                if (espGuid == Guid.Empty) //не указан датчик на оппроксимации - поверка с пользовательской Т|Р не идет
                {
                    msg = "Не указан датчик давления";
                    CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                    return false;
                }
                else if (!ExternalParameterProvider.GetExternalParameter(espGuid, recId)) // по id датчика 
                {
                    msg = "Ошибка при получении давления";
                    CreateFailedVerification(msg, VerificationFailureReasonType.ExternalError);
                    return false;
                }
                else
                    _verificationResult.Pressure = database.Bridge.SelectExternalParameter(recId);

                //Идентификационные данные
                Mixture mix = database.Mixture.SelectActiveMixtureForVerification(_verificationResult.ChannelNum);

                // GetModuleInfo's array is used as version at index 0 and hash at index 1, the
                // hash reported with algorithm name SHA1.
                string rnodeName = "Veltatec.Calc.dll";
                string[] rnodeInfo = HasSystem.GetModuleInfo(rnodeName);
                 
                // Identification payload: device id and owner, the version of the assembly holding
                // BaseLogic, the calculation module's version and hash, the device component list,
                // and the active mixture's number, expiry date and component concentrations.
                VerificationIdentifyRequest request =
                    new VerificationIdentifyRequest
                    {
                        Instrument_UUID = BotOptions.DeviceID,
                        Owner = BotOptions.DeviceOwner,
                        PO_Name = "Хромос Поток",
                        PO_Version = Assembly.GetAssembly(typeof(BaseLogic)).GetName().Version.ToString(),
                        Metrology_Part_Name = rnodeName,
                        Metrology_Part_Version = rnodeInfo[0],
                        Metrology_Part_Hash = rnodeInfo[1],
                        Metrology_Part_Hash_Algorithm = "SHA1",
                        Module_List = VeltatecInfoProvider.GetDeviceComponents(),
                        Mixture =
                            new VerificationMixtureInfo
                            {
                                Number = mix.Number,
                                Date_Until = mix.ExpiryDate,
                                Components = (from x in mix.Concentrations
                                              select
                                                  new VerificationMixtureComponent
                                                  { Name = x.NameId, Concentration = x.Concentration }).ToArray()
                            }
                    };
                // Kept in the result's Parameters so the saved record holds exactly what was sent.
                _verificationResult.Parameters.Add("IdentificationRequest", request);

                // Property names follow LowercaseNamingStrategy from _JSONsettings; responses are
                // read back with Json.NET default settings.
                string strData = JsonConvert.SerializeObject(request, _JSONsettings);

                Logger.Info("Отправка идентификационных данных на сервер онлайн-поверки (" + BotOptions.VerificationServer + "):");
                Logger.Info(strData);
                // A transport failure and a nonzero ACode from the server both stop
                // identification; in the former case PerformRequest has already logged it and
                // added a NoConnection reason.
                if (!PerformRequest(_identityRequestURI, strData) || _verificationResponse.ACode != 0)
                {
                    if (_verificationResponse.ACode != 0)
                    {
                        msg = string.Format("Ошибка проверки данных: {0} ({1})", _verificationResponse.Description, _verificationResponse.ACode);
                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.IdentificationError, msg));
                        Logger.Error(msg);
                        // ServerId is taken here only when the server answered with an error code;
                        // a transport failure leaves it unchanged.
                        _verificationResult.ServerId = _verificationResponse.Verification_UUID;
                    }
                    _verificationResult.IsOk = false;
                    // Saved without updating the last action type, unlike
                    // CreateFailedVerification.
                    database.VerificationResult.CreateVerificationResult(_verificationResult);
                    OnLogicError();
                    return false;
                }

                // Later status, data and break requests all carry this id.
                _verificationResult.ServerId = _verificationResponse.Verification_UUID;

                // Status 'G' (data received, per _statusCode) is polled every ten seconds,
                // blocking this thread, until the status changes or a request fails; there is no
                // limit on the number of polls.
                if (_verificationResponse.Status == 'G')
                {
                    strData = JsonConvert.SerializeObject(new VerificationStatusRequest { Verification_UUID = _verificationResult.ServerId }, _JSONsettings);

                    do
                    {
                        Thread.Sleep(10000);
                        Logger.Info("Запрос статуса проверки данных");

                        // Each poll replaces _verificationResponse, so the loop condition and the
                        // checks below read the latest answer.
                        if (!PerformRequest(_statusRequestURI, strData) || _verificationResponse.ACode != 0)
                        {
                            if (_verificationResponse.ACode != 0)
                            {
                                msg = string.Format("Ошибка проверки данных: {0} ({1})", _verificationResponse.Description, _verificationResponse.ACode);
                                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.IdentificationError, msg));
                                Logger.Error(msg);
                            }
                            _verificationResult.IsOk = false;
                            database.VerificationResult.CreateVerificationResult(_verificationResult);
                            OnLogicError();
                            return false;
                        }
                    }
                    while (_verificationResponse.Status == 'G');
                }

                // Only 'I' lets the run continue; any other final status, such as 'S', is stored
                // as an IdentificationError with its text from _statusCode.
                if (_verificationResponse.Status != 'I')
                {
                    _verificationResult.IsOk = false;
                    msg = string.Format("Ошибка проверки данных: {0} ({1})", _statusCode[_verificationResponse.Status], _verificationResponse.Status);
                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.IdentificationError, msg));
                    Logger.Error(msg);
                    _verificationResult.IsOk = false;
                    database.VerificationResult.CreateVerificationResult(_verificationResult);
                    OnLogicError();
                    return false;
                }

                Logger.Info("Проверка идентификационных данных пройдена успешно. Переход к формированию аналитических данных");
            }
            
            // Reached only after the server reported 'I'; every failure path above returns false.
            return true;
        }
  
        protected override
        long
        RunProcessing()
        {
            // Does nothing unless an assay has just finished (State Processing) and the run is in
            // one of the two chromatogram phases.
            if (State != StatusState.Processing ||
                (_verificationState != VerificationState.NullChromatogram &&
                _verificationState != VerificationState.AnalysisChromatograms)) return -1;

            string msg = "";

            //Вычисления, связанные с нулевым каналом
            if (_verificationState == VerificationState.NullChromatogram)
            {
                //Поиск нулевых составляющих (ПГ-Р10.00.1: 9.2 г), 9.3.1, 9.3.2 а))
                //Определение шума и дрейфа нулевого сигнала (ПГ-Р10.00.1: 9.3.1, 9.3.2 б), 9.3.3 а))
                try
                {
                    // Noise and drift come from the null chromatogram of this channel; a false
                    // result or an exception ends data collection.
                    if (!Processor.ProcessNullChromatogram(_verificationResult.ChannelNum, out double n, out double d))
                    {
                        msg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                        _verificationResult.IsOk = false;
                        _dataCollected = false;
                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.DataError, msg));
                        Logger.Error(msg);
                        // Jumping to VerificationResultWait with _dataCollected false makes
                        // RunVerification, called next in the same pass, save the failed result
                        // and ask the server to cancel.
                        _verificationState = VerificationState.VerificationResultWait;
                        return -1;
                    }
                    _verificationResult.Noise = n;
                    _verificationResult.Drift = d;
                }
                catch (Exception e)
                {
                    msg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                    _verificationResult.IsOk = false;
                    _dataCollected = false;
                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.DataError, msg));
                    Logger.Error(e.Message);
                    Logger.Error(msg);
                    _verificationState = VerificationState.VerificationResultWait;
                    return -1;
                }
                // After the null chromatogram the logic moves to ten analysis chromatograms,
                // resets its base state and clears the device flags so InitDeviceVerification sets
                // up the main method.
                _verificationState = VerificationState.AnalysisChromatograms;
                ResetLogicState();

                MainStageName = "Verification";

                CurrentChromatogramNumber = 1;
                TotalChromatogramNumber = 10;

                _isMethodSet = false;
                _isMethodFirstSet = false;
                _isDeviceInit = false;

                // Returning 0 ends this call with no wait; RunVerification is not reached because
                // RunLogic returns on any non-negative value.
                return 0;
            }
            
            //Вычисления, связанные с каналом определения
            if (_verificationState == VerificationState.AnalysisChromatograms)
            {
                //Получение значений параметров для заданного числа хроматограмм
                try
                {
                    // Item1 is the assay id and Item2 the success flag; one id is added per call,
                    // so ten successful calls are needed.
                    Tuple<Guid,bool> res = Processor.VerificationAssayProcessing(_verificationResult.ChannelNum, NumberFlow, _verificationResult.Detector);
                    if (!res.Item2)
                    {
                        msg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                        _verificationResult.IsOk = false;
                        _dataCollected = false;
                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.DataError, msg));
                        Logger.Error(msg);
                        _verificationState = VerificationState.VerificationResultWait;
                        return -1;
                    }
                    _verificationAssays.Add(res.Item1);
                }
                catch (Exception e)
                {
                    msg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                    _verificationResult.IsOk = false;
                    _dataCollected = false;
                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.DataError, msg));
                    Logger.Error(e.Message);
                    Logger.Error(msg);
                    _verificationState = VerificationState.VerificationResultWait;
                    return -1;
                }

                // Example: after the third assay the count is 3, below 10, so the counter becomes
                // 4 and another assay starts; the tenth id makes the count 10 and processing falls
                // through to the final step.
                if (_verificationAssays.Count < TotalChromatogramNumber)
                {
                    CurrentChromatogramNumber++;
                    
                    ResetLogicState();
                    return 0;
                }
            }

            // Only reached with all ten ids; Processor.VerificationProcessing receives the options
            // and the result by ref, so it may update the result in place.
            _verificationResult.Chromatograms = _verificationAssays;
            if (!Processor.VerificationProcessing(_options, ref _verificationResult))
            {
                msg = "Ошибка при обработке хроматограмм. Выполнение задания прервано.";
                _verificationResult.IsOk = false;
                _dataCollected = false;
                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.DataError, msg));
                Logger.Error(msg);
                _verificationState = VerificationState.VerificationResultWait;
                return -1;
            }

            // Returning -1 lets RunVerification run in this same call with the data marked as
            // collected.
            _verificationState = VerificationState.VerificationResultWait;
            _dataCollected = true;
            return -1;
        }

        /// <summary>
        /// The caller ignores the outcome of this request.
        /// </summary>
        private void CancelVerificationRequest()
        {
            string strData = JsonConvert.SerializeObject(new VerificationBreakRequest { Verification_UUID = _verificationResult.ServerId }, _JSONsettings);
            Logger.Info("Запрос на прерывание поверки на сервере");
            PerformRequest(_breakRequestURI, strData);
        }

        private
        long
        RunVerification()
        {
            // Arriving without collected data covers every earlier failure and early exit that did
            // not end the run itself; the result is saved as failed and the server is asked to
            // drop the verification.
            if (_verificationState != VerificationState.VerificationResultWait || !_dataCollected)
            {
                _verificationResult.IsOk = false;
                using (IDbService db = DbFactory())
                {
                    db.VerificationResult.CreateVerificationResult(_verificationResult);
                }
                CancelVerificationRequest();
                OnLogicError();
                return -1;
            }

            using (IDbService database = DbFactory())
            {
                // Stage AnalyticalData with an empty counter is shown while the data is sent and
                // polled.
                TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                if (td != null)
                {
                    td.CurrentStage = "AnalyticalData";
                    td.CurrentChromatogramCounter = "";
                    database.TaskData.UpdateTaskData(td);
                }
                else
                    Logger.Error("Обновление статуса поверки: задание {0} не найдено", DataIndex);

                //Отправить данные на сервер
                VerificationPGH10001DataRequest request =
                    new VerificationPGH10001DataRequest
                    {
                        Verification_UUID = _verificationResult.ServerId,
                        Noise = _verificationResult.Noise,
                        Drift = _verificationResult.Drift,
                        Detector_Type = _verificationResult.Detector.ToString(),
                        Loop_Volume = _verificationResult.Volume,
                        Loop_Pressure = _verificationResult.ValvePressure,
                        Loop_Temperature = _verificationResult.ValveTemp,
                        Gas_Flow_Rate = _verificationResult.Consumption,
                        Components = new[]
                        {
                            new VerificationPGH10001Component
                            {
                                // A single component entry carries the result's component name,
                                // concentration, and its Times and Areas lists as arrays.
                                Name = _verificationResult.Component,
                                Concentration = _verificationResult.Concentration,
                                Times = _verificationResult.Times.ToArray(),
                                Areas = _verificationResult.Areas.ToArray()
                            }
                        }
                    };
                string strData = JsonConvert.SerializeObject(request, _JSONsettings);

                Logger.Info("Отправка аналитических данных на сервер онлайн-поверки (" + BotOptions.VerificationServer + "):");
                Logger.Info(strData);

                // ACode values already recorded, so repeated polls returning the same error add
                // only one failure reason per code.
                List<int> skipCode = new List<int>();
                string msg;
                bool reqSuccess;
                // Set when polling and the final status check should be skipped: the first request
                // failed and the status is not 'W', or a poll failed at transport level.
                bool quickExit = false;

                reqSuccess = PerformRequest(_dataRequestURI, strData);
                // A server error code marks the result failed, but polling still happens if the
                // status is 'W'; for example ACode 5 with status 'W' records one reason and keeps
                // waiting for the final status.
                if (!reqSuccess || _verificationResponse.ACode != 0)
                {
                    if (_verificationResponse.ACode != 0)
                    {
                        msg = string.Format("Ошибка проверки данных: {0} ({1})", _verificationResponse.Description, _verificationResponse.ACode);
                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.VerificationError, msg));
                        Logger.Error(msg);
                        skipCode.Add(_verificationResponse.ACode);
                    }
                    _verificationResult.IsOk = false;
                    if (_verificationResponse.Status != 'W') quickExit = true;
                }

                // Status 'W' (analytical data received, per _statusCode) is polled every ten
                // seconds with no limit on the number of polls.
                if (!quickExit && _verificationResponse.Status == 'W')
                {
                    strData = JsonConvert.SerializeObject(new VerificationStatusRequest {
                        Verification_UUID = _verificationResult.ServerId }, _JSONsettings);

                    do
                    {
                        Thread.Sleep(10000);
                        Logger.Info("Запрос статуса проверки данных");

                        reqSuccess = PerformRequest(_statusRequestURI, strData);
                        if (!reqSuccess || _verificationResponse.ACode != 0)
                        {
                            // Error codes inside the loop fail the result but do not stop polling;
                            // only a transport failure breaks out.
                            if (_verificationResponse.ACode != 0 && !skipCode.Contains(_verificationResponse.ACode))
                            {
                                msg = string.Format("Ошибка проверки данных: {0} ({1})", _verificationResponse.Description, _verificationResponse.ACode);
                                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.VerificationError, msg));
                                Logger.Error(msg);
                                skipCode.Add(_verificationResponse.ACode);
                            }
                            _verificationResult.IsOk = false;
                            if (!reqSuccess)
                            {
                                quickExit = true;
                                break;
                            }
                        }
                    }
                    while (_verificationResponse.Status == 'W');
                }

                // The verdict must be 'C'; any other final status adds its text from _statusCode.
                // Example: 'W' then 'C' with ACode 0 throughout leaves IsOk true.
                if (!quickExit && _verificationResponse.Status != 'C')
                {
                    _verificationResult.IsOk = false;
                    msg = string.Format("Ошибка проверки данных: {0} ({1})", _statusCode[_verificationResponse.Status], _verificationResponse.Status);
                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.VerificationError, msg));
                    Logger.Error(msg);
                }

                // The result is saved whatever the outcome, before the error is raised.
                database.VerificationResult.CreateVerificationResult(_verificationResult);

                // IsOk may already be false from an error code earlier in the exchange, so the
                // error is raised even when the final status is 'C'.
                if (!_verificationResult.IsOk)
                {
                    Logger.Error("Поверка неудачна.");
                    OnLogicError();
                    return -1;
                }

                Logger.Info("Поверка завершена успешно.");
                // Both outcomes return -1, ending the run.
                return -1;
            }
        }

        //Выполнение запроса (общий)
        private
        bool
        PerformRequest(string requestURI, string message)
        {
            //Сообщение + подпись
            var postTask = new HttpRequestMessage(HttpMethod.Post, BotOptions.VerificationServer + requestURI)
            {
                Content = new StringContent(message, Encoding.UTF8, "application/json")
            };
            // The signature covers the exact UTF-8 body bytes that will be sent.
            byte[] data = postTask.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            // The Ed25519 seed is the SHA-256 hash of a fixed string, so every request from every
            // instance is signed with the same key pair.
            byte[] seed = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("SIGNING_KEY_SEED_PLACEHOLDER"));
            Ed25519.KeyPairFromSeed(out byte[] pubKey, out byte[] privKey, seed);
            string signature = CryptoBytes.ToBase64String(Ed25519.Sign(data, privKey));
            // The base64 signature travels in the X-SIGN header.
            postTask.Headers.Add("X-SIGN", signature);

            Logger.Info("Подпись: " + signature);
            // The private key bytes are cleared once the signature exists.
            CryptoBytes.Wipe(privKey);

            //Ответ сервера
            try
            {
                // Sent synchronously on the shared static client; a thrown exception is handled
                // like a missing response.
                var response = _client.SendAsync(postTask).GetAwaiter().GetResult();
                // Only HTTP 200 counts as success; any other status is logged with its code and
                // reason phrase.
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    byte[] content = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    string sResponse = Encoding.UTF8.GetString(content, 0, content.Length);
                    Logger.Info("Получен ответ от сервера:");
                    Logger.Info(sResponse);
                    // Every path through the try block replaces _verificationResponse, so callers
                    // never read the answer of an earlier request.
                    _verificationResponse = JsonConvert.DeserializeObject<VerificationResponse>(sResponse);
                }
                else
                {
                    string msg = response != null
                        ? string.Format("Ошибка получения ответа от сервера онлайн-поверки: {0} ({1})", response.StatusCode, response.ReasonPhrase ?? "")
                        : "Ошибка получения ответа от сервера онлайн-поверки";

                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.NoConnection, msg));
                    // A fresh response object on failure keeps the callers' ACode and Status
                    // checks from reading the previous answer.
                    _verificationResponse = new VerificationResponse();
                    Logger.Error(msg);
                    return false;
                }
            }
            catch (Exception e)
            {
                string msg = "Ошибка получения ответа от сервера онлайн-поверки";
                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.NoConnection, msg));
                _verificationResponse = new VerificationResponse();
                Logger.Error(msg);
                Logger.Error(e);
                return false;
            }
            return true;
        }
        
        private
        long
        InitDeviceVerification(int flow)
        {
            // Device index is the zero-based channel shifted right by 8, e.g. ChannelNum 3 gives 2
            // >> 8 = 0.
            int device = (_verificationResult.ChannelNum - 1) >> 8;
            // Connect is only issued; the next call checks the connection again after a 1000 wait.
            if (!Device.IsConnected(device))
            {
                Device.Connect(device);

                return 1000;
            }

            // Assay times for both methods are requested once; the answers are read later from
            // Device.MethodTimes.
            if (!_isMethodTimesRequested)
            {
                Device.GetMethodAssayTime(_nullMethod);
                Device.GetMethodAssayTime(_mainMethod);
                _isMethodTimesRequested = true;
            }
            // _nullMethod is used during NullChromatogram and _mainMethod in every other state.
            string currentMethod = _verificationState == VerificationState.NullChromatogram ? _nullMethod : _mainMethod;

            //первичная настройка потока
            if (!_isDeviceInit)
            {
                //назначить метод в канал для регистрации аналитического сигнала
                if (!_isMethodFirstSet && flow >= 0)
                {
                    // The method is sent to the zero-based channel and confirmed on later calls.
                    Device.SetMethod(_verificationResult.ChannelNum - 1, currentMethod);
                    _isMethodFirstSet = true;

                    return 500;
                }
                if (!_isMethodSet && flow >= 0)
                {
                    //анализ ответа на запрос установки метода в канал
                    var res = Device.IsSetMethod(_verificationResult.ChannelNum - 1, currentMethod);
                    // Null and false both resend the method and wait 500; only true proceeds.
                    switch (res)
                    {
                        case null:
                        case false:
                            Device.SetMethod(_verificationResult.ChannelNum - 1, currentMethod);
                            Logger.Info("Установка методов на каналы - ждем");
                            return 500;
                        default:
                            break;
                    }
                }
                // Reached on confirmation, or directly when flow is negative, which skips method
                // setup.
                _isMethodSet = true;

                //Запуск всей аналитики
                _isDeviceInit = true;
                // Prepare starts the device; readiness is checked on the following calls.
                Device.Prepare(device);

                return 100;
            }

            //Ожидание готовности всей аналитики
            if (!Device.IsReady(device)) return 500;

            //Сброс сенсоров
            if (Sensors.IsFirstStart) Sensors.Reset();

            // Keys are unique, so the loop finds at most the current method's entry;
            // maxAnalysisTime stays 0 if it is absent or not positive.
            Dictionary<string, int> methods = Device.MethodTimes;
            int maxAnalysisTime = 0;
            foreach (var item in methods)
            {
                if (currentMethod == item.Key)
                    if (item.Value > maxAnalysisTime)
                        maxAnalysisTime = item.Value;
            }

            // Writes TaskData.AnalysisTime only when the time changes, e.g. 0 before the times
            // arrive and the method's time after.
            if (maxAnalysisTime != _currentAnalysisTime)
            {
                _currentAnalysisTime = maxAnalysisTime;
                using (IDbService database = DbFactory())
                {
                    TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                    if (td != null)
                    {
                        td.AnalysisTime = maxAnalysisTime;
                        database.TaskData.UpdateTaskData(td);
                    }
                    else
                        Logger.Error("Обновление времени метода: задание {0} не найдено", DataIndex);
                }
            }

            // -1 lets RunLogic go on to preparation; these readiness checks still run on every
            // later setup pass.
            return -1;
        }

        //Хроматографический анализ
        protected override
        long
        RunAssay(int flow)
        {
            // First call after setup: configures the channel and requests the atmospheric reading,
            // then waits.
            if (State == StatusState.RunAssayMethod)
            {
                Logger.Info("{0}: Переходим в режим запуска измерения", LogicName);

                State = StatusState.PrepareRunAssayMethod;

                // The value sent is flow + 1 with the calibration flag in bit 8, e.g. flow 4 gives
                // 5, or 261 (0x105) for a calibration logic.
                Device.SetChannelFlow(_verificationResult.ChannelNum - 1, (Convert.ToInt32(IsCalibrationLogic) << 8) | (flow + 1));
                using (IDbService database = DbFactory())
                {
                    TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                    if (td != null)
                    {
                        // Purge counters are zeroed and the stage shown as ExternalParams while
                        // external data is gathered.
                        td.PurgeTime = 0;
                        td.PurgeStartedTime = 0;
                        td.CurrentStage = "ExternalParams";
                        td.CurrentChromatogramCounter = "";
                        database.TaskData.UpdateTaskData(td);
                    }
                    else
                        Logger.Error("Обновление этапа Получение внешних данных: задание {0} не найдено", LogicName);
                }

                // Without a configured pressure source the device's atmospheric sensor is read,
                // and CurrentPressure is set to -1 to mark it as not yet stored.
                if (StartupOptions.PressureSourceId == Guid.Empty)
                {
                    Device.ReadAtmospherePressure();

                    CurrentPressure = -1.0f;
                }

                return 1000;
            }

            // A negative device reading is treated as not yet available; the read is requested
            // again until it turns non-negative.
            if (StartupOptions.PressureSourceId == Guid.Empty && Device.AtmospherePressure < 0)
            {
                Device.ReadAtmospherePressure();

                return 1000;
            }

            if (State == StatusState.PrepareRunAssayMethod)
            {
                // The atmospheric pressure is stored once under CurrentChromatogramId; the -1
                // marker prevents repeats.
                if (StartupOptions.PressureSourceId == Guid.Empty && CurrentPressure < 0)
                {
                    CurrentPressure = Device.AtmospherePressure;
                    using (IDbService database = DbFactory())
                        database.Bridge.UpdateExternalParameter(CurrentChromatogramId.ToString(), CurrentPressure);
                }

                // External data is requested only once per assay start, guarded by
                // ExternalParametersRequested.
                if (!ExternalParametersRequested)
                {
                    ExternalParametersRequested = true;

                    // &= on bool evaluates both sides, so every provider call is made even after
                    // one fails; ok ends false if any failed.
                    var ok = ExternalParameterProvider.GetExternalParametersForTransformations(CurrentChromatogramId, flow);
                    if (StartupOptions.PressureSourceId != Guid.Empty)
                        ok &= ExternalParameterProvider.GetExternalParameter(StartupOptions.PressureSourceId, CurrentChromatogramId.ToString());
                    ok &= ExternalParameterProvider.GetExternalComponents(CurrentChromatogramId, flow);
                    if (!ok)
                    {
                        // No result is saved here; the same pass then reaches RunVerification,
                        // which finds no collected data, saves the failed result and cancels on
                        // the server.
                        OnLogicError(string.Format("Выполнение задания {0} прервано из-за ошибки получения внешних данных", LogicName), ErrorCodeBot.ExternalParameterError);
                        return -1;
                    }
                }

                using (IDbService database = DbFactory())
                {
                    TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                    if (td != null)
                    {
                        td.CurrentStage = MainStageName;
                        // The counter shows progress such as 1/1 for the null chromatogram or 4/10
                        // during analysis.
                        td.CurrentChromatogramCounter = string.Format("{0}/{1}", CurrentChromatogramNumber, TotalChromatogramNumber);
                        database.TaskData.UpdateTaskData(td);
                    }
                    else
                        Logger.Error("Обновление статуса поверки: задание {0} не найдено", LogicName);
                }

                // StartAssay is issued until the channel reports Run; the start time is then set
                // unless preparation supplied one.
                if (Device.IsAssayState(_verificationResult.ChannelNum - 1) != StatusAssay.Run)
                {
                    Device.StartAssay(DataIndex, _verificationResult.ChannelNum - 1);

                    return 1000;
                }

                if (CurrentChromatogramTime == default(DateTime))
                    CurrentChromatogramTime = DateTime.Now;

                Logger.Info("{0}: Переходим в режим ожидания измерения", LogicName);

                // No return here: the wait block below runs in the same call.
                State = StatusState.WaitRunAssayMethod;
            }

            if (State == StatusState.WaitRunAssayMethod)
            {
                // Waits in 1000 steps while the channel is running; when it stops, State moves to
                // Processing with a 2000 wait before the files are checked.
                if (Device.IsAssayState(_verificationResult.ChannelNum - 1) == StatusAssay.Run)
                    return 1000;

                Logger.Info("{0}: Переходим в режим обработки измерений", LogicName);

                State = StatusState.Processing;
                return 2000;
            }
            return -1;
        }

        //Ожидание появления файлов хроматограмм
        protected override
        long
        WaitForChromatogramFiles(int flow)
        {
            // Only in Processing; other states pass straight through with -1.
            if (State == StatusState.Processing)
            {
                using (IDbService database = DbFactory())
                {
                    TaskData td = database.TaskData.SelectTaskDataById(DataIndex);
                    if (td != null)
                    {
                        td.CurrentStage = "Processing";
                        td.CurrentChromatogramCounter = "";
                        database.TaskData.UpdateTaskData(td);
                    }
                    else
                        Logger.Error("Обновление этапа Обработка данных: задание {0} не найдено", LogicName);
                }

                // Counts .stg files in the chromatogram storage whose name before the first
                // _fileNameSeparator equals the current method; one match is enough.
                string[] files = Directory.GetFiles(VeltatecInfoProvider.GetChromatogramStoragePath(), "*.stg");
                string method = _verificationState == VerificationState.NullChromatogram ? _nullMethod : _mainMethod;
                int filesCount = files.Where(x => method == Path.GetFileName(x).Split(_fileNameSeparator, 2)[0]).Count();
                if (filesCount < 1)
                {
                    ChromatogramsWaitingCyclesCnt++;
                    // Each empty check increments ChromatogramsWaitingCyclesCnt and waits 2000;
                    // from a count of 0 that gives 14 waits before the 15th empty check raises
                    // NotEnoughFiles.
                    if (ChromatogramsWaitingCyclesCnt < 15)
                    {
                        return 2000;
                    }

                    // After this error the method still returns -1, so RunProcessing runs in the
                    // same call.
                    OnLogicError(string.Format("{0}: Количество файлов хроматограмм меньше числа каналов. Часть компонентов измерения будет отсутствовать.", LogicName), ErrorCodeBot.NotEnoughFiles);
                }
            }

            return -1;
        }
    
    }
}
