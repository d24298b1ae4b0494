namespace SumTimes.Puzzle.Model {
	public class Entity {
		public enum State {
			StaticNode,
			DynamicNode,
			StaticVerticalEdge,
			StaticHorizontalEdge,
			Wall
		}	
		private int number;

		/// <summary>
		/// Number's setter only allows changes when the state is DynamicNode.
		/// </summary>
		public Entity(State state, int number) {
			this.number = number;
			this.state = state;
		}

		public State state {
			get;
			private set;
		}

		public int Number {
			get {
				return number;
			}
			// Writes are silently ignored for every state other than DynamicNode, which keeps
			// clues and hints fixed.
			set {
				if (state == State.DynamicNode) {
					number = value;
				}
			}
		}
	}
}
