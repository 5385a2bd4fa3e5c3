using System;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Veltatec.DataBase.Services {

  /// <summary>
  /// Database service
  /// </summary>
  public class DbServiceMySQL : IDbService, IDisposable {

    /// <summary>
    /// Connection
    /// </summary>
    public DbConnection Connection { get; }

    /// <summary>
    /// Database
    /// </summary>
    public NPoco.Database Database { get; }

    /// <summary>
    /// Culture info
    /// </summary>
    public CultureInfo Culture { get; }

    /// <summary>
    /// Option service
    /// </summary>
    public IOptionService Option { get; }

    /// <summary>
    /// Error Message service
    /// </summary>
    public IErrorMessageService ErrorMessage { get; }

    /// <summary>
    /// Note service
    /// </summary>
    public INoteService Note { get; }

    /// <summary>
    /// Scheduler service
    /// </summary>
    public ISchedulerService Scheduler { get; }

    /// <summary>
    /// Chromatogram service
    /// </summary>
    public IChromatogramService Chromatogram { get; }

    /// <summary>
    /// Calibration service
    /// </summary>
    public ICalibrationService Calibration { get; }

    /// <summary>
    /// User service
    /// </summary>
    public IUserService User { get; }

    /// <summary>
    /// Mixture service
    /// </summary>
    public IMixtureService Mixture { get; }

    /// <summary>
    /// Mixture concentration service
    /// </summary>
    public IMixtureConcentrationService MixtureConcentration { get; }

    /// <summary>
    /// Control service
    /// </summary>
    public IControlService Control { get; }

    /// <summary>
    /// RelativeResponseTable service
    /// </summary>
    public IRelativeResponseTableService RelativeResponseTable { get; }

    /// <summary>
    /// RelativeResponseFactor service
    /// </summary>
    public IRelativeResponseFactorService RelativeResponseFactor { get; }

    /// <summary>
    /// Bridge service
    /// </summary>
    public IBridgeService Bridge { get; }

    /// <summary>
    /// Intervention service
    /// </summary>
    public IInterventionService Intervention { get; }

    /// <summary>
    /// ComponentGroup service
    /// </summary>
    public IComponentGroupService ComponentGroup { get; }

    /// <summary>
    /// ComponentTransformation service
    /// </summary>
    public IComponentTransformationService ComponentTransformation { get; }

    /// <summary>
    /// VerificationResult service
    /// </summary>
    public IVerificationResultService VerificationResult { get; }

    /// <summary>
    /// TaskData service
    /// </summary>
    public ITaskDataService TaskData { get; }

    /// <summary>
    /// Sensor service
    /// </summary>
    public ISensorService Sensor { get; }


    /// <summary>
    /// An extension constructor for rapid construction
    /// Also sets the culture to en-GB without user overrides
    /// </summary>
    /// <param name="connection">Connection</param>
    public DbServiceMySQL(DbConnection connection) {
      // The service takes ownership of the passed connection and overwrites any connection string
      // it already had with the "connectionstring" app setting.
      Connection = connection;
      Connection.ConnectionString = ConfigurationManager.AppSettings["connectionstring"];
      // Opened before any service is built, so every service shares one live connection from the
      // start.
      Connection.Open();
      // Passing false ignores user overrides of the en-GB culture, so numbers and dates stored as
      // option strings are formatted and parsed the same way on every machine.
      Culture = new CultureInfo("en-GB", false);
      // The command timeout of 2147483 seconds is the largest whole number of seconds that still
      // fits in int.MaxValue milliseconds (2147483 * 1000 = 2147483000).
      Database = new NpocoDb(connection, NPoco.DatabaseType.MySQL) { CommandTimeout = 2147483, KeepConnectionAlive = false };
      Database.Mappers.Add(new Mapper());
      // JSON column serialization with Json.NET for every [SerializedColumn] of this database.
      Database.Mappers.ColumnSerializer = new JsonNetColumnSerializer();
      // Option is built first because other services reach it through this service, as Note does
      // for the web culture.
      Option = new OptionService(this, Database, Culture);
      Bridge = new BridgeService(this, Database, Culture);
      ErrorMessage = new ErrorMessageService(this, Database, Culture);
      Note = new NoteService(this, Database, Culture);
      Scheduler = new SchedulerService(this, Database, Culture);
      Chromatogram = new ChromatogramService(this, Database, Culture);
      Calibration = new CalibrationService(this, Database, Culture);
      User = new UserService(this, Database, Culture);
      Mixture = new MixtureService(this, Database, Culture);
      MixtureConcentration = new MixtureConcentrationService(this, Database, Culture);
      Control = new ControlService(this, Database, Culture);
      RelativeResponseTable = new RelativeResponseTableService(this, Database, Culture);
      RelativeResponseFactor = new RelativeResponseFactorService(this, Database, Culture);
      Intervention = new InterventionService(this, Database, Culture);
      ComponentGroup = new ComponentGroupService(this, Database, Culture);
      ComponentTransformation = new ComponentTransformationService(this, Database, Culture);
      VerificationResult = new VerificationResultService(this, Database, Culture);
      TaskData = new TaskDataService(this, Database, Culture);
      Sensor = new SensorService(this, Database, Culture);
      isDisposed = false;
    }

    /// <summary>
    /// Set cammand timeout for next database operation only
    /// </summary>
    /// <param name="timeout">Timeout</param>
    public void SetOneTimeCommandTimeout(int timeout) {
      // NPoco applies this value to the next command only and then falls back to CommandTimeout.
      Database.OneTimeCommandTimeout = timeout;
    }

    #region dispose pattern

    private bool isDisposed;

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    [SuppressMessage("Design", "CA1031:Не перехватывать исключения общих типов", Justification = "Any exceptions is suppressed")]
    protected virtual void Dispose(bool disposing) {
      // Repeated calls are harmless; only the first one does any work.
      if (isDisposed)
        return;
      if (disposing) {
        // The database is disposed only while the connection is still open; a closed connection is
        // left as it is.
        if (Connection.State != System.Data.ConnectionState.Closed) {
          Database.Dispose();
        }
      }
      // Marked as disposed even when the connection was already closed, so a later call will not
      // try again.
      isDisposed = true;
    }

    #endregion
  }
}
