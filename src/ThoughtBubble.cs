/*
 * Shows a character thought as a clickable 3D bubble. SetThought fills the label and emoji from a
 * CharacterThought and starts the timer. Hovering grows the mesh, and a mouse press pops it,
 * raising the thought's completion event through EventBus.
 */
using Godot;

public partial class ThoughtBubble : Area3D
{
	[Export]
	public Label label;
	[Export]
	public Control bubble;
	[Export]
	public MeshInstance3D mesh;
	[Export]
	public Timer timer;
	[Export]
	public TextureRect emojiTexture;

	public CharacterThought thought;
	private bool popped;

	public override void _Ready()
	{
	}

	public override void _Process(double delta)
	{
	}

	public void SetThought(CharacterThought thought)
    {
		this.thought = thought;
		// Uses the text of one randomly picked entry from the thought's texts.
		SetText(thought.ThoughtTexts.PickRandom().ToString());
		SetEmote(thought.ThoughtImage);
		SetLifetime(thought.ThoughtDuration);
    }
	
	public void SetText(string text)
    {
		label.Text = text;
    }

	public void SetEmote(Texture texture)
    {
		emojiTexture.Texture = (Texture2D)texture;
    }

	public void SetLifetime(float time)
    {
		timer.Start(time);
    }

	public void SetBubbleSize(float size)
    {
		// Tweens the mesh's size to a square with this side length over 0.2 seconds.
		GetTree().CreateTween().TweenProperty(mesh.Mesh, "size", new Vector2(size, size), 0.2f);
    }

	private void OnMouseEntered()
    {
		// Once the bubble is popped, hovering no longer resizes it.
		if (!popped)
        {
			SetBubbleSize(3);
        }
    }

	private void OnMouseExited()
    {
        if (!popped)
        {
			SetBubbleSize(2);
		}
	}

	private void OnInputEvent(Node camera, InputEvent inputEvent, Vector3 eventPosition, Vector3 normal, int shapeIdx)
    {
        // A press of any mouse button pops the bubble, and release events are ignored.
        if (inputEvent is InputEventMouseButton mouseButton && mouseButton.Pressed)
        {
			EventBus.Instance.TriggerEvent(thought.OnThoughtCompleteSignal, this);
			// Replaces the thought's remaining duration with 4 seconds.
			timer.Start(4);
			bubble.Visible = false;
			label.Visible = true;
			popped = true;
        }
    }

	private void DeleteThought()
    {
		QueueFree();
    }
}
