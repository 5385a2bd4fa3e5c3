/*
 * Holds the Modbus RTU server and serial port settings for a settings form. The full constructor
 * fills every property at once, the empty one lets the MVC model binder create an instance, and
 * the validation attributes check posted values. Parity and StopBits are the System.IO.Ports
 * enums.
 */
using System.ComponentModel.DataAnnotations;
using System.IO.Ports;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;


namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ModbusRtuViewModel
    {
        /// <summary>
        /// Each argument maps one to one onto the property of the same name.
        /// </summary>
        public ModbusRtuViewModel(bool serverRtuEnable, byte serverRtuId, string rtuComPort, int rtuComBaudRate, int rtuComDataBits, Parity rtuComParity, StopBits rtuComStopBits, ByteOrder rtuByteOrder)
        {
          ServerRtuEnable = serverRtuEnable;
          ServerRtuId = serverRtuId;
          RtuComPort = rtuComPort;
          RtuComBaudRate = rtuComBaudRate;
          RtuComDataBits = rtuComDataBits;
          RtuComParity = rtuComParity;
          RtuComStopBits = rtuComStopBits;
          RtuByteOrder = rtuByteOrder;
        }

        public ModbusRtuViewModel()
        {
        }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmModbusRtu), ResourceType = typeof(Resources.Resources))]
        public bool ServerRtuEnable { get; set; }

        [Required]
        [Range(0, 255)]
        [Display(Name = nameof(Resources.Resources.VmModbusRtuId), ResourceType = typeof(Resources.Resources))]
        public byte ServerRtuId { get; set; }

        /// <summary>
        /// This is the only setting without Required, so it may be null or empty after binding.
        /// </summary>
        [Display(Name = nameof(Resources.Resources.VmModbusComPort), ResourceType = typeof(Resources.Resources))]
        public string RtuComPort { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmModbusComBaudRate), ResourceType = typeof(Resources.Resources))]
        public int RtuComBaudRate { get; set; }

        [Required]
        [Range(5, 8, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = nameof(Resources.Resources.VmModbusRtuComDataBitsError))]
        [Display(Name = nameof(Resources.Resources.VmModbusComDataBits), ResourceType = typeof(Resources.Resources))]
        public int RtuComDataBits { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmModbusComParity), ResourceType = typeof(Resources.Resources))]
        public Parity RtuComParity { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmModbusComStopBits), ResourceType = typeof(Resources.Resources))]
        public StopBits RtuComStopBits { get; set; }

        [Required]
        [Display(Name = nameof(Resources.Resources.VmModbusByteOrder), ResourceType = typeof(Resources.Resources))]
        public ByteOrder RtuByteOrder { get; set; }
    }
}
