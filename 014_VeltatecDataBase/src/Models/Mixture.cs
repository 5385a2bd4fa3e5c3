/*
 * NPoco mappings for reference gas mixtures and control checks: mixture with its
 * mixtureconcentration rows, and control with its controlconcentration rows. Children point to
 * their parent through MixtureId or ControlId. Each parent's child list is marked Ignore, so it
 * starts empty and must be loaded and saved by the caller. Control refers to one mixture and two
 * chromatograms by plain Guids.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("mixture")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Mixture
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime Created { get; set; }
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// Mix number the mixture is active under, 0 when inactive.
        /// </summary>
        public int IsActive { get; set; }
        public bool IsUsed { get; set; }
        public bool IsActiveForControl { get; set; }
        public double Ro { get; set; }
        public double HmolN { get; set; }
        /// <summary>
        /// An int like IsActive, not a bool.
        /// </summary>
        public int IsActiveForVerification { get; set; }
        /// <summary>
        /// Defaults to the empty string rather than null.
        /// </summary>
        public string Number { get; set; } = "";
        public int FlowNumber { get; set; }

        /// <summary>
        /// Not a column of mixture; it starts as the empty list that the constructor creates.
        /// </summary>
        [Ignore]
        public List<MixtureConcentration> Concentrations { get; set; }

        public Mixture()
        {
            Concentrations = new List<MixtureConcentration>();
        }
    }

    [TableName("mixtureconcentration")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class MixtureConcentration
    {
        public Guid Id { get; set; }
        public Guid MixtureId { get; set; }
        public string NameId { get; set; }
        public double Concentration { get; set; }
        public double Uncertainty { get; set; }
    }

    [TableName("control")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class Control
    {
        public Guid Id { get; set; }
        public DateTime Created { get; set; }
        public bool IsOk { get; set; }
        /// <summary>
        /// Non-nullable Guids, unlike the nullable chromatogram columns that migration 1 gives
        /// calibration.
        /// </summary>
        public Guid ChromatogramId1 { get; set; }
        public Guid ChromatogramId2 { get; set; }
        public Guid MixtureId { get; set; }
        public float AtmospherePressure { get; set; }
        public int FlowNumber { get; set; }

        [Ignore]
        public List<ControlConcentration> ControlConcentrations { get; set; }

        public Control()
        {
            ControlConcentrations = new List<ControlConcentration>();
        }
    }

    [TableName("controlconcentration")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class ControlConcentration
    {
        public Guid Id { get; set; }
        public Guid ControlId { get; set; }
        public string NameId { get; set; }
        public double Concentration1 { get; set; }
        public double Concentration2 { get; set; }
        public double AverageConcentration { get; set; }
        public double DeltaConcentration { get; set; }
        public double DeltaMixture { get; set; }
        public double MaxDeltaConcentration { get; set; }
        public double MaxDeltaMixture { get; set; }
        /// <summary>
        /// A per-component result; the parent Control carries its own IsOk.
        /// </summary>
        public bool IsOk { get; set; }
    }
}
