/*
 * Keeps puzzle progress in PlayerPrefs: the current problem id, which defaults to 1, a separate
 * key for each solved problem, and a running count of solved problems. The next and previous ids
 * are found by scanning Problem.list for the nearest id on each side, so gaps in the numbering are
 * skipped.
 */
using UnityEngine;
using SumTimes.Storage;

namespace SumTimes.App {
	public class Preferences : MonoBehaviour {
		private static string currentProblemIdKey = "current-problem-id-key";
		private static string completedProblemIdKey = "completed-problem-id-key";
		/// <summary>
		/// Sentinel of 1048576 for "no larger id found"; ids are assumed to stay below it.
		/// </summary>
		private static int INF = 1 << 20;
		private static string numCompletedKey = "num-completed";

		public static int CurrentProblemId {
			get {
                return PlayerPrefs.GetInt(currentProblemIdKey, 1);
			}
			set {
				PlayerPrefs.SetInt(currentProblemIdKey, value);
			}
		}

		/// <summary>
		/// Example: with ids {1, 2, 5} and current 2 this gives 5; with current 5 nothing is
		/// larger, so it returns 5 itself.
		/// </summary>
		public static int NextProblemId {
			get {
				int minId = INF;
				foreach (Problem problem in Problem.list) {
					if (CurrentProblemId < problem.id) {
                        minId = Mathf.Min(minId, problem.id);
					}
				}
				return minId == INF ? CurrentProblemId : minId;
			}
		}

		public static int PrevProblemId {
			get {
				int maxId = -1;
				foreach (Problem problem in Problem.list) {
					if (CurrentProblemId > problem.id) {
                        maxId = Mathf.Max(maxId, problem.id);
					}
				}
				return maxId == -1 ? CurrentProblemId : maxId;
			}
		}

		private static string CompletedKey(int problemId) {
			return completedProblemIdKey + "-" + problemId.ToString();
		}

		/// <summary>
		/// Only the key's presence counts; the stored value is never read.
		/// </summary>
		public static bool IsCompleted(int problemId) {
			return PlayerPrefs.HasKey (CompletedKey(problemId));
		}

		public static void Complete(int problemId) {
			// Checked before the key is written, so solving the same problem again does not raise
			// the count a second time.
			if (!IsCompleted(problemId)) {
				NumCompleted++;
			}
			PlayerPrefs.SetInt (CompletedKey(problemId), 1);
		}

		public static int NumCompleted {
			get {
				return PlayerPrefs.GetInt(numCompletedKey, 0);
			}
			set {
				PlayerPrefs.SetInt(numCompletedKey, value);
			}
		}
	}
}
