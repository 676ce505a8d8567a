/*
 * Resource holding an array of CharacterThought entries assigned in the editor.
 */
using Godot;

[GlobalClass]
public partial class ThoughtCollection : Resource
{
    [Export]
    public CharacterThought[] Thoughts;
}
