/*
 * Checks the main scene from Scenes.MainScene with two characters, the first holding one music
 * thought and the second an empty collection. xUnit makes a fresh instance, and so a fresh tree,
 * for each test. The tests raise EventBus events, press actions, push input, emit bubble signals
 * and step frames with tree._Process. They then read animations, bubbles, sound, path and camera
 * state.
 */
using System;
using System.IO;
using System.Linq;
using Godot;
using Xunit;

// One class, so that the static EventBus.Instance and Input are never shared by two running tests.
public class JobTests
{
	readonly CharacterThought musicThought = new() { ThoughtTexts = ["Too loud", "Not this song"], ThoughtImage = new Texture2D(), OnThoughtCompleteSignal = "MusicChanged" };
	readonly SceneTree tree;
	readonly Node main;
	readonly Character[] characters;
	readonly SoundManager sound;
	readonly PlayerCamera camera;

	public JobTests()
	{
		// The empty second collection lets the tests check that only the first character ever gets
		// a bubble.
		tree = Scenes.MainScene(new ThoughtCollection { Thoughts = [musicThought] }, new ThoughtCollection { Thoughts = [] });
		main = tree.Root.GetNode<Node>("Main");
		characters = main.GetChildren().OfType<Character>().ToArray();
		sound = main.GetNode<SoundManager>("SoundManager");
		camera = main.GetNode<PlayerCamera>("PlayerCamera");
	}

	ThoughtBubble[] Bubbles(Character character) => character.GetChildren().OfType<ThoughtBubble>().ToArray();

	void Press(string action)
	{
		Input.ActionPress(action);
		tree._Process(0.016);
	}

	void Release(string action)
	{
		Input.ActionRelease(action);
		tree._Process(0.016);
	}

	[Fact]
	public void ExampleSignalMakesEveryCharacterLaugh()
	{
		EventBus.Instance.TriggerEvent("ExampleSignal");
		Assert.All(characters, character => Assert.Equal("Laugh", character.simpleAnimations.CurrentAnimation));
	}

	[Fact]
	public void MusicChangedSwapsTheMusicAndAngersEveryCharacter()
	{
		EventBus.Instance.TriggerEvent("MusicChanged", characters[0]);
		Assert.False(sound.music.Playing);
		Assert.True(sound.badMusic.Playing);
		Assert.All(characters, character => Assert.Equal("Angry", character.simpleAnimations.CurrentAnimation));
	}

	[Fact]
	public void ThoughtTimerShowsAThoughtOfTheCollection()
	{
		// One 10.01 s frame is expected to fire the character's thought timer; the stub's Timer
		// emits at most once per frame, however long the step.
		tree._Process(10.01);
		ThoughtBubble bubble = Assert.Single(Bubbles(characters[0]));
		Assert.Contains(bubble.label.Text, musicThought.ThoughtTexts.Select(text => text.ToString()));
		Assert.Same(musicThought.ThoughtImage, bubble.emojiTexture.Texture);
		// The bubble is added during that frame, after Root.All() was listed, so its own timer is
		// not stepped yet and still holds the whole duration.
		Assert.Equal(musicThought.ThoughtDuration, bubble.timer.TimeLeft, 3);
		Assert.Empty(Bubbles(characters[1]));
	}

	[Fact]
	public void UiAcceptShowsTheFirstThought()
	{
		Press("ui_accept");
		Release("ui_accept");
		Assert.Same(musicThought, Assert.Single(Bubbles(characters[0])).thought);
		Assert.Empty(Bubbles(characters[1]));
	}

	[Fact]
	public void BubbleIsRemovedAfterItsDuration()
	{
		characters[0].DisplayThought(musicThought);
		// Removal is expected between 2.9 s and 3.1 s after display; a bubble queued for freeing
		// leaves its parent at the end of that same frame, so no further step is needed.
		tree._Process(2.9);
		Assert.Single(Bubbles(characters[0]));
		tree._Process(0.2);
		Assert.Empty(Bubbles(characters[0]));
	}

