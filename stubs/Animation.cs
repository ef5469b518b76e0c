// Stand-in for the Unity engine: the Animator state machine, its controllers and the behaviours on
// its states. No clips are played and nothing blends. Not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal string stateName;

		public bool IsName(string name) {
			return stateName == name;
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}

		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		}

		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
		}

		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
		}
	}

	/// <summary>
	/// States with their behaviours, the first being the default, and transitions between them. The
	/// host builds one as the engine would load the asset.
	/// </summary>
	public class RuntimeAnimatorController : Object {
		internal class State {
			internal string name;
			internal StateMachineBehaviour[] behaviours;
			internal readonly List<Transition> transitions = new List<Transition>();
		}

		internal class Transition {
			internal State to;
			internal string parameter;
			internal object value;
			internal float exitTime;
		}

		internal readonly List<State> states = new List<State>();

		public RuntimeAnimatorController(string name) {
			this.name = name;
		}

		public void AddState(string name, params StateMachineBehaviour[] behaviours) {
			states.Add(new State { name = name, behaviours = behaviours });
		}

		/// <summary>
		/// With no parameter the transition waits for exitTime seconds in the state; with no value it
		/// waits for the trigger and consumes it; otherwise for the bool or int to equal value.
		/// </summary>
		public void AddTransition(string from, string to, string parameter = null, object value = null, float exitTime = 0f) {
			Find(from).transitions.Add(new Transition { to = Find(to), parameter = parameter, value = value, exitTime = exitTime });
		}

		internal State Find(string name) {
			return states.First(state => state.name == name);
		}
	}

	/// <summary>
	/// Each update takes at most one transition (exit, then enter) and then updates the state. Each
	/// animator has its own copies of the states' behaviours.
	/// </summary>
	public class Animator : Behaviour {
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private readonly HashSet<string> triggers = new HashSet<string>();
		private RuntimeAnimatorController controller;
		private Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> behaviours;
		private RuntimeAnimatorController.State state;
		private float enteredAt;
		private string playName;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set {
				controller = value;
				state = null;
				behaviours = value.states.ToDictionary(s => s, s => s.behaviours.Select(b => (StateMachineBehaviour) b.Clone()).ToArray());
			}
		}

		public void SetBool(string name, bool value) {
			parameters[name] = value;
		}

		public bool GetBool(string name) {
			return parameters.TryGetValue(name, out object value) && (bool) value;
		}

		public void SetFloat(string name, float value) {
			parameters[name] = value;
		}

		public float GetFloat(string name) {
			return parameters.TryGetValue(name, out object value) ? (float) value : 0f;
		}

		public void SetInteger(string name, int value) {
			parameters[name] = value;
		}

		public void SetTrigger(string name) {
			triggers.Add(name);
		}

		public void Play(string stateName) {
			playName = stateName;
		}

		public bool IsInTransition(int layerIndex) {
			return false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { stateName = state == null ? null : state.name };
		}

		internal void Step() {
			if (controller == null) {
				return;
			}

			RuntimeAnimatorController.State next = playName != null ? controller.Find(playName) : state == null ? controller.states[0] : null;
			playName = null;
			if (next == null) {
				foreach (RuntimeAnimatorController.Transition transition in state.transitions) {
					if (Ready(transition)) {
						next = transition.to;
						break;
					}
				}
			}

			if (next != null) {
				if (state != null) {
					foreach (StateMachineBehaviour behaviour in behaviours[state]) {
						behaviour.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
					}
				}

				state = next;
				enteredAt = Time.time;
				foreach (StateMachineBehaviour behaviour in behaviours[state]) {
					behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
				}
			}

			foreach (StateMachineBehaviour behaviour in behaviours[state]) {
				behaviour.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
			}
		}

		private bool Ready(RuntimeAnimatorController.Transition transition) {
			if (transition.parameter == null) {
				return Time.time - enteredAt >= transition.exitTime - 0.0001f;
			}

			if (transition.value == null) {
				return triggers.Remove(transition.parameter);
			}

			object current = parameters.TryGetValue(transition.parameter, out object value) ? value : transition.value is bool ? (object) false : 0;
			return current.Equals(transition.value);
		}
	}
}
