/*
 * Reads three config tables lazily on first use and caches their rows: item tiles with their show
 * style, flop-card rewards with weights and a hack flag, and settings per play day. A flop reward
 * is a weighted roll, in which CalcReward walks the rows in file order and sums rates until the
 * roll falls under the running total. An Asdt row gives a day's fixed flop reward ids and the
 * token rate that PlayerInfoMgr reads.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Qarth;

namespace SydaTia.Game
{
    public class TDItemScratch
    {
        public int id;
        public int showStyle;
        public string img_Banner;
    }

    /// <summary>Config/ItemScratch: the tiles that the item areas draw from.</summary>
    public static class TDItemScratchTable
    {
        private static List<TDItemScratch> s_Rows;

        /// <summary>
        /// A cell that is not an integer makes int.Parse throw; s_Rows then stays null, so the next
        /// access reads the table again.
        /// </summary>
        private static List<TDItemScratch> rows => s_Rows ??= TDTableReader.Read("ItemScratch").Select(r => new TDItemScratch
        {
            id = int.Parse(r["id"]),
            showStyle = int.Parse(r["showStyle"]),
            img_Banner = r["img_Banner"],
        }).ToList();

        /// <summary>
        /// Gives null for an id with no row, and the first row in file order when ids repeat.
        /// </summary>
        public static TDItemScratch GetData(int id) => rows.Find(r => r.id == id);

        /// <summary>A new list each call: callers remove from it.</summary>
        public static List<int> GetListItemIdByStyle(int showStyle)
        {
            // With rows (id 1, style 2), (id 5, style 2) and (id 7, style 3), style 2 gives [1, 5]
            // in file order.
            return rows.Where(r => r.showStyle == showStyle).Select(r => r.id).ToList();
        }
    }

    public class TDFlop
    {
        public int id;
        public int type;            // 0 cash, 1 tokens
        public float num;
        public string icon;
        public int rate;
        public int hack;
    }

    /// <summary>Config/Flop: the card rewards and their odds.</summary>
    public static class TDFlopTable
    {
        private static List<TDFlop> s_Rows;
        private static Dictionary<int, TDFlop> s_DictNormal;
        private static Dictionary<int, TDFlop> s_DictHack;

        private static List<TDFlop> rows => s_Rows ??= TDTableReader.Read("Flop").Select(r => new TDFlop
        {
            id = int.Parse(r["id"]),
            type = int.Parse(r["type"]),
            num = float.Parse(r["num"], CultureInfo.InvariantCulture),
            icon = r["icon"],
            rate = int.Parse(r["rate"]),
            hack = int.Parse(r["hack"]),
        }).ToList();

        // The rows of each hack flag, keyed 0..n-1.
        public static Dictionary<int, TDFlop> dictNormal => s_DictNormal ??= ByHack(0);
        /// <summary>
        /// With hack flags 0, 1, 0 in file order, dictNormal is {0: first row, 1: third row} and
        /// dictHack is {0: second row}; rows with any other flag land in neither.
        /// </summary>
        public static Dictionary<int, TDFlop> dictHack => s_DictHack ??= ByHack(1);

        private static Dictionary<int, TDFlop> ByHack(int hack)
        {
            // The index is taken after the filter, so keys run densely from 0 within each flag.
            return rows.Where(r => r.hack == hack).Select((r, i) => (r, i)).ToDictionary(p => p.i, p => p.r);
        }

        public static TDFlop GetData(int id) => rows.Find(r => r.id == id);

        /// <summary>
        /// Counts every row of both hack flags, matching the rows that CalcReward walks.
        /// </summary>
        public static int SumRate() => rows.Sum(r => r.rate);

        /// <summary>The id whose running rate passes roll, for a roll in 0..SumRate()-1.</summary>
        public static int CalcReward(int roll)
        {
            // With rates 50, 30 and 20, a roll of 0..49 gives the first id, 50..79 the second and
            // 80..99 the third; a negative roll gives the first id, and a rate-0 row is never
            // picked.
            int sum = 0;
            foreach (var row in rows)
            {
                sum += row.rate;
                if (roll < sum) return row.id;
            }
            // Reached for a roll of SumRate() or more, or for an empty table.
            return 0;
        }
    }

    public class TDAsdt
    {
        public int day;
        public int[] flopReward;    // flop ids of the day's 1st, 2nd... flop game
        public float tokenRate;

        public int GetFlopRewardByCount(int count)
        {
            // count is 1-based: with flopReward [3, 5], count 1 gives 3 and count 2 gives 5, while
            // 0, a negative count or 3 gives 0.
            return count >= 1 && count <= flopReward.Length ? flopReward[count - 1] : 0;
        }
    }

    /// <summary>Config/Asdt: rows by play day.</summary>
    public static class TDAsdtTable
    {
        private static List<TDAsdt> s_Rows;

        private static List<TDAsdt> rows => s_Rows ??= TDTableReader.Read("Asdt").Select(r => new TDAsdt
        {
            day = int.Parse(r["day"]),
            flopReward = r["flopReward"].Split(';', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(),
            tokenRate = float.Parse(r["tokenRate"], CultureInfo.InvariantCulture),
        }).ToList();

        /// <summary>
        /// Gives null for a play day with no row, which GetTokenRate turns into a rate of 1.
        /// </summary>
        public static TDAsdt GetData(int day) => rows.Find(r => r.day == day);
    }
}
