/*
 * Carries a component's NameId with six double and six integer properties, named in pairs ending
 * in l and r; it only holds data.
 */
using Veltatec.DataBase.Models;
using Veltatec.Tools;

namespace Veltatec.Evaluation
{
	public class ComponentRange3
	{
		public string NameId { get; set; }
		public double Fl { get; set; }
		public double Fr { get; set; }
		public double G1l { get; set; }
		public double G1r { get; set; }
		public double G2l { get; set; }
		public double G2r { get; set; }
		public int Zl { get; set; }
		public int Zr { get; set; }
		public int Z1l { get; set; }
		public int Z1r { get; set; }
		public int Z2l { get; set; }
		public int Z2r { get; set; }
	}
}
