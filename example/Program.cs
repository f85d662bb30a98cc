// The host's part: builds the scene in code, runs typed lines of input on the stand-in engine and
// prints what the game shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Turns each accepted line of "seconds word ..." into held input and hazard contact for that many
// 1/60 s frames, then prints one status line. Scene.Build must come first: it wipes the engine's
// static state and wires the game's components with their field values, so every run starts from
// the same first frame. Run changes the shared static input and contact state, while Show only
// reads the scene.
string line;
// Set before any parsing or printing, so "0.5" is read and times and positions are written with a
// dot on every machine.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene.Build();
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A line runs nothing and is reported on the error stream if it is blank, if its first word is
    // not a number of seconds of at least zero, or if any later word is outside Scene.Words; "1.5
    // right space" runs 90 frames.
    if (words.Length == 0 || !float.TryParse(words[0], out var seconds) || seconds < 0 || words.Skip(1).Except(Scene.Words).Any())
    {
        Console.Error.WriteLine($"can't read: {line}");
        continue;
    }
    Scene.Run(seconds, words.Skip(1).ToArray());
    Console.WriteLine(Scene.Show());
}

public static class Scene
{
    /// <summary>
    /// Order matters: the words from index 5 on pair with buttons by position, so space, fire, slow
    /// and fast hold Space, Fire1, Speed Down and Speed Up.
    /// </summary>
    public static readonly string[] Words = { "left", "right", "up", "down", "hazard", "space", "fire", "slow", "fast" };
    static readonly string[] buttons = { "Space", "Fire1", "Speed Down", "Speed Up" };
    static readonly string[] particles = { "VfxHitSparks", "BigExplosionEffect", "FlamesParticleEffect" };
    public static PlayerDamage Player;
    public static AudioSource Soundtrack;
    public static Tentacle Tentacle;
    public static GameObject Hazard, GameOver;
    static bool touching;

    /// <summary>
    /// Makes a mono clip at 44100 Hz whose length comes back as samples over frequency, so 0.5 s
    /// gives 22050 samples and a length of 0.5.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Fields are set before the next Engine.Frame, which is when Awake runs, so Awake already sees
    /// them, as after a scene load.
    /// </summary>
    static T Add<T>(GameObject target, params object[] fields) where T : Component, new()
    {
        var c = target.AddComponent<T>();
        Engine.Set(c, fields);
        return c;
    }

    // Builds the scene as Unity would load it, and runs its first frame.
    public static void Build()
    {
        Engine.Clear();
        touching = false;
        var manager = Add<GameManager>(new GameObject("GameManager")).gameObject;
        Add<ParticleManager>(manager, "particleEffects", particles.Select(n => new GameObject(n, true)).ToArray());
        Add<AudioManager>(manager, "soundEffects", new[] { "Player Hit Asteroid 3", "Player Death Stereo 1", "Player Evade 1", "Player Evade 3" }.Select(n =>
        {
            var prefab = new GameObject(n, true);
            prefab.AddComponent<AudioSource>();
            return Add<SoundEffect>(prefab, "normalClip", Clip(n + " normal", 0.5f), "slowClip", Clip(n + " slow", 1f), "fastClip", Clip(n + " fast", 0.25f));
        }).ToArray());
        Add<SpeedController>(manager, "slowSpeed", 0.5f, "fastSpeed", 2f, "transitionDuration", 1f);
        GameOver = new GameObject("Game Over");
        GameOver.SetActive(false);
        Add<GameController>(manager, "gameOver", GameOver);

        // The normal track plays from the first frame and is also the first entry of the
        // soundtracks array.
        Soundtrack = Add<AudioSource>(new GameObject("Soundtrack"), "clip", Clip("Track normal", 120f));
        Soundtrack.Play();
        Add<SoundtrackController>(Soundtrack.gameObject, "soundtracks", new[] { Soundtrack.clip, Clip("Track slow", 180f), Clip("Track fast", 90f) });

        var player = new GameObject("Player");
        player.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "normal" };
        player.AddComponent<Rigidbody2D>();
        Add<PlayerMovement>(player, "Speed", 5f, "DashSpeed", 15f, "dashDuration", 0.2f,
            "leftSprite", new Sprite { name = "left" }, "rightSprite", new Sprite { name = "right" });
        Player = Add<PlayerDamage>(player, "Health", 3, "invulTime", 1f, "notRendTime", 0.1f, "yesRendTime", 0.1f, "destructionWaitTime", 1f);

        var anchor = new GameObject("Tentacle Anchor");
        anchor.transform.position = new Vector3(3f, 3f);
        Tentacle = Add<Tentacle>(new GameObject("Tentacle"), "RotateSpeed", 90f, "Radius", 2f);
        Tentacle.transform.parent = anchor.transform;

        Add<ChunkManager>(new GameObject("Chunks"));
        Add<BackgroundScroller>(new GameObject("Background"));
        Hazard = new GameObject("Asteroid") { tag = "Hazard" };
        Hazard.AddComponent<Collider2D>();
        // A zero-length frame wakes and starts every script without moving Time.time.
        Engine.Frame(0f);
    }

    // Runs the game for the given seconds in frames of 1/60 s with the words held.
    public static void Run(float seconds, params string[] held)
    {
        // Contact changes only when the word's presence differs from the last run: an enter
        // message goes out when "hazard" appears, an exit message when it goes, and none while it
        // stays.
        if (held.Contains("hazard") != touching)
        {
            touching = !touching;
            Player.gameObject.SendMessage(touching ? "OnTriggerEnter2D" : "OnTriggerExit2D", Hazard.GetComponent<Collider2D>());
        }
        Input.Axes["Horizontal"] = Axis(held, "right", "left");
        Input.Axes["Vertical"] = Axis(held, "up", "down");
        // Only the held set is rebuilt and last frame's buttons are kept, so a button named in two
        // runs in a row is no new press for GetButtonDown.
        Input.Held.Clear();
        Input.Held.UnionWith(buttons.Where((b, i) => held.Contains(Words[i + 5])));
        // Frames are rounded, so 0.05 s gives 3 frames, and 0 runs none and only applies the
        // input.
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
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
        return $"{Time.time:0.00}s player {Xy(Player.transform.position)} v {Xy(Player.GetComponent<Rigidbody2D>().velocity)} {sprite.sprite.name}"
            + $" | health {Player.Health} invulnerable {Player.invulnerable} shown {sprite.enabled} | speed {speed.Speed:0.00} {speed.GameSpeed}"
            + $" | {Soundtrack.clip.name} {Soundtrack.time:0.0}s volume {Soundtrack.volume:0.00} | tentacle {Xy(Tentacle.transform.position)}"
            + $" | sounds [{string.Join(", ", Engine.Components<SoundEffect>().Select(s => s.Audio.clip.name))}]"
            + $" | particles [{string.Join(", ", Engine.objects.Where(o => particles.Any(o.name.StartsWith)).Select(o => o.name))}]"
            + $" | game over {GameOver.activeSelf}";
    }
}
