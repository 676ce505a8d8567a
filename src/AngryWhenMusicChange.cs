using Godot;

public partial class AngryWhenMusicChange : Node
{
	public override void _Ready()
	{
		EventBus.Instance.MusicChanged += MakeCharacterAngry;
	}

	public override void _Process(double delta)
	{
	}

	/// <summary>
	/// The parent must be a Character; the event's node argument is ignored.
	/// </summary>
	public void MakeCharacterAngry(Node3D target)
	{
		// Cast GetParent to Character and call its Angry method
		(GetParent() as Character).Angry();
	}
}
