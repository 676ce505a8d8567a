// Stands in for what the Godot editor would write: the signal events that Godot's source generator
// adds to EventBus, scenes/thought.tscn, and the main scene with the EventBus autoload, built in code.
using Godot;

public partial class EventBus
{
	public event ExampleSignalEventHandler ExampleSignal;
	public event MusicChangedEventHandler MusicChanged;
	public event EmbarrassedEventHandler Embarrassed;
	public event LookGoodEventHandler LookGood;
	public event IntrusiveThoughtEventHandler IntrusiveThought;
}

public static class Scenes
{
	// A tree whose root holds EventBus, then "Main": a Character for each collection, a SoundManager,
	// a PlayerCamera and a Pathfollower.
	public static SceneTree MainScene(params ThoughtCollection[] collections)
	{
		new PackedScene(Thought).TakeOverPath("res://scenes/thought.tscn");
		var tree = new SceneTree();
		tree.Root.AddChild(new EventBus());
		var main = new Node { Name = "Main" };
		foreach (ThoughtCollection thoughts in collections)
			main.AddChild(With(new Character { thoughts = thoughts }, new AnimationPlayer { Name = "SimpleAnimations" }, new Timer { Name = "ThoughtTimer" }, new AngryWhenMusicChange()));
		var sound = new SoundManager { Name = "SoundManager", music = new AudioStreamPlayer(), badMusic = new AudioStreamPlayer() };
		sound.music.Play();
		main.AddChild(With(sound, sound.music, sound.badMusic));
		var camera = new PlayerCamera { Name = "PlayerCamera", CameraPivot = new Node3D(), CameraNode = new Node3D() };
		main.AddChild(With(camera, With(camera.CameraPivot, camera.CameraNode)));
		main.AddChild(new Pathfollower { Name = "Pathfollower", followPath = true });
		tree.Root.AddChild(main);
		return tree;
	}

	static T With<T>(T node, params Node[] children) where T : Node
	{
		foreach (Node child in children)
			node.AddChild(child);
		return node;
	}

	static Node Thought()
	{
		var thought = new ThoughtBubble
		{
			label = new Label { Visible = false },
			bubble = new Control(),
			emojiTexture = new TextureRect(),
			mesh = new MeshInstance3D { Mesh = new QuadMesh { Size = new Vector2(2, 2) } },
			timer = new Timer { OneShot = true },
		};
		thought.Connect("mouse_entered", new Callable(thought, "OnMouseEntered"));
		thought.Connect("mouse_exited", new Callable(thought, "OnMouseExited"));
		thought.Connect("input_event", new Callable(thought, "OnInputEvent"));
		thought.timer.Connect("timeout", new Callable(thought, "DeleteThought"));
		return With(thought, thought.label, With(thought.bubble, thought.emojiTexture), thought.mesh, thought.timer);
	}
}
