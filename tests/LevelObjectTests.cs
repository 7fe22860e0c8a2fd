/*
 * Builds small levels in the editor, links objects to switches with Link and starts play with
 * TestGame. It then teleports the ball or a box onto objects and waits briefly so triggers and
 * physics run before each object's state is checked. The last test also uses StopTest to check
 * that objects return to their edited state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level objects placed in the editor, linked to a switch and run with TestGame.</summary>
public class LevelObjectTests : EditorTest
{
    Transform Ball => At("ball").transform;

    [Fact]
    public void PlainSwitchTogglesPerBodyTriggeredHoldsWhileOccupiedAndDoorOpensOnlyUnpaused()
    {
        OpenEditor();
        GameObject door = PlaceAt("dynamic", 2, new Vector3(-4, 0.5f, -6));
        GameObject loader = PlaceAt("dynamic", 3, new Vector3(3, 0, -7));
        GameObject box = PlaceAt("cubes", 0, new Vector3(-2, 0.5f, -1));
        GameObject plain = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        GameObject held = PlaceAt("dynamic", 1, new Vector3(3, 0, -3));
        Link(0, false, door);
        Link(1, false, loader);
        Run("send gui TestGame");
        door d = door.GetComponent<door>();
        Animator anim = door.GetComponent<Animator>();

        // A plain switch toggles on each press: stepping on turns the door on, stepping off keeps
        // it on, and a second press turns it off.
        Ball.position = plain.transform.position;
        Run("wait 0.1");
        Assert.True(d.is_on);
        Ball.position = Vector3.zero;
        Run("wait 0.1");
        Assert.True(d.is_on);
        // The door's Open animator flag follows the ball's presence, but stays false while the
        // constructor is paused.
        Ball.position = door.transform.position;
        Run("wait 0.1");
        Assert.True(anim.GetBool("Open"));
        Ball.position = Vector3.zero;
        Run("wait 0.1");
        Assert.False(anim.GetBool("Open"));
        constructor.SetPause(true);
        Ball.position = door.transform.position;
        Run("wait 0.1");
        Assert.False(anim.GetBool("Open"));
        constructor.SetPause(false);
        Ball.position = plain.transform.position;
        Run("wait 0.1");
        Assert.False(d.is_on);

        // The held switch stays on while a body is on it: after the ball leaves, the box keeps it
        // on until the box is destroyed.
        box.transform.position = held.transform.position;
        Ball.position = held.transform.position;
        Run("wait 0.1");
        button b = held.GetComponent<button>();
        Assert.True(b.is_on);
        Ball.position = Vector3.zero;
        Run("wait 0.1");
        Assert.True(b.is_on);
        Object.Destroy(box);
        Run("wait 0.1");
        Assert.False(b.is_on);
    }

    [Fact]
    public void LoaderTurnsAtMinAndMaxAndLaserFollowsItsTarget()
    {
        OpenEditor();
        GameObject loader = PlaceAt("dynamic", 3, new Vector3(3, 0, -7));
        GameObject block = PlaceAt("static", 0, new Vector3(-6, 0.5f, -6));
        GameObject laser = PlaceAt("static", 1, new Vector3(-3, 0.5f, -8));
        GameObject target = PlaceAt("dynamic", 1, new Vector3(-3, 0, -5));
        GameObject sw = PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        Link(0, true, loader);
        Run("send gui TestGame\nwait 0.1");
        Transform floor = loader.transform.Find("floor");
        // With the loader linked on at start, its floor is near -3 at 1.2 s and still at 2.7 s,
        // and back at 0 by 4.3 s.
        Run("wait 1.1");
        Assert.InRange(floor.position.y, -3, -2.9f);
        Run("wait 1.5");
        Assert.InRange(floor.position.y, -3, -2.9f);
        Run("wait 1.6");
        Assert.Equal(0, floor.position.y, 3);

        // The target button stays on while the laser reaches it. The block moved between them at z
        // -6.5 turns it off, and moving the block back turns it on again.
        Assert.True(target.GetComponent<button>().is_on);
        block.transform.position = new Vector3(-3, 0.5f, -6.5f);
        Run("wait 0.1");
        Assert.False(target.GetComponent<button>().is_on);
        block.transform.position = new Vector3(-6, 0.5f, -6);
        Run("wait 0.1");
        Assert.True(target.GetComponent<button>().is_on);
    }

    [Fact]
    public void FinishTakesOnlyThePlayerWhileOnAndRunsItsStates()
    {
        OpenEditor();
        GameObject box = PlaceAt("cubes", 0, new Vector3(-3, 0.5f, -3));
        finish_trigger f = Get<finish_trigger>("finish");
        // Before TestGame the finish ignores the ball. During play it ignores a box, and only the
        // ball moves it to move_player, then to animation after 2 s and ready 3 s later, with the
        // ball hidden.
        Ball.position = f.transform.position;
        Run("wait 0.1");
        Assert.Equal("wait_player", f.state);
        Ball.position = Vector3.zero;
        Run("send gui TestGame\nwait 0.1");
        box.transform.position = f.transform.position;
        Run("wait 0.1");
        Assert.Equal("wait_player", f.state);
        Ball.position = f.transform.position;
        Run("wait 0.1");
        Assert.Equal("move_player", f.state);
        Run("wait 2");
        Assert.Equal("animation", f.state);
        Run("wait 3");
        Assert.Equal("ready", f.state);
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void MagnetJetGeneratorRotatorTrampolineDeformCatAndSoundsActAsTheirScriptsSay()
    {
        OpenEditor();
        GameObject magnet = PlaceAt("dynamic", 4, new Vector3(-8, 0.5f, -5));
        GameObject metal = PlaceAt("cubes", 0, new Vector3(-8, 0.5f, -3));
        GameObject jet = PlaceAt("dynamic", 5, new Vector3(6, 0.5f, -4));
        GameObject sphere = PlaceAt("cubes", 2, new Vector3(6, 0.5f, -8));
        GameObject gen = PlaceAt("dynamic", 6, new Vector3(3, 0.5f, -9));
        GameObject rot = PlaceAt("dynamic", 7, new Vector3(-3, 0, -9));
        GameObject tramp = PlaceAt("static", 2, new Vector3(3, -0.5f, -3));
        GameObject cat = PlaceAt("static", 3, new Vector3(-3, 0.5f, -3));
        PlaceAt("dynamic", 0, new Vector3(0, 0, -3));
        // One switch, on at start, drives the magnet, jet, generator and rotator.
        Link(0, true, magnet, jet, gen, rot);
        Run("send gui TestGame\nwait 1");
        Rigidbody Body(GameObject g) => g.GetComponent<Rigidbody>();

        // After 1 s the metal cube and the sphere move toward negative z, and the rotator's rot
        // child has turned.
        Assert.True(Body(metal).velocity.z < 0);
        Assert.True(Body(sphere).velocity.z < 0);
        Assert.NotEqual(0, rot.transform.Find("rot").eulerAngles.y);
        Run("wait 4.5");
        // At 5.5 s root holds exactly one clone, named sphere(Clone).
        Assert.Equal("sphere(Clone)", Assert.Single(At("root").transform.Cast<Transform>(), t => t.name.EndsWith("(Clone)")).name);

        // Dropping the ball onto the trampoline at -3 sends it up at 7, and both the trampoline
        // and the ball play sounds.
        Ball.position = tramp.transform.position + Vector3.up * 0.5f;
        Body(Ball.gameObject).velocity = Vector3.up * -3;
        Run("wait 0.05");
        Assert.Equal(7, Body(Ball.gameObject).velocity.y, 3);
        Assert.True(tramp.GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(Ball.GetComponent<AudioSource>().lastOneShot);
        // A fast hit changes the metal cube's mesh vertices and plays its sound, and the cat hides
        // when the ball reaches it.
        Vector3[] shape = metal.GetComponent<MeshFilter>().mesh.vertices;
        Ball.position = metal.transform.position + Vector3.one * 0.95f;
        Body(Ball.gameObject).velocity = Vector3.one * -5;
        Run("wait 0.02");
        Assert.NotEqual(shape, metal.GetComponent<MeshFilter>().mesh.vertices);
        Assert.NotNull(metal.GetComponent<AudioSource>().lastOneShot);
        Ball.position = cat.transform.position;
        Run("wait 0.1");
        Assert.False(cat.GetComponent<MeshRenderer>().enabled);

        // StopTest restores the mesh, shows the cat, removes every clone and puts the metal cube
        // back at its placed spot.
        Run("send gui StopTest\nwait 0.1");
        Assert.Equal(shape, metal.GetComponent<MeshFilter>().mesh.vertices);
        Assert.True(cat.GetComponent<MeshRenderer>().enabled);
        Assert.DoesNotContain(At("root").transform.Cast<Transform>(), t => t.name.EndsWith("(Clone)"));
        Assert.Equal(new Vector3(-8, 0.5f, -3), metal.transform.position);

        // After a 1 s run is stopped, a fresh 5.5 s run still ends with exactly one sphere clone.
        Run("send gui TestGame\nwait 1\nsend gui StopTest\nwait 0.1\nsend gui TestGame\nwait 5.5");
        Assert.Single(At("root").transform.Cast<Transform>(), t => t.name == "sphere(Clone)");
    }
}
