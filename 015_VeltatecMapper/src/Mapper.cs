/*
 * Writes chromatogram results, alarm flags, error flags and device state to Modbus slaves
 * described in mapper.xml, and sends commands and reboot requests to them. Each public write
 * supplies a name-to-value function, and DataIterator applies it to every configured device. It
 * opens a serial RTU or TCP connection per device and hands the groups to ProcessDeviceGroups,
 * which scales or encodes the values and writes them as coils or holding registers. The parsed
 * device list is cached in _deviceList and reloaded whenever the settings file's write time
 * differs from _filechange; DataIterator, SendCommand and RebootModules share this cache. GetData
 * returns NaN for names it doesn't serve, so each caller writes only its own subset of parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Xml;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.ModBus;
using Veltatec.Tools;
using Modbus;
using Modbus.Device;
using Modbus.Message;

namespace Veltatec.Mapper
{
	public class Mapper : IMapper
	{
		/// <summary>
		/// Логгер для записи сообщений
		/// </summary>
		private readonly ILogger _logger;
		
		/// <summary>
		/// Фабрика БД
		/// </summary>
		private readonly Func<IDbService> _dbFactory;

		/// <summary>
		/// Путь к XML-файлу с настройками
		/// </summary>
		private const string SettingsFile = "mapper.xml";

		/// <summary>
		/// Время старта приложения
		/// </summary>
		private DateTime _startDateTime;
        
		/// <summary>
		/// Список устройств для записи данных
		/// </summary>
		private XmlNodeList _deviceList;
		
		/// <summary>
		/// Дата изменения файла с настройками
		/// </summary>
		private DateTime _filechange;
		/// <summary>
		/// Дополнительные настройки ПО
		/// </summary>
		private StartupOptions _startupOptions;
		/// <summary>
		/// Текущая задача прибора
		/// </summary>
		private uint _deviceTask;

		/// <summary>
		/// Конструктор класса
		/// </summary>
		/// <param name="logger">класс-логгер</param>
		/// <param name="dbFactory">Фабрика БД</param>
		public Mapper(ILogger logger, Func<IDbService> dbFactory)
		{
			_logger = logger;
			_dbFactory = dbFactory;
			_startDateTime = DateTime.Now;
			_deviceList = null;
			// MaxValue never matches a real file time, so the first DataIterator, SendCommand or
			// RebootModules call always loads the settings file.
			_filechange = DateTime.MaxValue;
			_deviceTask = 0;

			using (var db = _dbFactory.Invoke())
			{
				// Options are read before any write so Device.AutomationStatus has a value on the
				// first update.
				_startupOptions = db.Option.SelectStartupOptions();
			}

			try
			{
				var doc = new XmlDocument();
				try
				{
					doc.Load(SettingsFile);
				}
				catch (Exception ex) when (ex is FileNotFoundException || ex is XmlException)
				{
					_logger.Error(ex.Message);
				}
                
				// A missing or malformed file is only logged above; reaching here with no root
				// element ends construction without the started message.
				if (doc.DocumentElement == null)
				{
					_logger.Error("Mapper: can't open file {0}", SettingsFile);
					return;
				}
				
				var uas = doc.DocumentElement.Get<bool>("update_at_start", true);
				var rs = doc.DocumentElement.Get<bool>("reboot_at_start", false);
				
				// Reboot runs before the initial update; when both are enabled, the 10-second
				// pause lets the rebooted modules come back before values are written.
				if (rs)
					RebootModules();

				if (uas)
				{
					if (rs)
						System.Threading.Thread.Sleep(10 * 1000);
					
					var groupList = doc.DocumentElement.SelectNodes("/mapper/device/group");
					if (groupList != null)
					{
						// A set makes each distinct flow update once even when several groups or
						// devices share it; groups without a flow attribute count as flow 0.
						var flows = new HashSet<int>();

						foreach (XmlNode node in groupList)
							flows.Add(node.Get("flow", 0));

						foreach (int flow in flows)
							Update(flow);
					}
				}
				
				_logger.Info("Mapper: запущен");
			}
			catch (Exception)
			{
				// Any exception from reading the settings, the reboot or the initial update is
				// logged and swallowed, so construction still completes.
				_logger.Error("Возникли проблемы при запуске Mapper");
			}
		}

		/// <summary>
		/// Считывание кода ошибки xml протокола
		/// </summary>
		/// <param name="errorMessageType">Тип сообщения об ошибке</param>
		/// <returns>Код ошибки</returns>
		private double GetErrorCode(ErrorMessageType errorMessageType)
		{
			using (var db = _dbFactory.Invoke())
			{
				// Returns 1 if an error of this type has been recorded since _startDateTime,
				// otherwise 0; CleanError moves that start forward so older errors stop counting.
				var error = db.ErrorMessage.SelectLastError(_startDateTime, errorMessageType);
                
				return error != null ? 1 : 0;
			}
		}
        
		/// <summary>
		/// Сброс даты старта для ошибок
		/// </summary>
		public void CleanError()
		{
			_startDateTime = DateTime.Now;
		}

		/// <summary>
		/// Получить статус автоматизации
		/// </summary>
		/// <returns>статус автоматизации</returns>
		private ushort GetAutomationStatus()
		{
			return (ushort)(_startupOptions.IsAutomationEnabled ? 1 : 0);
		}

		/// <summary>
		/// Обновление данных на контроллере
		/// </summary>
		/// <param name="flow">порт, для которого необходимо выполнить обновление</param>
		public void Update(int flow = 0)
		{
			Chromatogram chromg;
            
			using (var db = _dbFactory.Invoke())
			{
				// Nothing is written when there is no analysis chromatogram; the write then
				// filters groups by the chromatogram's own FlowNumber.
				chromg = db.Chromatogram.SelectChromatogramWithPeaks(AssayType.Analysis, flow);
			}

			if (chromg == null)
				return;

			DataIterator(chromg.FlowNumber, name => GetData(chromg, name));
		}
		
		/// <summary>
		/// Управление сигнализацией
		/// </summary>
		/// <param name="flow">Поток</param>
		/// <param name="alarm">Сигнализация</param>
		public void Alarm(int flow, bool alarm)
		{
			DataIterator(flow, name => GetData(alarm, name));
		}
		
		public void SendError()
		{
			// A null chromatogram with flow -1 makes every group eligible, while only Error. and
			// Device. names produce values.
			DataIterator(-1, name => GetData(null, name));
		}

		/// <summary>
		/// Получить данные для записи в регистр
		/// </summary>
		/// <param name="chromatogram">данные хроматограммы</param>
		/// <param name="name">имя записываемого значения</param>
		/// <returns>значение для записи в регистр</returns>
		private double GetData(Chromatogram chromatogram, string name)
		{
			// Names are dispatched by prefix; Property. and Component. need a chromatogram, and
			// with a null one they fall through to NaN at the end.
			if (chromatogram != null && name.StartsWith("Property."))
			{
				var substr = name.Substring("Property.".Length);
				var item = chromatogram.Properties.Find(x => x.NameId == substr);
				if (item != null)
					return item.Value;
				else
					return 0;
			}

			if (chromatogram != null && name.StartsWith("Component."))
			{
				var substr = name.Substring("Component.".Length);

				if (substr == "difference")
					return 100 - chromatogram.Peaks.Where(x => x.ComponentGroupId == Guid.Empty).Sum(x => x.Concentration);

				var item = chromatogram.Peaks.Find(x => x.NameId == substr);
				if (item != null)
					return item.Concentration;
				else
					return 0;
			}

			if (name.StartsWith("Error."))
			{
				var substr = name.Substring("Error.".Length);

				switch (substr)
				{
					case "Veltatec":
						return GetErrorCode(ErrorMessageType.Veltatec);
					case "Bot":
						return GetErrorCode(ErrorMessageType.Bot);
					default:
						return 0;
				}
			}

			if (name.StartsWith("Device."))
			{
				var substr = name.Substring("Device.".Length);

				// _deviceTask is read as a bit field, bits 1 to 5 in order; e.g. task 6 (binary
				// 110) gives InAnalysis 1, InCalibration 1, InValidation 0.
				switch (substr)
				{
					case "AutomationStatus":
						return GetAutomationStatus();
					
					case "InAnalysis":
						return (_deviceTask >> 1) & 1;
					
					case "InCalibration":
						return (_deviceTask >> 2) & 1;
					
					case "InValidation":
						return (_deviceTask >> 3) & 1;
					
					case "InMaintenance":
						return (_deviceTask >> 4) & 1;
					
					case "InVerification":
						return (_deviceTask >> 5) & 1;
					
					default:
						return 0;
				}
			}

			// NaN marks a name this overload doesn't serve; ProcessDeviceGroups skips such
			// parameters instead of writing them.
			return double.NaN;
		}
		
		/// <summary>
		/// Получить данные для записи в регистр
		/// </summary>
		/// <param name="alarm">Сигнализация</param>
		/// <param name="name">имя записываемого значения</param>
		/// <returns>значение для записи в регистр</returns>
		private double GetData(bool alarm, string name)
		{
			// Alarm writes serve only Signal.Alarm; every other name yields NaN and is skipped.
			if (name.StartsWith("Signal."))
			{
				var substr = name.Substring("Signal.".Length);

				if (substr == "Alarm")
					return alarm ? 1 : 0;
			}

			return double.NaN;
		}
		
		/// <summary>
		/// Обработка данных 
		/// </summary>
		/// <param name="flow">Поток</param>
		/// <param name="iteratorFunc">Обработчик данных</param>
		public void DataIterator(int flow, Func<string, double> iteratorFunc)
		{
			// update is true only on the call that reloaded the settings, so the Wi-Fi converter
			// is configured once per settings change rather than on every write.
			bool update = false;
			
			if (File.GetLastWriteTimeUtc(SettingsFile) != _filechange)
			{
				update = true;
				
				var doc = new XmlDocument();
				try
				{
					doc.Load(SettingsFile);
				}
				catch (Exception ex) when (ex is FileNotFoundException || ex is XmlException)
				{
					_logger.Error(ex.Message);
				}
                
				if (doc.DocumentElement == null)
				{
					_logger.Error("Mapper: can't open file {0}", SettingsFile);
					return;
				}
                
				_deviceList = doc.DocumentElement.SelectNodes("/mapper/device");
				if (_deviceList == null)
					return;

				// The write time is recorded only after a successful parse, so a missing or broken
				// file is tried again on the next call.
				_filechange = File.GetLastWriteTimeUtc(SettingsFile);
			}
			
			foreach (XmlNode device in _deviceList)
			{
				XmlNodeList groupList = device.SelectNodes("group");

				if (groupList == null)
				{
					_logger.Error("Mapper: can't find groups");
					continue;
				}

				// A device without a host, or with port 0, is treated as serial; the TCP port
				// defaults to 502 and the Modbus slave id to 1.
				var host = device.Get<string>("host", "");
				var port = device.Get("port", 502);
				var id = device.Get<byte>("id", 1);
				
				bool IsSerial = (string.IsNullOrEmpty(host) || port == 0);
				IModbusMaster master = null;
				
				if (IsSerial)
				{
					// Если данные не задали IP-адрес или TCP-порт, считаем последовательное соединение
					var portName = device.Get<string>("port_name", "");

					if (string.IsNullOrEmpty(portName))
					{
						// Игнорируем сообщения о корректных заглушках без атрибутов вместо ошибочных конфигураций
						if (device.Attributes != null && device.Attributes.Count > 0)
							_logger.Warning("Mapper: некорректная конфигурация устройства: {0}", device);
						continue;
					}
					
					var baudRate = device.Get<int>("baud_rate", 9600);
					var dataBits = device.Get<int>("data_bits", 8);

					Parity parity;
					// This Enum.TryParse overload is case-sensitive, so parity and stop_bits must
					// match member names exactly; anything else falls back to None and One, and
					// StopBits.None is replaced by One.
					if (!Enum.TryParse(device.Get("parity", "None"), out parity))
						parity = Parity.None;

					StopBits stopBits;
					if (!Enum.TryParse(device.Get("stop_bits", "One"), out stopBits) || stopBits == StopBits.None)
						stopBits = StopBits.One;
					
					var converterVersion = device.Get("converter_version", 0);

					// The port is disposed when this loop iteration ends, so each device gets a
					// fresh connection on every call.
					using var port485 = new SerialPortEx(portName)
					{
						BaudRate = baudRate,
						DataBits = dataBits,
						Parity = parity,
						StopBits = stopBits,
						ReadTimeout = 500,
						WriteTimeout = 500
					};
					
					// 2-проводной конвертер RS-485/RS-422 в Wi-Fi
					if (converterVersion == 2 && update)
						port485.ConfigureConverter(true);

					try
					{
						port485.Open();
					}
					catch (Exception ex)
					{
						_logger.Error("Mapper: не удалось открыть COM-порт " + portName + " – " + ex.Message);
						continue;
					}

					if (!port485.IsOpen)
					{
						_logger.Error("Mapper: не удалось открыть COM-порт " + portName);
						continue;
					}

					// 2-проводной конвертер RS-485 в USB
					if (converterVersion == 1)
						port485.SetRtsControlToggle();

					master = ModbusSerialMaster.CreateRtu(port485);
					
					ProcessDeviceGroups(groupList, flow, id, iteratorFunc, master);
				}
				else
				{
					using var tcpClient = new TcpClient();
					using var cts = new System.Threading.CancellationTokenSource();

					try
					{
						// Connecting waits at most 500 ms; a timeout or a connection error is
						// logged and only this device is skipped.
						if (tcpClient.ConnectAsync(host, port).Wait(500, cts.Token))
						{
							master = ModbusIpMaster.CreateIp(tcpClient);
							
							ProcessDeviceGroups(groupList, flow, id, iteratorFunc, master);
						}
						else
						{
							_logger.Error($"Mapper: не удалось выполнить подключение к {host}:{port}");
						}
					}
					catch (Exception ex)
					{
						_logger.Error($"Mapper: не удалось выполнить подключение к {host}:{port} – {ex.Message}");
					}
				}
			}
		}
		
		/// <summary>
		/// Обработка групп для устройства
		/// </summary>
		/// <param name="groupList">Список групп</param>
		/// <param name="flow">Поток</param>
		/// <param name="slaveId">Адрес Modbus</param>
		/// <param name="iteratorFunc">Функция итератора</param>
		/// <param name="master">Интерфейс Modbus</param>
		private void ProcessDeviceGroups(XmlNodeList groupList, int flow, byte slaveId, Func<string, double> iteratorFunc, IModbusMaster master)
		{
			// Lowercase NumericDataType names to match the group's type attribute against; the
			// attribute itself isn't lowercased, so it must be written in lowercase.
			var valueTypes = from NumericDataType x in Enum.GetValues(typeof(NumericDataType))
			                 select new { Type = x, TypeString = x.ToString().ToLower() };
			
			foreach (XmlNode node in groupList)
			{
				var flowData = node.Get("flow", -1);
				
				// A negative flow processes every group; otherwise only groups whose flow
				// attribute matches, so groups without one (read as -1) are skipped.
				if (flow >= 0 && flowData != flow)
					continue;

				XmlNodeList paramList = node.SelectNodes("param");
				if (paramList == null)
					continue;
					
				// Group attributes give the start address and the default scaling, values
				// vmin..vmax onto registers dmin..dmax, 0..100 onto 0..65535 unless set.
				var Addr = node.Get<ushort>("addr");
				var DMin = node.Get<ushort>("dmin");
				var DMax = node.Get<ushort>("dmax", 65535);
				var VMin = node.Get("vmin", 0.0);
				var VMax = node.Get("vmax", 100.0);
				var Type = node.Get("type", "rs420");
				var Operator = node.Get("operator", "");
				
				var DataType = node.Get("data_type", "HoldingRegister");
				var DiscreteType = node.Get("discrete_type", "NO").ToLower();
				var ByteOrder = node.Get("byte_order", "4321");
				
				var NumericType = NumericDataType.Unknown;
				var HighWordFirst = false;
				var HighByteFirst = true;

				// rs420, an empty type or an unknown name leaves NumericType Unknown, meaning one
				// scaled 16-bit register per value; a known type is encoded by DataConverters
				// instead.
				if (!string.IsNullOrEmpty(Type) && Type != "rs420")
				{
					foreach (var nt in valueTypes)
					{
						if (Type == nt.TypeString)
						{
							NumericType = nt.Type;
							break;
						}
					}
				}

				if (NumericType != NumericDataType.Unknown)
				{
					// Only 1234, 2143 and 3412 are recognised; any other text, including the
					// default 4321, gives low word first with high byte first.
					switch (ByteOrder)
					{
						case "1234":
							HighWordFirst = true;
							HighByteFirst = false;
							break;
						
						case "2143":
							HighWordFirst = false;
							HighByteFirst = false;
							break;
						
						case "3412":
							HighWordFirst = true;
							HighByteFirst = true;
							break;
						
						default: // "4321":
							HighWordFirst = false;
							HighByteFirst = true;
							break;
					}
				}
				
				var summaryValueList = new List<double>();
				var valueList = new List<ushort>();

				foreach (XmlNode param in paramList)
				{
					var Name = param.Get("name", "");
					
					if (string.IsNullOrEmpty(Name))
						continue;

					// iteratorFunc is the caller's GetData overload; NaN means the name isn't
					// handled for this write and the parameter is skipped.
					double val = iteratorFunc.Invoke(Name);
					
					if (double.IsNaN(val))
						continue;

					var dmin = param.Get("dmin", DMin);
					var dmax = param.Get("dmax", DMax);
					var lim = param.Get("lim", 0.0);
					
					double vmin, vmax;

					// When the param has a lim attribute and the value is at or below it, vlimmin
					// and vlimmax replace the normal range.
					if (param.Attributes["lim"] != null && (val <= lim))
					{
						vmin = param.Get("vlimmin", VMin);
						vmax = param.Get("vlimmax", VMax);
					}
					else
					{
						vmin = param.Get("vmin", VMin);
						vmax = param.Get("vmax", VMax);
					}
						
					// sum collects values for one combined write after the loop; gte and lte write
					// 1 when the value reaches vmax or falls to vmin, else 0; otherwise values are
					// scaled or encoded for registers, or turned into a coil state.
					if (Operator == "sum")
					{
						summaryValueList.Add(val);
					}
					else if (Operator == ">=" || Operator == "gte")
					{
						if (NumericType == NumericDataType.Unknown)
							valueList.Add((ushort)((val >= vmax) ? 1 : 0));
						else
							valueList.AddRange(DataConverters.ConvertToUshorts(HighWordFirst, HighByteFirst, NumericType, (val >= vmax) ? 1 : 0));
					}
					else if (Operator == "<=" || Operator == "lte")
					{
						if (NumericType == NumericDataType.Unknown)
							valueList.Add((ushort)((val <= vmin) ? 1 : 0));
						else
							valueList.AddRange(DataConverters.ConvertToUshorts(HighWordFirst, HighByteFirst, NumericType, (val <= vmin) ? 1 : 0));
					}
					else if (DataType == "HoldingRegister")
					{
						if (NumericType == NumericDataType.Unknown)
							valueList.Add(ConvertToUshort(dmin, dmax, vmin, vmax, val));
						else
							valueList.AddRange(DataConverters.ConvertToUshorts(HighWordFirst, HighByteFirst, NumericType, val));
					}
					else // Coils
					{
						// NO gives 1 for any positive value; NC inverts that, giving 1 for zero or
						// negative values.
						if (DiscreteType == "no")
							valueList.Add((ushort)((val > double.Epsilon) ? 1 : 0));
						else // nc
							valueList.Add((ushort)((val <= double.Epsilon) ? 1 : 0));
					}
				}

				// The sum uses the group-level DMin, DMax, VMin and VMax, not the per-param ranges
				// computed in the loop.
				if (Operator == "sum" && summaryValueList.Count > 0)
				{
					if (DataType == "HoldingRegister")
					{
						if (NumericType == NumericDataType.Unknown)
							valueList.Add(ConvertToUshort(DMin, DMax, VMin, VMax, summaryValueList.Sum()));
						else
							valueList.AddRange(DataConverters.ConvertToUshorts(HighWordFirst, HighByteFirst, NumericType, summaryValueList.Sum()));
					}
					else // Coils
					{
						if (DiscreteType == "no")
							valueList.Add((ushort)((summaryValueList.Sum() > double.Epsilon) ? 1 : 0));
						else // nc
							valueList.Add((ushort)((summaryValueList.Sum() <= double.Epsilon) ? 1 : 0));
					}
				}

				// A group with nothing to write sends no request.
				if (valueList.Count == 0)
					continue;
				
				try
				{
					// The whole list goes out as one block starting at Addr; data_type values
					// other than Coil and HoldingRegister send nothing.
					switch (DataType)
					{
						case "Coil":
							master.WriteMultipleCoils(slaveId, (ushort) Addr, valueList.Select(x => x > double.Epsilon).ToArray());
							break;
						
						case "HoldingRegister":
							master.WriteMultipleRegisters(slaveId, (ushort) Addr, valueList.ToArray());
							break;
					}
				}
				catch (Exception ex)
				{
					_logger.Error("Mapper: ошибка записи данных — " + ex.Message);
					// A write error stops the remaining groups of this device, while later devices
					// are still processed.
					return;
				}
			}
		}

		/// <summary>
		/// Отправить команду по TCP/IP
		/// </summary>
		/// <param name="command">команда</param>
		/// <param name="flow">порт, для которого необходимо отравить команду</param>
		/// <param name="value">значение для записи команды (если возможно)</param>
		public void SendCommand(OutCommand command, int flow, bool value)
		{
			// A command node matches when its name, after the OutCommand. prefix, equals this enum
			// member's name.
			string name = command.ToString();
			
			if (File.GetLastWriteTimeUtc(SettingsFile) != _filechange)
			{
				var doc = new XmlDocument();
				try
				{
					doc.Load(SettingsFile);
				}
				catch (Exception ex) when (ex is FileNotFoundException || ex is XmlException)
				{
					_logger.Error(ex.Message);
				}
                
				if (doc.DocumentElement == null)
				{
					_logger.Error("Mapper: can't open file {0}", SettingsFile);
					return;
				}
                
				_deviceList = doc.DocumentElement.SelectNodes("/mapper/device");
				if (_deviceList == null)
					return;

				_filechange = File.GetLastWriteTimeUtc(SettingsFile);
			}

			foreach (XmlNode device in _deviceList)
			{
				var ip = device.Get<string>("host", "");
				var port = device.Get("port", 502);
				var id = device.Get<byte>("id", 1);
				
				// Commands go only to TCP devices; serial devices are skipped.
				if (string.IsNullOrEmpty(ip) || port == 0)
					continue;

				XmlNodeList groupList = device.SelectNodes("group"); 
				if (groupList == null)
				{
					_logger.Error("Mapper: can't find groups");
					continue;
				}

				foreach (XmlNode node in groupList)
				{
					var flowData = node.Get("flow", -1);
                    
					if (flow >= 0 && flowData != flow)
						continue;

					XmlNodeList commandList = node.SelectNodes("command");
					if (commandList == null)
						continue;
                    
					var Addr = node.Get<ushort>("addr");
					var DMin = node.Get<ushort>("dmin");
					var DMax = node.Get<ushort>("dmax", 65535);
					var VMin = node.Get("vmin", 0.0);
					var VMax = node.Get("vmax", 100.0);
                    
					var DataType = node.Get("data_type", "HoldingRegister");
					var DiscreteType = node.Get("discrete_type", "NO").ToLower();

					var valueList = new Collection<ushort>();

					foreach (XmlNode commandNode in commandList)
					{
						var Name = commandNode.Get("name", "");
						
						if (string.IsNullOrEmpty(Name) || Name.Substring("OutCommand.".Length) != name)
							continue;

						var dmin = commandNode.Get("dmin", DMin);
						var dmax = commandNode.Get("dmax", DMax);

						// Registers get the command's dmax for true and dmin for false; coils get
						// 1 or 0, inverted when discrete_type is NC.
						if (DataType == "HoldingRegister")
							valueList.Add(value ? dmax : dmin);
						else
						{ // Coils
							if (DiscreteType == "no")
								valueList.Add((ushort) (value ? 1 : 0));
							else
								valueList.Add((ushort) (value ? 0 : 1));
						}
					}

					if (valueList.Count == 0)
						continue;

					try
					{
						// Each group with matching commands opens its own connection with 5-second
						// send and receive timeouts.
						using var tcpClient = new TcpClient(ip, port)
						{
							SendTimeout = 5000,
							ReceiveTimeout = 5000
						};

						IModbusMaster master = ModbusIpMaster.CreateIp(tcpClient);

						switch (DataType)
						{
							case "Coil":
								master.WriteMultipleCoils(id, (ushort) Addr, valueList.Select(x => x > double.Epsilon).ToArray());
								break;
						
							case "HoldingRegister":
								master.WriteMultipleRegisters(id, (ushort) Addr, valueList.ToArray());
								break;
						}
					}
					catch (Exception ex) when (ex is ArgumentNullException || ex is ArgumentOutOfRangeException ||
						ex is SocketException)
					{
						_logger.Error(ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Перезапустить модули ввода-вывода
		/// </summary>
		public void RebootModules()
		{
			if (File.GetLastWriteTimeUtc(SettingsFile) != _filechange)
			{
				var doc = new XmlDocument();
				try
				{
					doc.Load(SettingsFile);
				}
				catch (Exception ex) when (ex is FileNotFoundException || ex is XmlException)
				{
					_logger.Error(ex.Message);
				}

				if (doc.DocumentElement == null)
				{
					_logger.Error("Mapper: can't open file {0}", SettingsFile);
					return;
				}

				_deviceList = doc.DocumentElement.SelectNodes("/mapper/device");
				if (_deviceList == null)
					return;

				_filechange = File.GetLastWriteTimeUtc(SettingsFile);
			}

			foreach (XmlNode device in _deviceList)
			{
				var ip = device.Get<string>("host", "");
				var port = device.Get<int>("port", 502);
				var id = device.Get<byte>("id", 1);
				var rebootAddress = device.Get("reboot_address", -1);
				var dataType = device.Get<string>("data_type", "Coil");

				// A device takes part only with a host, a non-zero port and a reboot_address; the
				// reboot writes a single true coil or a register value of 1 there, per data_type
				// (default Coil).
				if (string.IsNullOrEmpty(ip) || port == 0 || rebootAddress < 0)
					continue;

				try
				{
					using var tcpClient = new TcpClient(ip, port)
					{
						SendTimeout = 5000,
						ReceiveTimeout = 5000
					};

					IModbusMaster master = ModbusIpMaster.CreateIp(tcpClient);

					switch (dataType)
					{
						case "Coil":
							master.WriteMultipleCoils(id, (ushort)rebootAddress, new[] { true });
							break;

						case "HoldingRegister":
							master.WriteMultipleRegisters(id, (ushort)rebootAddress, new ushort[] { 1 });
							break;
					}
				}
				catch (Exception ex) when (ex is ArgumentNullException || ex is ArgumentOutOfRangeException ||
                                           ex is SocketException || ex is IOException || ex is TimeoutException)
				{
					_logger.Error(ex.Message);
				}
			}

			// Logged after the loop whatever the outcome for individual devices.
			_logger.Info("Mapper: модули перезапущены");
		}
		
		/// <summary>
		/// Конвертировать значение в Ushort
		/// </summary>
		/// <param name="dmin">Минимальное значение для регистров</param>
		/// <param name="dmax">Максимальное значение для регистров</param>
		/// <param name="vmin">Минимальное значение</param>
		/// <param name="vmax">Максимальное значение</param>
		/// <param name="val">Текущее значение</param>
		/// <returns>Конвертированное значение</returns>
		private static ushort ConvertToUshort(ushort dmin, ushort dmax, double vmin, double vmax, double val)
		{
			// Linear map from vmin..vmax onto dmin..dmax, clamped at both ends, with the top one
			// below dmax; e.g. 0..100 onto 0..65535: 25 gives 16383 (25 × 655.35 = 16383.75,
			// truncated), 100 or more gives 65534, 0 or less gives 0.
			if (val <= vmin)
				return dmin;
			if (val >= vmax)
				return dmax -= 1;

			return (ushort) ((val - vmin) * ((double) (dmax - dmin) / (vmax - vmin)) + dmin);
		}
		
		/// <summary>
		/// Обновить дополнительные настройки ПО
		/// </summary>
		/// <param name="startupOptions">Дополнительные настройки ПО</param>
		public void UpdateStartupOptions(StartupOptions startupOptions)
		{
			// Stored before the write so Device.AutomationStatus reflects the new options; the
			// null chromatogram limits the push to Error. and Device. values.
			_startupOptions = startupOptions;

			DataIterator(-1, name => GetData(null, name));
		}
		/// <summary>
		/// Обновить текущую задачу прибора
		/// </summary>
		/// <param name="deviceTask">Текущая задача прибора</param>
		public void UpdateDeviceTask(uint deviceTask)
		{
			// Stored first so the Device.In bit values written next come from the new task.
			_deviceTask = deviceTask;

			DataIterator(-1, name => GetData(null, name));
		}
	}
}
