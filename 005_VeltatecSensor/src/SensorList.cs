/*
 * Builds the runtime sensor list from database rows and drives all sensors as one group. Init must
 * run first: it creates one object per known sensor type, records each row's NameId against its
 * list index for Modbus mapping, and initializes the polling sensors. Update then polls each
 * polling sensor and writes its reading back through a fresh database service. Reset clears the
 * first-start flag, resets the sensors, inserts a set of data rows and then calls Update. Each of
 * these passes runs under deviceLock, as do the lookups.
 */
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Communication;
using Veltatec.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Sensor
{
	public class SensorList : ISensorList
	{
		private readonly ILogger _logger;
		private readonly Func<IDbService> _dbFactory;
		private readonly ITransferClient _transferClient;
		/// <summary>
		/// Filled only by Init; Update, both Reset overloads, GetSensor and HasErrors read it
		/// without a null check, so they need Init to have run first.
		/// </summary>
		private List<ISensor> _sensors;
		/// <summary>
		/// Maps each database NameId to the sensor's index in _sensors, or to -1 when the type has
		/// no class here; a repeated NameId keeps the value from its last row.
		/// </summary>
		private Dictionary<string, int> _modbusMapping;

		/// <summary>
		/// True from Init until the first full Reset.
		/// </summary>
		public bool IsFirstStart { get; private set; }

		/// <summary>
		/// Taken by every public member so that list rebuilds, polling passes and lookups do not
		/// overlap.
		/// </summary>
		private readonly object deviceLock = new object();

		public SensorList(ILogger logger, Func<IDbService> dbFactory, ITransferClient transferClient)
		{
			_logger = logger;
			_dbFactory = dbFactory;
			_transferClient = transferClient;
		}

		public void Init()
		{
			lock (deviceLock)
			{
				_sensors = new List<ISensor>();
				_modbusMapping = new Dictionary<string, int>();
				IsFirstStart = true;
				List<DataBase.Models.Sensor> sensors;
				using (var db = _dbFactory())
				{
					sensors = db.Sensor.SelectSensors();
				}

				foreach (var sensor in sensors)
				{
					// Stored before the Add, _sensors.Count is the index the new sensor will get
					// and also the pollingId passed to it. For rows Temp, unknown, Hydrogen: Temp
					// gets 0, the unknown row gets -1 and is skipped, and Hydrogen gets 1.
					_modbusMapping[sensor.NameId] = _sensors.Count;

					switch(sensor.Type)
					{
						case SensorType.Temp:
							_sensors.Add(new SensorTemp(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.Hydrogen:
							_sensors.Add(new SensorHydrogen(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.FlowMeter:
							_sensors.Add(new SensorFlowmeter(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.KongPrima:
							_sensors.Add(new SensorKongPrima(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						// ADC12 and ADC24 share SensorFASW and are told apart only by the type
						// passed in.
						case SensorType.ADC12:
							_sensors.Add(new SensorFASW(sensor, _sensors.Count, _logger, _dbFactory, _transferClient, SensorType.ADC12));
							break;
						case SensorType.ADC24:
							_sensors.Add(new SensorFASW(sensor, _sensors.Count, _logger, _dbFactory, _transferClient, SensorType.ADC24));
							break;
						case SensorType.MIDA15:
							_sensors.Add(new SensorMIDA15(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.Korund001:
							_sensors.Add(new SensorKorund001MRS(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.Constant:
							_sensors.Add(new SensorConstant(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.ModbusTCP:
							_sensors.Add(new SensorModbusTCP(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						case SensorType.ModbusRTU:
							_sensors.Add(new SensorModbusRTU(sensor, _sensors.Count, _logger, _dbFactory, _transferClient));
							break;
						default:
							_modbusMapping[sensor.NameId] = -1;
							break;
					}
				}

				// Only polling sensors are initialized; a failure is logged and the loop goes on,
				// so one faulty device does not stop the others.
				foreach (var sensor in _sensors)
				{
					if (!sensor.IsPolling)
					{
						continue;
					}

					try
					{
						sensor.Init();
					}
					catch (Exception ex)
					{
						_logger.Error("Датчик '{0}' не инициализирован", sensor.Type);
						_logger.Error(ex);
					}
				}
			}
		}

		public void Update()
		{
			lock (deviceLock)
			{
				foreach (var sensor in _sensors)
				{
					if (!sensor.IsPolling)
					{
						continue;
					}

					// Update and the database write share one try, so a throwing sensor is logged,
					// its stored data is left as it was, and the pass continues.
					try 
					{
						sensor.Update();

						// A new database service is taken per sensor write and is disposed
						// after it, like the one in Init.
						using (var db = _dbFactory())
						{
							db.Sensor.UpdateSensorData(new SensorData(
								sensor.PollingId, sensor.Type, sensor.Name, sensor.Unit,
								sensor.Excess, sensor.Fault, sensor.Param1, sensor.CurrentErrorCode, sensor.Id
							));
						}
					}
					catch (Exception ex)
					{
						_logger.Error("Показание датчика '{0}' не обновлено", sensor.Type);
						_logger.Error(ex);
					}
				}
			}
		}

		public void Reset()
		{
			lock (deviceLock)
			{
				IsFirstStart = false;
				foreach (var sensor in _sensors)
				{
					if (!sensor.IsPolling)
					{
						continue;
					}

					try
					{
						sensor.Reset();
					}
					catch (Exception ex)
					{
						_logger.Error("Состояние датчика '{0}' не сброшено", sensor.Type);
						_logger.Error(ex);
					}
				}

				// Inserts one SensorData row per polling sensor, built from its state right after
				// the reset.
				_dbFactory().Sensor.InsertSensorsData(_sensors.Where(x => x.IsPolling).Select(x => new SensorData(
					x.PollingId, x.Type, x.Name, x.Unit,
					x.Excess, x.Fault, x.Param1, x.CurrentErrorCode, x.Id
				)).ToList());
			}

			// Runs after the lock is released; Update takes deviceLock again for its own pass.
			Update();
		}

		public void Reset(int pollingId)
		{
			lock (deviceLock)
			{
				foreach (var sensor in _sensors)
				{
					try
					{
						// Only the first polling sensor with this PollingId is handled, and the
						// break ends the search once it is reset, re-read and stored. If it
						// throws, the error is logged and the search continues with the remaining
						// sensors.
						if (sensor.PollingId == pollingId && sensor.IsPolling)
						{
							sensor.Reset();
							sensor.Update();

							_dbFactory().Sensor.UpdateSensorData(new SensorData(
								sensor.PollingId, sensor.Type, sensor.Name, sensor.Unit,
								sensor.Excess, sensor.Fault, sensor.Param1, sensor.CurrentErrorCode, sensor.Id
							));
							break;
						}
					}
					catch (Exception ex)
					{
						_logger.Error("Состояние датчика '{0}' не сброшено", sensor.Type);
						_logger.Error(ex);
					}
				}
			}
		}

		public ISensor GetSensor(Guid id)
		{
			lock (deviceLock)
			{
				// Returns null when no sensor has this Id.
				return _sensors.FirstOrDefault(x => x.Id == id);
			}
		}

		public Dictionary<string, int> GetModbusMapping() 
		{
			lock (deviceLock)
			{
				// Before Init this returns a new empty dictionary. Afterwards it returns the live
				// dictionary itself, so callers see the internal mapping and can change it.
				return _modbusMapping ?? new Dictionary<string, int>();
			}
		}

		public bool HasErrors()
		{
			lock (deviceLock)
			{
				// Non-polling sensors are checked too; any nonzero CurrentErrorCode counts as an
				// error.
				foreach (var sensor in _sensors)
				{
					if(sensor.CurrentErrorCode != 0)
					{
						return true;
					}
				}

				return false;
			}
		}
	}
}
