/*
 * Declares three boolean lookups of external components and parameters, keyed by a chromatogram or
 * parameter-source Guid, with an optional flow.
 */
using System;

namespace Veltatec.Sensor
{
	public interface IExternalParameterProvider
	{
		bool GetExternalComponents		(Guid chromatogramId, int flow = -1);
		bool GetExternalParameter		(Guid parameterSourceId, string parameterId);
		bool GetExternalParametersForTransformations(Guid chromatogramId, int flow = -1);
	}
}
