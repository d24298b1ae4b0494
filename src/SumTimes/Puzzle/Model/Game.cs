/*
 * Holds the state of one puzzle as a grid of Entity cells built from a Problem. Cells at even row
 * and even column are number nodes, mixed-parity cells are edges carrying hints, and odd/odd cells
 * are walls. LoadProblem must be called before any other member, because they all read the problem
 * or the grid. SetNumber edits nodes, and IsCompleted checks every neighbouring node pair against
 * its edge hint and that the numbers 1..N each appear once.
 */
using System.Collections.Generic;
using SumTimes.Storage;

namespace SumTimes.Puzzle.Model {
	public class Game {
		public Entity[,] grid;
		private Problem problem;

		public Game() {
		}
		public int MaxRow {
			get {
				return problem.MaxRow;
			}
		}

		public int MaxColumn {
			get {
				return problem.MaxColumn;
			}
		}

		public List<int> CandidateNumbers {
			get {
				return problem.CandidateNumbers;
			}
		}

		public bool IsUsed(int number) {
			// Steps of 2 visit only node cells.
			for(int r = 0; r < MaxRow; r += 2) {
				for(int c = 0; c < MaxColumn; c += 2) {
					if (grid[r, c].Number == number) {
						return true;
					}
				}
			}
			return false;
		}

		public int ProblemId {
			get {
				return problem.id;
			}
		}

		public void LoadProblem(Problem problem) {
			this.problem = problem;
            grid = new Entity[problem.MaxRow, problem.MaxColumn];
            for (int r = 0; r < problem.MaxRow; r++)
            {
                for (int c = 0; c < problem.MaxColumn; c++)
                {
					if (r % 2 == 0 && c % 2 == 0) {
						// A 0 in the problem marks a node the player fills; any other value is a
						// given number.
						Entity.State state = (problem.grid[r, c] == 0) ? Entity.State.DynamicNode : Entity.State.StaticNode;
						grid[r, c] = new Entity(state, problem.grid[r, c]);
					}
					else if (r % 2 == 0 && c % 2 == 1) {
						grid[r, c] = new Entity(Entity.State.StaticHorizontalEdge, problem.grid[r, c]);
					}
					else if (r % 2 == 1 && c % 2 == 0) {
						grid[r, c] = new Entity(Entity.State.StaticVerticalEdge, problem.grid[r, c]);
					}
					else {
						grid[r, c] = new Entity(Entity.State.Wall, problem.grid[r, c]);
					}
					
				}
			}
		}

		public void SetNumber(int r, int c, int number) {
            // Placing the number a node already holds clears it to 0. Writes to given nodes are
            // ignored by the Entity setter.
            grid[r, c].Number = (GetNumber(r, c) == number) ? 0 : number;
		}

		public int GetNumber(int r, int c) {
			return grid[r, c].Number;
		}

        /// <summary>
        /// hint is the edge's value: a negative value means product -hint, a positive value means
        /// difference hint, and zero means no constraint. An empty node never satisfies a link.
        /// </summary>
        public bool IsLinkSatisfied(int a, int b, int hint)
        {
            if (a == 0 || b == 0) { return false; }
            // After the swap a is the larger. For a negative hint the test is that a divides
            // evenly by b with quotient -hint, e.g. 2 and 6 with hint -3 pass, since 6 / 2 = 3.
            if (a < b) { var t = a; a = b; b = t; }
            if (hint < 0) { return 0 < b && a % b == 0 && a / b == -hint; }
            if (0 < hint) { return a - b == hint; }
            return true;
        }

        public bool IsCompleted()
        {
            long used = 0;
            for (int r = 0; r < MaxRow; r += 2)
            {
                for (int c = 0; c < MaxColumn; c += 2)
                {
                    // Checks the node two rows down against the edge between them at r + 1. The
                    // check at c + 1 below does the same for the node two columns right.
                    if (r + 2 < MaxRow && !IsLinkSatisfied(grid[r, c].Number, grid[r + 2, c].Number, grid[r + 1, c].Number))
                    {
                        return false;
                    }
                    if (c + 2 < MaxColumn && !IsLinkSatisfied(grid[r, c].Number, grid[r, c + 2].Number, grid[r, c + 1].Number))
                    {
                        return false;
                    }
                    // Number n sets bit n-1. The mask keeps the shift within 0..63, so an empty
                    // node (0) sets bit 63. A duplicate sets a bit already set, which leaves some
                    // lower bit empty and fails the final test.
                    used |= (1L << ((grid[r,c].Number - 1) & 0x3F));
                }
            }
            // Example: MaxRow 5 gives (5+1)/2 = 3 node rows.
            var nodeRows = (MaxRow + 1) / 2;
            var nodeColumns = (MaxColumn + 1) / 2;
            // Completion requires exactly bits 0 through nodeRows*nodeColumns-1 to be set, meaning
            // the numbers 1..N each appear once. With 9 nodes, used must equal 511.
            return used + 1 == (1L << (nodeRows * nodeColumns));
        }
	}
}
