/*
 * Maps rows for relative response tables and their factors, component group members and component
 * transformations. A table owns its factors through RelativeResponseTableId, but its
 * ResponseFactors list is not a column and has to be loaded and saved on its own. Lists and
 * dictionaries marked as serialized are stored as one text column each. A transformation lists the
 * component name ids it acts on and the sensor bound to each parameter its formula needs; the
 * processor reads these at assay time to fill transformation parameters.
 */
using System;
using System.Collections.Generic;
using NPoco;

namespace Veltatec.DataBase.Models
{
    [TableName("relativeresponsetable")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class RelativeResponseTable
    {
        public Guid Id { get; set; }
        public string Name { get; set; } = "";
        public DateTime Created { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Three fixed columns, so a table refers to at most three chromatograms.
        /// </summary>
        public Guid ChromatogramId1 { get; set; }
        public Guid ChromatogramId2 { get; set; }
        public Guid ChromatogramId3 { get; set; }
        public int FlowNumber { get; set; }
        public bool IsUsed { get; set; }
        public CalibrationType CalibrationType { get; set; }
        public bool IsManual { get; set; }

        /// <summary>
        /// Ignored by NPoco, so it stays empty after a fetch until its factors are loaded by
        /// RelativeResponseTableId.
        /// </summary>
        [Ignore]
        public List<RelativeResponseFactor> ResponseFactors { get; set; } = new List<RelativeResponseFactor>();
    }

    [TableName("relativeresponsefactor")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class RelativeResponseFactor
    {
        public Guid Id { get; set; }
        public Guid RelativeResponseTableId { get; set; }
        public string NameId { get; set; }
        public string ByNameId { get; set; }

        /// <summary>
        /// Stored as one serialized text column rather than as separate rows.
        /// </summary>
        [SerializedColumn]
        public Dictionary<string, double> Values { get; set; } = new Dictionary<string, double>();
    }

    [TableName("componentgrouppeak")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class ComponentGroupPeak
    {
        public Guid Id { get; set; }
        public Guid ComponentGroupId { get; set; }
        public string NameId { get; set; }
        /// <summary>
        /// -1 means the member applies to every flow; ComponentGroupService queries treat it that
        /// way.
        /// </summary>
        public int FlowNumber { get; set; } = -1;
    }

    [TableName("componenttransformation")]
    [PrimaryKey("id", AutoIncrement = false)]
    public class ComponentTransformation
    {
        public Guid Id { get; set; }
        public DateTime Created { get; set; }
        public TransformationFormula TransformationFormula { get; set; }
        public int FlowNumber { get; set; } = -1;

        [SerializedColumn]
        public List<string> NameIds { get; set; } = new List<string>();

        /// <summary>
        /// Sensor bound to each parameter the formula needs; Guid.Empty while unbound.
        /// </summary>
        [SerializedColumn]
        public Dictionary<string, Guid> ParametersBinding { get; set; } = new Dictionary<string, Guid>();

        public bool IsActive { get; set; }

        /// <summary>
        /// Leaves ParametersBinding empty; NPoco uses this constructor when it creates rows it
        /// reads.
        /// </summary>
        public ComponentTransformation() { }

        /// <summary>
        /// Seeds one unbound entry for each parameter the formula needs, and formulas not listed
        /// get no entries. For example, MassConcentrationToOBCNaphtaPPM ends with Density and
        /// NaphtaFraction, both Guid.Empty.
        /// </summary>
        public ComponentTransformation(TransformationFormula transformationFormula)
        {
            TransformationFormula = transformationFormula;
            switch (transformationFormula)
            {
                case TransformationFormula.MassConcentrationToMassPercentage:
                case TransformationFormula.MassConcentrationToMassPPM:
                case TransformationFormula.MassConcentrationToOrganicallyBoundChlorinePPM:
                    ParametersBinding["Density"] = Guid.Empty;
                    break;
                case TransformationFormula.MassConcentrationToOBCNaphtaPPM:
                    ParametersBinding["Density"] = Guid.Empty;
                    ParametersBinding["NaphtaFraction"] = Guid.Empty;
                    break;
                case TransformationFormula.MolarFractionToVolFractionLiquid:
                    ParametersBinding["Temperature"] = Guid.Empty;
                    break;
            }
        }
    }
}
