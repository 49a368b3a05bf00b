/*
 * Checks the flow between the splash (scene 0) and the level (scene 1): how keys, FadeInOut's
 * requests, the artefacts and the exit move from one to the other, and that a fade freezes play
 * and ignores further requests. It also checks the level's counter text, the camera's follow and
 * the painting's materials. The fade is shared static state, so each test waits it out through
 * Play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    [Fact]
    public void AnyKeyOnTheSplashFadesIntoTheLevel()
    {
        Play.Load(0);
        // Any key, here Space, starts a fade into scene 1 at once.
        Input.keys.Add(KeyCode.Space);
        Play.Frames(1);
        Input.Clear();
        Assert.True(FadeInOut.fading);
        Play.Settle();
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(Play.Get("Player"));
    }

    [Fact]
    public void EscapeOnTheSplashQuits()
    {
        Play.Load(0);
        Input.keys.Add(KeyCode.Escape);
        Play.Frames(1);
        // Escape stops the engine without a fade; running is set back to true so later tests start
        // from a running engine.
        Assert.False(Engine.running);
        Assert.False(FadeInOut.fading);
        Engine.running = true;
    }

    [Fact]
    public void ReloadFadesOutLoadsAndFadesInWhileNothingMoves()
    {
        Play.Load(1);
        Vector3 guard = Play.Get("Guard").position;
        // During the reload's fade, the held Horizontal axis moves nothing and the guard stands
        // still.
        FadeInOut.ReloadLevel();
        Input.axes["Horizontal"] = 1f;
        Play.Frames(10);
        Assert.True(FadeInOut.fading);
        Play.Near(new Vector3(0f, 1f, 0f), Play.Get("Player").position);
        Play.Near(guard, Play.Get("Guard").position);
        // further requests during the fade are ignored
        FadeInOut.NextLevel();
        FadeInOut.LoadLevel(0);
        Play.Settle();
        Assert.Equal(1, Application.loadedLevel);
        Play.Near(new Vector3(0f, 1f, 0f), Play.Get("Player").position);
    }

    [Fact]
    public void NextLevelPastTheLastSceneGoesBackToTheSplash()
    {
        Play.Load(1);
        // Scene 1 is the last scene, so the next level wraps around to the splash.
        FadeInOut.NextLevel();
        Play.Settle();
        Assert.Equal(0, Application.loadedLevel);
        Assert.NotNull(Play.Get("Splash"));
    }

    [Fact]
    public void LoadLevelOfAMissingSceneDoesNothing()
    {
        Play.Load(1);
        // There is no scene 2, so no fade starts.
        FadeInOut.LoadLevel(2);
        Assert.False(FadeInOut.fading);
    }

    [Fact]
    public void EachArtefactLowersTheCountAndTheLastGivesTheObjective()
    {
        Play.Load(1);
        Text text = Play.Get("Canvas").FindChild("Text").GetComponent<Text>();
        // Two artefacts remain at load. Holding Horizontal and Vertical walks the player north
        // onto Artefact 1 within 50 frames, and the artefact at (-6, 2) is the last one, which
        // gives the objective.
        Assert.Equal("Artefacts remaining: 2", text.text);
        Input.axes["Horizontal"] = 1f;
        Input.axes["Vertical"] = 1f;
        Play.Frames(50);
        Assert.Equal("Artefacts remaining: 1", text.text);
        Assert.Null(Play.Get("Artefact 1"));
        Assert.False(Play.Get("Player").GetComponent<PlayerController>().HasObjective);
        Input.Clear();
        Play.Place("Player", -6f, 2f);
        Play.Frames(1);
        Assert.Equal("Artefacts remaining: 0", text.text);
        Assert.True(Play.Get("Player").GetComponent<PlayerController>().HasObjective);
    }

    [Fact]
    public void TheExitLeadsOnOnlyWithTheObjective()
    {
        Play.Load(1);
        // At the exit, (-6, -5), nothing fades without the objective; after visiting (0, 6) and
        // (-6, 2), the same spot fades to scene 0.
        Play.Place("Player", -6f, -5f);
        Play.Frames(1);
        Assert.False(FadeInOut.fading);
        Play.Place("Player", 0f, 6f);
        Play.Frames(1);
        Play.Place("Player", -6f, 2f);
        Play.Frames(1);
        Play.Place("Player", -6f, -5f);
        Play.Frames(1);
        Assert.True(FadeInOut.fading);
        Play.Settle();
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void TheCameraKeepsItsOffsetAndTurnsSmoothlyToThePointAheadOfThePlayer()
    {
        Play.Load(1);
        Transform camera = Play.Get("Main Camera"), player = Play.Get("Player");
        // Turning and walking together move the point two units ahead of the player, and after one
        // frame the camera still aims more than a degree off it.
        Input.axes["ViewHorizontal"] = 1f;
        Input.axes["Horizontal"] = 1f;
        Play.Frames(1);
        float first = Vector3.Angle(camera.forward, player.position + player.forward * 2f - camera.position);
        Input.Clear();
        Play.Frames(150);
        // After 150 idle frames the camera is back at the offset (6, 10, -6) from the player and
        // aims within half a degree of that point.
        Play.Near(player.position + new Vector3(6f, 10f, -6f), camera.position);
        Assert.True(first > 1f);
        Assert.True(Vector3.Angle(camera.forward, player.position + player.forward * 2f - camera.position) < 0.5f);
    }

    [Fact]
    public void ThePaintingGetsTwoTintsAndAChannelOnItsSecondMaterial()
    {
        Play.Load(1);
        foreach (string property in new[] { "_Color", "_Color2" })
        {
            // On the second material, both tints have a largest channel of 0.95 and a smallest of
            // 0.475, half of it.
            Color c = Play.Colour("Painting", property, 1);
            float[] channels = { c.r, c.g, c.b };
            Assert.Equal(0.95f, channels.Max(), 3);
            Assert.Equal(0.475f, channels.Min(), 3);
        }
        // _Channel is 0 or 1. Material 0's colour has alpha 0, which the stub's GetColor also
        // returns for a colour that was never set.
        Assert.InRange(Play.Get("Painting").GetComponent<Renderer>().materials[1].GetInt("_Channel"), 0, 1);
        Assert.Equal(0f, Play.Colour("Painting", "_Color", 0).a);
    }
}
