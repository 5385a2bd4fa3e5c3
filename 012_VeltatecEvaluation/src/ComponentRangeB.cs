/*
 * Carries a component's NameId with four double and two integer properties; it only holds data and
 * has no behaviour.
 */
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.Evaluation
{
	public class ComponentRangeB
	{
		public string NameId { get; set; }
		public double Fl { get; set; }
		public double Fr { get; set; }
		public double Ua { get; set; }
		public double Ub { get; set; }
		public int Zl { get; set; }
		public int Zr { get; set; }
	}
}
