namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний анализа
    /// </summary>
    public class AnalysisAbsoluteCalibrationLogic : AnalysisLogic
    {
        /// <summary>
        /// Конструктор объекта конечного автомата состояний градуировки
        /// </summary>
        /// <param name="numberFlow">Номер потока пробоподготовки</param>
        public AnalysisAbsoluteCalibrationLogic(int numberFlow)
            : base(numberFlow)
        {
        }

        protected override long RunProcessing()
        {
            // Processing runs only if the assay wait completed; the run is ended in either case.
            if (State == Device.StatusState.Processing)
            {
                // ручной / градуировка
                Logger.Info("Стандартная обработка хроматограмм");

                Processor.AbsoluteCalibrationProcessing(NumberFlow);
            }

            Logger.Info("Анализ - завершён");

            State = Device.StatusState.Stop;

            return -1L;
        }
    }
}
