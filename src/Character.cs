using Godot;

public partial class Character : CharacterBody3D
{
	[Export]
	public ThoughtCollection thoughts;

	PackedScene thoughtBubbleScene = GD.Load<PackedScene>("res://scenes/thought.tscn");
	public AnimationPlayer simpleAnimations;

	public Timer ThoughtTimer;

	// The nodes are ready and we can reference them
	public override void _Ready()
	{
		// Get the children elements in the scene
		simpleAnimations = GetNode<AnimationPlayer>("SimpleAnimations");
		ThoughtTimer = GetNode<Timer>("ThoughtTimer");
		
		// Every character laughs when ExampleSignal fires.
		EventBus.Instance.ExampleSignal += Laugh;
		
		// Configure Timer
		ThoughtTimer.WaitTime = GD.RandRange(5.0, 10.0);
		ThoughtTimer.Timeout += On_thought_timer_timeout;
		ThoughtTimer.Autostart = true;
		// WaitTime is rolled only once, so each character keeps one fixed 5–10 second interval.
		ThoughtTimer.Start();
	}
	public void On_thought_timer_timeout()
	{
		// With no thoughts configured nothing shows, but the timer keeps firing.
		if (thoughts.Thoughts.Length <= 0) return;
		// Play a random thought
		DisplayThought(thoughts.Thoughts[GD.RandRange(0, thoughts.Thoughts.Length - 1)]);
	}
	
	// runs on each frame update
	public override void _Process(double delta)
	{
		// Make character do emote on press
		if (Input.IsActionJustPressed("ui_accept") && thoughts.Thoughts.Length > 0)
		{
			// The key press always shows the first thought, never a random one.
			DisplayThought(thoughts.Thoughts[0]);
		}
	}

	public void DisplayThought(CharacterThought thought)
	{
		// The scene's root node must be a ThoughtBubble.
		Node newThought = thoughtBubbleScene.Instantiate();
		
		(newThought as ThoughtBubble).SetThought(thought);
		// Parenting the bubble to the character makes it follow the character.
		AddChild(newThought);
	}
	
	// Animations

	public void Laugh()
	{
		simpleAnimations.Play("Laugh");
	}
	
	public void Cry()
	{
		simpleAnimations.Play("Cry");
	}
	
	
	public void Shock()
	{
		simpleAnimations.Play("Shock");
	}
	
	public void Angry()
	{
		simpleAnimations.Play("Angry");
	}
	public void Blush()
	{
		simpleAnimations.Play("Blush");
	}
	public void Love()
	{
		simpleAnimations.Play("Love");
	}
	public void Clown()
	{
		simpleAnimations.Play("Clown");
	}
}
