// The host's part: builds the scene in code, runs typed lines of input on the stand-in engine and
// prints what the game shows after each.
using System.Globalization;
using System.Linq;
using UnityEngine;

string line;
Scene.Build();
while ((line = System.Console.ReadLine()) != null)
{
    var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)
        || seconds < 0 || words.Skip(1).Any(w => !Scene.Words.Contains(w)))
    {
        System.Console.Error.WriteLine($"can't read: {line}");
        continue;
    }
    Scene.Run(seconds, words.Skip(1).ToArray());
    System.Console.WriteLine(Scene.Show());
}

public static class Scene
{
    public static readonly string[] Words = { "left", "right", "up", "down", "space", "fire", "slow", "fast", "hazard" };
    static readonly string[] buttons = { "Space", "Fire1", "Speed Down", "Speed Up" };
    static readonly string[] particles = { "VfxHitSparks", "BigExplosionEffect", "FlamesParticleEffect" };
    public static PlayerDamage Player;
    public static AudioSource Soundtrack;
    public static Tentacle Tentacle;
    public static GameObject Hazard, GameOver;
    static bool touching;

    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    static T Add<T>(string name, params object[] fields) where T : Component, new()
    {
        var c = new GameObject(name).AddComponent<T>();
        Engine.Set(c, fields);
        return c;
    }

    // Builds the scene as Unity would load it, and runs its first frame.
    public static void Build()
    {
        Engine.Clear();
        touching = false;
        var manager = Add<GameManager>("GameManager").gameObject;
        Engine.Set(manager.AddComponent<ParticleManager>(), "particleEffects", particles.Select(n => new GameObject(n, true)).ToArray());
        Engine.Set(manager.AddComponent<AudioManager>(), "soundEffects", new[] { "Player Hit Asteroid 3", "Player Death Stereo 1", "Player Evade 1", "Player Evade 3" }.Select(n =>
        {
            var prefab = new GameObject(n, true);
            prefab.AddComponent<AudioSource>();
            var effect = prefab.AddComponent<SoundEffect>();
            Engine.Set(effect, "normalClip", Clip(n + " normal", 0.5f), "slowClip", Clip(n + " slow", 1f), "fastClip", Clip(n + " fast", 0.25f));
            return effect;
        }).ToArray());
        Engine.Set(manager.AddComponent<SpeedController>(), "slowSpeed", 0.5f, "fastSpeed", 2f, "transitionDuration", 1f);
        GameOver = new GameObject("Game Over");
        GameOver.SetActive(false);
        Engine.Set(manager.AddComponent<GameController>(), "gameOver", GameOver);

        Soundtrack = Add<AudioSource>("Soundtrack", "clip", Clip("Track normal", 120f));
        Soundtrack.Play();
        Engine.Set(Soundtrack.gameObject.AddComponent<SoundtrackController>(), "soundtracks",
            new[] { Soundtrack.clip, Clip("Track slow", 180f), Clip("Track fast", 90f) });

        Player = Add<PlayerDamage>("Player", "Health", 3, "invulTime", 1f, "notRendTime", 0.1f, "yesRendTime", 0.1f, "destructionWaitTime", 1f);
        Player.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "normal" };
        Player.gameObject.AddComponent<Rigidbody2D>();
        Engine.Set(Player.gameObject.AddComponent<PlayerMovement>(), "Speed", 5f, "DashSpeed", 15f, "dashDuration", 0.2f,
            "leftSprite", new Sprite { name = "left" }, "rightSprite", new Sprite { name = "right" });

        var anchor = new GameObject("Tentacle Anchor");
        anchor.transform.position = new Vector3(3f, 3f);
        Tentacle = Add<Tentacle>("Tentacle", "RotateSpeed", 90f, "Radius", 2f);
        Tentacle.transform.parent = anchor.transform;

        Add<ChunkManager>("Chunks");
        Add<BackgroundScroller>("Background");
        Hazard = Add<Collider2D>("Asteroid").gameObject;
        Hazard.tag = "Hazard";
        Engine.Frame(0f);
    }

    // Runs the game for the given seconds in frames of 1/60 s with the words held.
    public static void Run(float seconds, params string[] held)
    {
        if (held.Contains("hazard") != touching)
        {
            touching = !touching;
            Player.gameObject.SendMessage(touching ? "OnTriggerEnter2D" : "OnTriggerExit2D", Hazard.GetComponent<Collider2D>());
        }
        Input.Axes["Horizontal"] = Axis(held, "right", "left");
        Input.Axes["Vertical"] = Axis(held, "up", "down");
        Input.Held.Clear();
        Input.Held.UnionWith(Enumerable.Range(4, 4).Where(i => held.Contains(Words[i])).Select(i => buttons[i - 4]));
        for (int frame = 0; frame < (int)System.Math.Round(seconds * 60); frame++)
        {
            Engine.Frame(1f / 60f);
        }
    }

    static float Axis(string[] held, string plus, string minus) => (held.Contains(plus) ? 1 : 0) - (held.Contains(minus) ? 1 : 0);

    static string Xy(Vector3 v) => $"({v.x:0.00}, {v.y:0.00})";

    public static string Show()
    {
        var speed = GameManager.instance.SpeedController;
        var sprite = Player.GetComponent<SpriteRenderer>();
        return string.Format(CultureInfo.InvariantCulture,
            "{0:0.00}s player {1} v {2} {3} | health {4} invulnerable {5} shown {6} | speed {7:0.00} {8} | {9} {10:0.0}s volume {11:0.00} | tentacle {12} | sounds [{13}] | particles [{14}] | game over {15}",
            Time.time, Xy(Player.transform.position), Xy(Player.GetComponent<Rigidbody2D>().velocity), sprite.sprite.name,
            Player.Health, Player.invulnerable, sprite.enabled, speed.Speed, speed.GameSpeed,
            Soundtrack.clip.name, Soundtrack.time, Soundtrack.volume, Xy(Tentacle.transform.position),
            string.Join(", ", Engine.Components<SoundEffect>().Select(s => s.Audio.clip.name)),
            string.Join(", ", Engine.objects.Where(o => particles.Any(o.name.StartsWith)).Select(o => o.name)),
            GameOver.activeSelf);
    }
}
