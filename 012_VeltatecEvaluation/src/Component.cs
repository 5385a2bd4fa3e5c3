/*
 * Holds a component's name, NameId, index and two double-to-double functions, Ux and Uxc.
 */
using System;

namespace Veltatec.Evaluation
{
	public class Component
	{
		public string Name { get; set; }
		public string NameId { get; set; }
		public int Index { get; set; }
		public Func<double, double> Ux { get; set; }
		public Func<double, double> Uxc { get; set; }
	}
}
