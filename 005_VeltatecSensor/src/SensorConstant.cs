/*
 * Reports a fixed value, read once from the sensor's Value parameter, through the base dead-time
 * and safe-zone logic; no device is queried.
 */
using System;
using Veltatec.Communication;
using Veltatec.DataBase;
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.Sensor
{
    public class SensorConstant : SensorBase
    {
        private readonly double _value;

        protected override bool UpdateRequired => true;

        public override SensorType Type => SensorType.Constant;

        protected override double CurrentValue => _value;


        public SensorConstant(DataBase.Models.Sensor sensor,
                              int pollingId,
                              ILogger logger,
                              Func<IDbService> dbFactory,
                              ITransferClient transferClient)
            : base(sensor, pollingId, logger, dbFactory, transferClient)
        {
            // Because the base class still checks the safe zone, a constant outside the configured
            // set points raises an excess on Update.
            _value = DictionaryHelpers.Get(sensor.Parameters, "Value", 0.0d);
        }
    }
}
