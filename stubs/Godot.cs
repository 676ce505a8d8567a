// A plain stand-in for the Godot engine, which no registry serves here: only the members that
// src/, Scenes.cs, the example and the tests call. No renderer, physics, audio or animation data.
using System;
using System.Collections.Generic;
using static System.Reflection.BindingFlags;

namespace Godot
{
	public readonly struct Variant(object obj)
	{
		public object Obj => obj;
		public static implicit operator Variant(GodotObject value) => new(value);
		public static implicit operator Variant(string value) => new(value);
		public static implicit operator Variant(int value) => new(value);
		public static implicit operator Variant(Vector2 value) => new(value);
		public static implicit operator Variant(Vector3 value) => new(value);
		public override string ToString() => obj?.ToString();
	}

	public readonly struct Callable(GodotObject target, string method)
	{
		internal void Call(object[] args) => target.GetType().GetMethod(method, Instance | Public | NonPublic).Invoke(target, args);
	}

	public class GodotObject
	{
		readonly Dictionary<string, List<Callable>> connections = [];

		public void Connect(string signal, Callable callable)
		{
			connections.TryAdd(signal, []);
			connections[signal].Add(callable);
		}

		// Raises the C# event that stands for the signal (timeout: Timeout) and the connected callables.
		public void EmitSignal(string signal, params Variant[] args)
		{
			var ev = GetType().GetEvent(signal.Replace("_", ""), IgnoreCase | Public | Instance);
			// An unknown signal throws here; Godot instead prints an error and returns
			// Error.Unavailable.
			if (ev == null && !connections.ContainsKey(signal))
				throw new ArgumentException($"non-existing signal '{signal}'");
			object[] values = Array.ConvertAll(args, arg => arg.Obj);
			(ev?.DeclaringType.GetField(ev.Name, Instance | NonPublic).GetValue(this) as Delegate)?.DynamicInvoke(values);
			foreach (Callable callable in connections.GetValueOrDefault(signal, []))
				callable.Call(values);
		}
	}

	public class Node : GodotObject
	{
		internal Node parent;
		internal readonly List<Node> children = [];
		internal SceneTree tree;

		public string Name;

		public Node GetParent() => parent;
		/// <summary>
		/// Only direct children are matched by name, and a wrong type gives null; Godot resolves
		/// node paths and throws InvalidCastException on a wrong type.
		/// </summary>
		public T GetNode<T>(string name) where T : class => children.Find(child => child.Name == name) as T;
		public List<Node> GetChildren() => new(children);
		public SceneTree GetTree() => tree;
		public void QueueFree() => tree.freed.Add(this);

		public void AddChild(Node child)
		{
			child.parent = this;
			children.Add(child);
			if (tree != null)
				child.Enter(tree);
		}

		void Enter(SceneTree sceneTree)
		{
			tree = sceneTree;
			foreach (Node child in GetChildren())
				child.Enter(sceneTree);
			_Ready();
		}

		internal List<Node> All()
		{
			var all = new List<Node> { this };
			foreach (Node child in children)
				all.AddRange(child.All());
			return all;
		}

		public virtual void _Ready() { }
		public virtual void _Process(double delta) { }
		public virtual void _Input(InputEvent @event) { }
	}

	public class Window : Node
	{
		/// <summary>
		/// Every node gets the event, root first; Godot goes in reverse tree order and stops at a
		/// handled event.
		/// </summary>
		public void PushInput(InputEvent @event) => All().ForEach(node => node._Input(@event));
	}

	public class SceneTree
	{
		readonly List<Tween> tweens = [];
		internal readonly List<Node> freed = [];

		public Window Root { get; } = new();

		public SceneTree() => Root.tree = this;

		public Tween CreateTween()
		{
			var tween = new Tween();
			tweens.Add(tween);
			return tween;
		}

		// One frame: every node's _Process, then tweens, then freed nodes leave their parents.
		public void _Process(double delta)
		{
			Root.All().ForEach(node => node._Process(delta));
			tweens.RemoveAll(tween => tween.Step(delta));
			foreach (Node node in freed)
				node.parent?.children.Remove(node);
			freed.Clear();
			Input.EndFrame();
		}
	}

	public class Tween : GodotObject
	{
		double left;
		Action finish;

		public void TweenProperty(GodotObject target, string property, Variant value, double duration)
		{
			left = duration;
			// The value is set only when the duration runs out, and a second call replaces the
			// first; Godot interpolates and runs tweeners in sequence.
			finish = () => target.GetType().GetProperty(property, IgnoreCase | Public | Instance).SetValue(target, value.Obj);
		}

