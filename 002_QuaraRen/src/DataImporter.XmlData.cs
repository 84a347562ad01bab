/*
 * Seeds the database with starting rows through the partial DataImporter class, using two
 * independent methods. Each method opens its own default context, queues new entities, and commits
 * them with one SaveChanges call before the context is disposed. InitializeProjects inserts two
 * companies that carry nothing but a fresh, empty address each. AddPressureRatings builds two
 * 121-entry tables of integer factors keyed by step. It feeds them through a local lambda that
 * creates one named MaterialGroup per option key and one linked PressureRating per table entry.
 * Neither method reads existing rows, so each run adds its rows again.
 */
using System;
using System.Collections.Generic;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using System.IO;
using QuaraRen.Data;

namespace QuaraRen
{
    public partial class DataImporter
    {
        #region Import XML Data

        /// <summary>
        /// Initializes the projects.
        /// </summary>
        public void InitializeProjects()
        {
            // The context lives only inside this using block and is disposed once SaveChanges
            // returns, so the companies added here are tracked only by this context.
            using (var context = Database.NewDefaultContext())
            {
                // Each company starts with no values and an empty address.
                Company newEntity = new Company();
                // The company gets an Address object before it is added, so it never enters the
                // context with a null address.
                Address adress = new Address();
                newEntity.Address = adress;
                context.Companies.Add(newEntity);

                // The second company is built with the same steps as the first, with a fresh
                // address, so the two companies do not share one address object.
                newEntity = new Company();
                adress = new Address();
                newEntity.Address = adress;
                context.Companies.Add(newEntity);

                // Both companies are written by this one call. The Add calls above only queue them
                // in the context, so an exception before this line inserts nothing.
                context.SaveChanges();

            }
        }

        #endregion
        #region Import XML Data

