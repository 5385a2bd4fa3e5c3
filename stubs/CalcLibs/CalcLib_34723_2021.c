/* Stand-in for the maker's CalcLib_34723_2021.dll (GOST 34723-2021 calibration) in its plainest form:
   response coefficients K = C / A per run, relative spreads of K and of the areas against a stand-in
   limit (10 % below 1, 7 % below 10, 5 % above), power-law segments A = e * C^n between mixtures for a
   non-linear detector, and a message for every failed check. Results live until the next RunCalc. */
#include <float.h>
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define NP 3
#define NM 4
#define NC 64
#define MIN (-DBL_MAX)

typedef struct { const char *name; double t0, dt; int arraySize; double *dataArray; } tNullChrm;
typedef struct { const char *name, *intName; double conc, edgMinC, U; } mixComp;
typedef struct { const char *name; int qtyComps; mixComp *compsList; } tGradMix;
typedef struct { const char *name, *intName; double area, height; } tChrmPeak;
typedef struct { const char *name; int isGrad; double pressure, temp; int qtyPeaks; tChrmPeak *peaksList; tGradMix *gradMix; } tChrm;
typedef struct { int qtySymAfterDot, enPressCorrect, enTempCorrect, isNonLinearDetector; double noise; } tCalcSettings;
typedef struct { tChrm *chrm; tChrmPeak *origPeak; double correctArrea, q; } tResPeak;
typedef struct { tGradMix *mix; int mix_isOK; tChrm *mixChrmsList[NP]; } tResMix;
typedef struct { tResMix *mix; mixComp *mixComp; int qtyGradPeaks; tResPeak *gradPeaks[NP];
	double gradConc_U0, avH, sumH, noiseTo_H; int noise_isOK; double avA, sumA, minA, maxA, Ra, Ra_norm; int Ra_ok; } tMixData;
typedef struct { tMixData *mix_1, *mix_2; double coef_n, coef_e, lg_coef_e; int Ra_ok; } tDataGradSgment;
typedef struct { mixComp *comp; tGradMix *mix; double U, R; int R_ok; } tCtrlMixData;
typedef struct { const char *name, *intName; double MM; int qtyAnPeaks; tResPeak *anPeaks[NP]; int qtyMix; tMixData *mixData[NM];
	double K[NP], sumK, minK, maxK, avK, Rk, Rk_norm; int Rk_ok, qtyGradSegment; tDataGradSgment *gradSegments[NM]; int Ra_ok;
	double avH, sumH; int H_isOK; double C[NP], sumC, minC, maxC, avC, Rc, U0c, Rc_norm; int Rc_ok;
	double Uc, CS, C_edgMin, C_gm3, C_ppm; tCtrlMixData *ctrlMix; tResPeak *ctrlPeak; double ctrlC, ctrl_R, ctrl_U0; int ctrl_R_ok; } tResComp;
typedef struct { tChrm *chrm; tGradMix *mix; tChrmPeak *peak; tResComp *comp; } tMsgObject;
typedef struct { int msgID, msgType, m_isActive, qtyObjects; tMsgObject *objects; } tSysMSG;

/* IdCalcMsg values */
enum { ErrInputDataLow = 4, ErrLowQtyNonLinearMix = 6, WrngLowQtyGradMixChrms = 12, ErrCheck_K = 20, ErrCheck_A = 21 };

static void **arena;
static tResComp comps[NC];
static tSysMSG msgs[8];
static int ncomps, nmsgs;

static void *get(size_t n)
{
	void **p = calloc(1, sizeof(void *) + n);
	*p = arena; arena = p;
	return p + 1;
}

static void add(int id, tGradMix *g, tResComp *r)
{
	int i = 0;
	while (i < nmsgs && msgs[i].msgID != id) i++;
	if (i == 8) return;
	if (i == nmsgs) msgs[nmsgs++] = (tSysMSG){ id, 2, 1, 0, get(NC * sizeof(tMsgObject)) };
	if ((g || r) && msgs[i].qtyObjects < NC) msgs[i].objects[msgs[i].qtyObjects++] = (tMsgObject){ 0, g, 0, r };
}