		internal bool Step(double delta)
		{
			if ((left -= delta) > 0)
				return false;
			finish?.Invoke();
			return true;
		}
	}

	public class Timer : Node
	{
		public double WaitTime = 1;
		/// <summary>
		/// Autostart is never read, so a timer runs only after Start; Godot starts an autostart
		/// timer when it enters the tree.
		/// </summary>
		public bool Autostart, OneShot;
		public double TimeLeft { get; private set; }

		public event Action Timeout;

		public void Start(double time = -1)
		{
			if (time > 0)
				WaitTime = time;
			TimeLeft = WaitTime;
		}

		public override void _Process(double delta)
		{
			if (TimeLeft <= 0 || (TimeLeft -= delta) > 0)
				return;
			if (!OneShot)
				Start();
			EmitSignal("timeout");
		}
	}

	public static class Input
	{
		public enum MouseModeEnum { Visible, Captured }

		public static MouseModeEnum MouseMode;
		static readonly HashSet<string> pressed = [], justPressed = [], justReleased = [];

		public static bool IsActionPressed(string action) => pressed.Contains(action);
		public static bool IsActionJustPressed(string action) => justPressed.Contains(action);
		public static bool IsActionJustReleased(string action) => justReleased.Contains(action);

		public static void ActionPress(string action)
		{
			if (pressed.Add(action))
				justPressed.Add(action);
		}

		public static void ActionRelease(string action)
		{
			if (pressed.Remove(action))
				justReleased.Add(action);
		}

		internal static void EndFrame()
		{
			justPressed.Clear();
			justReleased.Clear();
		}
	}

	public static class GD
	{
		internal static readonly Dictionary<string, Resource> resources = [];

		public static T Load<T>(string path) where T : class => resources.GetValueOrDefault(path) as T;
		public static double RandRange(double from, double to) => from + Random.Shared.NextDouble() * (to - from);
		public static int RandRange(int from, int to) => Random.Shared.Next(from, to + 1);
		public static void PrintErr(params object[] what) => Console.Error.WriteLine(string.Concat(what));
	}

	public class Resource : GodotObject
	{
		public void TakeOverPath(string path) => GD.resources[path] = this;
	}

	public class PackedScene(Func<Node> build) : Resource
	{
		public Node Instantiate() => build();
	}

	public class Node3D : Node
	{
		public Vector3 Position;
		public Basis Basis = Basis.Identity;

		public void RotateY(float angle) => Basis = new Basis(Vector3.Up, angle) * Basis;
		public void RotateObjectLocal(Vector3 axis, float angle) => Basis *= new Basis(axis, angle);

		public Vector3 RotationDegrees
		{
			get => Basis.GetEuler() * (180 / Mathf.Pi);
			set => Basis = Basis.FromEuler(value * (Mathf.Pi / 180));
		}
	}

	public class PathFollow3D : Node3D
	{
		public float ProgressRatio { get; set => field = Mathf.PosMod(value, 1); }
	}

	public class CharacterBody3D : Node3D { }
	public class Area3D : Node3D { }
	public class MeshInstance3D : Node3D { public Mesh Mesh; }
	public class Mesh : Resource { }
	public class QuadMesh : Mesh { public Vector2 Size { get; set; } = Vector2.One; }
	public class Control : Node { public bool Visible = true; }
	public class Label : Control { public string Text; }
	public class TextureRect : Control { public Texture2D Texture; }
	public class Texture : Resource { }
	public class Texture2D : Texture { }
	public class InputEvent : Resource { }
	public class InputEventMouseMotion : InputEvent { public Vector2 Relative; }
	public class InputEventMouseButton : InputEvent { public bool Pressed; }

	public class AnimationPlayer : Node
	{
		public string CurrentAnimation = "";

		public void Play(string name) => CurrentAnimation = name;
	}

	public class AudioStreamPlayer : Node
	{
		public bool Playing { get; private set; }

		public void Play() => Playing = true;
		public void Stop() => Playing = false;
	}
}

namespace Godot.Collections
{
	public class Array : List<Variant>
	{
		/// <summary>
		/// An empty array throws ArgumentOutOfRangeException here; Godot prints an error and
		/// returns a null Variant.
		/// </summary>
		public Variant PickRandom() => this[Random.Shared.Next(Count)];
	}
}
