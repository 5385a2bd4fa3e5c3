using System;
using System.Collections.Generic;
using System.Linq;
using Veltatec.DataBase.Models;
using Veltatec.Evaluation.CalcLib31371720;

namespace Veltatec.Evaluation
{
	public static partial class Evaluation
	{
		/// <summary>
		/// Нормальное атмосферное давление, кПа
		/// </summary>
		public const double ReferencePressurekPa = 101.325;

		public const string MethaneNameId = "methane";

		/// <summary>
		/// Библиотеки расчёта называют компоненты теми же NameId, что и проект.
		/// </summary>
		public static readonly Map<string, string> Gost3137172020Aliases = new Map<string, string>();

		// NameId, внутреннее название библиотеки ГОСТ 34723-2021, свойство
		private static readonly string[][] Gost34723 =
		{
			new[] { "hydrogen_sulphide", "Сероводород", "HydrogenSulphide" },
			new[] { "carbonyl_sulfide", "Карбонилсульфид", "CarbonylSulfide" },
			new[] { "methyl_mercaptan", "Метилмеркаптан", "MethylMercaptan" },
			new[] { "ethyl_mercaptan", "Этилмеркаптан", "EthylMercaptan" },
			new[] { "propyl_mercaptan", "Пропилмеркаптан", "PropylMercaptan" },
			new[] { "isopropyl_mercaptan", "Изопропилмеркаптан", "IsopropylMercaptan" },
			new[] { "sec_butyl_mercaptan", "втор-Бутилмеркаптан", "SecButylMercaptan" },
			new[] { "tert_butyl_mercaptan", "трет-Бутилмеркаптан", "TertButylMercaptan" },
			new[] { "isobutyl_mercaptan", "Изобутилмеркаптан", "IsobutylMercaptan" },
			new[] { "butyl_mercaptan", "Бутилмеркаптан", "ButylMercaptan" },
			new[] { "", "Меркаптановая сера", "TotalMercaptan" },
			new[] { "", "Общая сера", "Generic" },
		};

		public static readonly Map<string, string> Gost347232021Aliases = Gost34723.Where(x => !string.IsNullOrEmpty(x[0]))
			.Aggregate(new Map<string, string>(), (m, x) => { m.Add(x[0], x[1]); return m; });

		public static readonly Dictionary<string, string> Gost347232021PropertyNames =
			Gost34723.ToDictionary(x => x[1], x => "Gost347232021" + x[2] + "Sulphur");

		/// <summary>
		/// Молярные массы серосодержащих компонентов, г/моль (по их формулам, атомные массы ИЮПАК)
		/// </summary>
		public static readonly Dictionary<string, double> Gost533672009_Molar_Mass = new Dictionary<string, double>
		{
			{ "hydrogen_sulphide", 34.08 }, { "carbonyl_sulfide", 60.08 }, { "carbon_disulfide", 76.14 },
			{ "dimethyl_sulfide", 62.13 }, { "methyl_ethyl_sulfide", 76.16 }, { "diethyl_sulfide", 90.19 },
			{ "thiophene", 84.14 }, { "methyl_mercaptan", 48.11 }, { "ethyl_mercaptan", 62.13 },
			{ "propyl_mercaptan", 76.16 }, { "isopropyl_mercaptan", 76.16 }, { "sec_butyl_mercaptan", 90.19 },
			{ "tert_butyl_mercaptan", 90.19 }, { "isobutyl_mercaptan", 90.19 }, { "butyl_mercaptan", 90.19 },
		};

		public static readonly Dictionary<string, double> Gost352282024_Molar_Mass =
			new Dictionary<string, double>(Gost533672009_Molar_Mass)
			{
				{ "dimethyldisulfide", 94.20 }, { "thiacyclopentane", 88.17 }, { "2_ethylthiophene", 112.19 },
				{ "methylethyldisulfide", 108.23 }, { "2,5_dimethylthiophene", 112.19 }, { "diethyldisulfide", 122.25 },
			};

