/* Stand-in for the maker's CalcLib3136921.dll: physical properties of natural gas by GOST 31369-2021
   (the method of 001_VeltatecCalc/src/Gost31369.cs) from the component table passed in; the default
   table holds the data of 001's GostTable, 15.55 °C columns interpolated. */
#include <math.h>
#include <string.h>

typedef struct { const char *idx; double x, ux; } FractionU_t;
typedef struct { const char *idx; double mm, sf[4], hH[5], hL[5]; } Gost3136921Tabl_t;
typedef struct { double z, mm, d0, d, g0, g, hmolH, hmolL, hmassH, hmassL, hvolH0, hvolL0, hvolH, hvolL,
	wobbeH0, wobbeL0, wobbeH, wobbeL; } Indicators_t;
typedef struct { const char *n; double mm, s[3], hh[4], hl[4]; } Row;

static const Row rows[] = {
{"methane",16.043,{0.049,0.0447,0.0436},{892.97,891.56,891.09,890.63},{802.82,802.69,802.65,802.6}},
{"ethane",30.07,{0.1,0.0922,0.0894},{1564.34,1562.14,1561.41,1560.69},{1429.12,1428.84,1428.74,1428.64}},
{"propane",44.097,{0.1453,0.1338,0.1288},{2224.01,2221.1,2220.13,2219.17},{2043.71,2043.37,2043.23,2043.11}},
{"n_butane",58.123,{0.2069,0.1871,0.1783},{2883.82,2879.76,2878.57,2877.4},{2658.45,2657.6,2657.45,2657.32}},
{"iso_butane",58.123,{0.2049,0.1789,0.1703},{2874.2,2870.58,2869.38,2868.2},{2648.83,2648.42,2648.26,2648.12}},
{"n_pentane",72.15,{0.2864,0.251,0.2345},{3542.89,3538.6,3537.17,3535.77},{3272.45,3272,3271.83,3271.67}},
{"isopentane",72.15,{0.251,0.228,0.2168},{3535.98,3531.68,3530.24,3528.83},{3265.54,3265.08,3264.89,3264.73}},
{"neopentane",72.15,{0.2387,0.2121,0.2025},{3521.72,3517.43,3516.01,3514.61},{3251.28,3250.83,3250.67,3250.51}},
{"n_hexane",86.177,{0.3286,0.295,0.2846},{4203.23,4198.24,4196.58,4194.95},{3887.71,3887.21,3887.01,3886.84}},
{"2_methylpentane",86.177,{0.3286,0.295,0.2846},{4203.23,4198.24,4196.58,4194.95},{3887.71,3887.21,3887.01,3886.84}},
{"3_methylpentane",86.177,{0.3286,0.295,0.2846},{4203.23,4198.24,4196.58,4194.95},{3887.71,3887.21,3887.01,3886.84}},
{"2_2_dimethylbutane",86.177,{0.3286,0.295,0.2846},{4203.23,4198.24,4196.58,4194.95},{3887.71,3887.21,3887.01,3886.84}},
{"2_3_dimethylbutane",86.177,{0.3286,0.295,0.2846},{4203.23,4198.24,4196.58,4194.95},{3887.71,3887.21,3887.01,3886.84}},
{"n_heptane",100.204,{0.4123,0.3661,0.3521},{4862.87,4857.18,4855.29,4853.43},{4502.28,4501.72,4501.49,4501.3}},
{"n_octane",114.231,{0.5079,0.445,0.4278},{5522.4,5516.01,5513.88,5511.8},{5116.73,5116.11,5115.87,5115.66}},
{"nonane",128.258,{0.6221,0.5385,0.5148},{6182.91,6175.82,6173.46,6171.15},{5732.17,5731.49,5731.22,5730.99}},
{"n_decane",142.285,{0.7523,0.645,0.614},{6842.69,6834.9,6832.31,6829.77},{6346.88,6346.14,6345.85,6345.59}},
{"ethylene",28.054,{0.0866,0.08,0.0775},{1413.51,1412.11,1411.65,1411.18},{1323.36,1323.24,1323.2,1323.15}},
{"propylene",42.081,{0.1378,0.1265,0.1225},{2061.57,2059.43,2058.72,2058.02},{1926.35,1926.13,1926.05,1925.97}},
{"1_butene",56.108,{0.1871,0.1732,0.1673},{2721.55,2718.7,2717.75,2716.82},{2541.25,2540.97,2540.86,2540.76}},
{"cis_2_butene",56.108,{0.1975,0.1817,0.1761},{2714.9,2711.9,2711,2710},{2534.6,2534.2,2534.1,2533.9}},
{"trans_2_butene",56.108,{0.1975,0.1789,0.1761},{2711.1,2708.3,2707.4,2706.4},{2530.8,2530.5,2530.5,2530.3}},
{"iso_butene",56.108,{0.1871,0.1703,0.1673},{2704.8,2702,2701.1,2700.2},{2524.5,2524.3,2524.2,2524.1}},
{"1_pentene",70.134,{0.249,0.2258,0.2191},{3381.29,3377.75,3376.57,3375.42},{3155.92,3155.59,3155.45,3155.34}},
{"propadiene",40.065,{0.1414,0.1304,0.1265},{1945.25,1943.96,1943.53,1943.11},{1855.1,1855.09,1855.08,1855.08}},
{"1_2_butadiene",54.092,{0.2121,0.1924,0.1871},{2597.13,2595.12,2594.45,2593.79},{2461.91,2461.82,2461.78,2461.74}},
{"1_3_butadiene",54.092,{0.1844,0.1703,0.1643},{2544.13,2542.1,2541.43,2540.77},{2408.91,2408.8,2408.76,2408.72}},
{"acetylene",26.038,{0.0949,0.0837,0.0837},{1301.86,1301.37,1301.21,1301.05},{1256.79,1256.94,1256.98,1257.03}},
{"cyclopentane",70.134,{0.255,0.2302,0.2236},{3326.14,3322.19,3320.88,3319.59},{3100.77,3100.03,3099.76,3099.51}},
{"methylcyclopentane",84.161,{0.313,0.2811,0.2702},{3977.04,3972.46,3970.93,3969.44},{3706.6,3705.86,3705.59,3705.34}},
{"ethylcyclopentane",98.188,{0.3987,0.3521,0.3391},{4637.27,4631.95,4630.19,4628.47},{4321.75,4320.92,4320.63,4320.36}},
{"cyclohexane",84.161,{0.3209,0.2864,0.2757},{3960.67,3956.02,3954.47,3952.96},{3690.23,3689.42,3689.13,3688.86}},
{"methylcyclohexane",98.188,{0.3808,0.3376,0.3256},{4609.34,4604.09,4602.35,4600.64},{4293.82,4293.06,4292.78,4292.53}},
{"ethylcyclohexane",112.215,{0.4796,0.4195,0.4025},{5272.88,5266.95,5264.98,5263.05},{4912.29,4911.49,4911.19,4910.92}},
{"benzene",78.114,{0.3017,0.272,0.253},{3305.03,3302.86,3302.15,3301.43},{3169.81,3169.56,3169.48,3169.38}},
{"toluene",92.141,{0.3886,0.3421,0.3286},{3952.72,3949.81,3948.84,3947.89},{3772.42,3772.08,3771.95,3771.83}},
{"ethylbenzene",106.167,{0.4858,0.4207,0.4037},{4613.14,4609.53,4608.32,4607.15},{4387.77,4387.37,4387.2,4387.07}},
{"o_xylene",106.167,{0.5128,0.4427,0.4231},{4602.17,4598.64,4597.46,4596.31},{4376.8,4376.48,4376.34,4376.23}},
{"methanol",32.042,{0.4764,0.3578,0.3286},{766.59,765.09,764.59,764.09},{676.44,676.22,676.14,676.06}},
{"methanethiol",48.109,{0.1673,0.1517,0.1483},{1241.63,1240.28,1239.83,1239.39},{1151.48,1151.41,1151.39,1151.36}},
{"hydrogen",2.0159,{-0.004,-0.0048,-0.0051},{286.63,286.15,285.99,285.83},{241.56,241.72,241.76,241.81}},
{"water",18.0153,{0.2646,0.2345,0.2191},{45.07,44.43,44.22,44.02},{0,0,0,0}},
{"hydrogen_sulphide",34.082,{0.1,0.1,0.1},{562.94,562.38,562.19,562.01},{517.87,517.95,517.97,517.99}},
{"ammonia",17.0306,{0.1225,0.1095,0.1049},{384.57,383.51,383.16,382.81},{316.96,316.86,316.82,316.79}},
{"hydrocyanic_acid",27.026,{0.3362,0.2966,0.2828},{671.9,671.7,671.6,671.5},{649.4,649.5,649.5,649.5}},
{"carbon_monoxide",28.01,{0.0265,0.0224,0.02},{282.8,282.91,282.95,282.98},{282.8,282.91,282.95,282.98}},
{"carbonyl_sulfide",60.076,{0.1225,0.114,0.1095},{548.01,548.15,548.19,548.23},{548.01,548.15,548.19,548.23}},
{"carbon_disulfide",76.143,{0.2145,0.1949,0.1871},{1104.06,1104.32,1104.41,1104.49},{1104.06,1104.32,1104.41,1104.49}},
{"helium",4.0026,{0.0006,0.0002,0},{0,0,0,0},{0,0,0,0}},
{"neon",20.1797,{0.0006,0.0002,0},{0,0,0,0},{0,0,0,0}},
{"argon",39.948,{0.0316,0.0283,0.0265},{0,0,0,0},{0,0,0,0}},
{"nitrogen",28.0135,{0.0224,0.0173,0.0173},{0,0,0,0},{0,0,0,0}},
{"oxygen",31.9988,{0.0316,0.0283,0.0265},{0,0,0,0},{0,0,0,0}},
{"carbon_dioxide",44.01,{0.0819,0.0748,0.0728},{0,0,0,0},{0,0,0,0}},
{"sulphur_dioxide",64.065,{0.1549,0.1449,0.1414},{0,0,0,0},{0,0,0,0}},
{"air",28.9626,{0,0,0},{0,0,0,0},{0,0,0,0}},
};
#define NR (sizeof rows / sizeof rows[0])
#define NI (sizeof(Indicators_t) / sizeof(double))
static Gost3136921Tabl_t tabl[NR];
static const double Tk[] = { 273.15, 288.15, 288.7056, 293.15, 298.15 }, Zair[] = { 0.99941, 0.99958, 0.99959, 0.99963 };

