// Stand-in for NModbus4's Modbus.Data (not served): the slave's data store, written from its callers in 006.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Modbus.Data
{
    public enum ModbusDataType
    {
        Coil,
        HoldingRegister,
        Input,
        InputRegister,
        InputDiscrete = Input
    }

    public class DataStoreEventArgs : EventArgs
    {
        public DataStoreEventArgs(ushort startAddress, ushort dataCount, ModbusDataType modbusDataType)
        {
            StartAddress = startAddress;
            DataCount = dataCount;
            ModbusDataType = modbusDataType;
        }

        public ushort StartAddress { get; }
        public ushort DataCount { get; }
        public ModbusDataType ModbusDataType { get; }
    }

    /// <summary>
    /// The four Modbus tables, 65536 entries each, indexed by the protocol address (0-based).
    /// </summary>
    public class DataStore
    {
        /// <summary>
        /// Address n is index n here; NModbus4's ModbusDataCollection is 1-based, with a
        /// placeholder at index 0 and address n at index n + 1.
        /// </summary>
        public Collection<bool> CoilDiscretes { get; } = new Collection<bool>(new List<bool>(new bool[0x10000]));
        public Collection<bool> InputDiscretes { get; } = new Collection<bool>(new List<bool>(new bool[0x10000]));
        public Collection<ushort> HoldingRegisters { get; } = new Collection<ushort>(new List<ushort>(new ushort[0x10000]));
        public Collection<ushort> InputRegisters { get; } = new Collection<ushort>(new List<ushort>(new ushort[0x10000]));
        public object SyncRoot { get; } = new object();

        /// <summary>Raised before a master's read is answered, so that handlers can refresh the block.</summary>
        public event EventHandler<DataStoreEventArgs> DataStoreReadFrom;

        /// <summary>Raised after a master's write has been stored.</summary>
        public event EventHandler<DataStoreEventArgs> DataStoreWrittenTo;

        private ModbusDataType TypeOf(object table) =>
            table == CoilDiscretes ? ModbusDataType.Coil : table == InputDiscretes ? ModbusDataType.Input :
            table == HoldingRegisters ? ModbusDataType.HoldingRegister : ModbusDataType.InputRegister;

        public static T ReadData<T, U>(DataStore dataStore, Collection<U> source, ushort startAddress, ushort count,
            object syncRoot, bool raiseEvent) where T : Collection<U>, new()
        {
            if (raiseEvent)
                dataStore.DataStoreReadFrom?.Invoke(dataStore, new DataStoreEventArgs(startAddress, count, dataStore.TypeOf(source)));
            var result = new T();
            lock (syncRoot)
                for (var i = 0; i < count; i++)
                    result.Add(source[startAddress + i]);
            return result;
        }

        public static void WriteData<T>(DataStore dataStore, IEnumerable<T> items,
            Collection<T> destination, ushort startAddress, object syncRoot, bool raiseEvent)
        {
            ushort count = 0;
            lock (syncRoot)
                foreach (var item in items)
                    destination[startAddress + count++] = item;
            if (raiseEvent)
                dataStore.DataStoreWrittenTo?.Invoke(dataStore, new DataStoreEventArgs(startAddress, count, dataStore.TypeOf(destination)));
        }
    }

    public static class DataStoreFactory
    {
        public static DataStore CreateDefaultDataStore() => new DataStore();
    }
}