static double limit(double c) { return c < 1 ? 10 : c < 10 ? 7 : 5; }

static void stat(const double *v, int n, double *sum, double *min, double *max, double *av)
{
	*sum = 0; *min = *max = v[0];
	for (int i = 0; i < n; i++) { *sum += v[i]; if (v[i] < *min) *min = v[i]; if (v[i] > *max) *max = v[i]; }
	*av = *sum / n;
}

static tResComp *comp(mixComp *c)
{
	int i = 0;
	if (!c->name) return 0;
	while (i < ncomps && strcmp(comps[i].name, c->name)) i++;
	if (i == NC) return 0;
	if (i == ncomps) {
		tResComp *r = comps + ncomps++;
		r->name = c->name; r->intName = c->intName;
		r->MM = r->Uc = r->CS = r->C_edgMin = r->C_gm3 = r->C_ppm = r->ctrlC = r->ctrl_R = r->ctrl_U0 = MIN;
		r->sumK = r->minK = r->maxK = r->avK = r->Rk = r->Rk_norm = MIN;
		r->sumC = r->minC = r->maxC = r->avC = r->Rc = r->U0c = r->Rc_norm = MIN;
		for (int j = 0; j < NP; j++) r->K[j] = r->C[j] = MIN;
	}
	return comps + i;
}

static void segments(tResComp *r)
{
	tMixData *o[NM];
	memcpy(o, r->mixData, sizeof o);
	for (int i = 1; i < r->qtyMix; i++)
		for (int j = i; j > 0 && o[j]->mixComp->conc > o[j - 1]->mixComp->conc; j--) { tMixData *t = o[j]; o[j] = o[j - 1]; o[j - 1] = t; }
	for (int i = 0; i + 1 < r->qtyMix; i++) {
		tMixData *a = o[i], *b = o[i + 1];
		double c1 = a->mixComp->conc, c2 = b->mixComp->conc;
		if (c2 <= 0 || c1 == c2 || a->avA <= 0 || b->avA <= 0) continue;
		tDataGradSgment *g = get(sizeof *g);
		g->mix_1 = a; g->mix_2 = b;
		g->coef_n = log10(a->avA / b->avA) / log10(c1 / c2);
		g->lg_coef_e = log10(a->avA) - g->coef_n * log10(c1);
		g->coef_e = pow(10, g->lg_coef_e);
		g->Ra_ok = a->Ra_ok && b->Ra_ok;
		r->gradSegments[r->qtyGradSegment++] = g;
	}
}

