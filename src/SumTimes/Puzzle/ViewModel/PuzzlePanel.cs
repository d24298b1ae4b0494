/*
 * Builds the puzzle view for Preferences.CurrentProblemId: it loads the problem into a Game,
 * creates node buttons, hint labels for edges, and a bank of candidate-number buttons. A number is
 * picked in SelectNumber and then placed either by tapping a node (SetNumber) or by dragging the
 * button, which FixedUpdate moves, and letting go near a node (ReleaseNumber). selectedNumber and
 * the dragged button are the state these handlers share. After every placement the game is checked
 * for completion, which plays the sound and records the solve. Render then redraws node labels
 * from the Game and hides candidates already used.
 */
using UnityEngine;
using System.Collections.Generic;
using SumTimes.App;
using SumTimes.Puzzle.Model;
using SumTimes.Storage;

namespace SumTimes.Puzzle.ViewModel {
    public class PuzzlePanel : MonoBehaviour {
        public GameObject rulePanel; 
        public UILabel problemNumberLabel;
        public UILabel completedLabel;
        public Controller controller;

        /// <summary>
        /// 0 means nothing is selected; every placement resets it to 0.
        /// </summary>
        private int selectedNumber;
        /// <summary>
        /// Indexed like Game.grid. Walls and zero-hint edges stay null, and only node cells are
        /// read after setup.
        /// </summary>
        private GameObject[,] grid;
        private GameObject[] candidateNumbers;
        private AudioSource audioSource;
        private GameObject targetSelectNumberButton;
        /// <summary>
        /// The dragged button's original local position, restored on release.
        /// </summary>
        private Vector3 targetSelectNumberButtonPosition;
        private Game game = new Game();
        private Vector3 previousMousePosition;

        void Start() {
            Initialize();
        }

        void FixedUpdate()
        {
            // Moves the button by the pointer's change since the last step, so it keeps its offset
            // from the pointer instead of jumping to it.
            if (targetSelectNumberButton != null)
            {
                var movedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                targetSelectNumberButton.transform.position += movedPosition - previousMousePosition;
                previousMousePosition = movedPosition;
            }
        }

        private void Initialize()
        {
            audioSource = GetComponent<AudioSource>();
            selectedNumber = 0;

            // The rules are shown automatically until at least one problem has been solved.
            if (Preferences.NumCompleted == 0)
            {
                ShowRulePanel();
            }
            Debug.Log("You solved " + Preferences.NumCompleted.ToString() + " problems.");

            // Clears the previous puzzle so Initialize can run again from ShowNextProblem and
            // Reload.
            foreach (Transform t in transform)
            {
                Destroy(t.gameObject);
            }

            GameObject verticalEdgePrefab = Resources.Load("Prefabs/VerticalEdge") as GameObject;
            GameObject horizontalEdgePrefab = Resources.Load("Prefabs/HorizontalEdge") as GameObject;
            GameObject nodePrefab = Resources.Load("Prefabs/Node") as GameObject;
            var problem = Problem.Get(Preferences.CurrentProblemId);
            game.LoadProblem(problem);
            problemNumberLabel.text = "No." + problem.id.ToString();

            grid = new GameObject[game.MaxRow, game.MaxColumn];
            // Spacing between cells, e.g. 300 / 5 = 60 for MaxRow 5, capped at 100 for small
            // grids.
            var size = Mathf.Min(100, 300 / problem.MaxRow);
            for (int r = 0; r < problem.MaxRow; r++)
            {
                for (int c = 0; c < problem.MaxColumn; c++)
                {
                    if (r % 2 == 0 && c % 2 == 0)
                    {
                        GameObject node = Instantiate(nodePrefab) as GameObject;
                        node.transform.parent = transform;
                        // Shrinks nodes for larger grids, e.g. MaxRow 5 gives 0.8, and any MaxRow
                        // up to 4 gives 1.
                        node.transform.localScale = 4.0f / Mathf.Max(4, problem.MaxRow) * Vector3.one;
                        node.transform.localPosition = ToPosition(r, c, problem.MaxRow, problem.MaxColumn, size);
                        node.transform.FindChild("Label").GetComponent<UILabel>().text = ToNumberText(problem.grid[r, c]);
                        node.GetComponent<UIButtonMessage>().functionName = "SetNumber";
                        node.GetComponent<UIButtonMessage>().target = gameObject;
                        grid[r, c] = node;
                    }
                    else if (r % 2 == 0 && c % 2 == 1)
                    {
                        // Edges with hint 0 impose no constraint and get no object.
                        if (problem.grid[r, c] != 0)
                        {
                            GameObject edge = Instantiate(verticalEdgePrefab) as GameObject;
                            edge.transform.parent = transform;
                            edge.transform.localScale = Vector3.one;
                            edge.transform.localPosition = ToPosition(r, c, problem.MaxRow, problem.MaxColumn, size);
                            edge.transform.FindChild("Label").GetComponent<UILabel>().text = ToHintText(problem.grid[r, c]);
                            grid[r, c] = edge;
                        }
                    }
                    else if (r % 2 == 1 && c % 2 == 0)
                    {
                        if (problem.grid[r, c] != 0)
                        {
                            GameObject edge = Instantiate(horizontalEdgePrefab) as GameObject;
                            edge.transform.parent = transform;
                            edge.transform.localScale = Vector3.one;
                            edge.transform.localPosition = ToPosition(r, c, problem.MaxRow, problem.MaxColumn, size);
                            edge.transform.FindChild("Label").GetComponent<UILabel>().text = ToHintText(problem.grid[r, c]);
                            grid[r, c] = edge;
                        }
                    }
                }
            }
            // Candidates must exist before Render, because Render recolours and hides them.
            CreateSelectableNumbers(problem);
            Render();
        }

