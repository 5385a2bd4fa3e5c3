/*
 * Declares chromatogram and calibration processing for a flow number; the calibration variants
 * also take a list of Guids and return a bool.
 */
using System;
using System.Collections.Generic;

namespace Veltatec.Flow.Processor
{
	public interface IProcessor
	{
		void Gost3137172008AssayProcessing(int currentFlow);
		void AbsoluteCalibrationProcessing(int currentFlow);
		bool Gost3137172008CalibrationAssayProcessing(int currentFlow, List<Guid> param);
		bool StaticCalibrationAssayProcessing(int currentFlow, List<Guid> param, double calibrationCheck = 10.0);
		Guid ProcessingChromatogram(int currentFlow);
	}
}
