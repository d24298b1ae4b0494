using System.Collections.Generic;
using System.Linq;

namespace SumTimes.Storage
{
    public partial class Problem
    {
        /// <summary>
        /// Each grid is laid out as Game.grid reads it: a node at even row and even column (0 for
        /// a node that the player fills, else a clue), an edge hint between two neighbouring nodes
        /// (0 for none, d for a difference of d, -k for one number k times the other), 0 in the
        /// walls. Each problem has exactly one solution.
        /// </summary>
        static Problem()
        {
            list = new List<Problem>
            {
                new Problem(1, new int[,] { {  2,  0,  0 }, {  0,  0, -4 }, {  0,  2,  0 } }),
                new Problem(2, new int[,] { {  2,  0,  0 }, {  2,  0,  0 }, {  0, -4,  0 } }),
                new Problem(3, new int[,] { {  0,  1,  0 }, {  0,  0,  1 }, {  0,  0,  4 } }),
                new Problem(4, new int[,] { {  0, -2,  0 }, { -3,  0,  0 }, {  3,  0,  0 } }),
                new Problem(5, new int[,] { {  0,  0,  0,  5,  0 }, {  0,  0,  1,  0,  0 }, {  0, -2,  0,  0,  0 }, { -4,  0,  0,  0,  2 }, {  0,  0,  0, -3,  0 } }),
                new Problem(6, new int[,] { {  0,  0,  0, -2,  0 }, {  3,  0,  8,  0,  2 }, {  0,  6,  0,  0,  0 }, {  0,  0,  2,  0,  0 }, {  0,  2,  0,  0,  0 } }),
                new Problem(7, new int[,] { {  0,  0,  0,  0,  0 }, {  2,  0,  4,  0,  0 }, {  0,  1,  0,  0,  0 }, {  1,  0, -6,  0,  2 }, {  0,  0,  0,  4,  0 } }),
                new Problem(8, new int[,] { {  0,  5,  0,  0,  0 }, {  1,  0,  0,  0,  1 }, {  0,  0,  0,  4,  0 }, {  3,  0,  0,  0,  0 }, {  0,  5,  0, -3,  0 } }),
                new Problem(9, new int[,] { {  0,  0,  0,  3,  0 }, {  0,  0,  2,  0,  0 }, {  0,  0,  6,  0,  0 }, {  2,  0,  0,  0, -9 }, {  0,  5,  0,  1,  0 } }),
                new Problem(10, new int[,] { {  0,  0,  0,  3,  0 }, {  0,  0,  4,  0,  0 }, {  7,  0,  0,  0,  0 }, {  0,  0, -5,  0,  5 }, {  0, -4,  0, -3,  0 } }),
                new Problem(11, new int[,] { {  3,  2,  0,  0,  0 }, {  5,  0,  0,  0,  6 }, {  0,  2,  0,  1,  0 }, {  0,  0, -3,  0,  0 }, {  0,  0,  0,  2,  0 } }),
                new Problem(12, new int[,] { {  0,  4,  0,  5,  0 }, {  0,  0,  0,  0,  0 }, {  0,  7,  2, -2,  0 }, {  0,  0,  3,  0,  0 }, {  0,  4,  0,  0,  0 } }),
                new Problem(13, new int[,] { {  0,  0,  0,  3,  5 }, {  8,  0,  0,  0,  0 }, {  0, -7,  0,  3,  0 }, {  1,  0,  0,  0,  0 }, {  0,  1,  0,  0,  0 } }),
                new Problem(14, new int[,] { {  0,  0,  0,  0,  0 }, { -3,  0,  2,  0,  0 }, {  0, -2,  0,  5,  0 }, { -6,  0,  0,  0,  0 }, {  0,  1,  0,  0,  8 } }),
                new Problem(15, new int[,] { {  6,  0,  0,  2,  0 }, {  0,  0,  3,  0,  0 }, {  0,  0,  0,  0,  0 }, {  0,  0, -8,  0,  6 }, {  0,  1,  0, -9,  0 } }),
                new Problem(16, new int[,] { {  0, -6,  0,  0,  0 }, {  0,  0,  1,  0,  1 }, {  0,  0,  0,  0,  0 }, {  0,  0,  0,  0,  6 }, {  0,  1,  0,  3,  2 } })
            };
        }

        public static int MinProblemId
        {
            get { return list.Min(p => p.id); }
        }

        public static int MaxProblemId
        {
            get { return list.Max(p => p.id); }
        }

        public static Problem Get(int id)
        {
            return list.First(p => p.id == id);
        }

        public int MaxRow
        {
            get { return grid.GetLength(0); }
        }

        public int MaxColumn
        {
            get { return grid.GetLength(1); }
        }

        /// <summary>
        /// The numbers 1..N, N being the number of nodes: 9 for a 5x5 grid.
        /// </summary>
        public List<int> CandidateNumbers
        {
            get { return Enumerable.Range(1, (MaxRow + 1) / 2 * ((MaxColumn + 1) / 2)).ToList(); }
        }
    }
}
