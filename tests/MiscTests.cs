/*
 * Checks three small behaviours, each from a fresh or hub world. A raised GameEvent reaches its
 * listeners, animation events play sounds and spawn effects, and KeepAnimatorState sets its
 * animator's flag. Results are read from the engine log or from the scene.
 */
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>Game events, animation-event sounds and effects, and KeepAnimatorState.</summary>
public class MiscTests
{
    [Fact]
    public void RaiseCallsEveryEnabledListener()
    {
        Fresh();
        var gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        // Each call builds one listener object whose response plays its own clip. The log line
        // names the clip, so it shows which listener answered.
        GameEventListener Listener(string clip)
        {
            var g = new GameObject(clip);
            var sound = World.Add<TitleSound>(g, ("_audioClip", new AudioClip(clip)));
            g.AddComponent<AudioSource>();
            var listener = World.Add<GameEventListener>(g, ("Event", gameEvent), ("Response", new UnityEngine.Events.UnityEvent()));
            listener.Response.AddListener(sound, "PlaySound");
            return listener;
        }
        Listener("first");
        Listener("second");
        var off = Listener("third");
        // Lets the new components run their first frame before the third listener is disabled.
        Run(0.1f);
        off.enabled = false;
        gameEvent.Raise();
        // Expects the two enabled listeners in reverse order of creation, with the disabled third
        // one never heard.
        Assert.Equal(new[] { "sound second", "sound first" }, Engine.Log.ToArray());
    }

    [Fact]
    public void AnimationEventsPlayFootstepsFallParticlesAndBossSounds()
    {
        Hub();
        Assert.Contains("sound land", Engine.Log);
        Assert.Contains("particles FallDust(Clone)", Engine.Log);
        Input.SetAxes(1, 0);
        Run(0.5f);
        Assert.Contains("sound footstep", Engine.Log);

        var boss = new GameObject("BossSprite");
        var animator = boss.AddComponent<Animator>();
        // Both events sit at 0.2 s on the Spawn clip, so the later Run(0.3f) carries playback past
        // them.
        animator.AddEvent("Spawn", 0.2f, "PlaySpawn");
        animator.AddEvent("Spawn", 0.2f, "SpawnParticles");
        World.Add<PlayAudioClipAnimation>(boss, ("source", boss.AddComponent<AudioSource>()), ("spawn", new AudioClip("king-spawn")));
        World.Add<BossSpawnParticles>(boss, ("particles", World.bossDust));
        // One frame lets the boss components start before the trigger fires.
        Engine.Step();
        animator.SetTrigger("Spawn");
        Run(0.3f);
        Assert.Contains("sound king-spawn", Engine.Log);
        Assert.Contains(All<DestroyAfterTime>(), d => d.name == "BossSpawnDust(Clone)");
    }

    [Fact]
    public void KeepAnimatorStateKeepsTheStateWhenDisabled()
    {
        Fresh();
        var g = new GameObject("Animated");
        var animator = g.AddComponent<Animator>();
        g.AddComponent<KeepAnimatorState>();
        Run(0.1f);
        // One frame is enough for the flag to be set on the animator of the same object.
        Assert.True(animator.keepAnimatorStateOnDisable);
    }
}