/* 0, 15, 20(, 25) °C columns to 0, 15, 15.55, 20(, 25) */
static void ins(double *d, const double *s, int n)
{
	d[0] = s[0]; d[1] = s[1]; d[2] = s[1] + (s[2] - s[1]) * 0.11;
	for (int i = 2; i < n; i++) d[i + 1] = s[i];
}

const Gost3136921Tabl_t *GetDefaultConstTable3136921(int *n)
{
	for (unsigned i = 0; i < NR; i++) {
		tabl[i].idx = rows[i].n; tabl[i].mm = rows[i].mm;
		ins(tabl[i].sf, rows[i].s, 3); ins(tabl[i].hH, rows[i].hh, 4); ins(tabl[i].hL, rows[i].hl, 4);
	}
	*n = NR;
	return tabl;
}

static int lookup(const Gost3136921Tabl_t *t, unsigned nt, const FractionU_t *x, unsigned nx, int *row)
{
	int miss = 0;
	for (unsigned i = 0; i < nx; i++) {
		row[i] = -1;
		for (unsigned j = 0; j < nt && row[i] < 0; j++)
			if (x[i].idx && t[j].idx && !strcmp(x[i].idx, t[j].idx)) row[i] = j;
		miss += row[i] < 0;
	}
	return miss;
}

