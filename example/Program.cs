// Plays the host's part that Godot would: it runs the main scene's frames from typed commands,
// one a line, and prints what the scene shows after each.
using System;
using System.Globalization;
using System.Linq;
using Godot;

// Builds a thought with two texts to choose from and a blank texture; the signal names an EventBus
// event, such as MusicChanged, and in the tests clicking a bubble of that thought starts the bad
// music.
CharacterThought Thought(string signal, string text, string otherText) =>
	new() { ThoughtTexts = [text, otherText], ThoughtImage = new Texture2D(), OnThoughtCompleteSignal = signal };
var thoughts = new ThoughtCollection { Thoughts = [Thought("MusicChanged", "Who chose this song?", "Turn it off!"), Thought("Embarrassed", "Did they see me?", "Oops.")] };
// MainScene adds one Character per collection, so passing the same collection twice gives two
// characters that draw on the same two thoughts.
SceneTree tree = Scenes.MainScene(thoughts, thoughts);
Node main = tree.Root.GetNode<Node>("Main");
Character[] characters = main.GetChildren().OfType<Character>().ToArray();
var sound = main.GetNode<SoundManager>("SoundManager");
var camera = main.GetNode<PlayerCamera>("PlayerCamera");
float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

for (string line; (line = Console.ReadLine()) != null;)
{
	// The appended empty word lets one-word commands read words[1] without going out of range, and
	// it shifts the count: "event MusicChanged x" becomes four entries, so any third word makes
	// the event carry the first character.
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
	// The newest bubble of the first character, or null, in which case click, hover and leave fall
	// through to "cannot do".
	ThoughtBubble bubble = characters[0].GetChildren().OfType<ThoughtBubble>().LastOrDefault();
	if (words[0] == "wait")
		tree._Process(Number(words[1]));
	else if (words[0] == "press")
		Input.ActionPress(words[1]);
	else if (words[0] == "release")
		Input.ActionRelease(words[1]);
	else if (words[0] == "look")
		tree.Root.PushInput(new InputEventMouseMotion { Relative = new Vector2(Number(words[1]), Number(words[2])) });
	else if (words[0] == "event" && words.Length > 3)
		EventBus.Instance.TriggerEvent(words[1], characters[0]);
	else if (words[0] == "event")
		EventBus.Instance.TriggerEvent(words[1]);
	else if (words[0] == "click" && bubble != null)
		bubble.EmitSignal("input_event", camera.CameraNode, new InputEventMouseButton { Pressed = true }, Vector3.Zero, Vector3.Zero, 0);
	else if (words[0] is "hover" or "leave" && bubble != null)
		bubble.EmitSignal(words[0] == "hover" ? "mouse_entered" : "mouse_exited");
	else if (words[0] == "emote" && new[] { "Laugh", "Cry", "Shock", "Angry", "Blush", "Love", "Clown" }.Contains(words[1]))
		typeof(Character).GetMethod(words[1]).Invoke(characters[0], null);
	else
	{
		Console.WriteLine($"cannot do: {line}");
		// Unknown commands skip the frame step and the status print.
		continue;
	}
	// Input keeps just-pressed and just-released only until the end of a frame, so a short frame
	// lets scripts see the change before it is cleared.
	if (words[0] is "press" or "release")
		tree._Process(0.016);
	if (words[0] is "hover" or "leave" or "click")
		tree._Process(0.25);
	foreach (Character character in characters)
	{
		var bubbles = character.GetChildren().OfType<ThoughtBubble>().Select(b => $"{(b.label.Visible ? b.label.Text : "picture")} (size {((QuadMesh)b.mesh.Mesh).Size.X})");
		Console.WriteLine($"character: animation {character.simpleAnimations.CurrentAnimation}, bubbles: {string.Join(", ", bubbles)}");
	}
	Vector3 rotation = camera.CameraPivot.RotationDegrees;
	Console.WriteLine(FormattableString.Invariant($"music {sound.music.Playing}, badMusic {sound.badMusic.Playing}; mouse {Input.MouseMode}; camera distance {camera.cameraDistance:0.00}, pitch {rotation.X:0.0}, yaw {rotation.Y:0.0}; path {main.GetNode<Pathfollower>("Pathfollower").ProgressRatio:0.00}"));
}
