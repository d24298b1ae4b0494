/*
 * Holds an id and an integer grid, plus one static list shared by every Problem.
 */
using System.Collections.Generic;

namespace SumTimes.Storage
{
    public partial class Problem
    {
        public readonly int id;
        public readonly int[,] grid;
        public static List<Problem> list;

        public Problem(int id, int[,] grid)
        {
            this.id = id;
            // The array reference is stored uncopied; readonly fixes the field, not the grid's
            // cells.
            this.grid = grid;
        }
    }
}
