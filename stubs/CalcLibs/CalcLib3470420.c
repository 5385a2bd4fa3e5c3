/* Stand-in for the maker's CalcLib3470420.dll (GOST 34704-2020, methane number): the plainest
   composition correlation, MON = 137.78 xCH4 + 29.948 xC2H6 - 18.193 xC3H8 - 167.062 xC4+ + 181.233 xCO2
   + 26.994 xN2 (mole fractions) and MN = 1.445 MON - 103.42. */
#include <string.h>

typedef struct { const char *idx; double x; } Fraction_t;
typedef struct { double cm, m; } MetanNumber_t;

static const char *names[] = { "methane", "ethane", "propane", "carbon_dioxide", "nitrogen",
	"iso_butane", "n_butane", "neopentane", "isopentane", "n_pentane", "n_hexane", "c6plus" };
static const double k[] = { 137.78, 29.948, -18.193, 181.233, 26.994, -167.062 };

/* x in %; normalize: to their sum instead of 100 */
int Calc3470420(const Fraction_t *f, unsigned n, MetanNumber_t *r, int normalize)
{
	double s = 0, mon = 0;
	for (unsigned i = 0; i < n; i++) s += f[i].x;
	if (!normalize) s = 100;
	for (unsigned i = 0; i < n; i++)
		for (unsigned j = 0; j < sizeof names / sizeof names[0]; j++)
			if (f[i].idx && !strcmp(f[i].idx, names[j])) mon += k[j < 5 ? j : 5] * f[i].x / s;
	r->cm = mon;
	r->m = 1.445 * mon - 103.42;
	return 0;
}
