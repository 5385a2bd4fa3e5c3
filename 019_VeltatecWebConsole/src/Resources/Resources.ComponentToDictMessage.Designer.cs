namespace Veltatec.WebConsole.Resources {
    public partial class Resources {
        
        public static string Component_2_2_dimethylbutane {
            get {
                return ResourceManager.GetString("Component_2_2_dimethylbutane", resourceCulture);
            }
        }
        
        public static string Component_2_3_dimethylbutane {
            get {
                return ResourceManager.GetString("Component_2_3_dimethylbutane", resourceCulture);
            }
        }
        
        public static string Component_2_5_dimethylthiophene {
            get {
                return ResourceManager.GetString("Component_2,5_dimethylthiophene", resourceCulture);
            }
        }
        
        public static string Component_2_butanone {
            get {
                return ResourceManager.GetString("Component_2_butanone", resourceCulture);
            }
        }
        
        public static string Component_2_ethyl_1_butene {
            get {
                return ResourceManager.GetString("Component_2_ethyl_1_butene", resourceCulture);
            }
        }
        
        public static string Component_2_ethyl_1_hexene {
            get {
                return ResourceManager.GetString("Component_2_ethyl_1_hexene", resourceCulture);
            }
        }
        
        public static string Component_2_ethyl_3_methyl_1_pentene {
            get {
                return ResourceManager.GetString("Component_2_ethyl_3_methyl_1_pentene", resourceCulture);
            }
        }
        
        public static string Component_2_ethylthiophene {
            get {
                return ResourceManager.GetString("Component_2_ethylthiophene", resourceCulture);
            }
        }
        
        public static string Component_2_methylpentane {
            get {
                return ResourceManager.GetString("Component_2_methylpentane", resourceCulture);
            }
        }
        
        public static string Component_3_methyl_1_pentene {
            get {
                return ResourceManager.GetString("Component_3_methyl_1_pentene", resourceCulture);
            }
        }
        
        public static string Component_3_methylpentane {
            get {
                return ResourceManager.GetString("Component_3_methylpentane", resourceCulture);
            }
        }
        
        public static string Component_4vinylcyclohexene {
            get {
                return ResourceManager.GetString("Component_4vinylcyclohexene", resourceCulture);
            }
        }
        
        public static string Component_acetaldehyde {
            get {
                return ResourceManager.GetString("Component_acetaldehyde", resourceCulture);
            }
        }
        
        public static string Component_aceton {
            get {
                return ResourceManager.GetString("Component_aceton", resourceCulture);
            }
        }
        
        public static string Component_acetonitrile {
            get {
                return ResourceManager.GetString("Component_acetonitrile", resourceCulture);
            }
        }
        
        public static string Component_acetylene {
            get {
                return ResourceManager.GetString("Component_acetylene", resourceCulture);
            }
        }
        
        public static string Component_acetylene_fid {
            get {
                return ResourceManager.GetString("Component_acetylene_fid", resourceCulture);
            }
        }
        
        public static string Component_acrolein {
            get {
                return ResourceManager.GetString("Component_acrolein", resourceCulture);
            }
        }
        
        public static string Component_acrylonitrile {
            get {
                return ResourceManager.GetString("Component_acrylonitrile", resourceCulture);
            }
        }
        
        public static string Component_air {
            get {
                return ResourceManager.GetString("Component_air", resourceCulture);
            }
        }
        
        public static string Component_allylalcohol {
            get {
                return ResourceManager.GetString("Component_allylalcohol", resourceCulture);
            }
        }
        
        public static string Component_ammonia {
            get {
                return ResourceManager.GetString("Component_ammonia", resourceCulture);
            }
        }
        
        public static string Component_argon {
            get {
                return ResourceManager.GetString("Component_argon", resourceCulture);
            }
        }
        
        public static string Component_benzene {
            get {
                return ResourceManager.GetString("Component_benzene", resourceCulture);
            }
        }
        
        public static string Component_benzyl_chloride {
            get {
                return ResourceManager.GetString("Component_benzyl_chloride", resourceCulture);
            }
        }
        
        public static string Component_butyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_butyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_butyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_butyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_butylaldehyde {
            get {
                return ResourceManager.GetString("Component_butylaldehyde", resourceCulture);
            }
        }
        
        public static string Component_c10 {
            get {
                return ResourceManager.GetString("Component_c10", resourceCulture);
            }
        }
        
        public static string Component_c4_1 {
            get {
                return ResourceManager.GetString("Component_c4-1", resourceCulture);
            }
        }
        
        public static string Component_c4_10 {
            get {
                return ResourceManager.GetString("Component_c4-10", resourceCulture);
            }
        }
        
        public static string Component_c4_2 {
            get {
                return ResourceManager.GetString("Component_c4-2", resourceCulture);
            }
        }
        
        public static string Component_c4_3 {
            get {
                return ResourceManager.GetString("Component_c4-3", resourceCulture);
            }
        }
        
        public static string Component_c4_4 {
            get {
                return ResourceManager.GetString("Component_c4-4", resourceCulture);
            }
        }
        
        public static string Component_c4_5 {
            get {
                return ResourceManager.GetString("Component_c4-5", resourceCulture);
            }
        }
        
        public static string Component_c4_6 {
            get {
                return ResourceManager.GetString("Component_c4-6", resourceCulture);
            }
        }
        
        public static string Component_c4_7 {
            get {
                return ResourceManager.GetString("Component_c4-7", resourceCulture);
            }
        }
        
        public static string Component_c4_8 {
            get {
                return ResourceManager.GetString("Component_c4-8", resourceCulture);
            }
        }
        
        public static string Component_c4_9 {
            get {
                return ResourceManager.GetString("Component_c4-9", resourceCulture);
            }
        }
        
        public static string Component_c5plus {
            get {
                return ResourceManager.GetString("Component_c5plus", resourceCulture);
            }
        }
        
        public static string Component_c6 {
            get {
                return ResourceManager.GetString("Component_c6", resourceCulture);
            }
        }
        
        public static string Component_c6plus {
            get {
                return ResourceManager.GetString("Component_c6plus", resourceCulture);
            }
        }
        
        public static string Component_c6plusstar {
            get {
                return ResourceManager.GetString("Component_c6plusstar", resourceCulture);
            }
        }
        
        public static string Component_c7 {
            get {
                return ResourceManager.GetString("Component_c7", resourceCulture);
            }
        }
        
        public static string Component_c7plus {
            get {
                return ResourceManager.GetString("Component_c7plus", resourceCulture);
            }
        }
        
        public static string Component_c8 {
            get {
                return ResourceManager.GetString("Component_c8", resourceCulture);
            }
        }
        
        public static string Component_c9plus {
            get {
                return ResourceManager.GetString("Component_c9plus", resourceCulture);
            }
        }
        
        public static string Component_carbon_dioxide {
            get {
                return ResourceManager.GetString("Component_carbon_dioxide", resourceCulture);
            }
        }
        
        public static string Component_carbon_disulfide {
            get {
                return ResourceManager.GetString("Component_carbon_disulfide", resourceCulture);
            }
        }
        
        public static string Component_carbon_monoxide {
            get {
                return ResourceManager.GetString("Component_carbon_monoxide", resourceCulture);
            }
        }
        
        public static string Component_carbon_tetrachloride {
            get {
                return ResourceManager.GetString("Component_carbon_tetrachloride", resourceCulture);
            }
        }
        
        public static string Component_carbonyl_sulfide {
            get {
                return ResourceManager.GetString("Component_carbonyl_sulfide", resourceCulture);
            }
        }
        
        public static string Component_carbonyl_sulfide_dtp {
            get {
                return ResourceManager.GetString("Component_carbonyl_sulfide_dtp", resourceCulture);
            }
        }
        
        public static string Component_chloroform {
            get {
                return ResourceManager.GetString("Component_chloroform", resourceCulture);
            }
        }
        
        public static string Component_cis_2_butene {
            get {
                return ResourceManager.GetString("Component_cis_2_butene", resourceCulture);
            }
        }
        
        public static string Component_cyclohexane {
            get {
                return ResourceManager.GetString("Component_cyclohexane", resourceCulture);
            }
        }
        
        public static string Component_cyclopentane {
            get {
                return ResourceManager.GetString("Component_cyclopentane", resourceCulture);
            }
        }
        
        public static string Component_dichloromethane {
            get {
                return ResourceManager.GetString("Component_dichloromethane", resourceCulture);
            }
        }
        
        public static string Component_diethyl_sulfide {
            get {
                return ResourceManager.GetString("Component_diethyl_sulfide", resourceCulture);
            }
        }
        
        public static string Component_diethyldisulfide {
            get {
                return ResourceManager.GetString("Component_diethyldisulfide", resourceCulture);
            }
        }
        
        public static string Component_diethylether {
            get {
                return ResourceManager.GetString("Component_diethylether", resourceCulture);
            }
        }
        
        public static string Component_diispropylether {
            get {
                return ResourceManager.GetString("Component_diispropylether", resourceCulture);
            }
        }
        
        public static string Component_dimethyl_sulfide {
            get {
                return ResourceManager.GetString("Component_dimethyl_sulfide", resourceCulture);
            }
        }
        
        public static string Component_dimethylacetylene {
            get {
                return ResourceManager.GetString("Component_dimethylacetylene", resourceCulture);
            }
        }
        
        public static string Component_dimethyldisulfide {
            get {
                return ResourceManager.GetString("Component_dimethyldisulfide", resourceCulture);
            }
        }
        
        public static string Component_dimethylether {
            get {
                return ResourceManager.GetString("Component_dimethylether", resourceCulture);
            }
        }
        
        public static string Component_dipropylether {
            get {
                return ResourceManager.GetString("Component_dipropylether", resourceCulture);
            }
        }
        
        public static string Component_etbe {
            get {
                return ResourceManager.GetString("Component_etbe", resourceCulture);
            }
        }
        
        public static string Component_ethane {
            get {
                return ResourceManager.GetString("Component_ethane", resourceCulture);
            }
        }
        
        public static string Component_ethanol {
            get {
                return ResourceManager.GetString("Component_ethanol", resourceCulture);
            }
        }
        
        public static string Component_ethyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_ethyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_ethyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_ethyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_ethylacetylene {
            get {
                return ResourceManager.GetString("Component_ethylacetylene", resourceCulture);
            }
        }
        
        public static string Component_ethylbenzene {
            get {
                return ResourceManager.GetString("Component_ethylbenzene", resourceCulture);
            }
        }
        
        public static string Component_ethylcyclohexane {
            get {
                return ResourceManager.GetString("Component_ethylcyclohexane", resourceCulture);
            }
        }
        
        public static string Component_ethylcyclopentane {
            get {
                return ResourceManager.GetString("Component_ethylcyclopentane", resourceCulture);
            }
        }
        
        public static string Component_ethylene {
            get {
                return ResourceManager.GetString("Component_ethylene", resourceCulture);
            }
        }
        
        public static string Component_helium {
            get {
                return ResourceManager.GetString("Component_helium", resourceCulture);
            }
        }
        
        public static string Component_hexachloroethane {
            get {
                return ResourceManager.GetString("Component_hexachloroethane", resourceCulture);
            }
        }
        
        public static string Component_hydrocyanic_acid {
            get {
                return ResourceManager.GetString("Component_hydrocyanic_acid", resourceCulture);
            }
        }
        
        public static string Component_hydrogen {
            get {
                return ResourceManager.GetString("Component_hydrogen", resourceCulture);
            }
        }
        
        public static string Component_hydrogen_high {
            get {
                return ResourceManager.GetString("Component_hydrogen_high", resourceCulture);
            }
        }
        
        public static string Component_hydrogen_sulphide {
            get {
                return ResourceManager.GetString("Component_hydrogen_sulphide", resourceCulture);
            }
        }
        
        public static string Component_hydrogen_sulphide_dtp {
            get {
                return ResourceManager.GetString("Component_hydrogen_sulphide_dtp", resourceCulture);
            }
        }
        
        public static string Component_iso_butane {
            get {
                return ResourceManager.GetString("Component_iso_butane", resourceCulture);
            }
        }
        
        public static string Component_iso_butene {
            get {
                return ResourceManager.GetString("Component_iso_butene", resourceCulture);
            }
        }
        
        public static string Component_iso_heptane {
            get {
                return ResourceManager.GetString("Component_iso_heptane", resourceCulture);
            }
        }
        
        public static string Component_isobutanol {
            get {
                return ResourceManager.GetString("Component_isobutanol", resourceCulture);
            }
        }
        
        public static string Component_isobutyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_isobutyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_isobutyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_isobutyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_isobutylaldehyde {
            get {
                return ResourceManager.GetString("Component_isobutylaldehyde", resourceCulture);
            }
        }
        
        public static string Component_isobutylene {
            get {
                return ResourceManager.GetString("Component_isobutylene", resourceCulture);
            }
        }
        
        public static string Component_isopentane {
            get {
                return ResourceManager.GetString("Component_isopentane", resourceCulture);
            }
        }
        
        public static string Component_isopropanol {
            get {
                return ResourceManager.GetString("Component_isopropanol", resourceCulture);
            }
        }
        
        public static string Component_isopropyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_isopropyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_isopropyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_isopropyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_isovaleraldehyde {
            get {
                return ResourceManager.GetString("Component_isovaleraldehyde", resourceCulture);
            }
        }
        
        public static string Component_m_xylene {
            get {
                return ResourceManager.GetString("Component_m_xylene", resourceCulture);
            }
        }
        
        public static string Component_methane {
            get {
                return ResourceManager.GetString("Component_methane", resourceCulture);
            }
        }
        
        public static string Component_methanethiol {
            get {
                return ResourceManager.GetString("Component_methanethiol", resourceCulture);
            }
        }
        
        public static string Component_methanol {
            get {
                return ResourceManager.GetString("Component_methanol", resourceCulture);
            }
        }
        
        public static string Component_methyl_ethyl_sulfide {
            get {
                return ResourceManager.GetString("Component_methyl_ethyl_sulfide", resourceCulture);
            }
        }
        
        public static string Component_methyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_methyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_methyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_methyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_methylacetylene {
            get {
                return ResourceManager.GetString("Component_methylacetylene", resourceCulture);
            }
        }
        
        public static string Component_methylcyclohexane {
            get {
                return ResourceManager.GetString("Component_methylcyclohexane", resourceCulture);
            }
        }
        
        public static string Component_methylcyclopentane {
            get {
                return ResourceManager.GetString("Component_methylcyclopentane", resourceCulture);
            }
        }
        
        public static string Component_methylethyldisulfide {
            get {
                return ResourceManager.GetString("Component_methylethyldisulfide", resourceCulture);
            }
        }
        
        public static string Component_mtbe {
            get {
                return ResourceManager.GetString("Component_mtbe", resourceCulture);
            }
        }
        
        public static string Component_n_butane {
            get {
                return ResourceManager.GetString("Component_n_butane", resourceCulture);
            }
        }
        
        public static string Component_n_butanol {
            get {
                return ResourceManager.GetString("Component_n_butanol", resourceCulture);
            }
        }
        
        public static string Component_n_decane {
            get {
                return ResourceManager.GetString("Component_n_decane", resourceCulture);
            }
        }
        
        public static string Component_n_dodecane {
            get {
                return ResourceManager.GetString("Component_n_dodecane", resourceCulture);
            }
        }
        
        public static string Component_n_heptane {
            get {
                return ResourceManager.GetString("Component_n_heptane", resourceCulture);
            }
        }
        
        public static string Component_n_hexane {
            get {
                return ResourceManager.GetString("Component_n_hexane", resourceCulture);
            }
        }
        
        public static string Component_n_octane {
            get {
                return ResourceManager.GetString("Component_n_octane", resourceCulture);
            }
        }
        
        public static string Component_n_pentadecane {
            get {
                return ResourceManager.GetString("Component_n_pentadecane", resourceCulture);
            }
        }
        
        public static string Component_n_pentane {
            get {
                return ResourceManager.GetString("Component_n_pentane", resourceCulture);
            }
        }
        
        public static string Component_n_tetradecane {
            get {
                return ResourceManager.GetString("Component_n_tetradecane", resourceCulture);
            }
        }
        
        public static string Component_n_tridecane {
            get {
                return ResourceManager.GetString("Component_n_tridecane", resourceCulture);
            }
        }
        
        public static string Component_n_undecane {
            get {
                return ResourceManager.GetString("Component_n_undecane", resourceCulture);
            }
        }
        
        public static string Component_neon {
            get {
                return ResourceManager.GetString("Component_neon", resourceCulture);
            }
        }
        
        public static string Component_neopentane {
            get {
                return ResourceManager.GetString("Component_neopentane", resourceCulture);
            }
        }
        
        public static string Component_nitrogen {
            get {
                return ResourceManager.GetString("Component_nitrogen", resourceCulture);
            }
        }
        
        public static string Component_nonane {
            get {
                return ResourceManager.GetString("Component_nonane", resourceCulture);
            }
        }
        
        public static string Component_o_xylene {
            get {
                return ResourceManager.GetString("Component_o_xylene", resourceCulture);
            }
        }
        
        public static string Component_oxygen {
            get {
                return ResourceManager.GetString("Component_oxygen", resourceCulture);
            }
        }
        
        public static string Component_p_xylene {
            get {
                return ResourceManager.GetString("Component_p_xylene", resourceCulture);
            }
        }
        
        public static string Component_pentachloroethane {
            get {
                return ResourceManager.GetString("Component_pentachloroethane", resourceCulture);
            }
        }
        
        public static string Component_propadiene {
            get {
                return ResourceManager.GetString("Component_propadiene", resourceCulture);
            }
        }
        
        public static string Component_propane {
            get {
                return ResourceManager.GetString("Component_propane", resourceCulture);
            }
        }
        
        public static string Component_propanol {
            get {
                return ResourceManager.GetString("Component_propanol", resourceCulture);
            }
        }
        
        public static string Component_propionaldehyde {
            get {
                return ResourceManager.GetString("Component_propionaldehyde", resourceCulture);
            }
        }
        
        public static string Component_propyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_propyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_propyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_propyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_propylene {
            get {
                return ResourceManager.GetString("Component_propylene", resourceCulture);
            }
        }
        
        public static string Component_sec_butanol {
            get {
                return ResourceManager.GetString("Component_sec_butanol", resourceCulture);
            }
        }
        
        public static string Component_sec_butyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_sec_butyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_sec_butyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_sec_butyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_styrene {
            get {
                return ResourceManager.GetString("Component_styrene", resourceCulture);
            }
        }
        
        public static string Component_sulphur_dioxide {
            get {
                return ResourceManager.GetString("Component_sulphur_dioxide", resourceCulture);
            }
        }
        
        public static string Component_tame {
            get {
                return ResourceManager.GetString("Component_tame", resourceCulture);
            }
        }
        
        public static string Component_tert_butanol {
            get {
                return ResourceManager.GetString("Component_tert_butanol", resourceCulture);
            }
        }
        
        public static string Component_tert_butyl_mercaptan {
            get {
                return ResourceManager.GetString("Component_tert_butyl_mercaptan", resourceCulture);
            }
        }
        
        public static string Component_tert_butyl_mercaptan_dtp {
            get {
                return ResourceManager.GetString("Component_tert_butyl_mercaptan_dtp", resourceCulture);
            }
        }
        
        public static string Component_tetrachloroethylene {
            get {
                return ResourceManager.GetString("Component_tetrachloroethylene", resourceCulture);
            }
        }
        
        public static string Component_tetrahydrofuran {
            get {
                return ResourceManager.GetString("Component_tetrahydrofuran", resourceCulture);
            }
        }
        
        public static string Component_thiacyclopentane {
            get {
                return ResourceManager.GetString("Component_thiacyclopentane", resourceCulture);
            }
        }
        
        public static string Component_thiophene {
            get {
                return ResourceManager.GetString("Component_thiophene", resourceCulture);
            }
        }
        
        public static string Component_toluene {
            get {
                return ResourceManager.GetString("Component_toluene", resourceCulture);
            }
        }
        
        public static string Component_trans_2_butene {
            get {
                return ResourceManager.GetString("Component_trans_2_butene", resourceCulture);
            }
        }
        
        public static string Component_trichloroethylene {
            get {
                return ResourceManager.GetString("Component_trichloroethylene", resourceCulture);
            }
        }
        
        public static string Component_valeraldehyde {
            get {
                return ResourceManager.GetString("Component_valeraldehyde", resourceCulture);
            }
        }
        
        public static string Component_vinylacetylene {
            get {
                return ResourceManager.GetString("Component_vinylacetylene", resourceCulture);
            }
        }
        
        public static string Component_water {
            get {
                return ResourceManager.GetString("Component_water", resourceCulture);
            }
        }
        
        public static string ComponentListEmptyMsg {
            get {
                return ResourceManager.GetString("ComponentListEmptyMsg", resourceCulture);
            }
        }
        
        public static string ComponentTransformationFractionToPPMImage {
            get {
                return ResourceManager.GetString("ComponentTransformationFractionToPPMImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMassConcentrationToMassPercentageImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMassConcentrationToMassPercentageImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMassConcentrationToMassPPMImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMassConcentrationToMassPPMImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMassConcentrationToOrganicallyBoundChlorinePPMImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMassConcentrationToOrganicallyBoundChlorinePPMImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToMassFractionImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToMassFractionImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToMassPPMImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToMassPPMImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToVolFractionImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToVolFractionImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToVolFractionLiquidImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToVolFractionLiquidImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToVolPPMAGCCImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToVolPPMAGCCImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationMolarFractionToVolPPMImage {
            get {
                return ResourceManager.GetString("ComponentTransformationMolarFractionToVolPPMImage", resourceCulture);
            }
        }
        
        public static string ComponentTransformationPPMToFractionImage {
            get {
                return ResourceManager.GetString("ComponentTransformationPPMToFractionImage", resourceCulture);
            }
        }
        
        public static string ComponentTrend_PlatesCount {
            get {
                return ResourceManager.GetString("ComponentTrend_PlatesCount", resourceCulture);
            }
        }
        
        public static string ComponentTrend_Time {
            get {
                return ResourceManager.GetString("ComponentTrend_Time", resourceCulture);
            }
        }
        
        public static string CurrentStage {
            get {
                return ResourceManager.GetString("CurrentStage", resourceCulture);
            }
        }
        
        public static string CurrentStageAnalyticalData {
            get {
                return ResourceManager.GetString("CurrentStageAnalyticalData", resourceCulture);
            }
        }
        
        public static string CurrentStageCalibration {
            get {
                return ResourceManager.GetString("CurrentStageCalibration", resourceCulture);
            }
        }
        
        public static string CurrentStageExternalParams {
            get {
                return ResourceManager.GetString("CurrentStageExternalParams", resourceCulture);
            }
        }
        
        public static string CurrentStageIdentification {
            get {
                return ResourceManager.GetString("CurrentStageIdentification", resourceCulture);
            }
        }
        
        public static string CurrentStageMeasurement {
            get {
                return ResourceManager.GetString("CurrentStageMeasurement", resourceCulture);
            }
        }
        
        public static string CurrentStageNull {
            get {
                return ResourceManager.GetString("CurrentStageNull", resourceCulture);
            }
        }
        
        public static string CurrentStagePreparation {
            get {
                return ResourceManager.GetString("CurrentStagePreparation", resourceCulture);
            }
        }
        
        public static string CurrentStageProcessing {
            get {
                return ResourceManager.GetString("CurrentStageProcessing", resourceCulture);
            }
        }
        
        public static string CurrentStagePurge {
            get {
                return ResourceManager.GetString("CurrentStagePurge", resourceCulture);
            }
        }
        
        public static string CurrentStageVerification {
            get {
                return ResourceManager.GetString("CurrentStageVerification", resourceCulture);
            }
        }
        
        public static string DictErrorMessageEmpty {
            get {
                return ResourceManager.GetString("DictErrorMessageEmpty", resourceCulture);
            }
        }
        
        public static string DictMessage0000100001 {
            get {
                return ResourceManager.GetString("DictMessage0000100001", resourceCulture);
            }
        }
        
        public static string DictMessage0000100002 {
            get {
                return ResourceManager.GetString("DictMessage0000100002", resourceCulture);
            }
        }
        
        public static string DictMessage0000100003 {
            get {
                return ResourceManager.GetString("DictMessage0000100003", resourceCulture);
            }
        }
        
        public static string DictMessage0000100004 {
            get {
                return ResourceManager.GetString("DictMessage0000100004", resourceCulture);
            }
        }
        
        public static string DictMessage0000100005 {
            get {
                return ResourceManager.GetString("DictMessage0000100005", resourceCulture);
            }
        }
        
        public static string DictMessage0000100006 {
            get {
                return ResourceManager.GetString("DictMessage0000100006", resourceCulture);
            }
        }
        
        public static string DictMessage0000100007 {
            get {
                return ResourceManager.GetString("DictMessage0000100007", resourceCulture);
            }
        }
        
        public static string DictMessage0000100008 {
            get {
                return ResourceManager.GetString("DictMessage0000100008", resourceCulture);
            }
        }
        
        public static string DictMessage0000100009 {
            get {
                return ResourceManager.GetString("DictMessage0000100009", resourceCulture);
            }
        }
        
        public static string DictMessage0000100010 {
            get {
                return ResourceManager.GetString("DictMessage0000100010", resourceCulture);
            }
        }
        
        public static string DictMessage0000100011 {
            get {
                return ResourceManager.GetString("DictMessage0000100011", resourceCulture);
            }
        }
        
        public static string DictMessage0000100012 {
            get {
                return ResourceManager.GetString("DictMessage0000100012", resourceCulture);
            }
        }
        
        public static string DictMessage0000100013 {
            get {
                return ResourceManager.GetString("DictMessage0000100013", resourceCulture);
            }
        }
        
        public static string DictMessage0000100014 {
            get {
                return ResourceManager.GetString("DictMessage0000100014", resourceCulture);
            }
        }
        
        public static string DictMessage0000100015 {
            get {
                return ResourceManager.GetString("DictMessage0000100015", resourceCulture);
            }
        }
        
        public static string DictMessage0000100016 {
            get {
                return ResourceManager.GetString("DictMessage0000100016", resourceCulture);
            }
        }
        
        public static string DictMessage0000100017 {
            get {
                return ResourceManager.GetString("DictMessage0000100017", resourceCulture);
            }
        }
        
        public static string DictMessage0000100018 {
            get {
                return ResourceManager.GetString("DictMessage0000100018", resourceCulture);
            }
        }
        
        public static string DictMessage0000100019 {
            get {
                return ResourceManager.GetString("DictMessage0000100019", resourceCulture);
            }
        }
        
        public static string DictMessage0000100020 {
            get {
                return ResourceManager.GetString("DictMessage0000100020", resourceCulture);
            }
        }
        
        public static string DictMessage0000100021 {
            get {
                return ResourceManager.GetString("DictMessage0000100021", resourceCulture);
            }
        }
        
        public static string DictMessage0000100022 {
            get {
                return ResourceManager.GetString("DictMessage0000100022", resourceCulture);
            }
        }
        
        public static string DictMessage0000100023 {
            get {
                return ResourceManager.GetString("DictMessage0000100023", resourceCulture);
            }
        }
        
        public static string DictMessage0000100024 {
            get {
                return ResourceManager.GetString("DictMessage0000100024", resourceCulture);
            }
        }
        
        public static string DictMessage0000100025 {
            get {
                return ResourceManager.GetString("DictMessage0000100025", resourceCulture);
            }
        }
        
        public static string DictMessage0000100026 {
            get {
                return ResourceManager.GetString("DictMessage0000100026", resourceCulture);
            }
        }
        
        public static string DictMessage0000100027 {
            get {
                return ResourceManager.GetString("DictMessage0000100027", resourceCulture);
            }
        }
        
        public static string DictMessage0000100028 {
            get {
                return ResourceManager.GetString("DictMessage0000100028", resourceCulture);
            }
        }
        
        public static string DictMessage0000100029 {
            get {
                return ResourceManager.GetString("DictMessage0000100029", resourceCulture);
            }
        }
        
        public static string DictMessage0000100030 {
            get {
                return ResourceManager.GetString("DictMessage0000100030", resourceCulture);
            }
        }
        
        public static string DictMessage0000100031 {
            get {
                return ResourceManager.GetString("DictMessage0000100031", resourceCulture);
            }
        }
        
        public static string DictMessage0000100032 {
            get {
                return ResourceManager.GetString("DictMessage0000100032", resourceCulture);
            }
        }
        
        public static string DictMessage0000100033 {
            get {
                return ResourceManager.GetString("DictMessage0000100033", resourceCulture);
            }
        }
        
        public static string DictMessage0000100034 {
            get {
                return ResourceManager.GetString("DictMessage0000100034", resourceCulture);
            }
        }
        
        public static string DictMessage0000100035 {
            get {
                return ResourceManager.GetString("DictMessage0000100035", resourceCulture);
            }
        }
        
        public static string DictMessage0000100036 {
            get {
                return ResourceManager.GetString("DictMessage0000100036", resourceCulture);
            }
        }
        
        public static string DictMessage0000100037 {
            get {
                return ResourceManager.GetString("DictMessage0000100037", resourceCulture);
            }
        }
        
        public static string DictMessage0000100038 {
            get {
                return ResourceManager.GetString("DictMessage0000100038", resourceCulture);
            }
        }
        
        public static string DictMessage0000100039 {
            get {
                return ResourceManager.GetString("DictMessage0000100039", resourceCulture);
            }
        }
        
        public static string DictMessage0000100040 {
            get {
                return ResourceManager.GetString("DictMessage0000100040", resourceCulture);
            }
        }
        
        public static string DictMessage0000100041 {
            get {
                return ResourceManager.GetString("DictMessage0000100041", resourceCulture);
            }
        }
        
        public static string DictMessage0000100042 {
            get {
                return ResourceManager.GetString("DictMessage0000100042", resourceCulture);
            }
        }
        
        public static string DictMessage0000100043 {
            get {
                return ResourceManager.GetString("DictMessage0000100043", resourceCulture);
            }
        }
    }
}