        private void Render() {
            for (int r = 0; r < game.MaxRow; r += 2)
            {
                for (int c = 0; c < game.MaxColumn; c += 2)
                {
                    UILabel label = grid[r, c].transform.FindChild("Label").GetComponent<UILabel>();
                    label.text = ToNumberText(game.GetNumber(r, c));
                    // Red marks player-filled nodes, black marks given ones.
                    label.color = (game.grid[r, c].state == Entity.State.DynamicNode) ? Color.red : Color.black;
                }
            }
            RenderSelectedNumberButtonColor();
            completedLabel.gameObject.SetActive(Preferences.IsCompleted(game.ProblemId));
        }

        private void RenderSelectedNumberButtonColor()
        {
            for (int i = 0; i < candidateNumbers.Length; i++)
            {
                UISprite sprite = candidateNumbers[i].transform.FindChild("Background").GetComponent<UISprite>();
                int number = int.Parse(candidateNumbers[i].transform.FindChild("Label").GetComponent<UILabel>().text);
                sprite.color = (number == selectedNumber) ? Color.green : Color.white;
                // A candidate is hidden while any node holds its number, and reappears once that
                // node is cleared.
                candidateNumbers[i].SetActive(!game.IsUsed(number));
            }
        }

        private void CreateSelectableNumbers(Problem problem)
        {
            GameObject selectableNumberPrefab = Resources.Load("Prefabs/SelectNumberButton") as GameObject;
            List<int> numbers = problem.CandidateNumbers;
            candidateNumbers = new GameObject[numbers.Count];
            // Example: 9 candidates give half = 5 and size = 60. That makes x from -120 to 120 in
            // steps of 60, the first five at y = -150 and the other four at y = -220.
            var size = 300 / ((numbers.Count + 1) / 2);
            var half = (numbers.Count + 1) / 2;
            for (int i = 0; i < numbers.Count; i++)
            {
                GameObject selectableNumberButton = Instantiate(selectableNumberPrefab) as GameObject;
                selectableNumberButton.transform.parent = transform;
                selectableNumberButton.transform.localScale = Vector3.one;
                selectableNumberButton.transform.localPosition = new Vector3((-(half - 1f) / 2 + i % half) * size, -150 - 70 * (i / half), 0);
                selectableNumberButton.transform.FindChild("Label").GetComponent<UILabel>().text = numbers[i].ToString();
                // The prefab carries two UIButtonMessage components. The first is wired to
                // SelectNumber and the second to ReleaseNumber, so their order on the prefab
                // matters.
                selectableNumberButton.GetComponents<UIButtonMessage>()[0].functionName = "SelectNumber";
                selectableNumberButton.GetComponents<UIButtonMessage>()[0].target = gameObject;
                selectableNumberButton.GetComponents<UIButtonMessage>()[1].functionName = "ReleaseNumber";
                selectableNumberButton.GetComponents<UIButtonMessage>()[1].target = gameObject;
                candidateNumbers[i] = selectableNumberButton;
            }
        }