		/// <summary>
		/// Число атомов серы в молекуле
		/// </summary>
		public static double GetGamma352282024(string nameId) =>
			nameId.EndsWith("disulfide") ? 2 : 1;

		public static bool IsThiol(string nameId) => nameId.EndsWith("_mercaptan");

		/// <summary>
		/// Относительная расширенная неопределённость, %, по молярной доле x, %.
		/// Замещающие значения (таблица ГОСТ 35228-2024 здесь не воспроизведена).
		/// </summary>
		public static double GetU0X352282024(string nameId, double x) => Step(x, 0.0001, 30, 0.001, 20, 0.01, 10, 5);

		public static double GetUX352282024(string nameId, double x) => GetU0X352282024(nameId, x) * x / 100;

		// p: граница, значение, граница, значение, ..., значение выше последней границы
		private static double Step(double x, params double[] p)
		{
			var i = 0;
			while (i + 1 < p.Length && x >= p[i]) i += 2;
			return p[i + 1 < p.Length ? i + 1 : i];
		}

		public static double TemperatureToDouble(BurnoutTemperature t) => new[] { 0, 15, 15.55, 20, 25 }[(int)t];

		public static double TemperatureToDouble(MeasureTemperature t) => TemperatureToDouble((BurnoutTemperature)t);

		/// <summary>
		/// Формула предела обнаружения и множитель по детекторам (в порядке VerificationDetector): масса
		/// углерода, серы или вещества, приходящаяся на моль (формулы 2, 4, 5) или на единицу массы (1, 3).
		/// </summary>
		public static readonly VerificationDetectorData[] DetectorData = new[]
		{
			new VerificationDetectorData { Substance = "Бензол", Formula = 1, Mult = 0.9226 },
			new VerificationDetectorData { Substance = "Гептан", Formula = 1, Mult = 0.8391 },
			new VerificationDetectorData { Substance = "Пропан", Formula = 2, Mult = 36.032 },
			new VerificationDetectorData { Substance = "Гептан", Formula = 3, Mult = 1 },
			new VerificationDetectorData { Substance = "Пропан", Formula = 4, Mult = 44.097 },
			new VerificationDetectorData { Substance = "Азот", Formula = 4, Mult = 28.013 },
			new VerificationDetectorData { Substance = "Водород", Formula = 4, Mult = 2.016 },
			new VerificationDetectorData { Substance = "Сероводород", Formula = 5, Mult = 32.065 },
			new VerificationDetectorData { Substance = "Кислород", Formula = 4, Mult = 31.999 },
		}.Select((d, i) => { d.Detector = (VerificationDetector)i; return d; }).ToArray();

		/// <summary>
		/// Расширенная неопределённость (k = 2), абсолютная, %, по молярной доле x, %, для ГОСТ 31371.7-2008.
		/// Замещающие значения (таблица стандарта здесь не воспроизведена): относительная 20, 10, 5, 2, 1 и 0,2 %
		/// ниже 0,01, 0,1, 1, 10, 50 % и выше; для ГСО - треть её.
		/// </summary>
		private static double U313717(double x) => x * Step(x, 0.01, 20, 0.1, 10, 1, 5, 10, 2, 50, 1, 0.2) / 100;

