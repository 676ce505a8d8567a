using Godot;

public partial class PlayerCamera : Node3D
{
    [Export] public float speed = 10.0f;
    [Export] public float sensitivity = 0.1f;
    [Export] public float cameraDistance = 10.0f;
    [Export(PropertyHint.Range, "5,100")] public float maxcameraDistance = 100.0f;
    [Export(PropertyHint.Range, "5,100")] public float mincameraDistance = 5.0f;
    [Export] public Node3D CameraNode;
    [Export] public Node3D CameraPivot;

    private bool isMouseCaptured;

    public override void _Ready()
    {
        base._Ready();

        //---------------- Camera Settings -----------------//
        // This changes the position of the camera node; the node is inside the pivot node;
        // This places the camera in a location back behind the pivot node;
        CameraNode.Position = new Vector3(0.0f, 0.0f, cameraDistance);
    }

    public override void _Process(double delta)
    {
        base._Process(delta);

        //---------------- Camera Settings -----------------//

        if (Input.IsActionJustPressed("right_mouse"))
        {
            Input.MouseMode = Input.MouseModeEnum.Captured;
            isMouseCaptured = true;
        }
        if (Input.IsActionJustReleased("right_mouse"))
        {
            Input.MouseMode = Input.MouseModeEnum.Visible;
            isMouseCaptured = false;
        }
        if (Input.IsActionPressed("move_up"))
        {
            cameraDistance += speed * (float)delta;
        }
        if (Input.IsActionPressed("move_down"))
        {
            cameraDistance -= speed * (float)delta;
        }

        // Keeps the zoom within the limits. At speed 10 and a delta of 0.016, each frame moves
        // 0.16 units, so holding move_up at 99.9 stops at 100.
        cameraDistance = Mathf.Clamp(cameraDistance, mincameraDistance, maxcameraDistance);
        CameraNode.Position = new Vector3(0.0f, 0.0f, cameraDistance);
    }

    public override void _Input(InputEvent @event)
    {
        base._Input(@event);

        //---------------- Camera Settings -----------------//

        if (@event is InputEventMouseMotion mouse && isMouseCaptured)
        {
            // Yaw turns around the parent's Y axis, while pitch turns around the pivot's own
            // right axis.
            CameraPivot.RotateY(-mouse.Relative.X * sensitivity);
            CameraPivot.RotateObjectLocal(Vector3.Right, -mouse.Relative.Y * sensitivity);

            Vector3 cameraRot = CameraPivot.RotationDegrees;
            // Limits the pitch to between -75 and 40 degrees so the camera cannot tip over the top
            // or the bottom.
            cameraRot.X = Mathf.Clamp(cameraRot.X, -75, 40);
            CameraPivot.RotationDegrees = cameraRot;
        }
    }
}
