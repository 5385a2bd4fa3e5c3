using System;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using Veltatec.DataBase.Models;
using NPoco;

namespace Veltatec.DataBase.Services
{

	// ReSharper disable once InconsistentNaming
	internal class NpocoDb : Database
	{
		//-----------------------------------------------------------------------------------------------------------

		public               NpocoDb(DbConnection connection, DatabaseType dbType) : base(connection, dbType) {}

		/// <summary>
		/// Left empty, so commands run without extra logging or changes.
		/// </summary>
		protected override   void                            OnExecutingCommand(DbCommand cmd)
		{
		}

		//-----------------------------------------------------------------------------------------------------------
	}

	//---------------------------------------------------------------------------------------------------------------

#if LEGACY_DBSERVICE // older copy of DbServiceMySQL, left out of the build
	public class DbService : IDbService, IDisposable
	{
		//-----------------------------------------------------------------------------------------------------------

		public               DbConnection                    Connection
		{
			get;

			private set;
		}

		public               Database                        Database
		{
			get;
			private set;
		}

		public               CultureInfo                     Culture
		{
			get;

			private set;
		}

		public               IOptionService                  Option
		{
			get;

			private set;
		}

		public               IErrorMessageService            ErrorMessage
		{
			get;

			private set;
		}

		public               INoteService                    Note
		{
			get;

			private set;
		}

		public               ISchedulerService               Scheduler
		{
			get;

			private set;
		}

		public               IChromatogramService            Chromatogram
		{
			get;

			private set;
		}

		public               ICalibrationService             Calibration
		{
			get;

			private set;
		}

		public               IUserService                    User
		{
			get;

			private set;
		}

		public               ICalibrationMixtureService      CalibrationMixture
		{
			get;

			private set;
		}

		public               ICalibrationConcentrationService CalibrationConcentration
		{
			get;
			
			private set;
		}

		//-----------------------------------------------------------------------------------------------------------

		public               DbService(DbConnection connection)
		{
			Connection          = connection;
			// The connection string comes from the connectionstring app setting and overrides
			// whatever the caller set. It must be set before Open.
			Connection.ConnectionString = ConfigurationManager.AppSettings["connectionstring"];
			Connection.Open();
			// The false argument ignores user overrides, so number and date formatting stay fixed
			// whatever the machine's regional settings.
			Culture             = new CultureInfo("en-GB", false);

			// All table services share this one Database instance and connection, so they see the
			// same transactions.
			Database            = new NpocoDb(connection, DatabaseType.MySQL)
			                      {
									  CommandTimeout        = 2147483,
									  KeepConnectionAlive   = false
								  };

			// The custom mapper must be registered before any service runs a query.
			Database.Mappers.Add(new Mapper());

			// Each service receives this DbService so it can reach the other services.
			Option                    = new OptionService                  (this, Database, Culture);

			ErrorMessage              = new ErrorMessageService            (this, Database, Culture);

			Note                      = new NoteService                    (this, Database, Culture);

			Scheduler                 = new SchedulerService               (this, Database, Culture);

			Chromatogram              = new ChromatogramService            (this, Database, Culture);

			Calibration               = new CalibrationService             (this, Database, Culture);

			User                      = new UserService                    (this, Database, Culture);

			CalibrationMixture        = new CalibrationMixtureService      (this, Database, Culture);

			CalibrationConcentration  = new CalibrationConcentrationService(this, Database, Culture);
		}

		public               void                            Dispose()
		{
			// Disposing the Database ends use of the shared connection; services must not be used
			// afterwards.
			Database.Dispose();
		}

		//-----------------------------------------------------------------------------------------------------------
	}
#endif
}
