/*
 * Shows problems as pages of 15 buttons in a 5 by 3 layout. The buttons are made once in Start,
 * and Render relabels and recolours them whenever the page changes. The starting page is the one
 * holding the current problem. Clicking a button saves its id as the current problem and loads the
 * Puzzle scene. The previous and next handlers change the page only while it still contains valid
 * ids.
 */
using UnityEngine;
using SumTimes.Storage;
using SumTimes.App;

namespace SumTimes.Puzzle.ViewModel {
    public class ListPanel : MonoBehaviour {
        static int maxRows = 5, maxColumns = 3;
        private int page;

        private GameObject[] problemButtons;

        void Start() {
            // Example: current id 17 gives (17-1)/15 = 1, the second page.
            page = (Preferences.CurrentProblemId - 1) / (maxRows * maxColumns);
            GameObject problemButtonPrefab = Resources.Load("Prefabs/ProblemButton") as GameObject;
            problemButtons = new GameObject[maxRows * maxColumns];
            for (int i = 0; i < problemButtons.Length; i++)
            {
                GameObject problemButton = Instantiate(problemButtonPrefab) as GameObject;
                problemButton.transform.parent = transform;
                problemButton.transform.localScale = Vector3.one;
                int row = i / maxColumns;
                int col = i % maxColumns;
                // Columns land at x = -150, 0 and 150. Rows run from y = 170 at the top to -70 at
                // the bottom.
                problemButton.transform.localPosition = new Vector3((col - maxColumns / 2) * 150, 50 + (maxRows / 2 - row) * 60, 0);
                problemButton.GetComponent<UIButtonMessage>().target = gameObject;
                // A click calls ShowProblem on this panel with the clicked button as argument.
                problemButton.GetComponent<UIButtonMessage>().functionName = "ShowProblem";
                problemButtons[i] = problemButton;
            }
            Render();
        }

        private void Render()
        {
            int currentProblemId = Preferences.CurrentProblemId;
            for (int i = 0; i < problemButtons.Length; i++)
            {
                GameObject problemButton = problemButtons[i];
                // Example: page 1, slot 0 gives id 16.
                int problemId = page * (maxRows * maxColumns) + i + 1;
                problemButton.transform.FindChild("Label").GetComponent<UILabel>().text = problemId.ToString();
                var color = (Preferences.IsCompleted(problemId)) ? Color.green : Color.white;
                // Red for the current problem wins over green for a solved one.
                if (problemId == currentProblemId) { color = Color.red; }
                problemButton.transform.FindChild("Background").GetComponent<UISprite>().color = color;
                // Slots whose id falls outside MinProblemId..MaxProblemId are hidden, so a last
                // page may show fewer buttons.
                problemButton.SetActive(!(problemId < Problem.MinProblemId || Problem.MaxProblemId < problemId));
            }
        }

        private void ShowProblem(GameObject target)
        {
            // The label text is the only link from a button back to its problem id.
            Preferences.CurrentProblemId = int.Parse(target.transform.FindChild("Label").GetComponent<UILabel>().text);
            Application.LoadLevel ("Puzzle");
        }

        private void ShowPrevProblems() {
            Debug.Log("Show Prev Problems");
            // Steps back only if the previous page's first id is still at least MinProblemId;
            // otherwise the page stays and is just redrawn.
            if (Problem.MinProblemId <= (page - 1) * (maxRows * maxColumns) + 1) {
                page--;
            }
            Render();
        }

        private void ShowNextProblems() {
            Debug.Log("Show Next Problems");
            // Steps forward only if the next page's first id is at most MaxProblemId.
            if ((page + 1) * (maxRows * maxColumns) + 1 <= Problem.MaxProblemId) {
                page++;
            }
            Render();
        }

        private void ShowMoreGames() {
            string url = "https://play.google.com/store/apps/developer?id=M.Garvanix";
            Debug.Log(url);
            Application.OpenURL(url);
        }
    }
}
