using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Veltatec.Evaluation.CalcLib_34723_2021
{
	// Блок преобразование структур из неуправляемого кода в класы.
	public static class Conversions
	{
		/// <summary>
		/// Освобождает память.
		/// </summary>
		/// <typeparam name="T"> Тип указателя. </typeparam>
		public static void FreeMemory<T>(this IntPtr ptr)
		{
			// A null pointer means nothing was allocated, so there is nothing to free and the type
			// is not inspected.
			if (ptr == IntPtr.Zero)
				return;

			// typeof never returns null, so this test always passes.
			Type type = typeof(T);
			// Types other than the four listed fall through and free nothing.
			if (type != null)
			{
				// For tNullChrm, tGradMix and tChrm only the inner array block is released, not
				// the structure block that ptr points to; the caller keeps ownership of that outer
				// block.
				if (type == typeof(tNullChrm))
				{
					tNullChrm nullChrm = (tNullChrm)Marshal.PtrToStructure(ptr, typeof(tNullChrm));

					// dataArray must have been allocated with the COM task allocator
					// (AllocCoTaskMem), since FreeCoTaskMem is used to release it.
					Marshal.FreeCoTaskMem(nullChrm.dataArray);
				}
				else if (type == typeof(tGradMix))
				{
					tGradMix gradMix = (tGradMix)Marshal.PtrToStructure(ptr, typeof(tGradMix));

					Marshal.FreeCoTaskMem(gradMix.compsList);
				}
				else if (type == typeof(tChrm))
				{
					tChrm chrm = (tChrm)Marshal.PtrToStructure(ptr, typeof(tChrm));

					Marshal.FreeCoTaskMem(chrm.peaksList);
				}
				else if (type == typeof(tCalcSettings))
				{
					// tCalcSettings has no inner array in this method, so the block at ptr itself
					// is released; after this call ptr must not be read or freed again.
					Marshal.FreeCoTaskMem(ptr);
				}
			}
		}

		/// <summary>
		/// Конвертация класса NullChrm из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tNullChrm"> Структура NullChrm из неуправляемого кода. </param>
		/// <returns> Объект NullChrm из управляемого кода. </returns>
		public static NullChrm ToNullChrm(this tNullChrm tNullChrm)
		{
			NullChrm nullChrm = new NullChrm
			{
				name = tNullChrm.name,
				t0 = tNullChrm.t0,
				dt = tNullChrm.dt,
				dataArray = new double[tNullChrm.arraySize]
			};

			// Exactly arraySize doubles are copied from the native block; an arraySize of zero
			// gives an empty array, and a negative one makes the array allocation above throw.
			Marshal.Copy(tNullChrm.dataArray, nullChrm.dataArray, 0, tNullChrm.arraySize);
			return nullChrm;
		}

		/// <summary>
		/// Конвертация класса NullChrm из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="ptr"> Указатель на NullChrm <see cref="Veltatec.Evaluation.CalcLib_34723_2021.NullChrm"/>. </param>
		/// <returns> Объект NullChrm из управляемого кода. </returns>
		public static NullChrm ToNullChrm(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tNullChrm tNullChrm = (tNullChrm)Marshal.PtrToStructure(ptr, typeof(tNullChrm));
			return ToNullChrm(tNullChrm);
		}

		/// <summary>
		/// Конвертация класса NullChrm из управляемого кода в неуправляемый.
		/// Требуется для вызова функции расчета из управляемого кода.
		/// </summary>
		/// <param name="NullChrm"> Объект NullChrm из управляемого кода. </param>
		/// <returns> Структура NullChrm для неуправляемого кода. </returns>
		public static tNullChrm To_tNullChrm(this NullChrm NullChrm)
		{
			tNullChrm result = new tNullChrm
			{
				name = NullChrm.name,
				t0 = NullChrm.t0,
				dt = NullChrm.dt,
				arraySize = NullChrm.dataArray.Length,
				dataArray = NullChrm.dataArray.GetArrayPointer(0),
			};

			return result;
		}

		/// <summary>
		/// Конвертация класса MixComp из неуправляемого кода в управляемый.
		/// Требуется для приема возвращаемого значения из функции расчета.
		/// </summary>
		/// <param name="ptr"> Указатель на MixComp <see cref="Veltatec.Evaluation.CalcLib_34723_2021.MixComp"/>. </param>
		/// <returns> Объект MixComp из управляемого кода. </returns>
		public static MixComp ToMixComp(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			mixComp comp = (mixComp)Marshal.PtrToStructure(ptr, typeof(mixComp));
			return new MixComp
			{
				name = comp.name,
				intName = comp.intName,
				edgMinC = comp.edgMinC,
				conc = comp.conc,
				U = comp.U,
			};
		}

		/// <summary>
		/// Конвертация класса MixComp из управляемого кода в неуправляемый.
		/// Требуется для вызова функции расчета из управляемого кода.
		/// </summary>
		/// <returns> Объект MixComp из неуправляемого кода. </returns>
		public static mixComp To_mixComp(this MixComp mixComp)
		{
			return new mixComp
			{
				name = mixComp.name,
				intName = mixComp.intName,
				conc = mixComp.conc,
				edgMinC = mixComp.edgMinC,
				U = mixComp.U,
			};
		}

		/// <summary>
		/// Конвертация класса GradMix из неуправляемого кода в управляемый.
		/// Требуется для приема возвращаемого значения из функции расчета.
		/// </summary>
		/// <param name="ptr"> Указатель на GradMix <see cref="Veltatec.Evaluation.CalcLib_34723_2021.GradMix"/> смеси. </param>
		/// <returns> Объект GradMix из управляемого кода. </returns>
		public static GradMix ToGradMix(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tGradMix tGradMix = (tGradMix)Marshal.PtrToStructure(ptr, typeof(tGradMix));
			GradMix gradMix = new GradMix();
			gradMix.name = tGradMix.name;

			// With qtyComps zero or negative the loop does not run and the mix keeps an empty
			// component list.
			for (int q = 0; q < tGradMix.qtyComps; q++) // цикл по компонентам смеси.
			{
				// compsList is one contiguous block of mixComp structures; element q starts q
				// times the marshalled size of mixComp after the block start.
				IntPtr pComp = IntPtr.Add(tGradMix.compsList, q * Marshal.SizeOf(typeof(mixComp)));
				gradMix.compsList.Add(pComp.ToMixComp());
			}
			return gradMix;
		}

		/// <summary>
		/// Конвертация класса GradMix из управляемого кода в неуправляемый.
		/// Требуется для вызова функции расчета из управляемого кода.
		/// </summary>
		/// <returns> Объект GradMix из неуправляемого кода. </returns>
		public static tGradMix To_tGradMix(this GradMix gradMix)
		{
			return new tGradMix
			{
				name = gradMix.name,
				qtyComps = gradMix.compsList.Count,
				compsList = gradMix.compsList.Select(x => x.To_mixComp()).ToArray().GetArrayPointer(0),
			};
		}

		/// <summary>
		/// Конвертация класса СhrmPeak из неуправляемого кода в управляемый.
		/// Требуется для приема возвращаемого значения из функции расчета.
		/// </summary>
		/// <param name="ptr"> Указатель на СhrmPeak <see cref="Veltatec.Evaluation.CalcLib_34723_2021.СhrmPeak"/>. </param>
		/// <returns> Объект СhrmPeak из управляемого кода. </returns>
		public static СhrmPeak ToСhrmPeak(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tСhrmPeak ptrPeak = (tСhrmPeak)Marshal.PtrToStructure(ptr, typeof(tСhrmPeak));
			return new СhrmPeak
			{
				name = ptrPeak.name,
				intName = ptrPeak.intName,
				area = ptrPeak.area,
				height = ptrPeak.height,
			};
		}

		/// <summary>
		/// Конвертация класса СhrmPeak из управляемого кода в неуправляемый.
		/// Требуется для вызова функции расчета из управляемого кода.
		/// </summary>
		/// <returns> Объект СhrmPeak из неуправляемого кода. </returns>
		public static tСhrmPeak To_tСhrmPeak(this СhrmPeak сhrmPeak)
		{
			return new tСhrmPeak
			{
				name = сhrmPeak.name,
				intName = сhrmPeak.intName,
				area = сhrmPeak.area,
				height = сhrmPeak.height,
			};
		}

		/// <summary>
		/// Конвертация класса Chrm из неуправляемого кода в управляемый.
		/// Требуется для приема возвращаемого значения из функции расчета.
		/// </summary>
		/// <param name="ptr"> Указатель на Chrm. </param>
		/// <returns> Объект Chrm из управляемого кода. </returns>
		public static Chrm ToСhrm(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tChrm _Chrm = (tChrm)Marshal.PtrToStructure(ptr, typeof(tChrm));

			Chrm chrm = new Chrm
			{
				name = _Chrm.name,
				isGrad = _Chrm.isGrad,
				pressure = _Chrm.pressure,
				temp = _Chrm.temp,
				gradMix = _Chrm.gradMix.ToGradMix(),
			};
			for (int q = 0; q < _Chrm.qtyPeaks; q++) // цикл по пикам.
			{
				// peaksList is one contiguous block of tСhrmPeak structures, so peak q sits q
				// structure-sizes past the block start.
				IntPtr pComp = IntPtr.Add(_Chrm.peaksList, q * Marshal.SizeOf(typeof(tСhrmPeak)));
				chrm.peaksList.Add(pComp.ToСhrmPeak());
			}
			return chrm;
		}

		/// <summary>
		/// Конвертация класса Chrm из управляемого кода в неуправляемый.
		/// Требуется для вызова функции расчета из управляемого кода.
		/// </summary>
		/// <param name="Chrm"> Объект Chrm из управляемого кода. </param>
		/// <param name="gradMixtures"> Уже размещенные в памяти градуировочные смеси по имени. </param>
		/// <returns> Структура Chrm для неуправляемого кода. </returns>
		public static tChrm To_tСhrm(this Chrm Chrm, ref Dictionary<string, IntPtr> gradMixtures)
		{
			tChrm tChrm = new tChrm
			{
				name = Chrm.name,
				isGrad = Chrm.isGrad,
				pressure = Chrm.pressure,
				temp = Chrm.temp,
				qtyPeaks = Chrm.peaksList.Count,
				peaksList = Chrm.peaksList.Select(x => x.To_tСhrmPeak()).ToArray().GetArrayPointer(0),
			};

			// Chromatograms that share a mix name share one native block: the first one allocates
			// it and records it in gradMixtures, later ones reuse the stored pointer, so each mix
			// is marshalled and allocated once per dictionary.
			if (Chrm.gradMix != null)
				if (gradMixtures.TryGetValue(Chrm.gradMix.name, out IntPtr gradMixPtr))
				{
					tChrm.gradMix = gradMixPtr;
				}
				else
				{
					tGradMix gradMix = Chrm.gradMix.To_tGradMix();
					// The block is allocated with AllocCoTaskMem; its owner is whoever holds
					// gradMixtures, and FreeMemory<tGradMix> on it frees only the inner component
					// array, not this block.
					tChrm.gradMix = Marshal.AllocCoTaskMem(Marshal.SizeOf(gradMix));
					// false is passed because the block is freshly allocated and holds no earlier
					// structure whose fields would need releasing.
					Marshal.StructureToPtr(gradMix, tChrm.gradMix, false);

					// The indexer is used rather than Add, so a key already present would be
					// overwritten rather than throw.
					gradMixtures[gradMix.name] = tChrm.gradMix;
				}
			else
				tChrm.gradMix = IntPtr.Zero;

			return tChrm;
		}

		/// <summary>
		/// Конвертация tResPeak в ResPeak.
		/// </summary>
		public static ResPeak ToResPeak(this tResPeak tResPeak)
		{
			return new ResPeak
			{
				chrm = tResPeak.chrm.ToСhrm(),
				origPeak = tResPeak.origPeak.ToСhrmPeak(),
				correctArrea = tResPeak.correctArrea,
				q = tResPeak.q,
			};
		}

		/// <summary>
		/// Конвертация tResPeak в ResPeak.
		/// </summary>
		public static ResPeak ToResPeak(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tResPeak tResPeak = (tResPeak)Marshal.PtrToStructure(ptr, typeof(tResPeak));
			return tResPeak.ToResPeak();
		}

		public static ResMix ToResMix(this tResMix tResMix)
		{
			ResMix resMix = new ResMix
			{
				mix_isOK = tResMix.mix_isOK,
				mix = tResMix.mix.ToGradMix(),
			};
			// mixChrmsList is a managed array here, so its length, not a separate count, bounds
			// the loop; a null pointer element becomes a null entry through ToСhrm.
			for (int q = 0; q < tResMix.mixChrmsList.Length; q++)
			{
				resMix.mixChrmsList.Add(tResMix.mixChrmsList[q].ToСhrm());
			}
			return resMix;
		}

		public static ResMix ToResMix(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;
			return ((tResMix)Marshal.PtrToStructure(ptr, typeof(tResMix))).ToResMix();
		}

		/// <summary>
		/// Конвертация класса MixData из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tMixData"> Структура MixData из неуправляемого кода. </param>
		/// <returns> Объект MixData из управляемого кода. </returns>
		public static MixData ToMixData(this tMixData tMixData)
		{
			// mix and mixComp are pointers; a null pointer in either gives a null member rather
			// than an exception.
			MixData mixData = new MixData
			{
				mix = tMixData.mix.ToResMix(),
				mixComp = tMixData.mixComp.ToMixComp(),
				gradConc_U0 = tMixData.gradConc_U0,
				avH = tMixData.avH,
				sumH = tMixData.sumH,
				noiseTo_H = tMixData.noiseTo_H,
				noise_isOK = tMixData.noise_isOK,
				avA = tMixData.avA,
				sumA = tMixData.sumA,
				minA = tMixData.minA,
				maxA = tMixData.maxA,
				Ra = tMixData.Ra,
				Ra_norm = tMixData.Ra_norm,
				Ra_ok = tMixData.Ra_ok,
			};
			// Only the first qtyGradPeaks entries of gradPeaks are read; the array must hold at
			// least that many or indexing throws.
			for (int q = 0; q < tMixData.qtyGradPeaks; q++) // цикл по градуировочным пикам.
			{
				mixData.gradPeaks.Add(tMixData.gradPeaks[q].ToResPeak());
			}
			return mixData;
		}

		/// <summary>
		/// Конвертация tMixData в MixData.
		/// </summary>
		public static MixData ToMixData(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tMixData tMixData = (tMixData)Marshal.PtrToStructure(ptr, typeof(tMixData));
			return tMixData.ToMixData();
		}

		/// <summary>
		/// Конвертация класса DataGradSgment из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tDataGradSgment"> Структура DataGradSgment из неуправляемого кода. </param>
		/// <returns> Объект DataGradSgment из управляемого кода. </returns>
		public static DataGradSgment ToDataGradSgment(this tDataGradSgment tDataGradSgment) => new DataGradSgment
		{
			mix_1 = tDataGradSgment.mix_1.ToMixData(),
			mix_2 = tDataGradSgment.mix_2.ToMixData(),
			coef_n = tDataGradSgment.coef_n,
			coef_e = tDataGradSgment.coef_e,
			lg_coef_e = tDataGradSgment.lg_coef_e,
			Ra_ok = tDataGradSgment.Ra_ok,
		};

		/// <summary>
		/// Конвертация tDataGradSgment в DataGradSgment.
		/// </summary>
		public static DataGradSgment ToDataGradSgment(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tDataGradSgment tGradSgment = (tDataGradSgment)Marshal.PtrToStructure(ptr, typeof(tDataGradSgment));
			return tGradSgment.ToDataGradSgment();
		}

		/// <summary>
		/// Конвертация класса CtrlMixData из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tCtrlMixData"> Структура CtrlMixData из неуправляемого кода. </param>
		/// <returns> Объект CtrlMixData из управляемого кода. </returns>
		public static CtrlMixData ToCtrlMixData(this tCtrlMixData tCtrlMixData) => new CtrlMixData
		{
			comp = tCtrlMixData.comp.ToMixComp(),
			mix = tCtrlMixData.mix.ToGradMix(),
			U = tCtrlMixData.U,
			R = tCtrlMixData.R,
			R_ok = tCtrlMixData.R_ok
		};

		/// <summary>
		/// Конвертация tCtrlMixData в CtrlMixData.
		/// </summary>
		public static CtrlMixData ToCtrlMixData(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tCtrlMixData tCtrlMixData = (tCtrlMixData)Marshal.PtrToStructure(ptr, typeof(tCtrlMixData));
			return tCtrlMixData.ToCtrlMixData();
		}

		/// <summary>
		/// Конвертация класса ResComp из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tResComp"> Структура ResComp из неуправляемого кода. </param>
		/// <returns> Объект ResComp из управляемого кода. </returns>
		public static ResComp ToResComp(this tResComp tResComp)
		{
			ResComp resComp = new ResComp()
			{
				name = tResComp.name,
				intName = tResComp.intName,
				MM = tResComp.MM,
				sumK = tResComp.sumK,
				minK = tResComp.minK,
				maxK = tResComp.maxK,
				avK = tResComp.avK,
				Rk = tResComp.Rk,
				Rk_norm = tResComp.Rk_norm,
				Rk_ok = tResComp.Rk_ok,
				Ra_ok = tResComp.Ra_ok,
				avH = tResComp.avH,
				sumH = tResComp.sumH,
				H_isOK = tResComp.H_isOK,
				sumC = tResComp.sumC,
				minC = tResComp.minC,
				maxC = tResComp.maxC,
				avC = tResComp.avC,
				Rc = tResComp.Rc,
				U0c = tResComp.U0c,
				Rc_norm = tResComp.Rc_norm,
				Rc_ok = tResComp.Rc_ok,
				Uc = tResComp.Uc,
				CS = tResComp.CS,
				C_edgMin = tResComp.C_edgMin,
				C_gm3 = tResComp.C_gm3,
				C_ppm = tResComp.C_ppm,
				ctrlMix = tResComp.ctrlMix.ToCtrlMixData(),
				ctrlPeak = tResComp.ctrlPeak.ToResPeak(),
				ctrlC = tResComp.ctrlC,
				ctrl_R = tResComp.ctrl_R,
				ctrl_U0 = tResComp.ctrl_U0,
				ctrl_R_ok = tResComp.ctrl_R_ok,
				K = new[] { 0.0, 0.0, 0.0 },
				C = new[] { 0.0, 0.0, 0.0 },
			};
			// Each count field bounds its matching array; an array shorter than its count makes
			// the indexing throw IndexOutOfRangeException.
			for (int q = 0; q < tResComp.qtyAnPeaks; q++) // цикл по пикам анализируемого компонента.
			{
				resComp.anPeaks.Add(tResComp.anPeaks[q].ToResPeak());
			}
			for (int q = 0; q < tResComp.qtyMix; q++) // цикл по количеству смесей.
			{
				resComp.mixData.Add(tResComp.mixData[q].ToMixData());
			}
			for (int q = 0; q < tResComp.qtyGradSegment; q++) // цикл по количеству сегментов.
			{
				resComp.gradSegments.Add(tResComp.gradSegments[q].ToDataGradSgment());
			}
			// K and C always hold three values; the source arrays must have at least three
			// elements.
			for (int p = 0; p < 3; p++)
			{
				resComp.K[p] = tResComp.K[p];
				resComp.C[p] = tResComp.C[p];
			}
			return resComp;
		}

		/// <summary>
		/// Конвертация tResComp в ResComp.
		/// </summary>
		public static ResComp ToResComp(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tResComp tResComp = (tResComp)Marshal.PtrToStructure(ptr, typeof(tResComp));
			return tResComp.ToResComp();
		}

		/// <summary>
		/// Конвертация класса MsgObject из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tMsgObject"> Структура MsgObject из неуправляемого кода. </param>
		/// <returns> Объект MsgObject из управляемого кода. </returns>
		public static MsgObject ToMsgObject(this tMsgObject tMsgObject) => new MsgObject
		{
			chrm = tMsgObject.chrm.ToСhrm(),
			mix = tMsgObject.mix.ToGradMix(),
			peak = tMsgObject.peak.ToСhrmPeak(),
			comp = tMsgObject.comp.ToResComp(),
		};

		/// <summary>
		/// Конвертация tMsgObject в MsgObject.
		/// </summary>
		public static MsgObject ToMsgObject(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;
			return ((tMsgObject)Marshal.PtrToStructure(ptr, typeof(tMsgObject))).ToMsgObject();
		}

		/// <summary>
		/// Конвертация класса SysMSG из неуправляемого кода в управляемый.
		/// </summary>
		/// <param name="tSysMSG"> Структура SysMSG из неуправляемого кода. </param>
		/// <returns> Объект SysMSG из управляемого кода. </returns>
		public static SysMSG ToSysMSG(this tSysMSG tSysMSG)
		{
			SysMSG _SysMSG = new SysMSG
			{
				msgID = (IdCalcMsg)tSysMSG.msgID,
				msgType = tSysMSG.msgType,
				m_isActive = tSysMSG.m_isActive,
			};
			// The cast from the raw msgID to IdCalcMsg accepts any integer, so a code the library
			// sends that has no entry in MessagesDictionary makes this lookup throw instead of
			// producing a message.
			_SysMSG.msgText = MessagesDictionary[_SysMSG.msgID];

			// Заполнение массива объектов.
			for (int q = 0; q < tSysMSG.qtyObjects; q++)
			{
				// The objects field points to one contiguous block of tMsgObject structures; the
				// offset of element q is q times the marshalled size, e.g. with a 32-byte
				// structure the third object (q = 2) starts 64 bytes past the start.
				IntPtr ptr = IntPtr.Add(tSysMSG.objects, q * Marshal.SizeOf(typeof(tMsgObject)));
				_SysMSG.objects.Add(ptr.ToMsgObject());
			}
			return _SysMSG;
		}

		/// <summary>
		/// Конвертация tSysMSG в SysMSG.
		/// </summary>
		public static SysMSG ToSysMSG(this IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return null;

			tSysMSG tSysMSG = (tSysMSG)Marshal.PtrToStructure(ptr, typeof(tSysMSG));
			return tSysMSG.ToSysMSG();
		}

		/// <summary>
		/// Every value IdCalcMsg can take that ToSysMSG may see needs an entry here: the indexer in
		/// ToSysMSG throws KeyNotFoundException for a code with no text, so adding a code to the
		/// enum without adding its text here breaks conversion of that message.
		/// </summary>
		private static readonly Dictionary<IdCalcMsg, string> MessagesDictionary = new Dictionary<IdCalcMsg, string>()
		{
			{ IdCalcMsg.ICM_NullMSG, "Пустое сообщение (нет сообщений)." },

			{ IdCalcMsg.ICM_WrngLowQtyAnChrms, "Количество анализируемых хроматограмм меньше чем требуется (ГОСТ 34723-2021 п. 11.11: требуется 3 хроматограммы)." },
			{ IdCalcMsg.ICM_ErrLowQtyMix, "Количество смесей для градуировки меньше чем требуется, ГОСТ 34723-2021 п. 10.5." },

			{ IdCalcMsg.ICM_ErrInputData, "dll_Err 1 # Некорректно заданы входные данные для расчета!" },
			{ IdCalcMsg.ICM_ErrInputDataLow, "Для начала расчета недостаточно данных!" },
			{ IdCalcMsg.ICM_ErrLowQtyGradChrms, "Для градуировки недостаточно хроматограмм, ГОСТ 34723-2021 п. 10.5." },
			{ IdCalcMsg.ICM_ErrLowQtyNonLinearMix 	, "Для градуировки нелинейного детектора недостаточно смесей. Минимум требуется 2 смеси." },
			{ IdCalcMsg.ICM_ErrNullChrm, "Не задана холостая хроматограмма, расчет уровня шума сигнала детектора невозможен!" },
			{ IdCalcMsg.ICM_ErrNullChrm_Len, "Длинна нулевой(холостой) хроматограммы менее 10 минут - несоответствие ГОСТ 34723-2021, пункт 5.1.1 (в)." },
			{ IdCalcMsg.ICM_ErrPressureChrm, "Следующим хроматограммам не задано или задано некорректно давление для проведения коррекции площадей пиков. Некорректное значение заменено на 101,325 кПа" },
			{ IdCalcMsg.ICM_ErrTempChrm, "Следующим хроматограммам не задана или задана некорректно температура для проведения коррекции площадей пиков. Некорректное значение заменено на 20°C"},
			{ IdCalcMsg.ICM_WrngMixCompNoName, "В следующих смесях одному или нескольким компонентам не заданно имя:" },
			{ IdCalcMsg.ICM_WrngLowQtyGradMixChrms, "По следующим смесям количество град. хроматограмм меньше чем требуется, ГОСТ 34723-2021, п. 10.5.3:" },
			{ IdCalcMsg.ICM_ErrGradChrmMixNull, "Следующим градуировочным хроматограммам не задана градуировочная смесь:" },
			{ IdCalcMsg.ICM_ErrMixGost, "Следующие смеси не соответствуют условиям ГОСТ 34723-2021, приложение Б:" },
			{ IdCalcMsg.ICM_InfCompHeight, "Высота пиков следующих компонентов не превышает 3-х кратного уровня шума, ГОСТ 34723-2021, пункт 12.3 и формула 22:" },
			{ IdCalcMsg.ICM_WrngPeakNotFound, "Следующие пики хроматограмм не найдены в списке компонентов программы:" },
			{ IdCalcMsg.ICM_WrngGradPeakNoMix, "Следующие градуировочные пики не найдены в смесях:" },
			{ IdCalcMsg.ICM_Wrng_GradCompNotAllChrms, "Следующие компоненты найдены не во всех хроматограммах градуировки:" },
			{ IdCalcMsg.ICM_Wrng_AnCompNotAllChrms, "Следующие компоненты найдены не во всех хроматограммах пробы:" },
			{ IdCalcMsg.ICM_ErrCheck_K, "Расхождение град. коэфф. следующих компонентов не соответствуют условиям ГОСТ 34723-2021, пункт 10.5.2.3.:" },
			{ IdCalcMsg.ICM_ErrCheck_A, "Расхождение площадей следующих градуировочных компонентов не соответствует условиям ГОСТ 34723-2021, пункт 10.5.3.2.:" },
			{ IdCalcMsg.ICM_ErrCheck_C, "Расхождение концентраций следующих анализируемых компонентов не соответствуют условиям ГОСТ 34723-2021, пункт 11.12.:" },
			{ IdCalcMsg.ICM_ErrCtrlMix, "Из-за следующих компонентов смесь для оперативного контроля не соответствует условиям ГОСТ 34723-2021, пункт 14.3:" },
			{ IdCalcMsg.ICM_ErrCtrlDifConc, "Расхождение концентраций следующих контрольных компонентов не соответствуют условиям ГОСТ 34723-2021, пункт 14.3:" },
			{ IdCalcMsg.ICM_ErrPeakCorrectArea, "Для следующих пиков не удалось провести коррекцию площади по давлению:" },
			{ IdCalcMsg.ICM_ErrPeakNoice, "Соотношение сигнал-шум следующих пиков не соответствует ГОСТ 34723-2021, пункт 5.1.1 (менее 5):" },
			{ IdCalcMsg.ICM_ErrAvK, "Для следующих компонентов не удалось рассчитать усредненный коэфф. чувствительности:" },
			{ IdCalcMsg.ICM_ErrAvA, "Для следующих градуировочных компонентов не удалось рассчитать усредненное значение площадей:" },
			{ IdCalcMsg.ICM_ErrCompMixTbl_1, "Следующие компоненты градуировки не найдены в ГОСТ 34723-2021, таблица 1:" },
			{ IdCalcMsg.ICM_ErrRangeGradTable_1, "Следующие компоненты градуировки не попадают в допустимый диапазон концентраций ГОСТ 34723-2021, таблица 1:" },

			{ IdCalcMsg.ICM_ErrRk, "Для следующих градуировочных компонентов не удалось рассчитать относительный размах коэфф. чувствительности:" },
			{ IdCalcMsg.ICM_ErrRa, "Для следующих градуировочных компонентов не удалось рассчитать относительный размах площадей:" },
			{ IdCalcMsg.ICM_ErrAvC, "Для следующих компонентов анализа не удалось рассчитать усредненное значение концентраций:" },
			{ IdCalcMsg.ICM_ErrRc, "Для следующих компонентов анализа не удалось рассчитать относительный размах концентраций:" },
			{ IdCalcMsg.ICM_ErrCompAnTbl_1, "Следующие компоненты анализа не найдены в ГОСТ 34723-2021, таблица 1:" },
			{ IdCalcMsg.ICM_ErrRangeAnTable_1, "Следующие компоненты анализа не попадают в допустимый диапазон концентраций ГОСТ 34723-2021, таблица 1:" },
			{ IdCalcMsg.ICM_ErrMM, "Следующие компоненты анализа не найдены в ГОСТ 34723-2021, таблица 4:" },
			{ IdCalcMsg.ICM_ErrCompAnTbl_D1, "Следующие компоненты анализа не найдены в ГОСТ 34723-2021, таблица Д1 (приложение Д):" },

			{ IdCalcMsg.ICM_WrongMsg, "Некорректное сообщение (заглушка)." },
		};
	}
}