static void calc(const Gost3136921Tabl_t *t, const int *row, const double *x, unsigned nx, double p, int tm, int tb, Indicators_t *r)
{
	double s = 0, m = 0, hh = 0, hl = 0, prt = p / (8.3144621 * Tk[tm]);
	for (unsigned i = 0; i < nx; i++)
		if (row[i] >= 0) {
			const Gost3136921Tabl_t *c = t + row[i];
			s += x[i] * c->sf[tm]; m += x[i] * c->mm; hh += x[i] * c->hH[tb]; hl += x[i] * c->hL[tb];
		}
	r->z = 1 - p / 101.325 * s * s;
	r->mm = m; r->d0 = m / 28.9626; r->d = r->d0 * Zair[tm] / r->z;
	r->g0 = m * prt; r->g = r->g0 / r->z;
	r->hmolH = hh; r->hmolL = hl;
	r->hmassH = m > 0 ? hh / m : 0; r->hmassL = m > 0 ? hl / m : 0;
	r->hvolH0 = hh * prt; r->hvolL0 = hl * prt; r->hvolH = r->hvolH0 / r->z; r->hvolL = r->hvolL0 / r->z;
	r->wobbeH0 = r->d0 > 0 ? r->hvolH0 / sqrt(r->d0) : 0; r->wobbeL0 = r->d0 > 0 ? r->hvolL0 / sqrt(r->d0) : 0;
	r->wobbeH = r->d > 0 ? r->hvolH / sqrt(r->d) : 0; r->wobbeL = r->d > 0 ? r->hvolL / sqrt(r->d) : 0;
}

