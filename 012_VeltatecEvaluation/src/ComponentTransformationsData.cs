/*
 * Holds shared per-component lookup tables keyed by lowercase, underscore-separated names: molar
 * masses, summation coefficients, a four-column factor table, a wide per-component row table and a
 * small density map. MolarMass and SummationCoeff are built from the Gost3136921 default constant
 * table, whose idx Evaluation.FromGost3137172020Name turns into a key; the other tables are
 * literal. Static initializers run in textual order, which is why Gost3136921Table sits above the
 * two dictionaries that read it; placing it below them would leave it null while they are built.
 * Every field is public, static and mutable, so a change made by one caller is seen by all others.
 */
using Veltatec.Evaluation.CalcLib3136921;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltatec.Evaluation
{
    /// <summary>
    /// Being static, the class runs its field initializers once, on first use of any member. If
    /// building any table throws, for instance on a duplicate key, the type initializer fails and
    /// every later access raises TypeInitializationException instead of an ordinary lookup error.
    /// Indexer lookups throw KeyNotFoundException for a name a table lacks, and the default string
    /// comparer is ordinal and case-sensitive, so keys must match exactly, such as "n_butane" and
    /// not "N-Butane". TryGetValue or ContainsKey avoids the throw. OrganicallyBoundChlorine values
    /// all lie between 0 and 1.
    /// </summary>
    public static class ComponentTransformationsData
    {
        //  Процент связанного хлора в органических растворителях по стандарту NFPA30 (Chlorine Content of Organic Solvents, Anal. Chem.  1985  57  3, 763-764,  https://doi.org/10.1021/ac00281a054)
        public static Dictionary<string, double> OrganicallyBoundChlorine = new Dictionary<string, double>
        {
             { "dichloromethane", 0.833 }    // ClCH2Cl                                мольная доля связанного хлора
            ,{ "chloroform", 0.891 }         // CCl3H                                     мольная доля связанного хлора
            ,{ "carbon_tetrachloride", 0.922 }   // CCl4                                  мольная доля связанного хлора
            ,{ "trichloroethylene", 0.81 }   // CCl2CHCl                                  мольная доля связанного хлора
            ,{ "tetrachloroethylene", 0.855 } // CCl2CCl2                                 мольная доля связанного хлора
            ,{ "1,2_dichloroethane", 0.717 } //Cl-CH2-CH2-Cl                             мольная доля связанного хлора
            ,{ "1,1,1,2_tetrachloroethane", 0.845 }      //CCl3CHCl2                     мольная доля связанного хлора
            ,{ "1,1,2,2_tetrachloroethane", 0.845 }      //CCl2HCCl2H                    мольная доля связанного хлора
            ,{ "pentachloroethane", 0.877 }  //CCl2HCH2Cl3                               мольная доля связанного хлора
            ,{ "hexachloroethane", 0.899 }   //C2Cl5H3                                   мольная доля связанного хлора
            ,{ "benzyl_chloride", 0.281 }    //C7H7Cl https://ru.wikipedia.org/wiki/C7H7Cl мольная доля связанного хлора

        };

        //Массовая доля связанного хлора Wc:
        //Wc = Xc * Cm,
        //где Xc — мольная доля связанного хлора в соединении;
        //Cm — массовая доля хлора в соединении.

        public static Gost3136921Tabl_t[] Gost3136921Table = CalcLib3136921.CalcLib3136921.GetDefaultConstTable3136921();
        /// <summary>
        /// Each table row becomes a name/mass pair, then fixed extra pairs are appended and the
        /// whole sequence is turned into a dictionary. Concat and the array need identical
        /// anonymous types, so every added entry must keep Name before MM, as a string and a
        /// double; writing MM = 74 instead of 74.0 would not compile. c5plus and c7plus copy the
        /// masses the table gives n_pentane and n_heptane, so both names have to come out of the
        /// name mapping. ToDictionary throws on a repeated or null name, so no literal entry may
        /// reuse a name the table already produces.
        /// </summary>
        public static Dictionary<string, double> MolarMass = Gost3136921Table.Select(x => new { Name = Evaluation.FromGost3137172020Name(x.idx), MM = x.mm }).
                Concat(new[] {
                    new { Name = "c5plus", MM = Array.Find(Gost3136921Table, x => Evaluation.FromGost3137172020Name(x.idx) == "n_pentane").mm },
                    new { Name = "c7plus", MM = Array.Find(Gost3136921Table, x => Evaluation.FromGost3137172020Name(x.idx) == "n_heptane").mm }, // расчёт по справочнику - вычисляемая характеристика - в некоторых записях значения могут не соответствовать справочным данным
                    new { Name = "tert_butanol", MM = 74.123 },
                    new { Name = "2_ethyl_1_butene" , MM = 84.159 },    //C6H12     https://chemicalbook.com/CAS/EN/760-21-4
                    new { Name = "3_methyl_1_pentene" , MM = 84.159 },  //C6H12     https://ru.wikipedia.org/wiki/3-метилпентен-1
                    new { Name = "2_ethyl_3_methyl_1_pentene" , MM = 112.0 },   //C8H16 по формуле вычисляется 112.2  https://webbook.nist.gov/cgi/cbook.cgi?ID=78-70-6&Units=SI
                    new { Name = "2_ethyl_1_hexene" , MM = 112.21 },    //C8H16     https://webbook.nist.gov/cgi/cbook.cgi?ID=C817056&Units=SI&Mask=1EFF#Spec
                    new { Name = "propionaldehyde" , MM = 58.08 },      //C3H6O     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C3H6O&NoIon=on&cTP=on&Units=SI&cMS=on
                    new { Name = "isobutylaldehyde" , MM = 72.11 },     //C4H8O     https://webbook.nist.gov/cgi/cbook.cgi?ID=C78842&Mask=200#Mass-Spec
                    new { Name = "butylaldehyde" , MM = 72.11 },        //C4H8O     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C4H8O&NoIon=on&cTP=on&Units=SI
                    new { Name = "isovaleraldehyde" , MM = 86.13 },     //C5H10O   ~    https://webbook.nist.gov/cgi/cbook.cgi?ID=C590863&Mask=200#Mass-Spec
                    new { Name = "valeraldehyde" , MM = 86.13 },        //C5H10O    https://webbook.nist.gov/cgi/cbook.cgi?Formula=C5H10O&NoIon=on&cTP=on&Units=SI
                    new { Name = "aceton" , MM = 58.08 },               //C3H6O     https://webbook.nist.gov/cgi/cbook.cgi?ID=C67641&Mask=200#Mass-Spec
                    new { Name = "2_butanone" , MM = 72.107 },          //C4H8O     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C4H8O&NoIon=on&cTP=on&Units=SI
                    new { Name = "dimethylether" , MM = 46.07 },        //C2H6O     https://chemicalbook.com/CAS/EN/115-10-6
                    new { Name = "diethylether" , MM = 74.12 },         //C4H10O    https://chemicalbook.com/CAS/EN/60-29-7
                    new { Name = "mtbe" , MM = 88.15 },                 //C5H12O~   https://www.druginfosys.com/Drugs/144-methyl-tert-butyl-ether-structure-cas-no-1634-04-4.aspx#200
                    new { Name = "etbe" , MM = 102.18 },                //C6H14O    https://chemicalbook.com/CAS/EN/637-92-3
                    new { Name = "diispropylether" , MM = 102.18 },     //C6H14O    https://webbook.nist.gov/cgi/cbook.cgi?ID=C108203&Mask=200
                    new { Name = "dipropylether" , MM = 102.18 },       //C6H14O    https://webbook.nist.gov/cgi/cbook.cgi?ID=C111436&Units=SI
                    new { Name = "tame" , MM = 102.17 },                //C5H14O ~  https://webbook.nist.gov/cgi/cbook.cgi?ID=C994058&Mask=200#Mass-Spec
                    new { Name = "propanol" , MM = 60.1 },              //C3H8O     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C3H8O&NoIon=on&cTP=on&Units=SI
                    new { Name = "allylalcohol" , MM = 58.08 },         //C3H6O     https://webbook.nist.gov/cgi/cbook.cgi?ID=C107186&Mask=200#Mass-Spec
                    new { Name = "sec_butanol" , MM = 74.12 },          //C4H10O    https://webbook.nist.gov/cgi/cbook.cgi?Formula=C4H10O&NoIon=on&cTP=on&Units=SI
                    new { Name = "n_butanol" , MM = 74.12 },            //C4H10O     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C4H10O&NoIon=on&cTP=on&Units=SI
                    new { Name = "dimethyl_sulfide" , MM = 62.136 },    //(CH3)2S   https://webbook.nist.gov/cgi/cbook.cgi?ID=C75183&Mask=200#Mass-Spec
                    new { Name = "ethyl_mercaptan" , MM = 62.134 },     //C2H6S     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C2H6S&NoIon=on&cTP=on&Units=SI
                    new { Name = "propyl_mercaptan" , MM = 76.157 },    //C3H8S     https://webbook.nist.gov/cgi/cbook.cgi?Formula=C3H8S&NoIon=on&cTP=on&Units=SI
                    new { Name = "isopropyl_mercaptan" , MM = 76.157 }, //C3H8S     https://webbook.nist.gov/cgi/cbook.cgi?ID=C75332&Mask=200#Mass-Spec
                    new { Name = "sec_butyl_mercaptan" , MM = 90.19 },  //C4H10S    https://webbook.nist.gov/cgi/cbook.cgi?ID=513-53-1&Mask=200#Mass-Spec
                    new { Name = "tert_butyl_mercaptan" , MM = 90.19 }, //C4H10S    https://webbook.nist.gov/cgi/cbook.cgi?ID=C75665&Mask=200#Mass-Spec
                    new { Name = "isobutyl_mercaptan" , MM = 90.19 },   //C4H10S    https://webbook.nist.gov/cgi/cbook.cgi?ID=C513440&Mask=200#Mass-Spec
                    new { Name = "butyl_mercaptan" , MM = 90.19 },      //C4H10S    https://webbook.nist.gov/cgi/cbook.cgi?ID=C109795&Mask=200#Mass-Spec
                }).
                ToDictionary(
                    t => t.Name,
                    t => t.MM
                );

        /// <summary>
        /// Maps each table row's mapped name to its sf array, under the same duplicate and null key
        /// rules as MolarMass. Only table rows appear here, so names appended only to MolarMass,
        /// such as c5plus, tert_butanol, the ethers or the mercaptans, have no entry, and indexing
        /// them throws KeyNotFoundException. Code that reads a component from both this dictionary
        /// and MolarMass has to check both for the name before using either value. Nothing here
        /// fixes the length of the arrays, so a caller indexing them relies on what the table
        /// supplies.
        /// </summary>
        public static Dictionary<string, double[]> SummationCoeff = Gost3136921Table.
                ToDictionary(
                    x => Evaluation.FromGost3137172020Name(x.idx),
                    x => x.sf
                );

        /// <summary>
        /// Every row holds exactly four values, so a column index shared across components is valid
        /// only from 0 to 3, and any added row needs four values in the same column order. The
        /// values stay close to 1, ranging from 0.93000 for water to 1.00061 for hydrogen in the
        /// first column. The key set differs from Gost28656TableA1: hydrogen, water and the inert
        /// gases appear only here, while the butenes, pentanes and aromatics appear only there. A
        /// name that is valid in one table therefore cannot be assumed valid in the other.
        /// </summary>
        public static Dictionary<string, double[]> ZTableDG1 = new Dictionary<string, double[]>{
                {  "methane", new double[] { 0.99762, 0.99802, 0.99804, 0.99814} },
                {  "ethane", new double[] { 0.99001, 0.99153, 0.99158, 0.99197} },
                {  "propane", new double[] { 0.97870, 0.98210, 0.98221, 0.98306} },
                {  "n_butane", new double[] { 0.95949, 0.96650, 0.96672, 0.96845} },
                {  "iso_butane", new double[] { 0.96428, 0.97030, 0.97049, 0.97199} },
                {  "ethylene", new double[] { 0.99247, 0.99361, 0.99365, 0.99394} },
                {  "propylene", new double[] { 0.98094, 0.98395, 0.98405, 0.98481} },
                {  "hydrogen", new double[] { 1.00061, 1.00060, 1.00060, 1.00059} },
                {  "water", new double[] { 0.93000, 0.94500, 0.94600, 0.95200} },                
                {  "hydrogen_sulphide", new double[] { 0.98989, 0.99148, 0.99153, 0.99193} },
                {  "ammonia", new double[] { 0.98486, 0.98789, 0.98799, 0.98871} },
                {  "carbon_monoxide", new double[] { 0.99934, 0.99953, 0.99954, 0.99959} },
                {  "helium", new double[] { 1.00054, 1.00051, 1.00051, 1.00050} },
                {  "neon", new double[] { 1.00050, 1.00049, 1.00049, 1.00048} },
                {  "argon", new double[] { 0.99904, 0.99924, 0.99924, 0.99930} },
                {  "nitrogen", new double[] { 0.99955, 0.99971, 0.99972, 0.99976} },
                {  "oxygen", new double[] { 0.99900, 0.99921, 0.99922, 0.99927} },
                {  "carbon_dioxide", new double[] { 0.99325, 0.99434, 0.99438, 0.99466} },
                {  "sulphur_dioxide", new double[] { 0.97509, 0.98024, 0.98040, 0.98161} },
        };

        /// <summary>
        /// Rows are read by component name and a shared column position. The methane, ethane,
        /// ethylene and xylene rows each hold 21 values, and any row that is added or edited must
        /// keep that count and column order; otherwise an index that is valid for one component
        /// runs past another component's end. Along those rows the values fall from left to right,
        /// for example methane goes from 343.80 down to 253.60. Keys here use the same spelling as
        /// MolarMass, such as "iso_butane" and "1_3_butadiene".
        /// </summary>
        public static Dictionary<string, double[]> Gost28656TableA1 = new Dictionary<string, double[]>
        {
            {  "methane", new double[] { 343.80, 338.90, 333.90, 328.90, 323.90, 319.00, 314.10, 309.40, 304.70, 299.90, 295.40, 291.80, 286.30, 281.90,  277.60,  273.30,  269.00, 264.30, 260.80,  256.80, 253.60 } },                     // метан           
            {  "ethane", new double[] { 496.10, 488.80, 481.00, 473.10, 464.90, 456.30, 447.30, 437.80, 427.50, 416.60, 404.80, 391.80, 377.50, 361.10,  342.10,  319.70,  291.90, 262.30, 226.30,  184.10, 134.50 } },                     // этан
            {  "propane" , new double[] { 590.90, 585.20, 579.40, 573.70, 567.70, 561.60, 555.50, 549.30, 542.90, 536.40, 529.70, 522.80, 515.80, 508.60,  501.10,  493.40,  485.50, 477.50, 468.90,  460.40, 451.30 } },                    // пропан
            {  "propylene" , new double[] { 611.40, 605.20, 598.90, 592.60, 586.30, 579.90, 573.50, 566.70, 559.90, 552.70, 545.70, 538.00, 530.60, 522.70,  514.80,  506.40,  498.10, 489.20, 480.40,  471.00, 461.70 } },                    // пропилен
            {  "iso_butane" , new double[] { 635.20, 630.00, 624.70, 619.50, 614.10, 608.70, 603.30, 597.80, 592.30, 586.70, 581.00, 575.30, 569.40, 563.40,  557.30,  551.10,  544.80, 538.50, 531.80,  525.20, 518.20 } },                     // изобутан
            {  "n_butane" , new double[] { 651.10, 646.40, 641.50, 636.70, 631.70, 626.80, 621.80, 616.60, 611.50, 606.60, 601.00, 595.70, 590.20, 584.60,  578.90,  573.20,  567.30, 561.30, 555.20,  549.00, 542.60 } },                    // н-бутан
            {  "1_butene" , new double[] { 673.20, 668.00, 662.70, 657.30, 651.90, 646.40, 640.90, 635.30, 629.70, 624.00, 618.20, 612.40, 606.50, 600.50,  594.50,  588.40,  582.30, 576.00, 569.80,  563.40, 557.10 } },                    // 1-бутен
            {  "iso_butene" , new double[] { 673.30, 667.80, 662.40, 657.00, 651.50, 646.20, 640.50, 635.00, 629.40, 623.70, 618.00, 612.20, 606.50, 600.60,  594.70,  588.60,  582.60, 576.40, 570.30,  564.00, 557.80 } },                    // изобутен
            {  "trans_2_butene" , new double[] { 681.40, 676.00, 670.50, 665.00, 659.60, 654.20, 648.70, 643.20, 637.80, 632.40, 626.90, 621.40, 616.00, 610.60,  605.10,  599.60,  594.20, 588.80, 583.30,  577.80, 572.40 } },                    // транс-2-бутен
            {  "cis_2_butene" , new double[] { 699.40, 694.00, 688.50, 683.00, 677.60, 672.20, 666.70, 661.20, 655.80, 650.40, 644.90, 639.40, 634.00, 628.60,  623.10,  617.60,  612.20, 606.80, 601.30,  595.80, 590.40 } },                    // цис-2-бутен
            {  "1_3_butadiene" , new double[] { 701.40, 696.00, 690.50, 685.00, 679.40, 673.80, 668.30, 662.60, 656.80, 651.00, 645.20, 639.20, 633.30, 627.20,  621.10,  614.80,  608.40, 601.80, 595.30,  588.50, 581.70 } },       // бутадиен
            {  "neopentane" , new double[] { 661.40, 656.70, 652.00, 647.20, 642.40, 637.50, 632.60, 627.70, 622.80, 617.90, 613.00, 608.00, 603.00, 598.00,  592.90,  587.80,  582.60, 577.80, 573.10,  567.70, 562.30 } },                    // неопентан
            {  "isopentane" , new double[] { 686.80, 682.10, 677.40, 672.70, 668.00, 663.20, 658.50, 653.70, 648.90, 644.00, 639.20, 634.30, 629.40, 624.50,  619.60,  614.60,  609.70, 604.70, 599.70,  594.60, 589.50 } },                    // изопентан
            {  "n_pentane" , new double[] { 691.50, 687.00, 682.50, 678.00, 673.40, 668.80, 664.30, 659.60, 655.00, 650.20, 645.50, 640.80, 636.00, 631.10,  626.20,  621.30,  616.30, 611.20, 606.20,  601.00, 595.90 } },                    // н-пентан
            {  "1_pentene" , new double[] { 707.70, 703.20, 698.80, 694.20, 689.60, 684.90, 680.20, 675.40, 670.60, 665.70, 660.80, 655.80, 650.80, 645.60,  640.50,  635.30,  630.00, 624.60, 619.30,  613.80, 608.40 } },                    // 1-пентен
            {  "cyclopentane" , new double[] { 813.00, 808.20, 803.40, 798.60, 793.80, 789.00, 784.20, 779.40, 774.50, 769.60, 764.80, 760.00, 755.10, 750.20,  745.40,  740.40,  735.60, 730.70, 725.80,  720.90, 716.00 } },                    // циклопентан
            {  "2_2_dimethylbutane" , new double[] { 709.40, 705.20, 701.10, 697.00, 692.80, 688.60, 684.40, 680.20, 675.90, 672.60, 667.20, 662.70, 658.20, 653.70,  649.20,  644.60,  640.00, 635.30, 630.60,  625.80, 621.10 } },                    // 2,2-dimethylbutane
            {  "2_3_dimethylbutane" , new double[] { 721.70, 717.60, 713.40, 709.20, 705.10, 700.90, 696.70, 692.40, 688.20, 683.80, 679.50, 675.00, 670.60, 666.10,  661.60,  657.00,  652.50, 647.80, 643.20,  638.50, 633.80 } },                    // 2,3-dimethylbutane
            {  "2_methylpentane" , new double[] { 713.00, 708.80, 704.70, 700.60, 696.40, 692.20, 688.00, 683.80, 679.50, 675.20, 670.90, 666.40, 662.00, 657.60,  653.20,  648.60,  644.10, 639.50, 634.90,  630.20, 625.50 } },                    // 2-methylpentane
            {  "3_methylpentane" , new double[] { 724.40, 720.20, 716.10, 712.00, 707.80, 703.60, 699.40, 695.20, 690.90, 686.60, 682.20, 677.80, 673.30, 668.80,  664.30,  659.80,  655.20, 650.60, 645.90,  641.20, 636.40 } },                    // 3-methylpentane
            {  "n_hexane" , new double[] { 719.90, 715.70, 711.50, 707.30, 703.10, 698.80, 694.60, 690.30, 686.00, 681.60, 677.20, 672.80, 668.40, 663.90,  659.40,  654.80,  650.20, 645.60, 640.90,  636.20, 631.50 } },                    // н-гексан
            {  "methylcyclopentane" , new double[] { 813.70, 809.00, 804.40, 799.80, 795.10, 790.40, 785.80, 781.20, 776.50, 771.80, 767.20, 762.60, 757.90, 753.40,  748.60,  743.90,  739.30, 734.60, 730.00,  725.40, 720.70 } },                    // метилциклопентан
            {  "cyclohexane" , new double[] { 843.80, 839.20, 834.50, 829.80, 825.20, 820.50, 815.90, 811.20, 806.60, 802.00, 797.30, 792.60, 788.00, 783.30,  778.60,  773.90,  769.20, 764.40, 759.60,  754.40, 749.90 } },                    // циклогексан
            {  "benzene" , new double[] { 951.70, 946.60, 941.40, 936.20, 931.10, 926.00, 920.80, 915.60, 910.40, 905.20, 900.00, 894.80, 889.60, 884.30,  879.00,  873.70,  868.40, 863.00, 857.60,  852.20, 846.80 } },                    // бензол
            {  "toluene" , new double[] { 931.80, 927.20, 922.50, 917.80, 913.20, 908.60, 903.90, 899.30, 894.70, 890.10, 885.50, 880.80, 876.20, 871.60,  866.90,  862.30,  857.60, 853.00, 848.30,  843.60, 838.80 } },                    // толуол
           {  "n_heptane" , new double[] { 741.50, 737.50, 733.50, 729.40, 725.40, 721.30, 717.20, 713.10, 709.00, 704.80, 700.70, 696.50, 692.30, 688.00,  683.80,  679.50,  675.20, 670.80, 666.40,  662.00, 657.60 } },                    // н-гептан
            {  "methylcyclohexane" , new double[] { 830.10, 825.80, 821.50, 817.20, 812.90, 808.60, 804.20, 799.80, 795.50, 791.20, 786.80, 782.40, 778.10, 773.80,  769.40,  765.00,  760.60, 756.20, 751.80,  747.40, 743.00 } },                    // метилциклогексан
            {  "ethylcyclopentane" , new double[] { 825.70, 821.60, 817.40, 813.20, 809.00, 804.80, 800.50, 796.8, 792.00, 787.80, 783.50, 779.20, 775.00, 770.80,  766.50,  762.20,  757.80, 753.40, 749.10,  744.70, 740.30 } },                    // ЭтЦПент
            {  "n_octane" , new double[] { 758.10, 754.20, 750.40, 746.50, 742.60, 738.60, 734.70, 730.70, 726.70, 722.80, 718.80, 714.80, 710.70, 706.60,  702.60,  698.40,  694.30, 690.2, 686.00,   681.80, 677.60 } },                    // н-октан
            {  "ethylbenzene" , new double[] { 928.80, 924.60, 920.10, 915.80, 911.30, 906.80, 902.40, 898.00, 893.50, 889.00, 884.60, 880.20, 875.70, 871.40,  867.00,  862.60,  858.30, 853.8, 849.40,   844.90, 840.40 } },                    // этилбензол
            {  "p_xylene" , new double[] { 920.90, 916.60, 912.50, 908.20, 904.00, 899.70, 895.4, 891.10, 886.8, 882.50, 878.20, 873.90, 869.60, 865.30,   861.00,  856.70,  852.50, 848.00, 843.70,   839.30, 834.90 } },                   // пара_ксилол
            {  "m_xylene" , new double[] { 922.70, 918.50, 914.50, 910.40, 906.20, 902.00, 897.80, 893.60, 889.40, 885.20, 881.00, 876.80, 872.60, 868.40,   864.20,  859.9,   855.6,   851.3,  847.00,   842.7,  838.40 } },                   // мета_ксилол
            {  "o_xylene" , new double[] { 938.70, 934.60, 930.50, 926.40, 922.20, 918.00, 913.80, 909.60, 905.40, 901.20, 897.00, 892.80, 888.60, 884.40,   880.20,  876,  871.9,  867.60,  863.40,   859.10, 854.80 } },                   // орто_ксилол
            {  "ethylene", new double[] { 496.10, 488.80, 481.00, 473.10, 464.90, 456.30, 447.30, 437.80, 427.50, 416.60, 404.80, 391.80, 377.50, 361.10, 342.10, 319.70, 291.90, 262.30, 226.30, 184.10, 134.50 } },
        };
        
        /// <summary>
        /// Holds only two entries, so a lookup for any other component throws KeyNotFoundException,
        /// and a caller wanting a fallback must test with ContainsKey or TryGetValue first. Both
        /// values equal index 18, the nineteenth value, of the same component's row in
        /// Gost28656TableA1. For benzene that row runs from 951.70 at index 0 down to 857.60 at
        /// index 18, and for isopentane from 686.80 down to 599.70. The two tables therefore stay
        /// equal only if both cells are edited together.
        /// </summary>
        public static Dictionary<string, double> Density = new Dictionary<string, double>
        {
            { "benzene", 857.6 },            // C6H6 бензол по аналогии с толуолом   https://www.chemeo.com/cid/49-632-6/benzene
            { "isopentane", 599.7 },         // C5H12 изо-пентан по аналогии с пентаном   https://webbook.nist.gov/cgi/cbook.cgi?ID=C78784&Mask=4
        };
    }
}