		// Индексы 1..56 компонентов ГОСТ 31369 (Veltatec.Calc.GostTable), затем без индекса (0) С6+, С6+* ГОСТ 31371.7-2020
		// и сернистые компоненты ГОСТ Р 53367-2009 и ГОСТ 35228-2024, которых в ГОСТ 31369 нет
		private static readonly List<Component> Components =
			("methane ethane propane n_butane iso_butane n_pentane isopentane neopentane n_hexane 2_methylpentane " +
			"3_methylpentane 2_2_dimethylbutane 2_3_dimethylbutane n_heptane n_octane nonane n_decane ethylene propylene " +
			"1_butene cis_2_butene trans_2_butene iso_butene 1_pentene propadiene 1_2_butadiene 1_3_butadiene acetylene " +
			"cyclopentane methylcyclopentane ethylcyclopentane cyclohexane methylcyclohexane ethylcyclohexane benzene " +
			"toluene ethylbenzene o_xylene methanol methanethiol hydrogen water hydrogen_sulphide ammonia hydrocyanic_acid " +
			"carbon_monoxide carbonyl_sulfide carbon_disulfide helium neon argon nitrogen oxygen carbon_dioxide " +
			"sulphur_dioxide air").Split(' ')
			.Select((n, i) => new Component
			{
				NameId = n, Index = i + 1, Name = Calc.GostTable.ComponentTable[i + 1].Name, Ux = U313717, Uxc = x => U313717(x) / 3
			}).Concat(new Dictionary<string, string>
			{
				{ "c6plus", "С6+" }, { "c6plusstar", "С6+*" }, { "dimethyl_sulfide", "Диметилсульфид" },
				{ "methyl_ethyl_sulfide", "Метилэтилсульфид" }, { "diethyl_sulfide", "Диэтилсульфид" }, { "thiophene", "Тиофен" },
				{ "methyl_mercaptan", "Метилмеркаптан" }, { "ethyl_mercaptan", "Этилмеркаптан" }, { "propyl_mercaptan", "Пропилмеркаптан" },
				{ "isopropyl_mercaptan", "Изопропилмеркаптан" }, { "sec_butyl_mercaptan", "втор-Бутилмеркаптан" },
				{ "tert_butyl_mercaptan", "трет-Бутилмеркаптан" }, { "isobutyl_mercaptan", "Изобутилмеркаптан" },
				{ "butyl_mercaptan", "Бутилмеркаптан" }, { "dimethyldisulfide", "Диметилдисульфид" }, { "thiacyclopentane", "Тиациклопентан" },
				{ "2_ethylthiophene", "2-Этилтиофен" }, { "methylethyldisulfide", "Метилэтилдисульфид" },
				{ "2,5_dimethylthiophene", "2,5-Диметилтиофен" }, { "diethyldisulfide", "Диэтилдисульфид" },
			}.Select(c => new Component { NameId = c.Key, Name = c.Value, Ux = U313717, Uxc = x => U313717(x) / 3 })).ToList();

		public static int GetIndexByNameId(string nameId) => GetComponentByNameId(nameId)?.Index ?? 0;

		public static Component GetComponentByNameId(string nameId) => Components.Find(x => x.NameId == nameId);

		/// <summary>
		/// Компонент по названию пика (комментарию в файле хроматограммы) или его NameId
		/// </summary>
		public static Component GetComponent(string name) => Components.Find(x => x.Name == name || x.NameId == name);

		/// <summary>
		/// Расширенная неопределённость результата (mixture = false) или наибольшая допускаемая ГСО (true), %
		/// </summary>
		public static double GetUX(string nameId, double x, bool mixture)
		{
			var component = GetComponentByNameId(nameId);
			return component == null ? 0 : (mixture ? component.Uxc : component.Ux)(x);
		}

		/// <summary>
		/// То же, относительная, % от x
		/// </summary>
		public static double GetU0X(string nameId, double x, bool mixture = false) => x > 0 ? GetUX(nameId, x, mixture) / x * 100 : 0;

		/// <summary>
		/// Метан по разности: неопределённость суммы остальных компонентов (100 - x).
		/// </summary>
		public static double GetPeakUncertainty(string nameId, double x, bool isMethaneByDifference) =>
			isMethaneByDifference && nameId == MethaneNameId ? U313717(100 - x) : GetUX(nameId, x, false);

