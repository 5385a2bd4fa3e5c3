namespace Veltatec.Processor.Models
{
    /// <summary>
    /// Stages of a measurement as the logics write them (by name) to TaskData.CurrentStage for the
    /// web console (resources CurrentStage{Name}).
    /// </summary>
    public enum MeasurementCalculationStage
    {
        Preparation,
        ExternalParams,
        Measurement,
        Processing
    }
}