	[Fact]
	public void PointerGrowsAndShrinksTheBubbleUntilItPops()
	{
		characters[0].DisplayThought(musicThought);
		ThoughtBubble bubble = Bubbles(characters[0])[0];
		var quad = (QuadMesh)bubble.mesh.Mesh;
		bubble.EmitSignal("mouse_entered");
		// The stub's tweens set their final value once their time is used up, so a 0.25 s step is
		// expected to complete the growth to 3 by 3.
		tree._Process(0.25);
		Assert.Equal(new Vector2(3, 3), quad.Size);
		bubble.EmitSignal("mouse_exited");
		tree._Process(0.25);
		Assert.Equal(new Vector2(2, 2), quad.Size);
		Click(bubble);
		bubble.EmitSignal("mouse_entered");
		tree._Process(0.25);
		Assert.Equal(new Vector2(2, 2), quad.Size);
	}

	void Click(ThoughtBubble bubble) => bubble.EmitSignal("input_event", camera.CameraNode, new InputEventMouseButton { Pressed = true }, Vector3.Zero, Vector3.Zero, 0);

	[Fact]
	public void ClickPopsTheBubbleAndAnnouncesItsThought()
	{
		characters[0].DisplayThought(musicThought);
		ThoughtBubble bubble = Bubbles(characters[0])[0];
		Click(bubble);
		Assert.True(sound.badMusic.Playing);
		Assert.False(bubble.bubble.Visible);
		Assert.True(bubble.label.Visible);
		tree._Process(3.9);
		Assert.Single(Bubbles(characters[0]));
		tree._Process(0.2);
		Assert.Empty(Bubbles(characters[0]));
	}

	[Fact]
	public void EmotesPlayTheirAnimations()
	{
		foreach (string emote in new[] { "Laugh", "Cry", "Shock", "Angry", "Blush", "Love", "Clown" })
		{
			typeof(Character).GetMethod(emote).Invoke(characters[0], null);
			Assert.Equal(emote, characters[0].simpleAnimations.CurrentAnimation);
		}
	}

	[Fact]
	public void PathfollowerMovesOnlyWhileFollowing()
	{
		var path = main.GetNode<Pathfollower>("Pathfollower");
		tree._Process(0.25);
		Assert.Equal(0.25f, path.ProgressRatio, 4);
		path.followPath = false;
		tree._Process(0.25);
		Assert.Equal(0.25f, path.ProgressRatio, 4);
	}

	[Fact]
	public void ZoomMovesTheCameraWithinItsLimits()
	{
		// Starting 0.1 inside each limit, one zoom step is expected to clamp the distance to 100
		// on move_up and to 5 on move_down, and the camera node's Z follows it.
		camera.cameraDistance = 99.9f;
		Press("move_up");
		Release("move_up");
		Assert.Equal(100, camera.CameraNode.Position.Z);
		camera.cameraDistance = 5.1f;
		Press("move_down");
		Release("move_down");
		Assert.Equal(5, camera.CameraNode.Position.Z);
	}

	[Fact]
	public void MouseTurnsTheCameraOnlyWhileCaptured()
	{
		var motion = new InputEventMouseMotion { Relative = new Vector2(5, 15) };
		tree.Root.PushInput(motion);
		Assert.Equal(Vector3.Zero, camera.CameraPivot.RotationDegrees);
		Press("right_mouse");
		Assert.Equal(Input.MouseModeEnum.Captured, Input.MouseMode);
		tree.Root.PushInput(motion);
		Assert.Equal(-75, camera.CameraPivot.RotationDegrees.X, 3);
		Assert.Equal(Mathf.RadToDeg(-0.5f), camera.CameraPivot.RotationDegrees.Y, 3);
		Release("right_mouse");
		Assert.Equal(Input.MouseModeEnum.Visible, Input.MouseMode);
	}

	[Fact]
	public void FailuresArePrintedOrThrown()
	{
		var errors = new StringWriter();
		// GD.PrintErr writes to Console.Error, so redirecting it lets the test read printed
		// failures.
		Console.SetError(errors);
		EventBus.Instance.TriggerEvent("NoSuchEvent");
		Assert.Contains("non-existing signal 'NoSuchEvent'", errors.ToString());
		// This second AngryWhenMusicChange sits directly under Main rather than under a Character;
		// the test expects a NullReferenceException to be printed, not thrown, when MusicChanged
		// is raised.
		main.AddChild(new AngryWhenMusicChange());
		EventBus.Instance.TriggerEvent("MusicChanged", characters[0]);
		Assert.Contains(nameof(NullReferenceException), errors.ToString());
		Assert.ThrowsAny<Exception>(() => characters[0].DisplayThought(new CharacterThought()));
	}
}
