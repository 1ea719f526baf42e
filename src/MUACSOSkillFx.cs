/*
 * Particle effect whose colour and anchor position callers can read. It starts hidden; Play shows
 * it and starts the particles, and Stop stops them and hides the object after a 1.0 wait on scene
 * time.
 */
using UnityEngine;

public class MUACSOSkillFx : UUMonoBehaviour
{
    public enum Position
    {
        Center,
        Bottom,
    }

    [SerializeField]
    private Color _mainColor;
    [SerializeField]
    private ParticleSystem[] _particles;
    [SerializeField]
    private Position _position;

    private UUUpdate _update;

    public Color mainColor { get { return _mainColor; } }
    public Position position { get { return _position; } }

    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Play()
    {
        gameObject.SetActive(true);
        // Stops any pending update before the particles restart.
        UUUpdate.Stop(ref _update);
        foreach (var particle in _particles)
        {
            particle.Play();
        }
    }

    public void Stop()
    {
        UUUpdate.Stop(_update);
        foreach (var particle in _particles)
        {
            particle.Stop();
        }
        // Hides the object after a 1.0 wait on scene time, so particles already emitted can finish
        // first.
        _update = UUUpdateWaitAction.New(1.0f, () =>
        {
            gameObject.SetActive(false);
        });
        this.FixedLoop(_update, MUACScene.timeObject);
    }
}
