using Modbus.Data;
using Modbus.Message;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Veltatec.Sensor.ModbusExtensions
{
	/// <summary>
	/// Response to function 0x07. It carries one status byte after the function code.
	/// </summary>
	public class ReadExceptionStatusResponse : IModbusMessageRtu
	{
		#region Constants
		/// <summary>
		///     Function code RES.
		/// </summary>
		internal const byte RESFunctionCode = 0x07;
		#endregion

		private ushort[] _data;

		/// <summary>
		///     Gets the response data.
		/// </summary>
		public ushort[] Data
		{
			get { return _data; }
			set
			{
				// Copies only the first element into the array built by Initialize. Assigning
				// before Initialize has run would hit a null array.
				if (value.Length != 0)
				{
					_data[0] = value[0];
				}
			}
		}

		/// <summary>
		///     Gets the message frame.
		///     Message frame is the sequence of bytes that are transmitted over communication line.
		/// </summary>
		public byte[] MessageFrame
		{
			get
			{
				var frame = new List<byte> { SlaveAddress };
				frame.AddRange(ProtocolDataUnit);
				return frame.ToArray();
			}
		}

		/// <summary>
		///     Gets the protocol data uint (PDU) of the message frame.
		///     PDU is the message frame without leading slave address and tailing frame check (if any).
		/// </summary>
		public byte[] ProtocolDataUnit
		{
			get
			{
				var frame = new List<byte> { FunctionCode, State };
				return frame.ToArray();
			}
		}
		
		/// <summary>
		///     Gets or sets the unique ID for this instance.
		/// </summary>
		public ushort TransactionId { get; set; }

		/// <summary>
		///     Gets or sets the function code of the message.
		/// </summary>
		public byte FunctionCode
		{
			get
			{
				return RESFunctionCode;
			}
			set
			{
				if (value != RESFunctionCode)
				{
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
						"Invalid function code in message frame, expected: {0}; actual: {1}", RESFunctionCode, value));
				}
			}
		}

		/// <summary>
		///     Gets or sets the the unique address of the slave that the request is intended for.
		/// </summary>
		public byte SlaveAddress { get; set; }

		public byte State { get; set; }

		/// <summary>
		/// Gets a function to calculate the number of bytes still needed at the given stage of the frame.
		/// </summary>
		/// <returns>a function to calculate the number of bytes still needed at the given stage of the frame</returns>
		public Func<byte[], int> RtuBytesRemaining
		{
			get
			{
				return frameStart =>
				{
					// Exactly one status byte follows the header.
					return 1;
				};
			}
		}
		/// <summary>
		///     Initialize the object.
		/// </summary>
		public void Initialize(byte[] frame)
		{
			if (frame == null)
			{
				throw new ArgumentNullException("frame");
			}

			// Address, function code and status byte: three bytes minimum.
			if (frame.Length < 3)
			{
				throw new ArgumentException("Message frame does not contain enough bytes.", "frame");
			}
			SlaveAddress = frame[0];
			FunctionCode = frame[1];

			State = frame[2];
			// The status byte is exposed both as State and as the single Data element.
			_data = new ushort[] { frame[2] };

		}
	}
}