        private static string ToHintText(int number)
        {
            if (number == 0) { return string.Empty; }
            // Example: -3 shows as "x3" and 2 as "+2".
            return number < 0 ? "x" + (-number).ToString() : "+" + number.ToString();
        }

        private void SetNumber(GameObject target) {
            for (int r = 0; r < game.MaxRow; r += 2)
            {
                for (int c = 0; c < game.MaxColumn; c += 2)
                {
                    // The node is found by reference. With nothing selected, 0 is passed, which
                    // Game.SetNumber turns into clearing the node.
                    if (grid[r, c] == target)
                    {
                        game.SetNumber(r, c, selectedNumber);
                        selectedNumber = 0;
                    }
                }
            }

            // Checked after every placement. Preferences.Complete counts a problem only once, but
            // the sound plays each time a solved grid is touched.
            if (game.IsCompleted())
            {
                audioSource.Play();
                Preferences.Complete(game.ProblemId);
            }

            Render();
        }

        private void SelectNumber(GameObject target)
        {
            targetSelectNumberButton = target;
            targetSelectNumberButtonPosition = target.transform.localPosition;
            // Setting the selection here also allows picking a number and then tapping a node
            // without dragging.
            selectedNumber = int.Parse(target.transform.FindChild("Label").GetComponent<UILabel>().text);
            previousMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RenderSelectedNumberButtonColor();
        }

        /// <summary>
        /// The number is dropped on the first object tagged "Node" whose centre lies within 50
        /// local units of the dragged button, and nothing happens when none is that close. The
        /// button then goes back to its slot.
        /// </summary>
        private void ReleaseNumber(GameObject target)
        {
            Debug.Log("Release");
            foreach (var node in GameObject.FindGameObjectsWithTag("Node"))
            {
                Debug.Log("Dist: " + (node.transform.localPosition - targetSelectNumberButton.transform.localPosition).sqrMagnitude);
                // Distance in local space between the node and the dragged button.
                if (Vector3.Magnitude(node.transform.localPosition - targetSelectNumberButton.transform.localPosition) < 50)
                {
                    SetNumber(node);
                    break;
                }
            }
            // Always runs, whether or not a node was hit.
            targetSelectNumberButton.transform.localPosition = targetSelectNumberButtonPosition;
            targetSelectNumberButton = null;
        }

        private static string ToNumberText(int number) {
            return number == 0 ? string.Empty : number.ToString();
        }

        private static int ToNumber(string numberText) {
            return numberText == string.Empty ? 0 : int.Parse(numberText);
        }

        private static Vector3 ToPosition(int r, int c, int maxRow, int maxColumn, int size) {
            // The row index drives x and the column drives y. Example: MaxRow 5, size 60: r = 0
            // gives x = -120, and c = 4 gives y = 80 + 120 = 200.
            return new Vector3((r - maxRow / 2) * size, 80 + (c - maxColumn / 2) * size, 0);
        }

        private void ShowNextProblem() {
            // NextProblemId returns the current id when no higher one exists, so on the last
            // problem this just reloads it.
            Preferences.CurrentProblemId = Preferences.NextProblemId;
            Initialize();
        }

        private void Reload() {
            Initialize();
        }

        private void ShowRulePanel() {
            rulePanel.SetActive (true);
        }

        private void CloseRulePanel() {
            rulePanel.SetActive (false);
        }
    }
}