		/// <summary>
		/// Приводит сумму концентраций пиков к sum; базовые (ненормализованные) значения не меняются.
		/// </summary>
		public static void NormalizeChromatogram(ref Chromatogram chromatogram, double sum)
		{
			var total = chromatogram.Peaks.Sum(x => x.Concentration);
			if (total <= 0) return;
			foreach (var peak in chromatogram.Peaks)
				peak.Concentration *= sum / total;
		}

		/// <summary>
		/// Газ годен, если есть градуировочная смесь, все её компоненты найдены на хроматограмме и сумма
		/// ненормализованных молярных долей пиков в пределах (100 ± 2) %.
		/// </summary>
		public static bool CheckChromatogram(Chromatogram chromatogram, Mixture mixture) =>
			mixture != null && Math.Abs(chromatogram.Peaks.Sum(x => x.BaseConcentration) - 100) <= 2 &&
			mixture.Concentrations.All(c => chromatogram.Peaks.Any(p => p.NameId == c.NameId));

		/// <summary>
		/// Компоненты, у которых молярная доля в градуировочной смеси вне диапазона строки таблицы, в которую
		/// попадает измеренное значение: NameId -> { доля в смеси (0, если компонента в смеси нет), от, до }.
		/// null, если смеси нет.
		/// </summary>
		public static Dictionary<string, double[]> CheckChromatogram3137172020(Chromatogram chromatogram, Mixture mixture,
			GostTabl_t[] table1, GostTabl_t[] table2)
		{
			if (mixture == null) return null;
			var result = new Dictionary<string, double[]>();
			foreach (var peak in chromatogram.Peaks)
			{
				var idx = ToGost3137172020Name(peak.NameId);
				var row = table1.Concat(table2).FirstOrDefault(r => r.idx == idx && peak.Concentration >= r.fl && peak.Concentration <= r.fr);
				if (row.idx == null) continue;
				var c = mixture.Concentrations.Find(x => x.NameId == peak.NameId || (peak.NameId == "c6plus" && x.NameId == "n_hexane"));
				if (c == null || c.Concentration < row.fl || c.Concentration > row.fr)
					result[peak.NameId] = new[] { c?.Concentration ?? 0, row.fl, row.fr };
			}
			return result;
		}

		/// <summary>
		/// ФХП по ГОСТ 31369-2008 из состава, набранного в calc; метан по разности заносится в пик метана.
		/// </summary>
		public static void MakeProperties313692008(Calc.Gost31369 calc, bool methaneAsDiff, Calc.BurnoutTemperature burnout,
			Calc.MeasureTemperature measure, ref Chromatogram chr)
		{
			foreach (var p in Properties313692008(calc, methaneAsDiff, burnout, measure))
				chr.AddProperty(p.Key, p.Value);
			if (!methaneAsDiff) return;
			var methane = chr.Peaks.Find(x => x.NameId == MethaneNameId);
			if (methane == null)
				chr.AddPeak(MethaneNameId, 0, 0, 0, calc.GetMethane());
			else
				methane.Concentration = calc.GetMethane();
		}

		/// <summary>
		/// ФХП по ГОСТ 31369-2008 для средних значений концентраций.
		/// </summary>
		public static void MakeProperties313692008(bool methaneAsDiff, Calc.BurnoutTemperature burnout,
			Calc.MeasureTemperature measure, ref MiddleChromatogram model)
		{
			var calc = new Calc.Gost31369();
			foreach (var peak in model.Peaks)
				calc.AddComponent(GetIndexByNameId(peak.NameId), peak.AvgConcentration);
			foreach (var p in Properties313692008(calc, methaneAsDiff, burnout, measure))
			{
				model.Properties.RemoveAll(x => x.NameId == p.Key);
				model.Properties.Add(new MiddleProperty { NameId = p.Key, AvgValue = p.Value, AssayDate = model.AssayDate, Count = model.Count });
			}
		}

