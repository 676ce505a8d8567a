/*
 * Stops the normal music and plays the bad-music player each time the event bus emits
 * MusicChanged, whatever target node it carries.
 */
using Godot;

public partial class SoundManager : Node
{
    [Export] public AudioStreamPlayer music;
    [Export] public AudioStreamPlayer badMusic;

    public override void _Ready()
    {
        EventBus.Instance.MusicChanged += ChangeMusic;
    }

    public override void _Process(double delta)
    {
    }

    public void ChangeMusic(Node3D target)
    {
        music.Stop();
        badMusic.Play();
    }
}
