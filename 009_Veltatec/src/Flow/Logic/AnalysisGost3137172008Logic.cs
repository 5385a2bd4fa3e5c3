namespace Veltatec.Flow.Logic
{
    /// <summary>
    /// Класс конечного автомата состояний анализа ГОСТ 31371.7-2008
    /// </summary>
    public class AnalysisGost3137172008Logic : AnalysisLogic
    {
        /// <summary>
        /// Конструктор объекта конечного автомата состояний анализа ГОСТ 31371.7-2008
        /// </summary>
        /// <param name="numberFlow">Номер потока пробоподготовки</param>
        public AnalysisGost3137172008Logic(int numberFlow)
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

                Processor.Gost3137172008AssayProcessing(NumberFlow);
            }

            Logger.Info("Анализ - завершён");

            State = Device.StatusState.Stop;

            return -1L;
        }
    }
}
