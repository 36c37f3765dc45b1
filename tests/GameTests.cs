/*
 * Plays the game's scene frame by frame to check it: the menu start, orbiting, jumping in and out
 * of rings, switching circles, eating food, the power-meter flight, game over and restart, and the
 * first-game teaching prompts. It also checks a few standalone components. NewGame clears saved
 * prefs and seeds Random, so circle layout and food placement repeat from run to run. Wait and
 * WaitUntil count engine steps at 60 per second, and Tap is one step with a tap. The helper
 * properties re-read the singletons on each access, so they always follow the scene NewGame last
 * built.
 */
using Assets.Scripts.Game.Core;
using engine.pools;
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the scene that the start builds, with taps and waits, on a seeded Random.
public class GameTests
{
    static GameManagers M { get { return GameManagers.inst; } }
    static Player P { get { return Player.inst; } }
    static Vector2 Pos { get { return P._transform.position; } }
    /// <summary>
    /// The circle one index past the player's current one; SwitchToNext reads it before waiting,
    /// since it changes once the player switches.
    /// </summary>
    static CircleGroundLine Next { get { return M.GetCircleAt(M.GetCircleIndex(P._atCirleGround) + 1); } }

    /// <summary>
    /// Prefs are cleared before Build so no score or teaching flag carries over. With teachingDone
    /// false, PlayerData is left untouched and the teaching prompts appear, as
    /// FirstGameShowsTeachingOnceAndWaitsForTaps relies on.
    /// </summary>
    static Scene NewGame(bool teachingDone = true)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Scene scene = Scene.Build();
        if (teachingDone)
        {
            PlayerData.inst.SetIsTeaching();
        }
        Engine.Step();
        return scene;
    }

    /// <summary>
    /// Runs seconds * 60 steps, e.g. Wait(0.5f) runs 30.
    /// </summary>
    static void Wait(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// The condition is checked before each step, so one that already holds costs no steps. With
    /// the default 10 seconds, the test fails once 600 steps have gone by without it.
    /// </summary>
    static void WaitUntil(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds * 60, "timed out");
            Engine.Step();
        }
    }

    static void Tap() { Engine.Step(true); }

    /// <summary>
    /// Called in the Main state; the tap starts the intro and the wait covers it until the state is
    /// Run.
    /// </summary>
    static void StartRun()
    {
        Tap();
        WaitUntil(M.IsRun);
    }

    static float Dist(CircleGroundLine cg) { return Vector2.Distance(Pos, cg.GetCenterPoint()); }

    /// <summary>
    /// The tap only counts once the player is inside the next circle's radius, where the two rings
    /// overlap.
    /// </summary>
    static void SwitchToNext()
    {
        CircleGroundLine next = Next;
        WaitUntil(() => Dist(next) < next.Radius);
        Tap();
        Assert.Same(next, P._atCirleGround);
    }

    static GComponent View(Component c) { return c.GetComponent<UIPanel>().ui; }
    static int Score() { return int.Parse(View(MainUI.inst).GetChild("score").asTextField.text); }
    /// <summary>
    /// Index 0 is no prompt, 1 the first prompt and 2 the second, as the teaching test reads them.
    /// </summary>
    static int Teaching() { return View(MainUI.inst).GetController("teaching").selectedIndex; }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    [Fact]
    public void TapInMenuMovesPlayerInsideFirstCircle()
    {
        Scene scene = NewGame();
        Assert.Equal(GameState.Main, M.gameState);
        Tap();
        // 2.6 seconds covers the intro, after which the player sits inside the first ring at
        // Radius minus the switch offset.
        Wait(2.6f);
        Assert.Equal(GameState.Run, M.gameState);
        Assert.Same(M.GetCircleAt(0), P._atCirleGround);
        Assert.False(P._isOuter);
        Near(P._atCirleGround.Radius - P._switchCircleOffSet, Dist(P._atCirleGround));
        Near(M.GetInitCameraOrthoSize(), scene.camera.orthographicSize);
        Near(0, MenuStartBg.inst._logoTxt.color.a);
    }

    [Fact]
    public void PlayerTurnsAroundItsCircleAtItsSpeed()
    {
        NewGame();
        StartRun();
        CircleGroundLine cg = P._atCirleGround;
        // Atan2 gives degrees in (-180, 180], so the difference is wrapped with Mathf.Repeat; e.g.
        // 170 to -175 becomes 15, not -345.
        Func<float> angle = () => Mathf.Atan2(Pos.y - cg.GetCenterPoint().y, Pos.x - cg.GetCenterPoint().x) * Mathf.Rad2Deg;
        float before = angle(), distance = Dist(cg);
        Wait(0.5f);
        // After half a second the angle should have grown by _speed * 0.5, so _speed is in degrees
        // per second.
        Near(cg._speed * 0.5f, Mathf.Repeat(angle() - before, 360), 0.5f);
        Near(distance, Dist(cg));
    }

    [Fact]
    public void TapJumpsOutOfTheRingAndBack()
    {
        NewGame();
        StartRun();
        CircleGroundLine cg = P._atCirleGround;
        // Each tap flips the player's side of the ring: outside sits at Radius plus the offset,
        // inside at Radius minus it.
        Tap();
        Assert.True(P._isOuter);
        Near(cg.Radius + P._switchCircleOffSet, Dist(cg));
        Tap();
        Assert.False(P._isOuter);
        Near(cg.Radius - P._switchCircleOffSet, Dist(cg));
    }

    [Fact]
    public void TapOnNextCircleSwitchesAndCountsCombos()
    {
        NewGame();
        StartRun();
        CircleGroundLine next = Next;
        SwitchToNext();
        // Switching takes the new circle's speed negated, so the turning direction reverses.
        Assert.Equal(-next._speed, P._speed);
        Near(next.Radius - P._switchCircleOffSet, Dist(next));
        // The first switch has combo 0 and scores 100. The second has combo 1 and adds 200, giving
        // 300, matching the ShowScoreTiers rows.
        Assert.Equal(100, Score());
        SwitchToNext();
        Assert.Equal(1, P._comboCnt);
        Combo combo = Assert.Single(UnityEngine.Object.FindObjectsOfType<Combo>());
        Assert.Equal("1", View(combo).GetChild("txtCom").asCom.GetChild("txt").asTextField.text);
        Assert.Equal(300, Score());
        // Running past the next circle without switching loses the combo.
        next = Next;
        WaitUntil(() => Dist(next) < next.Radius);
        // Entering the next circle's radius and then leaving it by 0.5 without a tap means the
        // chance to switch has passed.
        WaitUntil(() => Dist(next) > next.Radius + 0.5f);
        Assert.Equal(0, P._comboCnt);
    }

    [Fact]
    public void JumpOutwardsIntoFoodEatsIt()
    {
        NewGame();
        StartRun();
        // Ends because the seeded layout puts food on a circle ahead.
        while (P._atCirleGround._food == null)
        {
            SwitchToNext();
        }
        Food food = P._atCirleGround._food;
        int score = Score();
        WaitUntil(() => Vector2.Distance(Pos, food._transform.position) < 0.55f);
        Tap();
        // The extra step lets the jump reach the food before the checks. One food adds 300 and
        // raises the meter to 20%.
        Engine.Step();
        Assert.True(food._isFree);
        Assert.False(food.gameObject.activeSelf);
        Assert.Equal(score + 300, Score());
        Assert.Equal("20%", View(MainUI.inst).GetChild("pow").asTextField.text);
    }

    [Fact]
    public void FullMeterFliesAlongNextCirclesPullingFood()
    {
        NewGame();
        StartRun();
        int start = M.GetCircleIndex(P._atCirleGround);
        CircleGroundLine end = M.GetCircleAt(start + 10);
        var foods = new List<Food>();
        // Collects the food on the nine circles between start and end; each one is pulled in
        // during the flight.
        for (int i = start + 1; i < start + 10; i++)
        {
            if (M.GetCircleAt(i)._food != null)
            {
                foods.Add(M.GetCircleAt(i)._food);
            }
        }
        Assert.NotEmpty(foods);
        // _powMax calls to AddPow fill the meter, which starts the flight at once.
        for (int i = 0; i < MainUI.inst._powMax; i++)
        {
            MainUI.inst.AddPow();
        }
        Assert.True(P._isStartPow);
        Wait(3.5f);
        Assert.False(P._isStartPow);
        Assert.Same(end, P._atCirleGround);
        Assert.Equal(10, P._comboCnt);
        // 200 for each circle's combo, 400 for each food pulled in.
        Assert.Equal(200 * 10 + 400 * foods.Count, Score());
        Assert.Equal("0%", View(MainUI.inst).GetChild("pow").asTextField.text);
        // After landing, the player keeps orbiting the end circle: position changes but distance
        // to its centre does not.
        Vector2 pos = Pos;
        float distance = Dist(end);
        Wait(0.2f);
        Assert.NotEqual(pos, Pos);
        Near(distance, Dist(end));

        // Too few circles ahead to end a flight on: the meter waits full and the run goes on.
        NewGame();
        // Set before StartRun so the shown circles never reach the ten a flight needs.
        M._circlesAhead = 2;
        StartRun();
        for (int i = 0; i < MainUI.inst._powMax; i++)
        {
            MainUI.inst.AddPow();
        }
        Wait(3.5f);
        Assert.False(P._isStartPow);
        Assert.Same(M.GetCircleAt(0), P._atCirleGround);
    }

    [Fact]
    public void TouchingCircleFromOutsideEndsGameThenTapsGoHomeAndRestart()
    {
        NewGame();
        StartRun();
        // An outward jump right after the start runs the player into the next circle from outside,
        // which ends the game.
        Tap();
        WaitUntil(() => M.gameState == GameState.Over);
        Assert.False(P.gameObject.activeSelf);
        Assert.True(P._deathParticleSystem.isPlaying);
        Assert.True(GameOverOtherBg.inst._topBgTransform.gameObject.activeSelf);
        Assert.True(GameOverOtherBg.inst._bottomBgSpriteRenderer.gameObject.activeSelf);
        // One tap on the game-over screen returns to the menu and clears every circle; the next
        // run rebuilds from circle 0.
        Tap();
        Assert.Equal(GameState.Main, M.gameState);
        Assert.Equal(0, M.CircleCount);
        Assert.True(P.gameObject.activeSelf);
        Assert.False(GameOverOtherBg.inst._topBgTransform.gameObject.activeSelf);
        StartRun();
        Assert.Same(M.GetCircleAt(0), P._atCirleGround);
    }

    [Fact]
    public void FirstGameShowsTeachingOnceAndWaitsForTaps()
    {
        NewGame(teachingDone: false);
        StartRun();
        Assert.Equal(1, Teaching());
        Vector2 held = Pos;
        // While a prompt shows, the player is held still; the tap that dismisses it does not jump.
        Wait(1);
        Assert.Equal(held, Pos);
        Tap();
        Assert.Equal(0, Teaching());
        CircleGroundLine next = Next;
        WaitUntil(() => P._isTeaching2);
        Assert.Equal(2, Teaching());
        held = Pos;
        Wait(1);
        Assert.Equal(held, Pos);
        Tap();
        Assert.Same(next, P._atCirleGround);
        Assert.Equal(0, Teaching());
        Wait(0.5f);
        // An outward tap here ends the game, so the second run starts without teaching.
        Tap();
        WaitUntil(() => M.gameState == GameState.Over);
        Tap();
        StartRun();
        Assert.Equal(0, Teaching());
        Assert.False(P._isTeaching1);
    }

    [Fact]
    public void ThreeShootingStarsDriftAndAreReplacedBelowTheView()
    {
        Scene scene = NewGame();
        LiuXing star = UnityEngine.Object.FindObjectsOfType<LiuXing>()[0];
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<LiuXing>().Length);
        Vector2 pos = star._transform.position;
        Engine.Step();
        Assert.True(star._transform.position.x > pos.x && star._transform.position.y < pos.y);
        // before and now hold the star's previous and current viewport height; the star drifts
        // down, so now only rises when the star is moved back up.
        float before = 0, now = scene.camera.WorldToViewportPoint(star._transform.position).y;
        WaitUntil(() =>
        {
            before = now;
            now = scene.camera.WorldToViewportPoint(star._transform.position).y;
            return now > before;
        }, 60);
        // The star left below the view (under -0.28) and came back at half height or above, and no
        // extra star was made.
        Assert.True(before < -0.28f && now >= 0.5f);
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<LiuXing>().Length);
    }

    [Fact]
    public void BackgroundsFitTheView()
    {
        Scene scene = NewGame();
        // World width the orthographic camera sees, 2 * size * aspect.
        float width = 2 * scene.camera.orthographicSize * scene.camera.aspect;
        Near(width, scene.background.GetComponent<SpriteRenderer>().bounds.size.x);
        GameOverOtherBg.inst.Show();
        // The top background is placed above the view at viewport height 1.2, and the bottom one
        // sits on the view's lower edge.
        Near(scene.camera.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, 0)).y, GameOverOtherBg.inst._topBgTransform.position.y);
        Bounds bottom = GameOverOtherBg.inst._bottomBgSpriteRenderer.bounds;
        Near(width, bottom.size.x);
        Near(scene.camera.ViewportToWorldPoint(Vector3.zero).y, bottom.center.y - bottom.size.y / 2);
    }

    [Fact]
    public void SpeedTestOrbitsItsCentre()
    {
        Engine.Reset();
        var orbiter = new GameObject("Orbiter");
        // The centre object is created at the origin, so the orbit radius is 2.
        orbiter.transform.position = new Vector3(2, 0);
        SpeedTest speedTest = orbiter.AddComponent<SpeedTest>();
        speedTest._centerTransform = new GameObject("Centre").transform;
        Engine.Step();
        Vector3 pos = orbiter.transform.position;
        // Expected angle after one frame, compared modulo 360 with a 0.1 degree tolerance.
        float degrees = speedTest.orbitSpeed / Mathf.Sqrt(2) * Time.deltaTime * 180 / (4 * Mathf.PI);
        Near(2, pos.magnitude);
        Near(Mathf.Repeat(degrees, 360), Mathf.Repeat(Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg, 360), 0.1f);
    }

    [Fact]
    public void TrollDrawLineWrites37PointsOfACircle()
    {
        Engine.Reset();
        var go = new GameObject("Line");
        LineRenderer line = go.AddComponent<LineRenderer>();
        go.AddComponent<TrollDrawLine>().mRange = 3;
        Engine.Step();
        // 37 points run from 0 to 360 degrees in steps of 10, so the last repeats the first and
        // closes the ring; e.g. point 9 is (0, 3).
        Assert.Equal(37, line.positionCount);
        for (int i = 0; i < 37; i++)
        {
            Near(3 * Mathf.Cos(i * 10 * Mathf.Deg2Rad), line.GetPosition(i).x);
            Near(3 * Mathf.Sin(i * 10 * Mathf.Deg2Rad), line.GetPosition(i).y);
        }
    }

    [Fact]
    public void SmoothFollowKeepsDistanceAndHeightBehindTarget()
    {
        Engine.Reset();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(3, 1, 2);
        target.rotation = Quaternion.Euler(0, 90, 0);
        var follower = new GameObject("Camera").AddComponent<SmoothFollow>();
        Scene.Set(follower, "target", target);
        // Damping of 60 makes the follower settle on its target pose within the single step.
        Scene.Set(follower, "rotationDamping", 60f);
        Scene.Set(follower, "heightDamping", 60f);
        Engine.Step();
        Vector3 pos = follower.transform.position, toTarget = (target.position - pos).normalized, forward = follower.transform.rotation * Vector3.forward;
        // The target at (3, 1, 2) turned 90 degrees faces +x, so 10 behind and 5 above gives (-7,
        // 6, 2).
        Near(-7, pos.x);
        Near(6, pos.y);
        Near(2, pos.z);
        // The dot product of the unit direction to the target and the follower's forward is 1 only
        // when the follower looks straight at the target.
        Near(1, toTarget.x * forward.x + toTarget.y * forward.y + toTarget.z * forward.z);
    }

    [Theory]
    [InlineData(0, 100, 0)]
    [InlineData(1, 200, 1)]
    [InlineData(30, 300, 2)]
    [InlineData(40, 400, 3)]
    public void ShowScoreTiers(int comboCnt, int score, int page)
    {
        NewGame();
        M.Show_Score(comboCnt, Vector2.zero);
        ShowScore shown = Assert.Single(UnityEngine.Object.FindObjectsOfType<ShowScore>());
        Assert.Equal(score, Score());
        Assert.Equal(page, View(shown).GetChild("scoreCom").asCom.GetController("c1").selectedIndex);
    }

    [Fact]
    public void FoodAndCircleFreedTwiceGoBackToThePoolOnce()
    {
        NewGame();
        GameObjectPool circles = Pools.Create("circles", Resources.Load<GameObject>("Prefabs/CircleGroundLine"), 2, 10);
        GameObjectPool foods = Pools.Create("foods", Resources.Load<GameObject>("Prefabs/Food"), 2, 10);
        CircleGroundLine cg = circles.Obtain().GetComponent<CircleGroundLine>();
        Food food = foods.Obtain().GetComponent<Food>();
        food._circleGroundLine = cg;
        cg._food = food;
        // Each object is freed twice; if a second Free queued it again, two Obtain calls could
        // hand back the same object.
        food.Free();
        food.Free();
        cg.Free();
        cg.Free();
        // Freeing the circle also drops its link to the food.
        Assert.Null(cg._food);
        Assert.NotSame(foods.Obtain(), foods.Obtain());
        Assert.NotSame(circles.Obtain(), circles.Obtain());
    }
}
