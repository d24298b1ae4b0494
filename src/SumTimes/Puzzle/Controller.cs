/*
 * Switches the screen between the problem list and the puzzle view, with its header, by turning
 * those GameObjects on and off. Start also leaves full-screen mode.
 */
using UnityEngine;
using SumTimes.Puzzle.ViewModel;
using SumTimes.App;

namespace SumTimes.Puzzle {
    public class Controller : MonoBehaviour {
        public PuzzlePanel puzzlePanel;
        public GameObject rulePanel;
        public ListPanel listPanel;
        public GameObject header;

        void Start() {
            Screen.fullScreen = false;
        }

        private void CloseListPanel() {
            listPanel.gameObject.SetActive (false);
            header.SetActive (true);
            puzzlePanel.gameObject.SetActive (true);
        }

        /// <summary>
        /// The header is hidden along with the puzzle panel, so the list shows on its own.
        /// </summary>
        private void ShowListPanel() {
            puzzlePanel.gameObject.SetActive (false);
            header.SetActive (false);
            listPanel.gameObject.SetActive (true);
        }
    }
}
