/*
 * Runs a demonstration of the online verification procedure for one channel, using pre-recorded
 * chromatogram files instead of fresh measurements. Initialization picks a random folder of stored
 * chromatograms and the channel's options. Step then drives RunLogic and RunProcessing, which
 * works in two phases. First it sends identification data (sensor readings, software and mixture
 * details) to the verification server and polls until the server accepts it. Then it copies the
 * stored null and verification chromatograms into storage, processes them, and sends the
 * analytical results. Every server call goes through PerformRequest, which signs the body and
 * stores the parsed reply in _verificationResponse for the caller to inspect.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Chaos.NaCl;
using Veltatec.Communication.Models;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Device;
using Veltatec.Flow.Helpers;
using Veltatec.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Veltatec.Logic
{
    /// <summary>
    /// Naming strategy that lowercases every JSON property name, so a property such as
    /// Instrument_UUID is written as "instrument_uuid".
    /// </summary>
    public class LowercaseNamingStrategy : NamingStrategy
    {
        protected override string ResolvePropertyName(string name)
        {
            return name.ToLowerInvariant();
        }
    }

    /// <summary>
    /// Its state lives in instance fields (options, chosen files, the result being built and the
    /// last server reply), so one instance serves exactly one verification run.
    /// </summary>
    public class VerificationDemoLogic : AnalysisLogic
    {
        /// <summary>
        /// One HttpClient is shared by all instances; requests are sent synchronously by blocking
        /// on SendAsync.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Serializer settings used for every request body, giving all properties lowercase names.
        /// </summary>
        private static readonly JsonSerializerSettings _JSONsettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new LowercaseNamingStrategy() }
        };

        /// <summary>
        /// Maps the one-letter status returned by the server to a readable description; it is used
        /// only to build failure messages when a final status is not the expected one.
        /// </summary>
        private static readonly Dictionary<char, string> _statusCode = new Dictionary<char, string>
        {
            {'N', "Неизвестно"},
            {'G', "Идентификационные данные получены"},
            {'I', "Идентификационные данные проверены"},
            {'S', "Идентификационные данные не прошли проверку"},
            {'W', "Аналитические данные получены"},
            {'C', "Подтверждено поверителем"},
            {'F', "Поверка не пройдена"},
            {'E', "Поверка просрочена"},
            {'A', "Поверка прервана"}
        };

        /// <summary>
        /// Relative paths appended to BotOptions.VerificationServer; identify and verify start the
        /// two phases, status is polled while the server is working, break aborts a run.
        /// </summary>
        private static readonly string _identityRequestURI = "api/identify/";
        private static readonly string _dataRequestURI = "api/verify/";
        private static readonly string _statusRequestURI = "api/status/";
        private static readonly string _breakRequestURI = "api/break/";

        /// <summary>
        /// Ids of processed verification chromatograms, filled one per stored file and handed to
        /// the result only if every file succeeds.
        /// </summary>
        private readonly List<Guid> _verificationAssays;
        /// <summary>
        /// Options for this channel; null means nothing to run, either because no entry matched the
        /// channel or because no chromatogram folder was found.
        /// </summary>
        private VerificationOptions _options;
        /// <summary>
        /// Set once RunLogic reports completion; it stops further runs and switches GetPurgeTime to
        /// the normal purge time.
        /// </summary>
        private bool _isFinished;

        /// <summary>
        /// Full path of the null chromatogram file, chosen in Initialization.
        /// </summary>
        private string null_chrm;
        /// <summary>
        /// Paths of the verification chromatogram files from the "ver" subfolder, processed in the
        /// order GetFiles returns them.
        /// </summary>
        private string[] ver_chrms;

        /// <summary>
        /// Set before the identification phase starts, so a later call to RunProcessing skips
        /// straight to the chromatogram phase.
        /// </summary>
        private bool _identificationRequested;

        /// <summary>
        /// The result record that is built up across both phases and saved to the database at every
        /// exit point.
        /// </summary>
        private VerificationResult _verificationResult;

        /// <summary>
        /// Last parsed server reply; PerformRequest replaces it with an empty instance on failure,
        /// so callers can still read ACode and Status.
        /// </summary>
        private VerificationResponse _verificationResponse;

        /// <summary>
        /// The packed flow argument holds four bytes. For example, 0x02010301 gives flow 1 to the
        /// base class, channel 3, mixture 1 and detector 2.
        /// </summary>
        public VerificationDemoLogic(int flow) : base(flow & 0xFF)
        {
            // Forces TLS 1.2 for the verification server connection; the setting is process-wide.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _verificationAssays = new List<Guid>();
            _isFinished = false;
            _identificationRequested = false;
            _verificationResult = new VerificationResult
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
            // Stage name recorded through Bridge.UpdateLastActionType when the run finishes.
            MainStageName = "Verification";
        }

        /// <summary>
        /// Routes every logic error to the verification-specific error handler of the base class.
        /// </summary>
        protected override void OnLogicError(string message = "", ErrorCodeBot reason = ErrorCodeBot.NoneError)
        {
            base.OnVerificationError(message, reason);
        }

        /// <summary>
        /// Must run before Step. It either leaves _options, null_chrm and ver_chrms all set, or
        /// leaves _options null so that RunLogic aborts.
        /// </summary>
        protected override void Initialization()
        {
            base.Initialization();
            // Options are matched by the channel taken from the packed flow value; with no match,
            // _options stays null.
            _options = BotOptions.VerificationOptions.FirstOrDefault(x => x.ChannelNum == _verificationResult.ChannelNum);

            // Выбираются случайные поверочные хроматограммы
            string type=_options?.Parameters?.Get("Method", "NONE") ?? "NONE";
            string[] folders = Directory.GetDirectories("C:\\verification\\", type + "*");
            if (folders.Length == 0)
            {
                Logger.Error(@"Не найдены поверочные хроматограммы.");
                _options = null;
                // Returning with _options cleared makes RunLogic log the missing parameters and
                // end the task.
                return;
            }
            var rnd = new Random();
            var folder=folders[rnd.Next(folders.Length)];
            // The first .stg file directly in the chosen folder becomes the null chromatogram.
            null_chrm=Directory.GetFiles(folder, "*.stg")[0];
            ver_chrms=Directory.GetFiles(Path.Combine(folder, "ver"), "*.stg");
        }

        /// <summary>
        /// Uses the extended purge time while verification is still pending and the normal one
        /// after it has finished.
        /// </summary>
        protected override int GetPurgeTime()
        {
            return (int) (_isFinished ? StartupOptions.PurgeTime.TotalMilliseconds : StartupOptions.PurgeTimeEx.TotalMilliseconds);
        }

        /// <summary>
        /// A non-negative return is passed through as a wait before the next Step; -1 marks
        /// completion, after which every further call returns -1 at once.
        /// </summary>
        protected override long Step()
        {
            if (!_isFinished)
            {
                var wait = RunLogic(NumberFlow, @"Запуск поверки");
                if (wait >= 0)
                {
                    return wait;
                }

                _isFinished = true;
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 when the task ends, successfully or not. Otherwise it returns the wait from
        /// RunProcessing, which in this class is always -1.
        /// </summary>
        protected override long RunLogic(int flow, string message)
        {
            // The start message is logged only on the first entry, while the state is still Start.
            if (State == StatusState.Start)
            {
                Logger.Info(message);
            }

            if (_options == null)
            {
                Logger.Error(@"Не найдены параметры поверки. Выполнение задания прервано.");
                return -1;
            }

            // Aborts before any server contact if the device-side check of the verification
            // mixture for this channel and detector fails.
            if (!Processor.CheckPGH10001VerificationMixture(this._verificationResult.ChannelNum, this._verificationResult.Detector))
            {
                Logger.Error(@"Ошибка при проверке поверочной смеси. Выполнение задания прервано.");
                return -1;
            }


            // RunProcessing checks for this state before the chromatogram phase, so it must be set
            // before the call.
            State = StatusState.SerialDevicesWork;
            var wait = RunProcessing();
            if (wait >= 0)
            {
                return wait;
            }

            // Records the last action type only when processing has finished (wait < 0).
            using (var db = DbFactory())
            {
                db.Bridge.UpdateLastActionType(MainStageName);
            }

            return -1;
        }


        /// <summary>
        /// Each failure path saves _verificationResult with IsOk false, raises the logic error and
        /// returns -1. The success path also ends with -1, after the result is saved.
        /// </summary>
        protected override long RunProcessing()
        {
            // Производим идентификацию на сервере, если не было получено положительной идентификации
            if (!_identificationRequested)
            {
                // Set before any request so that an error part-way through never repeats
                // identification on a later call.
                _identificationRequested = true;

                using (var db = DbFactory())
                {
                    var taskData = db.TaskData.SelectTaskDataById(DataIndex);
                    if (taskData != null)
                    {
                        // Shows the identification stage in the task progress; a missing task
                        // record is only logged.
                        taskData.CurrentStage = "Identification";
                        db.TaskData.UpdateTaskData(taskData);
                    }
                    else
                    {
                        Logger.Error($"Обновление счётчика хроматограмм: задание {DataIndex} не найдено");
                    }

                    string failureReason;

                    {
                        // A missing or unparsable sensor id both become Guid.Empty, which is
                        // treated as "not specified".
                        if (!Guid.TryParse(_options.Parameters.GetOrDefault("TemperatureSensorId", Guid.Empty.ToString()), out Guid temperatureSensorId))
                        {
                            temperatureSensorId = Guid.Empty;
                        }

                        if (temperatureSensorId == Guid.Empty)
                        {
                            failureReason = "Не указан датчик температуры";
                            CreateFailedVerification(failureReason, VerificationFailureReasonType.RequestError);
                            return -1;
                        }

                        // The value is fetched under a key unique to this result, "<result
                        // id>_temp", and then read back from the database.
                        var parameterId = $"{_verificationResult.Id}_temp";

                        if (!ExternalParameterProvider.GetExternalParameter(temperatureSensorId, parameterId))
                        {
                            failureReason = "Ошибка при получении температуры";
                            CreateFailedVerification(failureReason, VerificationFailureReasonType.RequestError);
                            return -1;
                        }

                        _verificationResult.Temperature = db.Bridge.SelectExternalParameter(parameterId);
                    }

                    {
                        // Same steps as for temperature, using the PressureSensorId parameter and
                        // the "_press" key.
                        if (!Guid.TryParse(_options.Parameters.GetOrDefault("PressureSensorId", Guid.Empty.ToString()), out Guid pressureSensorId))
                        {
                            pressureSensorId = Guid.Empty;
                        }

                        if (pressureSensorId == Guid.Empty)
                        {
                            failureReason = "Не указан датчик давления";
                            CreateFailedVerification(failureReason, VerificationFailureReasonType.RequestError);
                            return -1;
                        }

                        var parameterId = $"{_verificationResult.Id}_press";

                        if (!ExternalParameterProvider.GetExternalParameter(pressureSensorId, parameterId))
                        {
                            failureReason = "Ошибка при получении давления";
                            CreateFailedVerification(failureReason, VerificationFailureReasonType.RequestError);
                            return -1;
                        }

                        _verificationResult.Pressure = db.Bridge.SelectExternalParameter(parameterId);
                    }

                    // The active verification mixture of this channel supplies the mixture number,
                    // expiry date and component concentrations sent to the server.
                    var mixture = db.Mixture.SelectActiveMixtureForVerification(_verificationResult.ChannelNum);
                    var veltatecAssemblyName = "Veltatec.Calc.dll";
                    // Element 0 of the returned array is sent as the module version and element 1
                    // as its hash, declared as SHA1.
                    var veltatecAssemblyInfoArray = HasSystem.GetModuleInfo(veltatecAssemblyName, false);

                    var identificationRequest = new VerificationIdentifyRequest
                    {
                        Instrument_UUID = BotOptions.DeviceID,
                        Owner = BotOptions.DeviceOwner,
                        PO_Name = @"Хромос Поток",
                        PO_Version = Assembly.GetAssembly(typeof(BaseLogic)).GetName().Version.ToString(),
                        Metrology_Part_Name = veltatecAssemblyName,
                        Metrology_Part_Version = veltatecAssemblyInfoArray[0],
                        Metrology_Part_Hash = veltatecAssemblyInfoArray[1],
                        Metrology_Part_Hash_Algorithm = "SHA1",
                        Module_List = VeltatecInfoProvider.GetDeviceComponents(),
                        Mixture = new VerificationMixtureInfo
                        {
                            Number = mixture.Number,
                            Date_Until = mixture.ExpiryDate,
                            Components = mixture.Concentrations.Select(x => new VerificationMixtureComponent
                            {
                                Name = x.NameId,
                                Concentration = x.Concentration
                            }).ToArray()
                        }
                    };

                    {
                        // The request object is kept in the result parameters before sending, so
                        // it is saved even if the request fails.
                        _verificationResult.Parameters.Add("IdentificationRequest", identificationRequest);
                        var message = JsonConvert.SerializeObject(identificationRequest, _JSONsettings);

                        Logger.Info($"Отправка идентификационных данных на сервер онлайн-поверки ({BotOptions.VerificationServer}):");
                        Logger.Info(message);

                        // Fails on a transport error or a non-zero application code. On transport
                        // errors the reply has been reset, so only the ServerError reason from
                        // PerformRequest is recorded.
                        if (!PerformRequest(_identityRequestURI, message) || _verificationResponse.ACode != 0)
                        {
                            if (_verificationResponse.ACode != 0)
                            {
                                failureReason = $"Ошибка проверки данных: {_verificationResponse.Description} ({_verificationResponse.ACode})";
                                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.ProtocolError, failureReason));
                                Logger.Error(failureReason);

                                // The server id is kept even on rejection, so the saved result can
                                // be matched to the server record.
                                _verificationResult.ServerId = _verificationResponse.Verification_UUID;
                            }

                            _verificationResult.IsOk = false;
                            db.VerificationResult.CreateVerificationResult(_verificationResult);
                            OnLogicError();
                            return -1;
                        }
                        _verificationResult.ServerId = _verificationResponse.Verification_UUID;

                        // Status 'G' means the data was received but not yet checked, so the
                        // status is polled every 10 seconds until it changes.
                        if (_verificationResponse.Status == 'G')
                        {
                            message = JsonConvert.SerializeObject(new VerificationStatusRequest
                            {
                                Verification_UUID = _verificationResult.ServerId
                            }, _JSONsettings);

                            // The loop has no attempt limit; it ends only on a status other than
                            // 'G' or on a failed request.
                            do
                            {
                                Thread.Sleep(10000);

                                Logger.Info(@"Запрос статуса проверки данных");

                                if (!PerformRequest(_statusRequestURI, message) || _verificationResponse.ACode != 0)
                                {
                                    if (_verificationResponse.ACode != 0)
                                    {
                                        failureReason = $"Ошибка проверки данных: {_verificationResponse.Description} ({_verificationResponse.ACode})";
                                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.ProtocolError, failureReason));
                                        Logger.Error(failureReason);
                                    }

                                    _verificationResult.IsOk = false;
                                    db.VerificationResult.CreateVerificationResult(_verificationResult);
                                    OnLogicError();
                                    return -1;
                                }
                            } while (_verificationResponse.Status == 'G');
                        }

                        // Only 'I' (identity confirmed) lets the run continue; any other final
                        // status ends it with a ProtocolError reason.
                        if (_verificationResponse.Status != 'I')
                        {
                            _verificationResult.IsOk = false;
                            failureReason = $"Ошибка проверки данных: {_statusCode[_verificationResponse.Status]} ({_verificationResponse.Status})";
                            _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.ProtocolError, failureReason));
                            Logger.Error(failureReason);

                            _verificationResult.IsOk = false;
                            db.VerificationResult.CreateVerificationResult(_verificationResult);
                            OnLogicError();
                            return -1;
                        }

                        Logger.Info(@"Проверка идентификационных данных пройдена успешно. Переход к формированию аналитических данных");
                    }
                }
            }

            // После получения положительной идентификации с сервера, формируем хроматограммы согласно пришедшему списку
            using (var db = DbFactory())
            {
                // Leaves without measuring if the state was changed away from SerialDevicesWork.
                if (State != StatusState.SerialDevicesWork)
                {
                    return -1;
                }

                string errorMsg="";

                // Delay that simulates each measurement, 3000 ms by default; the task's analysis
                // time is shown in whole seconds, so 3000 gives 3.
                int measurementsDelay = SettingsHelpers.Get<int>(ConfigurationManager.AppSettings, "MeasurementsDelayTime", "", 3000);

                var taskData = db.TaskData.SelectTaskDataById(DataIndex);

                if (taskData != null)
                {
                    taskData.AnalysisTime = measurementsDelay / 1000;
                    // Start time is stored as Unix seconds (UTC seconds since 1970-01-01).
                    taskData.AnalysisStartedTime = (long) (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                    taskData.CurrentStage = "Null";
                    taskData.CurrentChromatogramCounter = "1/1";
                    db.TaskData.UpdateTaskData(taskData);
                }
                else
                {
                    Logger.Error($@"Обновление счётчика хроматограмм: задание {DataIndex} не найдено");
                }

                Thread.Sleep(measurementsDelay);
                // After the simulated delay, the stored null chromatogram is copied into
                // chromatogram storage under its own file name, overwriting any earlier copy,
                // before it is processed.
                System.IO.File.Copy(null_chrm,Path.Combine(VeltatecInfoProvider.GetChromatogramStoragePath(), Path.GetFileName(null_chrm)), true);

                // NULL - хроматограмма
                Processor.ProcessNullChromatogram(_verificationResult.ChannelNum, out var noise, out var drift);
                _verificationResult.Noise = noise;
                _verificationResult.Drift = drift;

                // Поверочные хроматограммы
                bool isOk = true;

                int ind = 1;
                try
                {
                    // Progress counter runs "1/N" to "N/N", where N is the number of stored
                    // verification files.
                    foreach (var ver_chrm in ver_chrms)
                    {
                        taskData = db.TaskData.SelectTaskDataById(DataIndex);

                        if (taskData != null)
                        {
                            taskData.AnalysisStartedTime = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                            taskData.CurrentStage = "Verification";
                            taskData.CurrentChromatogramCounter = $"{ind}/{ver_chrms.Length}";
                            db.TaskData.UpdateTaskData(taskData);
                        }
                        else
                        {
                            Logger.Error($@"Обновление счётчика хроматограмм: задание {DataIndex} не найдено");
                        }

                        ind++;
                        Thread.Sleep(measurementsDelay);
                        // This copy does not overwrite, so a file of the same name already in
                        // storage throws; the catch below then turns that into a failed run.
                        System.IO.File.Copy(ver_chrm,Path.Combine(VeltatecInfoProvider.GetChromatogramStoragePath(), Path.GetFileName(ver_chrm)));

                        // Item1 is the id of the processed chromatogram and Item2 its success
                        // flag; the first failure stops the loop.
                        var getResult = Processor.VerificationAssayProcessing(_verificationResult.ChannelNum, this.NumberFlow, this._verificationResult.Detector);
                        if (!getResult.Item2)
                        {
                            errorMsg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                            _verificationResult.IsOk = false;
                            isOk = false;
                            _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.TBD, errorMsg));
                            Logger.Error(errorMsg);
                            break;
                        }

                        _verificationAssays.Add(getResult.Item1);
                    }
                }
                catch (Exception e)
                {
                    errorMsg = "Ошибка при получении хроматограмм. Выполнение задания прервано.";
                    _verificationResult.IsOk = false;
                    isOk = false;
                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.TBD, errorMsg));
                    Logger.Error(e.Message);
                    Logger.Error(errorMsg);
                }

                // Chromatograms are processed together only when every file succeeded; the data
                // request below is built from the result after this call.
                if (isOk)
                {
                    _verificationResult.Chromatograms = _verificationAssays;
                    Processor.VerificationProcessing(_options, ref _verificationResult);
                }

                // Отправляем остальные данные
                if (!isOk)
                {
                    var reqMsg = JsonConvert.SerializeObject(new VerificationBreakRequest
                    {
                        Verification_UUID = _verificationResult.ServerId,
                    }, _JSONsettings);

                    Logger.Info(@"Запрос на прерывание поверки на сервере");

                    PerformRequest(_breakRequestURI, reqMsg);
                }
                else
                {
                    taskData = db.TaskData.SelectTaskDataById(DataIndex);

                    if (taskData != null)
                    {
                        taskData.CurrentStage = "AnalyticalData";
                        taskData.CurrentChromatogramCounter = "";
                        db.TaskData.UpdateTaskData(taskData);
                    }
                    else
                    {
                        Logger.Error($@"Обновление счётчика хроматограмм: задание {DataIndex} не найдено");
                    }

                    // Only one component is reported, built from the component, concentration,
                    // times and areas held in the result.
                    var dataRequest = new VerificationPGH10001DataRequest
                    {
                        Verification_UUID = _verificationResult.ServerId,
                        Noise = _verificationResult.Noise,
                        Drift = _verificationResult.Drift,
                        Detector_Type = _verificationResult.Detector.ToString(),
                        Loop_Volume = _verificationResult.Volume,
                        Loop_Pressure = _verificationResult.ValvePressure,
                        Loop_Temperature = _verificationResult.ValveTemp,
                        Gas_Flow_Rate = _verificationResult.Consumption,
                        Components = new VerificationPGH10001Component[]
                        {
                            new VerificationPGH10001Component
                            {
                                Name = _verificationResult.Component,
                                Concentration = _verificationResult.Concentration,
                                Times = _verificationResult.Times.ToArray(),
                                Areas = _verificationResult.Areas.ToArray()
                            }
                        }
                    };

                    {
                        var message = JsonConvert.SerializeObject(dataRequest, _JSONsettings);

                        Logger.Info($@"Отправка аналитических данных на сервер онлайн-поверки ({BotOptions.VerificationServer}):");
                        Logger.Info(message);

                        // Application error codes already recorded, so repeated status replies
                        // with the same code add only one failure reason.
                        var reportedErrors = new List<int>();

                        if (!PerformRequest(_dataRequestURI, message) || _verificationResponse.ACode != 0)
                        {
                            if (_verificationResponse.ACode != 0)
                            {
                                errorMsg = $"Ошибка проверки данных: {_verificationResponse.Description} ({_verificationResponse.ACode})";
                                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.AnalyticDataError, errorMsg));
                                Logger.Error(errorMsg);
                                reportedErrors.Add(_verificationResponse.ACode);
                            }

                            _verificationResult.IsOk = false;

                            // A rejection still continues when the status is 'W' (data received,
                            // check pending); the outcome is then decided by polling.
                            if (_verificationResponse.Status != 'W')
                            {
                                db.VerificationResult.CreateVerificationResult(_verificationResult);
                                Logger.Error(@"Поверка неудачна.");
                                OnLogicError();
                                return -1;
                            }
                        }

                        if (_verificationResponse.Status == 'W')
                        {
                            message = JsonConvert.SerializeObject(new VerificationStatusRequest
                            {
                                Verification_UUID = _verificationResult.ServerId
                            }, _JSONsettings);

                            // Polls every 10 seconds while the status stays 'W'. A non-zero code
                            // on a successful request marks the result as failed but keeps
                            // polling; only a transport failure ends the loop early.
                            do
                            {
                                Thread.Sleep(10000);

                                Logger.Info(@"Запрос статуса проверки данных");

                                var requestSucceeded = PerformRequest(_statusRequestURI, message);
                                if (!requestSucceeded || _verificationResponse.ACode != 0)
                                {
                                    if (_verificationResponse.ACode != 0 && !reportedErrors.Contains(_verificationResponse.ACode))
                                    {
                                        errorMsg = $"Ошибка проверки данных: {_verificationResponse.Description} ({_verificationResponse.ACode})";
                                        _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.AnalyticDataError, errorMsg));
                                        Logger.Error(errorMsg);
                                        reportedErrors.Add(_verificationResponse.ACode);
                                    }

                                    _verificationResult.IsOk = false;
                                    if (!requestSucceeded)
                                    {
                                        db.VerificationResult.CreateVerificationResult(_verificationResult);
                                        Logger.Error(@"Поверка неудачна.");
                                        OnLogicError();
                                        return -1;
                                    }
                                }
                            } while (_verificationResponse.Status == 'W');
                        }

                        // 'C' (confirmed) is the only successful final status; anything else adds
                        // an AnalyticDataError reason, and the run fails below.
                        if (_verificationResponse.Status != 'C')
                        {
                            _verificationResult.IsOk = false;
                            errorMsg = $"Ошибка проверки данных: {_statusCode[_verificationResponse.Status]} ({_verificationResponse.Status})";
                            _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.AnalyticDataError, errorMsg));
                            Logger.Error(errorMsg);
                        }
                    }
                }

                // Reached after an aborted chromatogram phase as well as after the data phase, so
                // every run that gets this far is saved exactly once here.
                db.VerificationResult.CreateVerificationResult(_verificationResult);
                if (!_verificationResult.IsOk)
                {
                    Logger.Error(@"Поверка неудачна.");
                    OnLogicError();
                    return -1;
                }

                Logger.Info(@"Поверка завершена успешно.");
            }
            return -1;
        }

        /// <summary>
        /// Returns true only for an HTTP 200 reply, whose body is parsed into
        /// _verificationResponse. Any other status or exception adds a ServerError reason, resets
        /// the reply and returns false.
        /// </summary>
        private bool PerformRequest(string requestURI, string message)
        {
            // Данные аутентификации устройства
            byte[] pk, sk;
            var request = new HttpRequestMessage(HttpMethod.Post, BotOptions.VerificationServer + requestURI)
            {
                Content = new StringContent(message, Encoding.UTF8, "application/json")
            };

            // The serialized content is read back as bytes so the signature covers exactly the
            // body that is sent.
            var body = request.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();

            // An Ed25519 key pair is derived from the SHA-256 hash of a fixed seed string, giving
            // the same device key on every call.
            var deviceSeed = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("DEVICE_KEY_SEED_PLACEHOLDER"));
            Ed25519.KeyPairFromSeed(out pk, out sk, deviceSeed);
            // The base64 Ed25519 signature of the body is sent in the X-SIGN header.
            var signature = CryptoBytes.ToBase64String(Ed25519.Sign(body, sk));
            request.Headers.Add("X-SIGN", signature);
            Logger.Info($"Подпись: {signature}");
            // The secret key is wiped once the signature is made; the header value is kept.
            CryptoBytes.Wipe(sk);

            string failureReason;
            try
            {
                var response = _client.SendAsync(request).GetAwaiter().GetResult();

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    var text = Encoding.UTF8.GetString(body, 0, body.Length);

                    Logger.Info(@"Получен ответ от сервера:");
                    Logger.Info(text);

                    _verificationResponse = JsonConvert.DeserializeObject<VerificationResponse>(text);
                }
                else
                {
                    if (response != null)
                    {
                        failureReason = $"Ошибка получения ответа от сервера онлайн-поверки: {response.StatusCode} ({response.ReasonPhrase ?? ""})";
                    }
                    else
                    {
                        failureReason = @"Ошибка получения ответа от сервера онлайн-поверки";
                    }

                    _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.ServerError, failureReason));
                    // An empty reply replaces the previous one, so callers checking ACode or
                    // Status do not act on a stale reply from an earlier request.
                    _verificationResponse = new VerificationResponse();
                    Logger.Error(failureReason);
                    return false;
                }
            }
            catch (Exception e)
            {
                failureReason = @"Ошибка получения ответа от сервера онлайн-поверки";
                _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(VerificationFailureReasonType.ServerError, failureReason));
                _verificationResponse = new VerificationResponse();
                Logger.Error(failureReason);
                Logger.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Records a failure that happens before any server request: adds the reason, saves the
        /// failed result, marks the last action as Verification and raises the logic error. Callers
        /// return -1 right after.
        /// </summary>
        private void CreateFailedVerification(string msg, VerificationFailureReasonType failureReason)
        {
            _verificationResult.FailureReasons.Add(new KeyValuePair<VerificationFailureReasonType, string>(failureReason, msg));
            _verificationResult.IsOk = false;
            using (var db = DbFactory())
            {
                db.VerificationResult.CreateVerificationResult(_verificationResult);
                db.Bridge.UpdateLastActionType("Verification");
            }

            Logger.Error($"{msg}. Выполнение задания {LogicName} прервано.");
            OnLogicError();
        }
    }
}
