/*
 * Holds the game's custom signals on one node and publishes that node through a static Instance,
 * so other nodes can connect to them and emit them by name without holding a reference to it.
 */
using Godot;
using System;

public partial class EventBus : Node
{
    [Signal]
    public delegate void ExampleSignalEventHandler();
    [Signal]
    public delegate void MusicChangedEventHandler(Node3D target);
    [Signal]
    public delegate void EmbarrassedEventHandler(Node3D target);
    [Signal]
    public delegate void LookGoodEventHandler(Node3D target);
    [Signal]
    public delegate void IntrusiveThoughtEventHandler(Node3D target);
    public static EventBus Instance { get; private set; }

    public override void _Ready()
    {
        // Until this runs, Instance stays null, so any node that reads it in its own _Ready needs
        // this node to be ready first.
        Instance = this;
    }

    public override void _Process(double delta)
    {
    }

    public void TriggerEvent(string eventName)
    {
        try
        {
            EmitSignal(eventName);
        }
        catch (Exception e)
        {
            GD.PrintErr(e);
        }
    }
    public void TriggerEvent(string eventName, Variant param)
    {
        try
        {
            EmitSignal(eventName, param);
        }
        catch (Exception e)
        {
            GD.PrintErr(e);
        }
    }
}
