/*
 * Four register kinds 0–3, with plural and alternate names aliased, e.g. DiscreteInput equals
 * Input (3).
 */
namespace Veltatec.DataBase.Models
{
    public enum ModbusRegisterType
    {
         HoldingRegister = 0,
         InputRegister = 1,
         Coil = 2,
         Input = 3,
         HoldingRegisters = HoldingRegister,
         InputRegisters = InputRegister,
         DiscreteInput = Input,
    }
}
