/* Stand-in for the maker's CalcLib31371720.dll (GOST 31371.7-2020): methane by difference, calibration
   factors, spreads and the uncertainty and limit tables in their plainest form: one row per component,
   value a*x + b inside [fl, fr]. The a, b pairs are stand-in values, not the standard's. */
#include <math.h>
#include <string.h>

typedef struct { const char *idx; double x; } Fraction_t;
typedef struct { const char *idx; double fl, fr, a, b; } GostTabl_t;
/* MethodType: B1, B2, Another, Difference, _31371720, Gost3137172020_ConstA2, Gost3137172020_ConstA3, B */

static const char *names[] = { "methane", "ethane", "propane", "iso_butane", "n_butane", "neopentane", "isopentane",
	"n_pentane", "n_hexane", "c6plus", "helium", "hydrogen", "oxygen", "nitrogen", "carbon_dioxide" };
static const double hi[] = { 99.97, 15, 6, 4, 4, 0.05, 2, 2, 1, 1, 0.5, 0.5, 2, 15, 10 };
#define NC (sizeof hi / sizeof hi[0])
static GostTabl_t tab[NC];

/* B2 and A2 cover 0.001-0.005 %, B1 and A3 0.005 % and up, _31371720 both */
const GostTabl_t *GetDefaultConstTable(int type, int *n)
{
	int low = type == 1 || type == 5, full = type == 4;
	*n = 0;
	if (low || full || type == 0 || type == 6)
		for (unsigned i = low; i < NC; i++)
			tab[(*n)++] = (GostTabl_t){ names[i], i ? (low || full ? 0.001 : 0.005) : 40, low ? 0.005 : hi[i],
				low ? 0.1 : 0.01, low ? 0.0004 : 0.002 };
	return tab;
}

static const GostTabl_t *row(const GostTabl_t *t, unsigned n, const char *idx, double x)
{
	for (unsigned i = 0; i < n; i++)
		if (idx && t[i].idx && !strcmp(t[i].idx, idx) && x >= t[i].fl && x <= t[i].fr) return t + i;
	return 0;
}

/* expanded uncertainty, absolute; 0 outside the table */
double CalcU(const GostTabl_t *t, unsigned n, const char *idx, double x)
{
	const GostTabl_t *r = row(t, n, idx, x);
	return r ? r->a * x + r->b : 0;
}

/* limit of the relative spread, %; 0 outside the table */
double CalcLimitValue(const GostTabl_t *t, unsigned n, const char *idx, double x)
{
	const GostTabl_t *r = row(t, n, idx, x);
	return r && x > 0 ? 100 * (r->a * x + r->b) / x : 0;
}

/* relative repeatability limit, % */
double GetAllowedValue(double c) { return c > 0 ? 100 * (0.002 * c + 0.0005) / c : 0; }

double CalcMethane(const Fraction_t *f, unsigned n)
{
	double s = 100;
	for (unsigned i = 0; i < n; i++) if (!f[i].idx || strcmp(f[i].idx, "methane")) s -= f[i].x;
	return s;
}

double CalcMethaneU(const Fraction_t *f, unsigned n)
{
	double s = 0;
	for (unsigned i = 0; i < n; i++) if (!f[i].idx || strcmp(f[i].idx, "methane")) s += f[i].x * f[i].x;
	return sqrt(s);
}

double CalcConcentrationMCnt(double area, double k) { return area * k; }
double CalcCalibFactorDiv(double c, double area) { return area != 0 ? c / area : 0; }
double CalcConcentrationMVrb(double area, double b, double B) { return b * area + B; }

static void stat(const double *v, unsigned n, double *av, double *min, double *max, double *sd)
{
	double s = 0, q = 0;
	*min = n ? v[0] : 0; *max = *min;
	for (unsigned i = 0; i < n; i++) { s += v[i]; if (v[i] < *min) *min = v[i]; if (v[i] > *max) *max = v[i]; }
	*av = n ? s / n : 0;
	for (unsigned i = 0; i < n; i++) q += (v[i] - *av) * (v[i] - *av);
	*sd = n > 1 ? sqrt(q / (n - 1)) : 0;
}

double AreasRelativeStandardDeviation(const double *a, unsigned n)
{
	double av, mn, mx, sd;
	stat(a, n, &av, &mn, &mx, &sd);
	return av != 0 ? 100 * sd / av : 0;
}

double AreasRelativeRange(const double *a, unsigned n)
{
	double av, mn, mx, sd;
	stat(a, n, &av, &mn, &mx, &sd);
	return av != 0 ? 100 * (mx - mn) / av : 0;
}

/* K = c / A of each run: their mean and relative range, % */
void CalcCalibFactorMCnt(const double *a, unsigned n, double c, double *avK, double *range)
{
	double k[n + 1], mn, mx, sd;
	for (unsigned i = 0; i < n; i++) k[i] = CalcCalibFactorDiv(c, a[i]);
	stat(k, n, avK, &mn, &mx, &sd);
	*range = *avK != 0 ? 100 * (mx - mn) / *avK : 0;
}

/* least squares of c = b*A (+ B) over the runs of both mixtures; sd of the residuals */
static void fit(const double *a1, const double *a2, unsigned n, double c1, double c2, int withB, double *b, double *B, double *sd)
{
	double sa = 0, sc = 0, saa = 0, sac = 0, r = 0;
	unsigned m = 2 * n;
	for (unsigned i = 0; i < m; i++) {
		double a = i < n ? a1[i] : a2[i - n], c = i < n ? c1 : c2;
		sa += a; sc += c; saa += a * a; sac += a * c;
	}
	*B = 0;
	if (withB) {
		double d = m * saa - sa * sa;
		*b = d != 0 ? (m * sac - sa * sc) / d : 0;
		*B = (sc - *b * sa) / m;
	} else *b = saa != 0 ? sac / saa : 0;
	for (unsigned i = 0; i < m; i++) {
		double e = (i < n ? c1 : c2) - (*b * (i < n ? a1[i] : a2[i - n]) + *B);
		r += e * e;
	}
	*sd = m > (unsigned)(1 + withB) ? sqrt(r / (m - 1 - withB)) : 0;
}

void CalcCalibFactorMVrb(const double *a1, const double *a2, unsigned n, double c1, double c2, double *b, double *sd)
{
	double B;
	fit(a1, a2, n, c1, c2, 0, b, &B, sd);
}

void CalcCalibFactorMVrbLS(const double *a1, const double *a2, unsigned n, double c1, double c2, double *b, double *B, double *sd)
{
	fit(a1, a2, n, c1, c2, 1, b, B, sd);
}
