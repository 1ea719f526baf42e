// Stand-in for the Unity engine: an animator controller played from its data file (<path>.controller: its states with their lengths, behaviours and events, and the parameter conditions between them).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The file is JSON: {"states": [{"name", "length", "loop", "behaviours": [{"MUSMBEvent": {fields}}], "events": [{"time", "function", "parameter"}]}],
	/// "transitions": [{"from" (a state or "Any"), "to", "exitTime" (normalized, optional), "conditions": [[parameter, "If"|"IfNot"|"Greater"|"Less"|"Equals"|"NotEqual", threshold]]}]}.
	/// The first state is the default; a transition switches at once (no blending); events call the named method on the Animator's GameObject.
	/// </summary>
	internal sealed class AnimatorControllerData : RuntimeAnimatorController
	{
		sealed class State
		{
			public string name;
			public int hash;
			public float length = 1f;
			public bool loop;
			public readonly List<(Type type, string json)> behaviours = new List<(Type, string)>();
			public readonly List<(float time, string function, string parameter)> events = new List<(float, string, string)>();
		}

		sealed class Transition
		{
			public State from, to;
			public float exitTime = -1f;
			public readonly List<(int hash, string mode, float threshold)> conditions = new List<(int, string, float)>();
		}

		sealed class Playing
		{
			public State state;
			public float time;
			public Dictionary<State, StateMachineBehaviour[]> behaviours;
		}

		readonly List<State> _states = new List<State>();
		readonly List<Transition> _transitions = new List<Transition>();
		readonly ConditionalWeakTable<Animator, Playing> _playing = new ConditionalWeakTable<Animator, Playing>();

		internal static AnimatorControllerData Load(string json, string name)
		{
			var c = new AnimatorControllerData { name = name };
			using (JsonDocument doc = JsonDocument.Parse(json, Serializer.JsonOptions))
			{
				JsonElement root = doc.RootElement;
				var byName = new Dictionary<string, State>();
				foreach (JsonElement s in root.GetProperty("states").EnumerateArray())
				{
					var state = new State { name = s.GetProperty("name").GetString() };
					state.hash = Animator.StringToHash(state.name);
					if (s.TryGetProperty("length", out JsonElement length)) state.length = length.GetSingle();
					if (s.TryGetProperty("loop", out JsonElement loop)) state.loop = loop.GetBoolean();
					if (s.TryGetProperty("behaviours", out JsonElement bs))
						foreach (JsonElement b in bs.EnumerateArray())
							foreach (JsonProperty p in b.EnumerateObject())
							{
								Type t = TypeResolver.Find(p.Name);
								if (t == null || !typeof(StateMachineBehaviour).IsAssignableFrom(t))
									Debug.LogWarning("Unknown state machine behaviour '" + p.Name + "' in " + name);
								else
									state.behaviours.Add((t, p.Value.GetRawText()));
							}
					if (s.TryGetProperty("events", out JsonElement es))
						foreach (JsonElement e in es.EnumerateArray())
							state.events.Add((e.GetProperty("time").GetSingle(), e.GetProperty("function").GetString(), e.TryGetProperty("parameter", out JsonElement v) ? v.GetString() : null));
					c._states.Add(state);
					byName[state.name] = state;
				}
				if (root.TryGetProperty("transitions", out JsonElement ts))
					foreach (JsonElement t in ts.EnumerateArray())
					{
						string from = t.GetProperty("from").GetString();
						var transition = new Transition { from = from == "Any" ? null : byName[from], to = byName[t.GetProperty("to").GetString()] };
						if (t.TryGetProperty("exitTime", out JsonElement exit)) transition.exitTime = exit.GetSingle();
						if (t.TryGetProperty("conditions", out JsonElement cs))
							foreach (JsonElement cond in cs.EnumerateArray())
								transition.conditions.Add((Animator.StringToHash(cond[0].GetString()), cond[1].GetString(), cond.GetArrayLength() > 2 ? cond[2].GetSingle() : 0f));
						c._transitions.Add(transition);
					}
			}
			return c;
		}

		Playing Get(Animator animator)
		{
			if (_playing.TryGetValue(animator, out Playing p))
				return p;
			p = new Playing { behaviours = new Dictionary<State, StateMachineBehaviour[]>() };
			foreach (State s in _states)
			{
				var list = new List<StateMachineBehaviour>();
				foreach (var (type, json) in s.behaviours)
				{
					var b = (StateMachineBehaviour)ScriptableObject.CreateRaw(type);
					Serializer.Apply(b, json, null);
					ScriptableObject.Awaken(b);
					list.Add(b);
				}
				p.behaviours[s] = list.ToArray();
			}
			_playing.Add(animator, p);
			return p;
		}

		AnimatorStateInfo Info(Playing p) => p.state == null ? default : new AnimatorStateInfo
		{
			fullPathHash = Animator.StringToHash("Base Layer." + p.state.name), shortNameHash = p.state.hash, length = p.state.length,
			normalizedTime = p.state.length > 0f ? p.time / p.state.length : 1f, speed = 1f, speedMultiplier = 1f, loop = p.state.loop,
		};

		void Enter(Animator animator, Playing p, State state)
		{
			if (p.state != null)
				foreach (StateMachineBehaviour b in p.behaviours[p.state])
					b.OnStateExit(animator, Info(p), 0);
			p.state = state;
			p.time = 0f;
			foreach (StateMachineBehaviour b in p.behaviours[state])
				b.OnStateEnter(animator, Info(p), 0);
		}

		bool Holds(Animator animator, (int hash, string mode, float threshold) c)
		{
			switch (c.mode)
			{
			case "If": return animator._triggers.Contains(c.hash) || animator.GetBool(c.hash);
			case "IfNot": return !animator.GetBool(c.hash);
			case "Greater": return Number(animator, c.hash) > c.threshold;
			case "Less": return Number(animator, c.hash) < c.threshold;
			case "Equals": return Number(animator, c.hash) == c.threshold;
			case "NotEqual": return Number(animator, c.hash) != c.threshold;
			default: return false;
			}
		}

		static float Number(Animator animator, int hash) => animator._ints.TryGetValue(hash, out int i) ? i : animator.GetFloat(hash);

		internal override void Step(Animator animator, float deltaTime)
		{
			if (_states.Count == 0)
				return;
			Playing p = Get(animator);
			if (p.state == null)
				Enter(animator, p, _states[0]);
			float before = p.time;
			p.time += deltaTime;
			State current = p.state;
			foreach (var (time, function, parameter) in current.events)
				if (time >= before && time < p.time)
					animator.gameObject.SendMessage(function, parameter, SendMessageOptions.DontRequireReceiver);
			if (p.state != current)
				return;
			if (current.loop && current.length > 0f && p.time >= current.length)
				p.time %= current.length;
			foreach (StateMachineBehaviour b in p.behaviours[current])
				b.OnStateUpdate(animator, Info(p), 0);
			foreach (Transition t in _transitions)
			{
				if ((t.from != null && t.from != current) || (t.from == null && t.to == current))
					continue;
				if (t.exitTime >= 0f && Info(p).normalizedTime < t.exitTime)
					continue;
				if (!t.conditions.TrueForAll(c => Holds(animator, c)))
					continue;
				foreach (var c in t.conditions)
					animator._triggers.Remove(c.hash);
				Enter(animator, p, t.to);
				return;
			}
		}

		/// <summary>
		/// The layer argument is ignored, and the same is true in GetCurrentState: there is one
		/// layer. The state is entered at once, with its OnStateEnter calls, where Unity applies
		/// Play at the animator's next update.
		/// </summary>
		internal override void Play(Animator animator, int stateNameHash, int layer, float normalizedTime)
		{
			State state = _states.Find(s => s.hash == stateNameHash || Animator.StringToHash("Base Layer." + s.name) == stateNameHash);
			if (state == null)
				return;
			Playing p = Get(animator);
			Enter(animator, p, state);
			if (!float.IsNegativeInfinity(normalizedTime))
				p.time = normalizedTime * state.length;
		}

		internal override AnimatorStateInfo GetCurrentState(Animator animator, int layer) => Info(Get(animator));

		internal override StateMachineBehaviour[] GetBehaviours(Animator animator)
		{
			var list = new List<StateMachineBehaviour>();
			foreach (StateMachineBehaviour[] bs in Get(animator).behaviours.Values)
				list.AddRange(bs);
			return list.ToArray();
		}
	}
}