		private static Dictionary<string, double> Properties313692008(Calc.Gost31369 calc, bool methaneAsDiff,
			Calc.BurnoutTemperature burnout, Calc.MeasureTemperature measure)
		{
			calc.Calculate(methaneAsDiff, burnout, measure, out var r);
			const double kcal = 238.84589662749596;
			var p = new Dictionary<string, double>
			{
				{ "Zmix", r.Zmix }, { "M", r.M }, { "D0", r.D0 }, { "D", r.D }, { "Ro0", r.Ro0 }, { "Ro", r.Ro },
				{ "HmolV", r.HmolV }, { "HmolN", r.HmolN }, { "HmolVCal", r.HmolV * kcal }, { "HmolNCal", r.HmolN * kcal },
				{ "IsMethaneByDifference", methaneAsDiff ? 1 : 0 }, { "BurnoutTemperature", new[] { 0, 15, 20, 25 }[(int)burnout] },
				{ "MeasureTemperature", new[] { 0, 15, 20 }[(int)measure] }, { "AtmosphericPressure", ReferencePressurekPa },
			};
			foreach (var (name, v) in new[] { ("HmassV", r.HmassV), ("HmassN", r.HmassN), ("HvolV", r.HvolV), ("HvolN", r.HvolN),
				("HvolV0", r.HvolV0), ("HvolN0", r.HvolN0), ("WobbeV", r.WobbeV), ("WobbeN", r.WobbeN), ("WobbeV0", r.WobbeV0), ("WobbeN0", r.WobbeN0) })
			{
				p.Add(name, v);
				p.Add(name + "Kcal", v * kcal);
			}
			return p.ToDictionary(x => "Gost313692008" + x.Key, x => x.Value);
		}

		// Диапазоны молярной доли компонентов ГОСТ 31371.7-2020, %
		private static readonly (string id, double lo, double hi)[] Ranges3137172020 =
		{
			("methane", 40, 99.97), ("ethane", 0.001, 15), ("propane", 0.001, 6), ("iso_butane", 0.001, 4),
			("n_butane", 0.001, 4), ("neopentane", 0.001, 0.05), ("isopentane", 0.001, 2), ("n_pentane", 0.001, 2),
			("n_hexane", 0.001, 1), ("c6plus", 0.001, 1), ("c6plusstar", 0.001, 1), ("helium", 0.001, 0.5),
			("hydrogen", 0.001, 0.5), ("oxygen", 0.005, 2), ("nitrogen", 0.005, 15), ("carbon_dioxide", 0.005, 10),
		};

		/// <summary>
		/// Требования к ГСО (приложение В): диапазон и наибольшая расширенная неопределённость Ua * x + Ub.
		/// Замещающие значения: диапазоны измерений компонентов, Ua = 0,01, Ub = 0,0005.
		/// </summary>
		private static ComponentRangeB[] TableB(string without) => Ranges3137172020.Where(r => !r.id.StartsWith(without))
			.Select(r => new ComponentRangeB { NameId = r.id, Fl = r.lo, Fr = r.hi, Ua = 0.01, Ub = 0.0005, Zl = 3, Zr = 3 }).ToArray();

		/// <summary>
		/// ИПГ (с н-гексаном)
		/// </summary>
		public static readonly ComponentRangeB[] Gost3137172020TableB11 = TableB("c6plus");

		/// <summary>
		/// ПГМ (с С6+ и С6+*)
		/// </summary>
		public static readonly ComponentRangeB[] Gost3137172020TableB13 = TableB("n_hexane");

		/// <summary>
		/// Сочетания молярных долей в ГСО №1 и №2 (таблица 3). Замещающие значения: обе - во всём диапазоне.
		/// </summary>
		public static readonly ComponentRange3[] Gost3137172020Table3 = Ranges3137172020.Select(r => new ComponentRange3
		{
			NameId = r.id, Fl = r.lo, Fr = r.hi, G1l = r.lo, G1r = r.hi, G2l = r.lo, G2r = r.hi, Zl = 3, Zr = 3, Z1l = 3, Z1r = 3, Z2l = 3, Z2r = 3
		}).ToArray();
	}
}
