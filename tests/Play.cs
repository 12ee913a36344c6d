using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example as a player drives it: typed commands in, printed lines out. Each run
/// resets the engine and keeps its saved game in a folder of its own.
/// </summary>
public sealed class Play
{
    readonly StringWriter output = new StringWriter();
    public readonly StringWriter Errors = new StringWriter();
    public readonly string DataPath;
    /// <summary>Where New reads from, and where Until looks from.</summary>
    int mark, seek;

    public Play(string dataPath = null)
    {
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("race-").FullName;
        // What the previous run prints while it is torn down is not this run's.
        Engine.Out = Engine.Error = TextWriter.Null;
        Engine.Reset();
        Engine.Out = output;
        Engine.Error = Errors;
        Example.Program.Start(DataPath);
    }

    StringBuilder Buffer => output.GetStringBuilder();

    /// <summary>What was printed since the last call.</summary>
    public string New()
    {
        string text = Buffer.ToString(mark, Buffer.Length - mark);
        mark = seek = Buffer.Length;
        return text;
    }

    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
            Example.Program.Command(command);
        return this;
    }

    /// <summary>Runs frames until the text is printed; the next Until looks after it.</summary>
    public bool Until(string text, float seconds = 60)
    {
        for (int frame = 0; frame <= seconds * Engine.FrameRate; frame++)
        {
            int found = Buffer.ToString(seek, Buffer.Length - seek).IndexOf(text);
            if (found >= 0)
            {
                seek += found + text.Length;
                return true;
            }
            Engine.Frame();
        }
        return false;
    }

    public Play ToMainMenu()
    {
        Assert.True(Until("[scene] MainMenu", 40));
        Do("wait 1");
        New();
        return this;
    }

    /// <summary>Each key is pressed, then half a second passes, as a player listens.</summary>
    public Play Keys(params string[] keys)
    {
        foreach (string key in keys)
            Do("press " + key, "wait 0.5");
        return this;
    }

    /// <summary>New game, then Championship, then a ship (the first, or the one the keys reach).</summary>
    public Play ToRace(string ship = null)
    {
        Keys("Space", "Space");
        Assert.True(Until("[scene] SpaceshipSelection", 10));
        Do("wait 1");
        if (ship != null)
            Keys(ship);
        Do("press Space");
        Assert.True(Until("[scene] Gameplay", 20));
        return this;
    }

    /// <summary>Sets a field of any visibility, as the inspector does.</summary>
    public static void Field(object target, string name, object value)
        => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    public string Screen()
    {
        New();
        Do("screen");
        return New();
    }

    public static T Find<T>() where T : Object => Engine.FindAll<T>().FirstOrDefault();

    public static GameObject Named(string name) => GameObject.Find(name);

    /// <summary>
    /// Plays a race well: a perfect start, the throttle held, out of an asteroid's lane, into the
    /// enemy's lane and a shot once it is locked. Returns what was printed, up to the result.
    /// </summary>
    public string Race()
    {
        int start = seek;
        Assert.True(Until("[sound] CountGo", 30));
        Engine.Press(KeyCode.UpArrow);
        for (int frame = 0; frame < 240 * Engine.FrameRate; frame++)
        {
            Engine.Frame();
            string seen = Buffer.ToString(seek, Buffer.Length - seek);
            if (seen.Contains("[voice] Gara finita"))
                break;
            Transform player = Find<Player>().transform;
            if (seen.Contains("[sound] Locking_Loop"))
            {
                New();
                Do("press Space");
                continue;
            }
            GameObject enemy = Named("Enemy(Clone)");
            float target = player.position.x;
            if (enemy != null)
                target = Mathf.Round(enemy.transform.position.x);
            else if (Engine.FindAll<Obstacle>().Any(o => o.transform.position.z > 0 && Mathf.Abs(o.transform.position.x - player.position.x) < 0.6f))
                target = Enumerable.Range(-1, 3).First(lane => !Engine.FindAll<Obstacle>().Any(o => o.transform.position.z > 0 && Mathf.Abs(o.transform.position.x - lane) < 0.6f));
            if (Mathf.Abs(target - player.position.x) > 0.3f && !Find<PlayerMovement>().isMoving)
                Do(target < player.position.x ? "press LeftArrow" : "press RightArrow");
        }
        Engine.Release(KeyCode.UpArrow);
        Assert.True(Until("[voice] secondi", 30));
        return Buffer.ToString(start, seek - start);
    }
}
