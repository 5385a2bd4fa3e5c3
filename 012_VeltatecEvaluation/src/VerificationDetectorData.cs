using Veltatec.DataBase.Models;
using System;

namespace Veltatec.Evaluation
{
	/// <summary>
	/// Holds the per-substance parameters of a detector verification.
	/// </summary>
	public class VerificationDetectorData
	{
		public VerificationDetector Detector { get; set; }

		/// <summary>
		/// Вещество
		/// </summary>
		public String Substance { get; set; }


		/// <summary>
		/// Формула
		/// </summary>
		public Int32 Formula { get; set; }

		/// <summary>
		/// Множитель
		/// </summary>
		public Double Mult { get; set; }

		public Double Noise { get; set; }

		/// <summary>
		/// Дрейф, mВ/мин
		/// </summary>
		public Double Drift { get; set; }

		/// <summary>
		/// Предел обнаружения А
		/// </summary>
		public Double Limit_of_detection { get; set; }

		public Double K_perschet { get; set; }

		// Только для ОСКО
		/// <summary>
		/// Время удержания
		/// </summary>
		public Double OSKO_time { get; set; }

		/// <summary>
		/// Высота пика
		/// </summary>
		public Double OSKO_hight { get; set; }

		/// <summary>
		/// These fields are used only for the OSKO procedure, like the ones above.
		/// </summary>
		public Double OSKO_kran { get; set; }

		public Double OSKO_kran_delitel { get; set; }

		public Double OSKO_nasad { get; set; }

		public Double OSKO_kapill { get; set; }

		/// <summary>
		/// Приведенная концентрация
		/// </summary>
		public Double OSKO_conc { get; set; }
	}
}
