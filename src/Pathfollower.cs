using Godot;

public partial class Pathfollower : PathFollow3D
{
	[Export]
	public bool followPath;
	[Export]
	public float Speed = 1.0f;
	
	public override void _Process(double delta)
	{
		base._Process(delta);

		// This will make the PathFollow3D move along the path if followPath is true.
		if (!followPath) return;

		// ProgressRatio spans the whole path, so a Speed of 0.5 covers it in two seconds.
		ProgressRatio += Speed * (float)delta;
	}
}
