using Godot;
using Godot.Collections;

[GlobalClass]
public partial class CharacterThought : Resource
{
	// Texts that can be shown for this thought
	[Export(PropertyHint.MultilineText)] public Array ThoughtTexts = new Array();

	// Amount of time that this thought exists for
	[Export] public float ThoughtDuration = 3.0f;

	// Event that is emitted when thought time has ended
	[Export] public string OnThoughtCompleteSignal = "ThoughtComplete";

	/// <summary>
	/// Picture for this thought's bubble.
	/// </summary>
	[Export] public Texture ThoughtImage;
}
