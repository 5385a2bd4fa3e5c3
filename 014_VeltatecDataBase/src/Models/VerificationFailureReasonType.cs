namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Причина неудачной поверки
    /// </summary>
    public enum VerificationFailureReasonType
    {
        /// <summary>
        /// This member is 0 and there is no None entry, so default(VerificationFailureReasonType)
        /// and any unset field read as ServerCommunicationError. The later values are numbered by
        /// position, so inserting or reordering members shifts them.
        /// </summary>
        ServerCommunicationError,
        /// <summary>
        /// Идентификация состава газовой смеси не пройдена
        /// </summary>
        IdentificationDataCheckFailed,
        /// <summary>
        /// Ошибка сбора аналитических данных
        /// </summary>
        AnalyticalDataCollectionError,
        /// <summary>
        ///  Ошибка приготовления поверочной смеси газов
        /// </summary>
        VerificationMixtureError,
        /// <summary>
        /// Присутствует избыточный компонент
        /// </summary>
        ExcessComponent,
        /// <summary>
        /// Отсутствует необходимый компонент
        /// </summary>
        MissingComponent,
        /// <summary>
        /// Измеренное значение параметра не соответствует требованиям, предъявляемым к поверочной смеси
        /// </summary>
        ParameterCheckFailed,
        /// <summary>
        /// Аналитические данные неверны
        /// </summary>
        AnalyticalDataCheckFailed,
        /// <summary>
        /// Общая ошибка
        /// </summary>
        GenericError,
        NoConnection = ServerCommunicationError,
        ServerError = ServerCommunicationError,
        ProtocolError = ServerCommunicationError,
        RequestError = ServerCommunicationError,
        IdentificationError = IdentificationDataCheckFailed,
        DataError = AnalyticalDataCollectionError,
        AnalyticDataError = AnalyticalDataCheckFailed,
        VerificationError = ParameterCheckFailed,
        ExternalError = GenericError,
        TBD = GenericError,
    }
}
