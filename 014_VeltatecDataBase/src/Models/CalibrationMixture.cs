/*
 * Maps one calibrationmixture row through NPoco, plus a list of its concentrations that is stored
 * separately.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
	[PrimaryKey("Id", AutoIncrement = false)]

	[TableName("calibrationmixture")]

	public class CalibrationMixture
	{
		public CalibrationMixture()
		{
			// Starts empty so a newly built mixture has an empty list, not null.
			Concentrations      = new List<CalibrationConcentration>();
		}

		public Guid               Id                         { get; set; }
		public string             Name                       { get; set; }
		public DateTime           Created                    { get; set; }
		public DateTime           ExpiryDate                 { get; set; }
		public bool               IsActive                   { get; set; }

		/// <summary>
		/// Not a column; the service fills it with a second query.
		/// </summary>
		[Ignore]
		public List<CalibrationConcentration> Concentrations { get; set; }
	}
}
