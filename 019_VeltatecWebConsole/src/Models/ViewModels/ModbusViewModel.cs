/*
 * Turns a ModbusOptions record into a form-bound view model and carries the validation and
 * localized display metadata for the Modbus settings. The constructor copies the scalar TCP and
 * logging settings directly. It rebuilds the RTU ports as one ModbusRtuViewModel per index, taking
 * each port's values from a set of parallel lists on the options. Init wraps that constructor so
 * that a null record yields a null view model.
 */
using Veltatec.DataBase.Models;
using Veltatec.WebConsole.Resources;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class ModbusViewModel
    {
        [Required]
        [Display(Name = "VmModbusSeparateDatastores", ResourceType = typeof(Resources.Resources))]
        public bool SeparateDatastores { get; set; }

        [Required]
        [Display(Name = "VmModbusEnableLogging", ResourceType = typeof(Resources.Resources))]
        public bool EnableLogging { get; set; }

        [Required]
        [Display(Name = "VmModbusConfigureConverterV2", ResourceType = typeof(Resources.Resources))]
        public bool ConfigureConverterV2 { get; set; }

        [Required]
        [Display(Name = "VmModbusTcp", ResourceType = typeof(Resources.Resources))]
        public bool ServerTcp { get; set; }

        /// <summary>
        /// The 0–255 range covers the whole byte type, so any value the property can hold passes
        /// this rule.
        /// </summary>
        [Required]
        [Range(0, 255)]
        [Display(Name = "VmModbusTcpId", ResourceType = typeof(Resources.Resources))]
        public byte ServerTcpId { get; set; }

        /// <summary>
        /// Rejects only negative ports: any non-negative int passes this rule.
        /// </summary>
        [Required]
        [Range(0, int.MaxValue, ErrorMessageResourceType = typeof(Resources.Resources), ErrorMessageResourceName = "VmModbusTcpPortError")]
        [Display(Name = "VmModbusTcpPort", ResourceType = typeof(Resources.Resources))]
        public int TcpPort { get; set; }

        [Required]
        [Display(Name = "VmModbusByteOrder", ResourceType = typeof(Resources.Resources))]
        public ByteOrder TcpByteOrder { get; set; }

        public List<ModbusRtuViewModel> ModbusRtu { get; set; }

        /// <summary>
        /// Lets the MVC model binder create an instance from posted fields; ModbusRtu stays null
        /// here.
        /// </summary>
        public ModbusViewModel()
        {

        }

        public ModbusViewModel(ModbusOptions model)
        {
            SeparateDatastores = model.SeparateDatastores;
            EnableLogging = model.EnableLogging;
            ConfigureConverterV2 = model.ConfigureConverterV2;
            ServerTcp = model.ServerTcp;
            ServerTcpId = model.ServerTcpId;
            TcpPort = model.TcpPort;
            TcpByteOrder = model.TcpByteOrder;
            ModbusRtu = new List<ModbusRtuViewModel>();

            // The number of RTU ports is taken from ServerRtuId alone. Every other Rtu list on the
            // options must have at least as many entries, or the indexer throws.
            for (int i = 0; i < model.ServerRtuId.Count; i++)
            {
                ModbusRtu.Add(new ModbusRtuViewModel(model.ServerRtuEnable[i], model.ServerRtuId[i], model.RtuComPort[i],
                    model.RtuComBaudRate[i], model.RtuComDataBits[i], model.RtuComParity[i], model.RtuComStopBits[i], model.RtuByteOrder[i]));
            }
        }

        /// <summary>
        /// Returns null for a null record instead of letting the constructor dereference it.
        /// </summary>
        public static ModbusViewModel Init(ModbusOptions model)
        {
            if (model == null)
                return null;

            return new ModbusViewModel(model);
        }

    }

}
