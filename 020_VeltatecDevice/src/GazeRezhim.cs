/*
 * Defines a set of named modes; having no explicit values, its members are numbered from zero in
 * declaration order.
 */
namespace Veltatec.Device
{
    public enum GazeRezhim
    {
        /// <summary>
        /// GR_Q is 0 and GR_Vzduh_PFD_1220 is 26, so inserting or reordering members renumbers
        /// every member that follows.
        /// </summary>
        GR_Q,
        GR_Pout,
        GR_Vout,
        GR_Q_prog,
        GR_Pout_prog,
        GR_Vout_prog,
        GR_Q_M2,
        GR_Q_M3,
        GR_Q_P20,
        GR_Q_P40,
        GR_Q_D2,
        GR_Q_10,
        GR_Q_Null,
        GR_Q_Indicator,
        GR_Q_Savings,
        GR_D,
        GR_Q_M4_3,
        GR_Q_D2_3,
        GR_Pin,
        GR_Vin,
        GR_Pin_prog,
        GR_Vin_prog,
        GR_Q_P30,
        GR_Q_M1_3,
        GR_Q_M1_5,
        GR_Vodorod_PFD_1220,
        GR_Vzduh_PFD_1220,
    }
}
