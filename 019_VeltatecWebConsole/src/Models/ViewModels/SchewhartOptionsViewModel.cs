/*
 * Carries the on/off switches and parameters of Shewhart chart criteria between a stored
 * SchewhartOptions record and an edit form. The record keeps every switch in one UsageMask: bit 0
 * chooses the WER group, and the higher bits hold either criteria 2 to 4 or WER criteria 2 to 8.
 * The model constructor unpacks that mask into boolean properties, and GetUsageMask packs them
 * back with the same layout. Counts, out-of values and the threshold are copied across unchanged
 * and validated by range on the form.
 */
using System.ComponentModel.DataAnnotations;

namespace Veltatec.WebConsole.Models.ViewModels
{
    public class SchewhartOptionsViewModel
    {
        /// <summary>
        /// Selects which criterion group is active; only that group's flags survive a round trip
        /// through GetUsageMask.
        /// </summary>
        [Required]
        public bool UseWER { get; set; }

        [Required]
        public bool UseCriterion2 { get; set; }

        [Required]
        public bool UseCriterion3 { get; set; }

        [Required]
        public bool UseCriterion4 { get; set; }

        [Required]
        public bool UseWERCriterion2 { get; set; }

        [Required]
        public bool UseWERCriterion3 { get; set; }

        [Required]
        public bool UseWERCriterion4 { get; set; }

        [Required]
        public bool UseWERCriterion5 { get; set; }

        [Required]
        public bool UseWERCriterion6 { get; set; }

        [Required]
        public bool UseWERCriterion7 { get; set; }

        [Required]
        public bool UseWERCriterion8 { get; set; }

        /// <summary>
        /// Count parameters require at least 2, except WERCriterion5Count and WERCriterion6Count,
        /// which allow 1.
        /// </summary>
        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int Criterion2Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int Criterion3Count { get; set; }

        [Required]
        [Range(0, 1)]
        [Display(Name = "SchewhartOptionsThreshold", ResourceType = typeof(Resources.Resources))]
        public double Criterion4Threshold { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion2Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion3Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion4Count { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion5Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsOutOf", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion5OutOf { get; set; }

        [Required]
        [Range(1, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion6Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsOutOf", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion6OutOf { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsCount", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion7Count { get; set; }

        [Required]
        [Range(2, int.MaxValue)]
        [Display(Name = "SchewhartOptionsPoints", ResourceType = typeof(Resources.Resources))]
        public int WERCriterion8OutOf { get; set; }

        public SchewhartOptionsViewModel() { }
        public SchewhartOptionsViewModel(Veltatec.DataBase.Models.SchewhartOptions model)
        {
            // Parameters of both groups are copied whatever the mode, so switching groups on the
            // form keeps the other group's values.
            Criterion2Count = model.Criterion2Count;
            Criterion3Count = model.Criterion3Count;
            Criterion4Threshold = model.Criterion4Threshold;
            WERCriterion2Count = model.WERCriterion2Count;
            WERCriterion3Count = model.WERCriterion3Count;
            WERCriterion4Count = model.WERCriterion4Count;
            WERCriterion5Count = model.WERCriterion5Count;
            WERCriterion5OutOf = model.WERCriterion5OutOf;
            WERCriterion6Count = model.WERCriterion6Count;
            WERCriterion6OutOf = model.WERCriterion6OutOf;
            WERCriterion7Count = model.WERCriterion7Count;
            WERCriterion8OutOf = model.WERCriterion8OutOf;

            var value = model.UsageMask;
            // Bit 0 clear: bits 1 to 3 give criteria 2 to 4, and each shift moves the next bit
            // into position 0. A mask of 10 (binary 1010) turns criteria 2 and 4 on and 3 off.
            // Higher bits are ignored and all WER flags are forced false.
            if ((value & 1) == 0)
            {
                UseWER = false;

                UseCriterion2 = ((value >>= 1) & 1) == 1;
                UseCriterion3 = ((value >>= 1) & 1) == 1;
                UseCriterion4 = ((value >>= 1) & 1) == 1;

                UseWERCriterion2 = false;
                UseWERCriterion3 = false;
                UseWERCriterion4 = false;
                UseWERCriterion5 = false;
                UseWERCriterion6 = false;
                UseWERCriterion7 = false;
                UseWERCriterion8 = false;
            }
            else
            {
                // Bit 0 set: bits 1 to 7 give WER criteria 2 to 8 in order, and the plain criteria
                // are forced false. A mask of 131 (binary 10000011) turns on WER criteria 2 and 8
                // only.
                UseWER = true;

                UseCriterion2 = false;
                UseCriterion3 = false;
                UseCriterion4 = false;

                UseWERCriterion2 = ((value >>= 1) & 1) == 1;
                UseWERCriterion3 = ((value >>= 1) & 1) == 1;
                UseWERCriterion4 = ((value >>= 1) & 1) == 1;
                UseWERCriterion5 = ((value >>= 1) & 1) == 1;
                UseWERCriterion6 = ((value >>= 1) & 1) == 1;
                UseWERCriterion7 = ((value >>= 1) & 1) == 1;
                UseWERCriterion8 = ((value >>= 1) & 1) == 1;
            }
        }

        /// <summary>
        /// Null-safe entry point; the constructor itself dereferences the model without a check.
        /// </summary>
        public static SchewhartOptionsViewModel Init(Veltatec.DataBase.Models.SchewhartOptions model)
        {
            return
                model != null ?
                new SchewhartOptionsViewModel(model) :
                null;
        }

        /// <summary>
        /// Inverse of the constructor's unpacking: flags are ORed in from the highest criterion
        /// down with a left shift after each, so the last flag added lands in bit 1 and bit 0 is
        /// left for the mode flag.
        /// </summary>
        public int GetUsageMask()
        {
            var result = 0;
            // Plain mode leaves bit 0 at 0 after the final shift; with criteria 2 and 4 on, the
            // value builds as binary 1, then 101, then 1010, which is 10. WER flags are not
            // stored.
            if (!UseWER)
            {
                result |= UseCriterion4 ? 1 : 0;
                result <<= 1;
                result |= UseCriterion3 ? 1 : 0;
                result <<= 1;
                result |= UseCriterion2 ? 1 : 0;
                result <<= 1;
            }
            else
            {

                result |= UseWERCriterion8 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion7 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion6 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion5 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion4 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion3 ? 1 : 0;
                result <<= 1;
                result |= UseWERCriterion2 ? 1 : 0;
                result <<= 1;
                // Sets the mode bit; with WER criteria 2 and 8 on this yields 131, matching the
                // constructor's decoding.
                result |= 1;
            }

            return result;
        }
    }
}