        /// <summary>
        /// Adds the pressure ratings.
        /// </summary>
        public void AddPressureRatings()
        {
            // A separate context from InitializeProjects, so this method does not depend on that
            // one having run first.
            using (var context = Database.NewDefaultContext())
            {
                // The lambda takes the context as a parameter instead of capturing it, and it only
                // queues entities; nothing reaches the database until SaveChanges at the end of
                // the method. Each call adds a new group even if a group with the same name was
                // queued before.
                Action<VelbevoEntities, string, Dictionary<int, int>> addOption = (ctx, op, values) =>
                {
                    MaterialGroup materialGroup = new MaterialGroup();
                    // This decimal constructor takes the low, middle and high 32-bit parts, the
                    // sign and the scale, so 125 with scale 2 gives 1.25. Every group created here
                    // gets GroupNo 1.25, and only Name tells the groups apart.
                    materialGroup.GroupNo = new decimal(125, 0, 0, false, 2);
                    materialGroup.Name = op;
                    // Add returns the entity it was given. The ratings below point to it through
                    // their MaterialGroup property, so the link between rating and group is set
                    // through the object and does not rely on a key value being known yet.
                    MaterialGroup mg = ctx.MaterialGroups.Add(materialGroup);

                    // Each pair becomes one PressureRating row: the key is the temperature step and
                    // the value is the stored factor. With 121 steps per table, each call adds 121
                    // ratings for one group.
                    foreach (KeyValuePair<int,int> pair in values)
                    {
                        // A new PressureRating is built on each pass. When the same table is
                        // passed for two groups, each group therefore gets its own 121 rows rather
                        // than sharing them.
                        ctx.PressureRatings.Add(new PressureRating
                        {
                            Temperature = pair.Key,
                            Rating = pair.Value,
                            MaterialGroup = mg
                        });
                    }
                   
                };

                // Factors are whole numbers on a scale where 1000000 is step 0. For example,
                // 895710 at step 1 is about 0.8957 of the step 0 value. The values fall as the
                // step rises.
                Dictionary<int,int> Threaded = new Dictionary<int,int>
                {
                    {0,   1000000},
                    {1,    895710},
                    {2,    799110},
                    {3,    716770},
                    {4,    645580},
                    {5,    584480},
                    {6,    531410},
                    {7,    484710},
                    {8,    464510},
                    {9,    445500},
                    {10,   407540},
                    {11,   373210},
                    {12,   337150},
                    {13,   324510},
                    {14,   298060},
                    {15,   272740},
                    {16,   248530},
                    {17,   225470},
                    {18,   203380},
                    {19,   184690},
                    {20,   182140},
                    {21,   167780},
                    {22,   154430},
                    {23,   142060},
                    {24,   130600},
                    {25,   120030},
                    {26,   110310},
                    {27,   101420},
                    {28,    93290},
                    {29,    85880},
                    {30,    79130},
                    {31,    73050},
                    {32,    67500},
                    {33,    62490},
                    {34,    57930},
                    {35,    53790},
                    {36,    50040},
                    {37,    46420},
                    {38,    43180},
                    {39,    40220},
                    {40,    37510},
                    {41,    35040},
                    {42,    32760},
                    {43,    30650},
                    {44,    28710},
                    {45,    26910},
                    {46,    25230},
                    {47,    23710},
                    {48,    22280},
                    {49,    20960},
                    {50,    19800},
                    {51,    18640},
                    {52,    17570},
                    {53,    16600},
                    {54,    15670},
                    {55,    14780},
                    {56,    13960},
                    {57,    13190},
                    {58,    12490},
                    {59,    11820},
                    {60,    11210},
                    {61,    10620},
                    {62,    10080},
                    {63,     9550},
                    {64,     9070},
                    {65,     8610},
                    {66,     8170},
                    {67,     7760},
                    {68,     7380},
                    {69,     7020},
                    {70,     6670},
                    {71,     6340},
                    {72,     6040},
                    {73,     5750},
                    {74,     5470},
                    {75,     5210},
                    {76,     4970},
                    {77,     4730},
                    {78,     4510},
                    {79,     4300},
                    {80,     4100},
                    {81,     3910},
                    {82,     3740},
                    {83,     3570},
                    {84,     3410},
                    {85,     3260},
                    {86,     3120},
                    {87,     2980},
                    {88,     2850},
                    {89,     2730},
                    {90,     2610},
                    {91,     2500},
                    {92,     2390},
                    {93,     2290},
                    {94,     2190},
                    {95,     2100},
                    {96,     2010},
                    {97,     1920},
                    {98,     1840},
                    {99,     1760},
                    {100,    1690},
                    {101,    1610},
                    {102,    1550},
                    {103,    1480},
                    {104,    1420},
                    {105,    1360},
                    {106,    1300},
                    {107,    1250},
                    {108,    1200},
                    {109,    1150},
                    {110,    1100},
                    {111,    1060},
                    {112,    1010},
                    {113,     970},
                    {114,     930},
                    {115,     885},
                    {116,     850},
                    {117,     815},
                    {118,     781},
                    {119,     749},
                    {120,     717}
                };
                // Uses the same 121 steps and the same step 0 value as Threaded but falls more
                // slowly at first. For example, step 10 holds 770770 here against 407540 in
                // Threaded, and step 120 holds 7300 against 717.
                Dictionary<int, int> ThreadLess = new Dictionary<int, int>
                {
                    {0, 1000000},
                    {1, 999993},
                    {2, 999900},
                    {3, 995500},
                    {4, 978700},
                    {5, 948700},
                    {6, 907200},
                    {7, 855300},
                    {8, 833500},
                    {9, 811900},
                    {10, 770770},
                    {11, 716100},
                    {12, 651200},
                    {13, 624000},
                    {14, 566900},
                    {15, 513100},
                    {16, 462900},
                    {17, 416900},
                    {18, 374800},
                    {19, 336100},
                    {20, 327700},
                    {21, 302300},
                    {22, 280400},
                    {23, 258200},
                    {24, 240600},
                    {25, 222100},
                    {26, 205200},
                    {27, 189900},
                    {28, 175900},
                    {29, 163000},
                    {30, 151400},
                    {31, 140600},
                    {32, 131000},
                    {33, 122100},
                    {34, 113900},
                    {35, 106500},
                    {36, 99700},
                    {37, 93500},
                    {38, 87800},
                    {39, 82800},
                    {40, 78200},
                    {41, 74100},
                    {42, 70200},
                    {43, 66600},
                    {44, 63200},
                    {45, 60200},
                    {46, 57200},
                    {47, 54400},
                    {48, 51800},
                    {49, 49400},
                    {50, 47200},
                    {51, 45000},
                    {52, 43100},
                    {53, 41300},
                    {54, 39600},
                    {55, 37800},
                    {56, 36200},
                    {57, 34800},
                    {58, 33500},
                    {59, 32200},
                    {60, 31000},
                    {61, 29900},
                    {62, 28800},
                    {63, 27800},
                    {64, 26900},
                    {65, 26000},
                    {66, 25100},
                    {67, 24300},
                    {68, 23500},
                    {69, 22800},
                    {70, 22100},
                    {71, 21400},
                    {72, 20800},
                    {73, 20200},
                    {74, 19640},
                    {75, 19100},
                    {76, 18560},
                    {77, 18070},
                    {78, 17590},
                    {79, 17130},
                    {80, 16690},
                    {81, 16260},
                    {82, 15850},
                    {83, 15460},
                    {84, 15080},
                    {85, 14700},
                    {86, 14360},
                    {87, 14020},
                    {88, 13700},
                    {89, 13390},
                    {90, 13080},
                    {91, 12830},
                    {92, 12490},
                    {93, 12210},
                    {94, 11940},
                    {95, 11680},
                    {96, 11430},
                    {97, 11180},
                    {98, 10940},
                    {99, 10710},
                    {100, 10480},
                    {101, 10260},
                    {102, 10050},
                    {103, 9840},
                    {104, 9640},
                    {105, 9450},
                    {106, 9270},
                    {107, 9090},
                    {108, 8930},
                    {109, 8760},
                    {110, 8600},
                    {111, 8450},
                    {112, 8300},
                    {113, 8130},
                    {114, 8030},
                    {115, 7900},
                    {116, 7750},
                    {117, 7660},
                    {118, 7530},
                    {119, 7400},
                    {120, 7300}
                };

                // Four groups are added: the two threaded option keys share the Threaded table and
                // the two threadless keys share ThreadLess. That gives 4 groups and 4 × 121 = 484
                // ratings. Each group's name is whatever GetKey returns for its option.
                addOption(context, Warehouse.DataAccess.MelveVoOptions.ThreadedRoutings.GetKey(), Threaded);
                // The lambda only reads the dictionary it is given, so handing the same table to a
                // second call gives that call the same 121 pairs.
                addOption(context, Warehouse.DataAccess.MelveVoOptions.ThreadedFlangeRoutings.GetKey(), Threaded);
                addOption(context, Warehouse.DataAccess.MelveVoOptions.ThreadlessRoutings.GetKey(), ThreadLess);
                addOption(context, Warehouse.DataAccess.MelveVoOptions.ThreadlessFlangeRoutings.GetKey(), ThreadLess);

                // One call writes all 488 queued entities, the 4 groups and their 484 ratings.
                // SaveChanges returns the number of entries it wrote, and that count is kept in
                // inserted.
                Int32 inserted = context.SaveChanges();
            }
        }

        #endregion
    }
}