/* returns the number of components missing from the table */
int Calc3136921(const Gost3136921Tabl_t *t, unsigned nt, const FractionU_t *x, unsigned nx, double p, int tm, int tb, Indicators_t *r)
{
	int row[nx + 1];
	double v[nx + 1];
	int miss = lookup(t, nt, x, nx, row);
	for (unsigned i = 0; i < nx; i++) v[i] = x[i].x;
	calc(t, row, v, nx, p, tm, tb, r);
	return miss;
}

/* The base (raw) fractions go through normalisation to the sum of x, or methane by difference, and
   the expanded (k = 2) uncertainty of each property is propagated from their ux. */
static void base(const FractionU_t *b, const int *row, unsigned nx, int meth, double sum, int k, double h, double *v)
{
	double s = 0;
	for (unsigned i = 0; i < nx; i++) { v[i] = b[i].x + (i == k ? h : 0); if ((int)i != meth) s += v[i]; }
	if (meth >= 0) v[meth] = sum - s;
	else for (unsigned i = 0; i < nx; i++) v[i] *= s > 0 ? sum / s : 0;
}

int Calc3136921U(const Gost3136921Tabl_t *t, unsigned nt, const FractionU_t *b, const FractionU_t *x, unsigned nx, double p, int tm, int tb,
	int methaneDiff, Indicators_t *r, Indicators_t *u)
{
	int row[nx + 1], meth = -1, miss = Calc3136921(t, nt, x, nx, p, tm, tb, r);
	double v[nx + 1], sum = 0, h = 1e-7;
	Indicators_t r0, r1;
	for (unsigned i = 0; i < nx; i++) {
		sum += x[i].x;
		if (methaneDiff && x[i].idx && !strcmp(x[i].idx, "methane")) meth = i;
	}
	lookup(t, nt, x, nx, row);
	base(b, row, nx, meth, sum, -1, 0, v); calc(t, row, v, nx, p, tm, tb, &r0);
	memset(u, 0, sizeof *u);
	for (unsigned k = 0; k < nx; k++) {
		if ((int)k == meth) continue;
		base(b, row, nx, meth, sum, k, h, v); calc(t, row, v, nx, p, tm, tb, &r1);
		for (unsigned j = 0; j < NI; j++) {
			double d = (((double *)&r1)[j] - ((double *)&r0)[j]) / h * b[k].ux;
			((double *)u)[j] += d * d;
		}
	}
	for (unsigned j = 0; j < NI; j++) ((double *)u)[j] = 2 * sqrt(((double *)u)[j]);
	return miss;
}
