namespace Veltatec.DataBase.Models
{
    /// <summary>
    /// Values are persisted as integers, so new formulas must be appended with fresh numbers and
    /// existing ones never renumbered. Names spell out each formula, such as Y = k1·X + k0.
    /// </summary>
    public enum CalibrationFormula
    {
        Y_k1_X_least_squares_method = 0,
        Y_k1_X_k0 = 1,
        Y_k2_X_2_k1_X = 2,
        Y_k2_X_2_k1_X_k0 = 3,
        Y_k3_X_3_k2_X_2_k1_X = 4,
        Y_k3_X_3_k2_X_2_k1_X_k0 = 5,
        Y_k1_div_X = 6,
        Y_k1_div_X_k0 = 7,
        Y_k2_div_X_2_k1_div_X = 8,
        Y_k2_div_X_2_k1_div_X_k0 = 9,
        Y_k3_div_X_3_k2_div_X_2_k1_div_X = 10,
        Y_k3_div_X_3_k2_div_X_2_k1_div_X_k0 = 11,
        lg_Y_k1_lg_X_ = 12,
        lg_Y_k1_lg_X_k0 = 13,
        lg_Y_k2_lg_X_2_k1_lg_X_ = 14,
        lg_Y_k2_lg_X_2_k1_lg_X_k0 = 15,
        lg_Y_k3_lg_X_3_k2_lg_X_2_k1_lg_X = 16,
        lg_Y_k3_lg_X_3_k2_lg_X_2_k1_lg_X_k0 = 17,
        Y_k1_X_classic_method = 18,
        GOST_3137172008 = 19,
        GOST_533672009_nonlinear = 20,
        GOST_533672009_linear = 21,
        GOST_347232021_nonlinear = 22,
        GOST_347232021_linear = 23,
        GOST_3137172020A = 24,
        GOST_3137172020B = 25,
        GOST_3137172020C1 = 26,
        GOST_3137172020C2 = 27,
        PiecewiseLinear = 28,
        GOST_352282024_nonlinear = 29,
    }
}