int RunCalc(tChrm *ch, int n, tNullChrm *nc, tCalcSettings *s)
{
	tResMix *rm[NM];
	int nmix = 0, ngrad = 0, cnt[NM] = { 0 };
	double noise = s->noise;
	while (arena) { void **p = *arena; free(arena); arena = p; }
	memset(comps, 0, sizeof comps); memset(msgs, 0, sizeof msgs);
	ncomps = nmsgs = 0;
	if (nc && nc->arraySize > 1) {
		double sum, mn, mx, av, q = 0;
		stat(nc->dataArray, nc->arraySize, &sum, &mn, &mx, &av);
		for (int i = 0; i < nc->arraySize; i++) q += (nc->dataArray[i] - av) * (nc->dataArray[i] - av);
		noise = sqrt(q / (nc->arraySize - 1));
	}
	for (int i = 0; i < n; i++) {
		int m = 0;
		if (!ch[i].isGrad || !ch[i].gradMix) continue;
		ngrad++;
		while (m < nmix && rm[m]->mix != ch[i].gradMix) m++;
		if (m == NM) continue;
		if (m == nmix) { nmix++; rm[m] = get(sizeof(tResMix)); rm[m]->mix = ch[i].gradMix; rm[m]->mix_isOK = 1; }
		if (cnt[m] < NP) rm[m]->mixChrmsList[cnt[m]] = ch + i;
		cnt[m]++;
	}
	if (!ngrad) add(ErrInputDataLow, 0, 0);
	if (s->isNonLinearDetector && nmix < 2) add(ErrLowQtyNonLinearMix, 0, 0);
	for (int m = 0; m < nmix; m++) {
		tGradMix *g = rm[m]->mix;
		if (cnt[m] < NP) add(WrngLowQtyGradMixChrms, g, 0);
		for (int i = 0; i < g->qtyComps; i++) {
			mixComp *c = g->compsList + i;
			tResComp *r = comp(c);
			tMixData *d;
			double a[NP], h[NP], mn, mx;
			int q = 0;
			if (!r || r->qtyMix == NM) continue;
			d = get(sizeof *d);
			for (int j = 0; j < NP && rm[m]->mixChrmsList[j]; j++) {
				tChrm *k = rm[m]->mixChrmsList[j];
				for (int p = 0; p < k->qtyPeaks; p++) {
					tChrmPeak *pk = k->peaksList + p;
					if (!pk->name || strcmp(pk->name, c->name)) continue;
					a[q] = pk->area; h[q] = pk->height;
					if (s->enPressCorrect && k->pressure > 0) a[q] *= 101.325 / k->pressure;
					if (s->enTempCorrect) a[q] *= (273.15 + k->temp) / 293.15;
					d->gradPeaks[q] = get(sizeof(tResPeak));
					*d->gradPeaks[q] = (tResPeak){ k, pk, a[q], a[q] != 0 ? c->conc / a[q] : MIN };
					q++;
					break;
				}
			}
			if (!q) continue;
			d->mix = rm[m]; d->mixComp = c; d->qtyGradPeaks = q; d->gradConc_U0 = c->U;
			stat(a, q, &d->sumA, &d->minA, &d->maxA, &d->avA);
			d->Ra = d->avA != 0 ? 100 * (d->maxA - d->minA) / d->avA : MIN;
			d->Ra_norm = limit(c->conc);
			d->Ra_ok = d->Ra != MIN && d->Ra <= d->Ra_norm;
			stat(h, q, &d->sumH, &mn, &mx, &d->avH);
			d->noiseTo_H = d->avH > 0 ? noise / d->avH : MIN;
			d->noise_isOK = d->avH > 5 * noise;
			r->mixData[r->qtyMix++] = d;
		}
	}
	for (int i = 0; i < ncomps; i++) {
		tResComp *r = comps + i;
		tMixData *d = r->mixData[0];
		double k[NP];
		int nk = 0, nh = 0;
		if (!r->qtyMix) continue;
		for (int j = 0; j < d->qtyGradPeaks; j++) if ((r->K[j] = d->gradPeaks[j]->q) != MIN) k[nk++] = r->K[j];
		if (nk) {
			stat(k, nk, &r->sumK, &r->minK, &r->maxK, &r->avK);
			r->Rk = r->avK != 0 ? 100 * (r->maxK - r->minK) / r->avK : MIN;
			r->Rk_norm = limit(d->mixComp->conc);
			r->Rk_ok = r->Rk != MIN && r->Rk <= r->Rk_norm;
		}
		r->Ra_ok = 1; r->sumH = 0;
		for (int m = 0; m < r->qtyMix; m++) {
			r->Ra_ok &= r->mixData[m]->Ra_ok; r->sumH += r->mixData[m]->sumH; nh += r->mixData[m]->qtyGradPeaks;
		}
		r->avH = r->sumH / nh;
		r->H_isOK = r->avH > 3 * noise;
		if (s->isNonLinearDetector) {
			segments(r);
			if (!r->Ra_ok) add(ErrCheck_A, 0, r);
		} else if (!r->Rk_ok) add(ErrCheck_K, 0, r);
	}
	return nmsgs;
}

tResComp *GetResComps(int *n) { *n = ncomps; return comps; }
tSysMSG *GetMessages(int *n) { *n = nmsgs; return msgs; }
