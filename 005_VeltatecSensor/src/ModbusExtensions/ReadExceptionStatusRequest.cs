using Modbus.Data;
using Modbus.Message;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Veltatec.Sensor.ModbusExtensions
{
	/// <summary>
	/// Request for Modbus function 0x07, Read Exception Status. The PDU is only the function code,
	/// with no data field.
	/// </summary>
	public class ReadExceptionStatusRequest : IModbusMessageRtu
	{
		#region Constants
		/// <summary>
		///     Function code RES.
		/// </summary>
		internal const byte RESFunctionCode = 0x07;
		#endregion

		/// <summary>
		///     Initializes a new instance of the <see cref="ReadExceptionStatusRequest" /> class.
		/// </summary>
		public ReadExceptionStatusRequest()
		{
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="ReadExceptionStatusRequest" /> class.
		/// </summary>
		public ReadExceptionStatusRequest(byte slaveAddress)
		{
			SlaveAddress = slaveAddress;
		}

		/// <summary>
		///     Gets the message frame.
		///     Message frame is the sequence of bytes that are transmitted over communication line.
		/// </summary>
		public byte[] MessageFrame
		{
			get
			{
				// The frame is slave address then PDU. The CRC is not included here.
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
				var frame = new List<byte> { FunctionCode };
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
				// The function code is fixed. The setter only checks incoming frames and throws on
				// any other code.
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
					// The request carries no data after the function code, so no further bytes are
					// expected once the header has been read.
					return 0;
				};
			}
		}

		/// <summary>
		///     Initialize the request object.
		/// </summary>
		public void Initialize(byte[] frame)
		{
			if (frame == null)
			{
				throw new ArgumentNullException("frame");
			}

			// Needs at least the address and function code bytes.
			if (frame.Length < 2)
			{
				throw new ArgumentException("Invalid frame.", "frame");
			}

			SlaveAddress = frame[0];
			FunctionCode = frame[1];
		}
	}
}
