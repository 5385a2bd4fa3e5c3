/*
 * Maps one calibrationconcentration row through NPoco; the caller supplies the Id.
 */
using NPoco;
using System;

namespace Veltatec.DataBase.Models
{
	[PrimaryKey("Id", AutoIncrement = false)]

	[TableName("calibrationconcentration")]

	public  class CalibrationConcentration
	{
		public Guid   Id                   { get; set; }
		/// <summary>
		/// Holds the Id of the owning CalibrationMixture row.
		/// </summary>
		public Guid   CalibrationMixtureId { get; set; }
		public string NameId               { get; set; }
		public double Concentration        { get; set; }
	}
}
