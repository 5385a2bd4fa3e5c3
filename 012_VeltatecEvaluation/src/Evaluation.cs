/*
 * Turns chromatogram peak concentrations into named properties on a Chromatogram and provides
 * checks on verification runs. Each MakeProperties method reads peak NameId and Concentration
 * values. It looks up molar masses or constants in static tables such as Gost533672009_Molar_Mass,
 * Gost352282024_Molar_Mass and the default 3136921 table, or hands arrays to the CalcLib routines.
 * Every result is recorded through chr.AddProperty, often with an uncertainty alongside. The
 * methods do not call one another and keep no state of their own; two of them report failure by
 * return value, a message string or -1. CalcLimitOfDetection and CalcRSD work on a
 * VerificationResult's repeated areas and times, and Gost3137172020MixtureSumCheck tests that a
 * mixture sums to 100.
 */
using System;
using Veltatec.DataBase.Models;
using System.Dynamic;
using System.Linq;
using System.Collections.Generic;
using System.Security;
using Veltatec.Evaluation.CalcLib3136921;
using Veltatec.Evaluation.CalcLib_34723_2021;
using Veltatec.Evaluation.CalcLib3470420;
using static Veltatec.Evaluation.CalcLib3136921.CalcLib3136921;
using static Veltatec.Evaluation.CalcLib_34723_2021.CalcLib_34723_2021;
using static Veltatec.Evaluation.CalcLib3470420.CalcLib3470420;

