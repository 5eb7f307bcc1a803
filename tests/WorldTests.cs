/*
 * Checks the game world of the launched app: the pooled track segments, the recycled forest,
 * stars, the barrier, game over, the camera follower, the frame counter and small helpers. Most
 * tests launch, seed Unity's Random and press PlayButton through Play, then feed trigger and
 * collision messages through Deliver or through SendMessage with a chosen collider. Segs sorts
 * active segments by falling z, so index 0 is the segment at the start of the track. Private
 * fields are read by reflection or set through EngineHost.SetField to pin a probability, a count
 * or a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dordevel;
using Dordevel.Environments;
using Dordevel.Path;
using Dordevel.UserInterface.Helpers;
using ExampleHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WorldTests
{
    /// <summary>
    /// Step between neighbouring segments: each segment lies S further down z and S to one side on
    /// x.
    /// </summary>
    const float S = 0.70710677f;
    static Collider Pc => GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
    static GameState Gs => Object.FindObjectOfType<GameState>();
    /// <summary>
    /// Inactive children are left out, and the rest keep their child order.
    /// </summary>
    static List<T> Kids<T>(string root) => GameObject.Find(root).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf)
        .Select(t => t.GetComponent<T>()).Where(c => c != null).ToList();
    /// <summary>
    /// Sorting by falling z puts the track's first segment, at z 0 after Play, at index 0.
    /// </summary>
    static List<PathSegment> Segs() => Kids<PathSegment>("Track").OrderByDescending(s => s.transform.position.z).ToList();
    static List<Transform> Walls(PathSegment s) => s.transform.Find("Walls").Cast<Transform>().ToList();
    static int Stars(PathSegment s) => s.transform.Find("StarAnchor").Cast<Transform>().Count(t => t.gameObject.activeSelf);
    static AudioSource Audio => GameObject.Find("One shot audio")?.GetComponent<AudioSource>();
    /// <summary>
    /// Holds the effects still playing; an effect is removed once it is done.
    /// </summary>
    static List<ParticleSystem> Effects => (List<ParticleSystem>)typeof(BlowingParticlesManager)
        .GetField("activeParticlesList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<BlowingParticlesManager>());

    /// <summary>
    /// Delivers the exit message as physics would when that collider leaves the trigger.
    /// </summary>
    static void Exit(Component c, Collider o) => c.gameObject.SendMessage("OnTriggerExit", o);
    static GameState Play(int seed = 1)
    {
        // Seeding Random first makes the same seed lay out the same track and star rolls.
        Random.InitState(seed);
        GameObject.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
        return Gs;
    }

    static void Launch()
    {
        App.Fresh();
        App.Launch();
    }

    // A game begins, then a second one: counts reset, segments reused from the pool, stars spawned after the collectibles clear, effects cleared.
    [Fact]
    public void Begin()
    {
        Launch();
        object sender = null;
        int segsAtEvent = -1;
        // Counting segments at the moment the event is raised shows the track is already built by
        // then.
        GameStateEventHandler h = s => { sender = s; segsAtEvent = Segs().Count; };
        GameState.BeginGameplayEvent += h;
        // The event is static, so the handler comes off even if Play throws.
        try { Play(); }
        finally { GameState.BeginGameplayEvent -= h; }
        Assert.Same(Gs, sender);
        Assert.Equal(20, segsAtEvent);
        var segs = Segs();
        Assert.Equal(Vector3.zero, segs[0].transform.position);
        for (int i = 1; i < 20; i++)
        {
            var d = segs[i].transform.position - segs[i - 1].transform.position;
            Assert.Equal(-S, d.z, 4);
            Assert.Equal(S, Math.Abs(d.x), 4);
        }
        var trees = Kids<Trees>("Forest").Select(t => t.transform.position).ToList();
        // Ten trees at x -5, spaced every 2 units down z from 0 to -18.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => new Vector3(-5, 0, -2 * i)), trees);
        Assert.True(Deliver.TouchStar());
        Assert.Equal(1, Gs.StarsCollected);
        Assert.NotNull(GameObject.Find("StarParticles(Clone)"));
        // The second game resets the star count, reuses the same segment objects, clears particles
        // and effects, and spawns stars again.
        Play(2);
        Assert.Equal(0, Gs.StarsCollected);
        Assert.Empty(Segs().Except(segs));
        Assert.Null(GameObject.Find("StarParticles(Clone)"));
        Assert.Empty(Effects);
        Assert.True(Segs().Sum(Stars) > 0);
    }

    // Passed segments count and the oldest move ahead, holding one star after a new roll; trees recycle.
    [Fact]
    public void Recycle()
    {
        Launch();
        var gs = Play();
        var segs = Segs();
        // With probability 1, every new roll places a star.
        segs.ForEach(s => EngineHost.SetField(s.GetComponent<StarSpawner>(), "probabilitySpawn", 1f));
        var stars = segs.Select(Stars).ToList();
        for (int i = 0; i < 15; i++)
        {
            Deliver.LeaveSegment();
            Deliver.LeaveTrees();
        }
        Assert.Equal(15, gs.SegmentsPassed);
        // A segment moves only when the fourth segment after it is left, as RespawnCount shows, so
        // 15 exits move segments 0 to 10 to the end.
        Assert.Equal(segs.Skip(11).Concat(segs.Take(11)), Segs());
        var after = Segs();
        for (int i = 1; i < 20; i++)
        {
            Assert.Equal(-S, after[i].transform.position.z - after[i - 1].transform.position.z, 4);
        }
        // Recycled segments hold one star each; the nine segments not moved keep their first
        // count.
        Assert.Equal(stars.Select((n, i) => i < 11 ? 1 : n), segs.Select(Stars));
        var z = Kids<Trees>("Forest").Select(t => t.transform.position.z).ToList();
        // Only the tree at z 0 has moved, to -20, one step past the last tree at -18.
        Assert.Equal(new[] { -20f }.Concat(Enumerable.Range(1, 9).Select(i => -2f * i)), z);
    }

    // A touched star counts, sounds, hides, and an effect plays there until it is done; an untracked star hides too.
    [Fact]
    public void Star()
    {
        Launch();
        var gs = Play();
        var star = Object.FindObjectOfType<StarCollectible>();
        Assert.True(Deliver.TouchStar());
        Assert.Equal(1, gs.StarsCollected);
        Assert.False(star.gameObject.activeSelf);
        Assert.Equal("ding", Audio.clip.name);
        var fx = GameObject.Find("StarParticles(Clone)");
        Assert.Equal(star.transform.position, fx.transform.position);
        Assert.True(fx.GetComponent<ParticleSystem>().isPlaying);
        // The effect is still active after 0.9 seconds and gone after 1.1.
        App.Run(0.9f);
        Assert.True(fx.activeSelf);
        App.Run(0.2f);
        Assert.False(fx.activeSelf);
        Assert.Empty(Effects);
        // A star that no spawner placed still hides and counts when the player touches it.
        var loose = new GameObject("Loose");
        loose.AddComponent<BoxCollider>();
        loose.AddComponent<StarCollectible>();
        loose.SendMessage("OnTriggerEnter", Pc);
        Assert.False(loose.activeSelf);
        Assert.Equal(2, gs.StarsCollected);
    }

    // The barrier sounds for the player only; other tags count for no star, segment or tree.
    [Fact]
    public void Tags()
    {
        Launch();
        var gs = Play();
        var other = new GameObject("Other").AddComponent<BoxCollider>();
        // A collision from an untagged collider spawns no one-shot audio, so Audio finds nothing.
        GameObject.Find("Barrier").SendMessage("OnCollisionEnter", new Collision(other));
        Assert.Null(Audio);
        Deliver.BumpBarrier();
        Assert.Equal("thump", Audio.clip.name);
        var star = Object.FindObjectOfType<StarCollectible>();
        star.gameObject.SendMessage("OnTriggerEnter", other);
        Assert.True(star.gameObject.activeSelf);
        var pos = Segs().Select(s => s.transform.position).ToList();
        var tz = Kids<Trees>("Forest").Select(t => t.transform.position).ToList();
        // Six exits by a collider without the player tag move nothing and add no score.
        for (int i = 0; i < 6; i++)
        {
            Exit(Segs()[i], other);
            Exit(Kids<Trees>("Forest")[i], other);
        }
        Assert.Equal(0, gs.TotalGameScore);
        Assert.Equal(pos, Segs().Select(s => s.transform.position));
        Assert.Equal(tz, Kids<Trees>("Forest").Select(t => t.transform.position));
    }

    // Game over is raised once with the score parts; nothing counts after it.
    [Fact]
    public void Over()
    {
        Launch();
        var gs = Play();
        for (int i = 0; i < 3; i++)
        {
            Deliver.LeaveSegment();
        }
        Assert.True(Deliver.TouchStar());
        gs.GameOver();
        // Three segments plus one star give a score of 4; the second GameOver logs nothing more.
        gs.GameOver();
        Assert.Equal(1, App.Count("Gameover:"));
        Assert.Equal(1, App.Count("Gameover: Score = 4, Stars = 1, Segments = 3"));
        Assert.Equal(4, PlayerProfile.Instance.BestScore);
        // Once the game is over, a passed segment no longer adds to the score.
        Deliver.LeaveSegment();
        Assert.Equal(4, gs.TotalGameScore);
    }

    // One smooth step a frame on the chosen loop, the y axis left alone.
    [Fact]
    public void Camera()
    {
        App.Fresh();
        var p = new GameObject("P") { tag = "Player" };
        var f = new GameObject("C").AddComponent<TargetFollower>();
        EngineHost.SetField(f, "updateFuction", 2);
        f.transform.position = new Vector3(0, 8, -10);
        p.transform.position = new Vector3(2, 0, 0);
        // One frame moves x a small part of the way toward 2 and leaves y at 8; five seconds later
        // the camera settles at the target plus its offset.
        EngineHost.Frame();
        var c = f.transform.position;
        Assert.InRange(c.x, 0.05f, 0.15f);
        Assert.Equal(8f, c.y);
        App.Run(5);
        Assert.Equal(2f, f.transform.position.x, 1);
        Assert.Equal(-10f, f.transform.position.z, 1);
    }

    // Farther than maxDistance, the camera jumps to the target plus the offset and stays there.
    [Fact]
    public void Jump()
    {
        App.Fresh();
        var p = new GameObject("P") { tag = "Player" };
        var f = new GameObject("C").AddComponent<TargetFollower>();
        f.transform.position = new Vector3(0, 8, -10);
        // At 40 units the target is past maxDistance, so the camera lands at once at the target
        // plus the offset (0, 8, -10).
        p.transform.position = new Vector3(40, 0, 0);
        App.Run(1);
        Assert.Equal(new Vector3(40, 8, -10), f.transform.position);
    }

    // The frame rate is locked; the measured rate is drawn in textColor.
    [Fact]
    public void Fps()
    {
        App.Fresh();
        // Clearing the rate first shows that the launch is what sets it to 30.
        Application.targetFrameRate = -1;
        App.Launch();
        Assert.Equal(30, Application.targetFrameRate);
        // A 100 ms pause before one frame caps the measured rate near 1 / 0.1 = 10.
        Thread.Sleep(100);
        EngineHost.Frame();
        var l = Assert.Single(EngineHost.DrawnLabels);
        Assert.Equal(Color.green, l.color);
        Assert.EndsWith(" fps", l.text);
        Assert.InRange(int.Parse(l.text.Split(' ')[0]), 1, 10);
    }

    // The helpers.
    [Fact]
    public void Helpers()
    {
        App.Fresh();
        Assert.Equal(new[] { 1, 2, 3 }, ArrayExtension.Concat(new[] { 1, 2 }, new[] { 3 }));
        Assert.Throws<ArgumentNullException>(() => ArrayExtension.Concat(null, new[] { 3 }));
        // An array is wrapped in an Items object, and an object with no Items reads back as an
        // empty array.
        Assert.Equal("{\"Items\":[1,2]}", JsonArrayUtility.ToJson(new[] { 1, 2 }));
        Assert.Equal(new[] { 1, 2 }, JsonArrayUtility.FromJson<int>("{\"Items\":[1,2]}"));
        Assert.Empty(JsonArrayUtility.FromJson<int>("{}"));
        var sr = new GameObject("S").AddComponent<ScrollRect>();
        sr.viewport = new GameObject("V").AddComponent<RectTransform>();
        sr.content = new GameObject("C").AddComponent<RectTransform>();
        var item = new GameObject("I").AddComponent<RectTransform>();
        item.SetParent(sr.content);
        sr.viewport.localPosition = new Vector3(5, 0, 0);
        item.localPosition = new Vector3(0, -300, 0);
        // The content shifts to bring the item into the viewport: viewport x 5 and item y -300
        // give content (-5, 300, 0).
        sr.SetItemAsActive(item);
        Assert.Equal(new Vector3(-5, 300, 0), sr.content.localPosition);
        var a = new GameObject("A").transform;
        var b = new GameObject("B").transform;
        b.position = Vector3.back;
        Assert.True(a.IsTargetTransformBehind(b));
        Assert.False(b.IsTargetTransformBehind(a));
        var g = new GameObject("T");
        var bg = new GameObject("Background");
        var ck = new GameObject("Checkmark");
        bg.transform.SetParent(g.transform);
        ck.transform.SetParent(bg.transform);
        Image bi = bg.AddComponent<Image>(), ci = ck.AddComponent<Image>();
        var act = g.AddComponent<ToggleObjectActivity>();
        // Reset finds the images on the Background child and on its Checkmark child.
        g.SendMessage("Reset");
        Assert.Same(bi, act.IsOffImage);
        Assert.Same(ci, act.IsOnImage);
        var t = g.GetComponent<Toggle>();
        t.onValueChanged.AddListener(_ => act.OnValueChangedEventHandler());
        // Switching on shows the checkmark image and hides the background image.
        t.isOn = true;
        Assert.False(bi.enabled);
        Assert.True(ci.enabled);
    }

    // Walls open only between neighbours and at the first one's entry: in a first and a second game, and after recycling.
    [Fact]
    public void OpenWalls()
    {
        Launch();
        Play();
        CheckWalls();
        Play(2);
        CheckWalls();
        // Seven exits recycle three segments, so the walls are then checked on moved segments.
        for (int i = 0; i < 7; i++)
        {
            Deliver.LeaveSegment();
        }
        CheckWalls();
    }

    /// <summary>
    /// Each wall of a neighbour pair that lies nearest the other segment is open; 19 pairs times
    /// two, plus the first segment's entry wall, give 39 open walls.
    /// </summary>
    static void CheckWalls()
    {
        var segs = Segs();
        for (int i = 1; i < segs.Count; i++)
        {
            Vector3 a = segs[i - 1].transform.position, b = segs[i].transform.position;
            Assert.False(Walls(segs[i - 1]).OrderBy(w => Vector3.Distance(w.position, b)).First().gameObject.activeSelf);
            Assert.False(Walls(segs[i]).OrderBy(w => Vector3.Distance(w.position, a)).First().gameObject.activeSelf);
        }
        Assert.Equal(39, segs.SelectMany(Walls).Count(w => !w.gameObject.activeSelf));
    }

    // A tree reused in the next game moves one step when it is passed; a forest brings its own pool.
    [Fact]
    public void TreesReused()
    {
        Launch();
        // With respawnAfterCount at 1, a tree moves as soon as it is passed.
        EngineHost.SetField(Object.FindObjectOfType<ForestManager>(), "respawnAfterCount", 1);
        Play();
        Play(2);
        var first = Kids<Trees>("Forest").OrderByDescending(t => t.transform.position.z).First();
        Exit(first, Pc);
        Assert.Equal(-20f, first.transform.position.z);
        // A ForestManager added to a bare object brings its own ObjectPool.
        Assert.NotNull(new GameObject("F").AddComponent<ForestManager>().GetComponent<Dordevel.Utility.ObjectPool>());
    }

    // A segment is recycled only after respawnAfterCount different segments pass, and a repeated exit is ignored.
    [Fact]
    public void RespawnCount()
    {
        Launch();
        Play();
        var segs = Segs();
        var pos = segs.Select(s => s.transform.position).ToList();
        // Four different segments are passed, one of them twice, and nothing moves yet.
        foreach (int i in new[] { 0, 0, 1, 2, 3 })
        {
            Exit(segs[i], Pc);
        }
        Assert.Equal(pos, segs.Select(s => s.transform.position));
        // The fifth different exit moves segment 0 one step past the last; the repeated exit moves
        // nothing more.
        Exit(segs[4], Pc);
        Exit(segs[4], Pc);
        Assert.Equal(pos[19].z - S, segs[0].transform.position.z, 4);
        Assert.Equal(pos.Skip(1), segs.Skip(1).Select(s => s.transform.position));
    }

    // x stays within xRange plus or minus one step, at Init and when recycling.
    [Fact]
    public void XRange()
    {
        Launch();
        EngineHost.SetField(Object.FindObjectOfType<TrackManager>(), "xRange", new Dordevel.Utility.Range { min = -0.5f, max = 0.5f });
        Play(5);
        for (int i = 0; i < 20; i++)
        {
            Deliver.LeaveSegment();
        }
        // x may pass the range by one step, with 1e-4 of slack for float error.
        Assert.All(Segs(), s => Assert.InRange(s.transform.position.x, -0.5f - S - 1e-4f, 0.5f + S + 1e-4f));
    }
}
