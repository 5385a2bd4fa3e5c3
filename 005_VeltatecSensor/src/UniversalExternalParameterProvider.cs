/*
 * Fetches live sensor readings and writes them as external parameters through the database bridge.
 * Each public method opens one database service and chooses its sources: the sensors required by
 * component transformations, a single sensor by id, or the external components from the
 * calculation options. Each source goes through QueryParameter, which updates the matching live
 * sensor and accepts its output only when the sensor's error code is zero. Values bound to a
 * chromatogram are keyed by the chromatogram id, an underscore and the source id, and the first
 * failed source makes a method return false.
 */
using System;
using System.Linq;
using Veltatec.DataBase;
using Veltatec.Tools;

namespace Veltatec.Sensor
{
    public class UniversalExternalParameterProvider : IExternalParameterProvider
    {
        private readonly ILogger _logger;
        private readonly Func<IDbService> _dbFactory;
        private readonly ISensorList _sensorList;

        public UniversalExternalParameterProvider(ILogger logger, Func<IDbService> dbFactory, ISensorList sensorList)
        {
            _logger = logger;
            _dbFactory = dbFactory;
            _sensorList = sensorList;
        }

        public bool GetExternalParametersForTransformations(Guid chromatogramId, int flow = -1)
        {
            // Key prefix: the chromatogram id followed by an underscore, then the source id, gives
            // one key per source and chromatogram.
            var chromatogramIdString = chromatogramId.ToString() + "_";

            using (var dbService = _dbFactory())
            {
                var requiredSensors = dbService.ComponentTransformation.SelectRequiredSensors(flow);
                foreach (var source in requiredSensors)
                {
                    // Returns at the first failing source; values already written for earlier
                    // sources stay in place.
                    if (!QueryParameter(source, out var value))
                        return false;
                    _logger.Info("Источник данных '{0}': получено значение '{1}'", source.Name, value);
                    dbService.Bridge.UpdateExternalParameter(chromatogramIdString + source.Id.ToString(), value);
                }
            }

            return true;
        }

        /// <summary>
        /// The caller names the parameter key directly, with no chromatogram prefix; an unknown
        /// source id is logged and the method returns false.
        /// </summary>
        public bool GetExternalParameter(Guid parameterSourceId, string parameterId)
        {
            using (var dbService = _dbFactory())
            {
                var parameterSource = dbService.Sensor.SelectSensorById(parameterSourceId);
                if (parameterSource == null)
                {
                    _logger.Error("Источник данных '{0}' не найден", parameterSourceId);
                    return false;
                }

                if (!QueryParameter(parameterSource, out var value))
                    return false;

                _logger.Info("Источник данных '{0}': получено значение '{1}'", parameterSource.Name, value);
                dbService.Bridge.UpdateExternalParameter(parameterId, value);
            }

            return true;
        }

        public bool GetExternalComponents(Guid chromatogramId, int flow = -1)
        {
            var chromatogramIdString = chromatogramId.ToString() + "_";

            using (var dbService = _dbFactory())
            {
                var calcOptions = dbService.Option.SelectCalcOptions();
                // Components without a source are dropped, and a negative FlowNumber applies to
                // every flow. With flow 2, FlowNumber -1 and 2 are taken and 3 is not; with the
                // default flow of -1, only negative FlowNumber values match.
                var externalComponents = calcOptions.ExternalComponents.Where(x => x.SourceId != Guid.Empty && (x.FlowNumber < 0 || x.FlowNumber == flow));

                foreach (var externalComponent in externalComponents)
                {
                    var parameterSource = dbService.Sensor.SelectSensorById(externalComponent.SourceId);
                    if (parameterSource == null)
                    {
                        _logger.Error("Источник данных '{0}' не найден", externalComponent.SourceId);
                        return false;
                    }

                    if (!QueryParameter(parameterSource, out var value))
                        return false;

                    _logger.Info("Источник данных '{0}': получено значение '{1}'", parameterSource.Name, value);
                    dbService.Bridge.UpdateExternalParameter(chromatogramIdString + parameterSource.Id.ToString(), value);
                }
            }

            return true;
        }

        /// <summary>
        /// value stays 0 whenever the query fails. An exception from Update is logged and
        /// swallowed, and the sensor's current error code still decides whether Param1 is accepted.
        /// </summary>
        private bool QueryParameter(DataBase.Models.Sensor source, out double value)
        {
            value = 0;
            var queryResult = false;
            var sensor = _sensorList.GetSensor(source.Id);
            // A sensor missing from the live list is logged and fails the query.
            if (sensor == null)
                _logger.Error("Датчик '{0}' не найден", source.Name);
            else
            {
                try
                {
                    sensor.Update();
                }
                catch (Exception e)
                {
                    _logger.Error("Состояние датчика '{0}' не обновлено", source.Name);
                    _logger.Error(e);
                }
                if (sensor.CurrentErrorCode == 0)
                {
                    value = sensor.Param1;
                    queryResult = true;
                }
            }
            return queryResult;
        }
    }
}