namespace Veltatec.Evaluation
{
    public static partial class Evaluation
    {
        /// <summary>
        /// Computes a value for each of 15 named sulphur compounds plus two totals, and writes
        /// every property even when the compound has no peak. Each value is the peak concentration
        /// times 32.07 divided by the compound's entry in Gost533672009_Molar_Mass; for example a
        /// concentration of 2.0 with a table entry of 64.14 gives 2.0 * 32.07 / 64.14 = 1.0. Find
        /// returns the first peak with a matching NameId, so any later duplicate is ignored.
        /// </summary>
        public static void MakeProperties533672009(ref Chromatogram chr)
        {
            // totalMercaptan collects only the eight mercaptan values further down, while
            // genericSulphur collects all fifteen.
            double totalMercaptan = 0;
            double genericSulphur = 0;
            Peak peak;
            double tempSulphur;

            // Reset before every lookup so that a compound with no peak contributes and reports 0
            // rather than the previous compound's value.
            tempSulphur = 0;

            // Find returns null when no peak carries this NameId, which leaves tempSulphur at 0
            // and skips the table lookup.
            if ((peak = chr.Peaks.Find(x => x.NameId == "hydrogen_sulphide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["hydrogen_sulphide"];
            }

            // Added regardless of whether the peak was found; an absent compound adds 0 but still
            // gets its property.
            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009HydrogenSulphideSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "carbonyl_sulfide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["carbonyl_sulfide"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009CarbonylSulfideSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "carbon_disulfide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["carbon_disulfide"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009CarbonDisulfideSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "dimethyl_sulfide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["dimethyl_sulfide"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009DimethylSulfideSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "methyl_ethyl_sulfide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["methyl_ethyl_sulfide"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009MethylEthylSulfideSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "diethyl_sulfide")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["diethyl_sulfide"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009DiethylSulfideSulphur", tempSulphur);
            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "thiophene")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["thiophene"];
            }

            genericSulphur += tempSulphur;
            chr.AddProperty("Gost533672009ThiopheneSulphur", tempSulphur);


            // From here on each value is also added into totalMercaptan.
            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "methyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["methyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009MethylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "ethyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["ethyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009EthylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "propyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["propyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009PropylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "isopropyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["isopropyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009IsopropylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "sec_butyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["sec_butyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009SecButylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "tert_butyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["tert_butyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009TertButylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "isobutyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["isobutyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009IsobutylMercaptanSulphur", tempSulphur);

            tempSulphur = 0;
            if ((peak = chr.Peaks.Find(x => x.NameId == "butyl_mercaptan")) != null)
            {
                tempSulphur = peak.Concentration * 32.07 / Gost533672009_Molar_Mass["butyl_mercaptan"];
            }

            genericSulphur += tempSulphur;
            totalMercaptan += tempSulphur;
            chr.AddProperty("Gost533672009ButylMercaptanSulphur", tempSulphur);

            // Both totals are written last, after every compound has been added into them.
            chr.AddProperty("Gost533672009TotalMercaptanSulphur", totalMercaptan);
            chr.AddProperty("Gost533672009GenericSulphur", genericSulphur);
        }

        /// <summary>
        /// Converts peak volume concentrations into mass percent and mg/kg with uncertainties. Only
        /// when no peak exceeds 0.01 does it also compute total and mercaptan sulphur. Returns an
        /// empty string on success or a message describing the failure. Every failure return
        /// happens before any property is written, so a non-empty result leaves chr unchanged.
        /// externalComponents are the remaining mixture components, rescaled to fill whatever share
        /// the peaks leave.
        /// </summary>
        public static string MakeProperties352282024(List<ExternalComponent> externalComponents, ref Chromatogram chr)
        {
            /*
             Входные данные:
             УВ в %об
             Необходимо найти: молярную массу смеси, массовую долю целевого компонента в смеси в % и в мг/кг
             Для этого нужно просуммировать произведения концентрации компонента в % и молярной массы. Потом на основании значения получившейся молярной массы смеси рассчитать остальные значения.
             Меркаптаны - отдельно.
             */
            double sum = 0;
            var newExternalComponents = new List<ExternalComponent>();
            // Share of the mixture left after the peaks. Peaks summing to 2.0 give (100 - 2.0) /
            // 100 = 0.98, so an external component of 90 becomes 88.2 in the new list; the
            // caller's list is not modified.
            sum = (100 - chr.Peaks.Sum(x => x.Concentration)) / 100;
            
            foreach (var newComponent in externalComponents)
            {
                newExternalComponents.Add(new ExternalComponent() { Concentration=newComponent.Concentration*sum, NameId=newComponent.NameId});
            }
            // External components take molar masses from this table through ToGost3137172020Name,
            // while peaks use Gost352282024_Molar_Mass below.
            Gost3136921Tabl_t[] tabl = GetDefaultConstTable3136921();
            sum = 0;
            
            foreach(var externalComponent in newExternalComponents)
            {
                Gost3136921Tabl_t comp = Array.Find(tabl, x => x.idx == ToGost3137172020Name(externalComponent.NameId));
                // A zero molar mass ends the calculation with a message naming the component
                // instead of letting it add nothing to the mixture sum.
                if (comp.mm == 0)
                {
                    return "Не найдена молярная масса для компонента " + externalComponent.NameId;
                }
                else
                {
                    // sum becomes the total of concentration times molar mass over all components,
                    // which is the mixture molar mass scaled by 100 because concentrations are in
                    // percent.
                    sum += externalComponent.Concentration*comp.mm;
                }
            }
            foreach(var peak in chr.Peaks)
            {
                double molarMass;
                // Every peak must have an entry here; a single unknown NameId stops the whole
                // calculation with a message naming it.
                if (Gost352282024_Molar_Mass.TryGetValue(peak.NameId, out molarMass))
                {
                    sum += peak.Concentration*molarMass;
                }
                else
                {
                    return "Не найдена молярная масса для компонента " + peak.NameId;
                }
            }
            
            // Guards the division by sum below; a non-positive sum returns a message.
            if (sum <= 0)
            {
                return "Масса смеси <= 0";
            }
            // Maps each peak NameId to (mass percent, original volume concentration); a repeated
            // NameId keeps only the last peak's pair.
            var calculationValues = new Dictionary<string, (double, double)>();

            foreach(var peak in chr.Peaks)
            {
                // Mass percent is c * M * 100 / sum; with sum 1700, a concentration of 0.5 and M
                // of 34 this gives 0.5 * 34 * 100 / 1700 = 1.0.
                calculationValues[peak.NameId] = (peak.Concentration * Gost352282024_Molar_Mass[peak.NameId] * 100/ sum, peak.Concentration);
            }

            double tempPropertyValue = 0;
            (double, double) temp;
            // Each block below is skipped when its compound has no peak. The uncertainty is the
            // GetU0X352282024 value for the name and volume concentration, taken as a percentage
            // of the mass percent: 5 applied to 1.0 gives 0.05. The mg/kg property multiplies both
            // value and uncertainty by 10000, since 1 % by mass equals 10000 mg/kg.
            if (calculationValues.TryGetValue("hydrogen_sulphide", out temp))
            {
                tempPropertyValue = GetU0X352282024("hydrogen_sulphide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024HydrogenSulphideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024HydrogenSulphideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("carbonyl_sulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("carbonyl_sulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024CarbonylSulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024CarbonylSulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("methyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("methyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024MethylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024MethylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("ethyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("ethyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024EthylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024EthylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("propyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("propyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024PropylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024PropylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("isopropyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("isopropyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024IsopropylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024IsopropylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("sec_butyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("sec_butyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024SecButylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024SecButylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("tert_butyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("tert_butyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024TertButylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024TertButylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("isobutyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("isobutyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024IsobutylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024IsobutylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }

            if (calculationValues.TryGetValue("butyl_mercaptan", out temp))
            {
                tempPropertyValue = GetU0X352282024("butyl_mercaptan", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024ButylMercaptanMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024ButylMercaptanMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("carbon_disulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("carbon_disulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024CarbonDisulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024CarbonDisulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("dimethyl_sulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("dimethyl_sulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024DimethylSulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024DimethylSulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("methyl_ethyl_sulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("methyl_ethyl_sulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024MethylEthylSulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024MethylEthylSulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("diethyl_sulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("diethyl_sulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024DiethylSulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024DiethylSulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("thiophene", out temp))
            {
                tempPropertyValue = GetU0X352282024("thiophene", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024ThiopheneMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024ThiopheneMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("dimethyldisulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("dimethyldisulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024DimethylDisulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024DimethylDisulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("thiacyclopentane", out temp))
            {
                tempPropertyValue = GetU0X352282024("thiacyclopentane", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024ThiacyclopentaneMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024ThiacyclopentaneMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("2_ethylthiophene", out temp))
            {
                tempPropertyValue = GetU0X352282024("2_ethylthiophene", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost3522820242-EthylthiopheneMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost3522820242-EthylthiopheneMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("methylethyldisulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("methylethyldisulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024MethylethylDisulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024MethylethylDisulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("2,5_dimethylthiophene", out temp))
            {
                tempPropertyValue = GetU0X352282024("2,5_dimethylthiophene", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost3522820242,5-DimethylthiopheneMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost3522820242,5-DimethylthiopheneMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            if (calculationValues.TryGetValue("diethyldisulfide", out temp))
            {
                tempPropertyValue = GetU0X352282024("diethyldisulfide", temp.Item2) * temp.Item1 / 100;
                chr.AddProperty("Gost352282024DiethylDisulfideMassPercent", temp.Item1, tempPropertyValue);
                chr.AddProperty("Gost352282024DiethylDisulfideMassMgKg", 10000 * temp.Item1, 10000 * tempPropertyValue);
            }
            
            // Totals are computed only when no peak exceeds 0.01. Otherwise success is returned
            // with just the per-compound properties.
            if (chr.Peaks.Any(x => x.Concentration > 0.01))
            {
                return "";
            }

            double rez = 0;
            double genericRez = 0;
            double tempRez = 0;
            double tempE1 = 0;
            double rezEps = 0;
            double tempRezEps = 0;
            // Loops over every peak in calculationValues, not only the compounds handled above, so
            // GetGamma352282024 and GetU0X352282024 are called for every peak name.
            foreach (var calculationValue in calculationValues)
            {
                // Uncertainty term for one compound: its absolute mass-percent uncertainty times
                // gamma, divided by its molar mass. The squares are summed and combined as a root
                // sum of squares after the loop.
                tempE1 = GetU0X352282024(calculationValue.Key, calculationValue.Value.Item2)*calculationValue.Value.Item1*GetGamma352282024(calculationValue.Key) / 100 / Gost352282024_Molar_Mass[calculationValue.Key];
                rezEps += tempE1 * tempE1;
                // Contribution to the total: mass percent times 32.065 times gamma divided by
                // molar mass. Every peak goes into genericRez, and those for which IsThiol is true
                // also go into rez.
                tempRez = calculationValue.Value.Item1 * 32.065 * GetGamma352282024(calculationValue.Key) / Gost352282024_Molar_Mass[calculationValue.Key];
                genericRez += tempRez;
                if (IsThiol(calculationValue.Key))
                {
                    tempRezEps += tempE1 * tempE1;
                    rez += tempRez;
                }
            }
            // The root of the summed squares is scaled by the same 32.065 used for the values, so
            // each uncertainty is on the same basis as its total.
            rezEps = 32.065 * Math.Sqrt(rezEps);
            tempRezEps = 32.065 * Math.Sqrt(tempRezEps);
            chr.AddProperty("Gost352282024TotalMercaptanSulphur", rez, tempRezEps);
            chr.AddProperty("Gost352282024GenericSulphur", genericRez, rezEps);
            // The mg/kg variants are the percent values and uncertainties times 10000.
            chr.AddProperty("Gost352282024TotalMercaptanSulphurMgKg", rez * 10000, tempRezEps * 10000);
            chr.AddProperty("Gost352282024GenericSulphurMgKg", genericRez * 10000, rezEps * 10000);

            return "";
        }

        /// <summary>
        /// Writes each qualifying component's CS value with zero uncertainty, then the mercaptan
        /// and total sulphur sums with combined uncertainties. minDBL marks a missing value, and
        /// the comparisons are exact, so the very value used to mark the fields must be passed.
        /// Neither ref argument is reassigned.
        /// </summary>
        public static void MakeProperties347232021(ref Chromatogram chr, 
            ref List<ResComp> resultComponentsList,
            double minDBL, double MM_S)
        {
            double msSum = 0.0;
            double msUSum = 0.0;
            double ssSum = 0.0;
            double ssUSum = 0.0;
            double relU;

            foreach (ResComp item in resultComponentsList)
            {
                // A component counts only if CS, Uc and MM are all set and avC is at least 1.0;
                // any other component adds nothing to either total.
                if (item.CS != minDBL && item.avC >= 1.0 &&
                    item.Uc != minDBL && item.MM != minDBL)
                {
                    chr.AddProperty(Gost347232021PropertyNames[item.intName], item.CS, 0.0);
                    // Squared relative uncertainty: a Uc of 0.2 with an MM of 40 gives 0.005
                    // squared, 0.000025.
                    relU = item.Uc / item.MM;
                    relU *= relU;
                    ssSum += item.CS;
                    ssUSum += relU;
                    // The two excluded names are hydrogen sulphide and carbonyl sulphide, which go
                    // into the total but not the mercaptan sum.
                    if (item.intName != "Сероводород" && item.intName != "Карбонилсульфид")
                    {
                        msSum += item.CS;
                        msUSum += relU;
                    }
                }
            }

            // Each total is written only when positive, with uncertainty MM_S times the square
            // root of the summed squared relative uncertainties.
            if (msSum > 0.0)
            {
                chr.AddProperty(Gost347232021PropertyNames["Меркаптановая сера"],
                    msSum, MM_S * Math.Sqrt(msUSum));
            }

            if (ssSum > 0.0)
            {
                chr.AddProperty(Gost347232021PropertyNames["Общая сера"],
                    ssSum, MM_S * Math.Sqrt(ssUSum));
            }
        }

        /// <summary>
        /// Computes gas indicators and their uncertainties through Calc3136921 and Calc3136921U and
        /// writes them as properties. Only peaks with a Concentration of at least 0.005 are passed
        /// on. Returns -1 when the computed z is at most 0.9, after writing only Gost313692021Z
        /// without an uncertainty. Otherwise it writes the full set and returns 0.
        /// </summary>
        public static int MakeProperties313692021(bool methaneAsDiff, BurnoutTemperature burnoutTemp,
            MeasureTemperature measureTemp, ref Chromatogram chr, List<Peak> peaks)
        {
            // Both arrays are sized by the same 0.005 threshold used in the loop below. The two
            // filters must stay identical so that every slot is filled and cnt never runs past the
            // end.
            CalcLib31371720.FractionU_t[] concentrations = new CalcLib31371720.FractionU_t[peaks.Count(x => x.Concentration >= 0.005)];
            CalcLib31371720.FractionU_t[] baseConcentrations = new CalcLib31371720.FractionU_t[concentrations.Length];
            int cnt = 0;
            foreach (var peak in peaks)
            {
                if (peak.Concentration >= 0.005)
                {
                    string ptr = ToGost3137172020Name(peak.NameId);
                    // Percent values become fractions, so 1.5 becomes 0.015. An uncertainty of
                    // 0.02 becomes 0.02 / 200 = 0.0001, which is half its fractional value.
                    concentrations[cnt] = new CalcLib31371720.FractionU_t { idx = ptr, x = peak.Concentration / 100.0,
                        ux = peak.UConcentration / 200.0 };
                    // Base concentrations share the names and order of concentrations, because
                    // Calc3136921U receives both arrays with one length.
                    baseConcentrations[cnt] = new CalcLib31371720.FractionU_t { idx = ptr, x = peak.BaseConcentration / 100.0,
                        ux = peak.BaseUConcentration / 200.0 };
                    ++cnt;
                }
            }
            Gost3136921Tabl_t[] gost3136921Tabl = GetDefaultConstTable3136921();
            Indicators_t indConc = new Indicators_t();
            Indicators_t indErr = new Indicators_t();
            double p = ReferencePressurekPa;
            // Only the uncertainty step below receives this flag; the first calculation does not.
            int methaneDiff = methaneAsDiff ? 1 : 0;

            Calc3136921(gost3136921Tabl, (uint)gost3136921Tabl.Length, concentrations,
                (uint)concentrations.Length, p, (int)measureTemp, (int)burnoutTemp, ref indConc);

            // A z at or below 0.9 stops before the uncertainty calculation, so indErr is never
            // filled on this path.
            if (indConc.z <= 0.9)
            {
                chr.AddProperty("Gost313692021Z", indConc.z);
                return -1;
            }

            // indConc is passed by ref again, and indErr receives the uncertainties that are
            // paired field by field with indConc below.
            Calc3136921U(gost3136921Tabl, (uint)gost3136921Tabl.Length, baseConcentrations,
                concentrations, (uint)concentrations.Length, p,
                (int)measureTemp, (int)burnoutTemp, methaneDiff, ref indConc, ref indErr);

            chr.AddProperty("Gost313692021Z", indConc.z, indErr.z);
            // The methane flag is stored as 1 or 0, and the pressure stored below is the same
            // ReferencePressurekPa passed to both calculations.
            chr.AddProperty("Gost313692021IsMethaneByDifference",(methaneAsDiff ? 1 : 0));
            chr.AddProperty("Gost313692021BurnoutTemperature", TemperatureToDouble(burnoutTemp));
            chr.AddProperty("Gost313692021MeasureTemperature", TemperatureToDouble(measureTemp));
            chr.AddProperty("Gost313692021AtmosphericPressure", ReferencePressurekPa);
            chr.AddProperty("Gost313692021Mm", indConc.mm, indErr.mm);
            chr.AddProperty("Gost313692021D0", indConc.d0, indErr.d0);
            chr.AddProperty("Gost313692021D", indConc.d, indErr.d);
            chr.AddProperty("Gost313692021G0", indConc.g0, indErr.g0);
            chr.AddProperty("Gost313692021G", indConc.g, indErr.g);
            // Property names ending in G take the H fields, and those ending in N take the L
            // fields.
            chr.AddProperty("Gost313692021HmolG", indConc.hmolH, indErr.hmolH);
            chr.AddProperty("Gost313692021HmolN", indConc.hmolL, indErr.hmolL);
            // Each Cal or Kcal variant multiplies both value and uncertainty by the same factor,
            // 238.84589662749596.
            chr.AddProperty("Gost313692021HmolGCal", indConc.hmolH * 238.84589662749596,
                indErr.hmolH * 238.84589662749596);
            chr.AddProperty("Gost313692021HmolNCal", indConc.hmolL * 238.84589662749596,
                indErr.hmolL * 238.84589662749596);

            chr.AddProperty("Gost313692021HmassG", indConc.hmassH, indErr.hmassH);
            chr.AddProperty("Gost313692021HmassN", indConc.hmassL, indErr.hmassL);
            chr.AddProperty("Gost313692021HmassGKcal", indConc.hmassH * 238.84589662749596,
                indErr.hmassH * 238.84589662749596);
            chr.AddProperty("Gost313692021HmassNKcal", indConc.hmassL * 238.84589662749596,
                indErr.hmassL * 238.84589662749596);

            chr.AddProperty("Gost313692021HvolG", indConc.hvolH, indErr.hvolH);
            chr.AddProperty("Gost313692021HvolN", indConc.hvolL, indErr.hvolL);
            chr.AddProperty("Gost313692021HvolGKcal", indConc.hvolH * 238.84589662749596,
                indErr.hvolH * 238.84589662749596);
            chr.AddProperty("Gost313692021HvolNKcal", indConc.hvolL * 238.84589662749596,
                indErr.hvolL * 238.84589662749596);
            chr.AddProperty("Gost313692021HvolG0", indConc.hvolH0, indErr.hvolH0);
            chr.AddProperty("Gost313692021HvolN0", indConc.hvolL0, indErr.hvolL0);
            chr.AddProperty("Gost313692021HvolG0Kcal", indConc.hvolH0 * 238.84589662749596,
                indErr.hvolH0 * 238.84589662749596);
            chr.AddProperty("Gost313692021HvolN0Kcal", indConc.hvolL0 * 238.84589662749596,
                indErr.hvolL0 * 238.84589662749596);

            chr.AddProperty("Gost313692021WobbeG", indConc.wobbeH, indErr.wobbeH);
            chr.AddProperty("Gost313692021WobbeN", indConc.wobbeL, indErr.wobbeL);
            chr.AddProperty("Gost313692021WobbeGKcal", indConc.wobbeH * 238.84589662749596,
                indErr.wobbeH * 238.84589662749596);
            chr.AddProperty("Gost313692021WobbeNKcal", indConc.wobbeL * 238.84589662749596,
                indErr.wobbeL * 238.84589662749596);
            chr.AddProperty("Gost313692021WobbeG0", indConc.wobbeH0, indErr.wobbeH0);
            chr.AddProperty("Gost313692021WobbeN0", indConc.wobbeL0, indErr.wobbeL0);
            chr.AddProperty("Gost313692021WobbeG0Kcal", indConc.wobbeH0 * 238.84589662749596,
                indErr.wobbeH0 * 238.84589662749596);
            chr.AddProperty("Gost313692021WobbeN0Kcal", indConc.wobbeL0 * 238.84589662749596,
                indErr.wobbeL0 * 238.84589662749596);
            return 0;
        }

        /// <summary>
        /// Passes every peak to Calc3470420 with the flag false, with no threshold and with
        /// concentrations kept in percent, unlike MakeProperties313692021. It then writes cm with 0
        /// and m with 1 as the third AddProperty argument, and always returns 0.
        /// </summary>
        public static int MakeProperties347042020(ref Chromatogram chr, List<Peak> peaks)
        {
            CalcLib31371720.Fraction_t[] concentrations = peaks.Select(peak => new CalcLib31371720.Fraction_t {
                idx = ToGost3137172020Name(peak.NameId), x = peak.Concentration }).ToArray();
            MetanNumber_t metanNumber_T = new MetanNumber_t();
            Calc3470420(concentrations, (uint)concentrations.Length, ref metanNumber_T, false);
            chr.AddProperty("Gost347042020CM", metanNumber_T.cm, 0);
            chr.AddProperty("Gost347042020M", metanNumber_T.m, 1);
            return 0;
        }

        /// <summary>
        /// Returns 0 when there are no areas, the mean area is zero, a guard in the chosen formula
        /// fails, or the detector's Formula is not 1 to 5. Otherwise the result is 2 * Noise *
        /// Concentration * Volume divided by the mean area and a formula-specific denominator,
        /// times the detector's Mult. Formula 1 with Noise 0.5, Concentration 10, Volume 1, mean
        /// area 1000 and Mult 1 gives 10 / (1000 * 60 * 1000000), about 1.67e-10.
        /// </summary>
        public static double CalcLimitOfDetection(VerificationResult result)
        {
            if (result.Areas.Count == 0)
            {
                return 0;
            }

            var avArea = result.Areas.Average();
            if (avArea == 0)
            {
                return 0;
            }

            double limit = 0;
            // DetectorData is indexed by the detector's enum value, so every detector value used
            // needs a row.
            switch (DetectorData[(int)result.Detector].Formula)
            {
                case 1:
                    limit = (2 * result.Noise * result.Concentration * result.Volume) /
                             (avArea * 60 * 1000000) * DetectorData[(int)result.Detector].Mult;
                    break;
                case 2:
                // Formulas 2 and 5 share one expression that brings in ValvePressure and a
                // ValveTemp + 273 term in the denominator.
                case 5:
                    // A ValveTemp of -273 would make the ValveTemp + 273 term zero; a zero
                    // Consumption also returns 0 here.
                    if (result.ValveTemp == -273 || result.Consumption == 0)
                    {
                        return 0;
                    }

                    limit = (2 * result.Noise * result.Concentration * result.Volume * result.ValvePressure) /
                            (avArea * 62.364 * (result.ValveTemp + 273) * 60 * 100000) *
                            DetectorData[(int)result.Detector].Mult;
                    break;
                case 3:
                    // Formula 3 uses Consumption in place of the factor 60, so a zero Consumption
                    // would divide by zero.
                    if (result.Consumption == 0)
                    {
                        return 0;
                    }

                    limit = (2 * result.Noise * result.Concentration * result.Volume) /
                            (avArea * result.Consumption * 1000000) * DetectorData[(int)result.Detector].Mult;
                    break;
                case 4:
                    // Formula 4 combines the pressure and temperature terms of formula 2 with
                    // Consumption in place of 60, so both guards apply.
                    if (result.ValveTemp == -273 || result.Consumption == 0)
                    {
                        return 0;
                    }

                    limit = (2 * result.Noise * result.Concentration * result.Volume * result.ValvePressure) /
                            (avArea * 62.364 * (result.ValveTemp + 273) * result.Consumption * 100000) *
                            DetectorData[(int)result.Detector].Mult;
                    break;
            }

            return limit;
        }

        /// <summary>
        /// Sets AreaRSD and TimeRSD to the sample standard deviation, divided by n - 1, as a
        /// percentage of the mean. Areas 9 and 11 give a mean of 10 and squared deviations 1 + 1 =
        /// 2; 2 / 1 = 2, whose square root 1.414 times 100 / 10 gives 14.14. Times is indexed
        /// alongside Areas, so it needs at least as many entries.
        /// </summary>
        public static void CalcRSD(ref VerificationResult result)
        {
            // With fewer than two areas there is no spread to measure, so both results are set to
            // 0 and no average is taken.
            if (result.Areas.Count < 2)
            {
                result.AreaRSD = 0;
                result.TimeRSD = 0;
                return;
            }

            var avArea = result.Areas.Average();
            var avTime = result.Times.Average();

            for (var i = 0; i < result.Areas.Count; i++)
            {
                // The squared deviations are summed directly into the result fields, which the
                // lines after the loop then turn into percentages.
                result.AreaRSD += Math.Pow(result.Areas[i] - avArea, 2);
                result.TimeRSD += Math.Pow(result.Times[i] - avTime, 2);
            }

            var tmp = result.Areas.Count - 1;
            result.AreaRSD = Math.Sqrt(result.AreaRSD / tmp) * 100 / avArea;
            result.TimeRSD = Math.Sqrt(result.TimeRSD / tmp) * 100 / avTime;
        }

        /// <summary>
        /// Returns true when the concentrations sum to within 0.05 of 100, inclusive: 99.96 passes
        /// and 99.94 fails. An empty mixture sums to 0 and fails.
        /// </summary>
        public static bool Gost3137172020MixtureSumCheck(Mixture mixture)
        {
            if (Math.Abs(mixture.Concentrations.Sum(x => x.Concentration) - 100) > 0.05)
            {
                return false;
            }

            return true;
        }
    }
}
