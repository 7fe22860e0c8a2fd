using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Story levels opened from the menu and played with typed input.</summary>
public class PlayTests : EngineTest
{
    Transform Ball => At("ball").transform;
    Rigidbody Body => At("ball").GetComponent<Rigidbody>();
    T Placed<T>() where T : Component => At("root").GetComponentInChildren<T>();

    /// <summary>Opens a story level from the menu and waits for its start effect to end.</summary>
    void Play(int level)
    {
        PlayerPrefs.SetInt("CurLevel", level);
        Boot();
        Run($"send gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#{level - 1} Click\nwait 3.1");
        Assert.Equal("story_level", SceneManager.GetActiveScene().name);
        Run("wait 0.1");
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled);
        Run("wait 5");
        Assert.True(Ball.GetComponent<MeshRenderer>().enabled && !Body.isKinematic);
    }

    [Fact]
    public void RollingForwardReachesTheFinishWinsAndOpensTheNextLevel()
    {
        Play(1);
        RollForward(2.5f);
        Assert.True(Body.isKinematic);
        Assert.Equal("move_player", At("finish").GetComponent<finish_trigger>().state);
        Run("wait 9");
        Assert.True(At("gui/win").activeSelf && At("gui/win/panel/next_level").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("CurLevel"));
        Run("send gui GoToNextLevel\nwait 3.1");
        Assert.EndsWith("/levels/2/2.lev", PlayerPrefs.GetString("LevelForLoad"));
        Assert.NotNull(Placed<cat>());
    }

    [Fact]
    public void EscapePausesFreezingBodiesAndResumesTheirVelocity()
    {
        Play(4);
        Run("hold I");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LineRenderer>());
        Run("release I\nwait 0.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<LineRenderer>());
        RollForward(0.5f);
        Vector3 v = Body.velocity;
        Assert.True(v.z < -1 && v.x == 0);
        Run("key Escape");
        Vector3 at = Ball.position;
        Run("wait 1");
        Assert.True(At("gui/pause").activeSelf && !At("gui/game").activeSelf && Body.isKinematic);
        Assert.Equal(at, Ball.position);
        Run("key Escape");
        Assert.False(Body.isKinematic || At("gui/pause").activeSelf);
        Assert.Equal(v, Body.velocity);
    }

    [Fact]
    public void FallingAfterACheckpointReturnsThereAndBackReloadAndExitWork()
    {
        Play(3);
        RollForward(1.5f);
        Transform hologram = Placed<check_point_trigger>().transform.Find("hologram");
        Assert.True(hologram.gameObject.activeSelf);
        Ball.position = At("death_trigger").transform.position;
        Run("wait 0.1");
        Assert.Equal(hologram.position, Ball.position);
        Assert.Equal(Vector3.zero, Body.velocity);
        Ball.position = new Vector3(5, 0.5f, 5);
        Run("key Escape\nsend gui BackToLastChekpoint");
        Assert.Equal(hologram.position, Ball.position);
        Run("send gui ReloadLevel\nwait 3.1\nwait 0.1");
        Assert.False(Placed<check_point_trigger>().transform.Find("hologram").gameObject.activeSelf);
        Run("send gui EitToMainMenu\nwait 3.1");
        Assert.Equal("main_menu", SceneManager.GetActiveScene().name);
    }
}

public class PlayRuleTests : EngineTest
{
    Rigidbody Body => At("ball").GetComponent<Rigidbody>();
    orbit_camera Cam => UnityEngine.Object.FindObjectOfType<orbit_camera>();

    void Open(string file, int story)
    {
        Boot();
        PlayerPrefs.SetString("LevelForLoad", file);
        PlayerPrefs.SetInt("IsStoryLevel", story);
        Run("send gui LoadLevelUser " + file);
        PlayerPrefs.SetInt("IsStoryLevel", story);
        Run("wait 3.1\nwait 5.2");
    }

    [Fact]
    public void NextLevelFromTheLastGoesToTheMenuAndUserLevelsHaveNoNext()
    {
        Open($"{data}/user_levels/x.lev", 0);
        Assert.False(At("gui/win/panel/next_level").activeSelf);
        Open($"{data}/levels/10/10.lev", 1);
        Assert.True(At("gui/win/panel/next_level").activeSelf);
        Run("send gui GoToNextLevel\nwait 3.1");
        Assert.Equal("main_menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

#if !UNITY_ANDROID
    [Fact]
    public void BoundKeysRollTheBallRelativeToTheCameraAndStopOnReleaseAndTheMouseDrivesJoy()
    {
        Open($"{data}/levels/1/1.lev", 1);
        Run("hold D\nwait 0.5");
        Assert.True(Body.velocity.x < -1);
        Run("release D");
        Vector3 v = Body.velocity;
        Run("hold DownArrow\nwait 0.5\nrelease DownArrow\nwait 0.5");
        Assert.True(Body.velocity.z > 1);
        Assert.Equal(v.x, Body.velocity.x, 3);
        Assert.False(At("gui/game/joy_area/joy/dot").activeSelf);
        Run("mouse 200 200\nhold Mouse0\nmouse 250 200");
        Assert.True(At("gui/game/joy_area/joy/circle").activeSelf && At("gui/game/joy_area/joy/dot").activeSelf);
        Assert.Equal(0.5f, Get<joy>("gui/game/joy_area/joy").axies.x, 3);
        Run("release Mouse0");
        Assert.False(At("gui/game/joy_area/joy/dot").activeSelf);
    }
#else
    [Fact]
    public void OnScreenArrowsRollTheBallAndFingersDriveJoyAndTheCamera()
    {
        Open($"{data}/levels/1/1.lev", 1);
        Run("hold W\nwait 0.5\nrelease W");
        Assert.Equal(Vector3.zero, Body.velocity);
        RollForward(0.5f);
        Assert.True(Body.velocity.z < -1);
        Run("touch down 200 200\ntouch move 250 200");
        Assert.True(At("gui/game/joy_area/joy/circle").activeSelf && At("gui/game/joy_area/joy/dot").activeSelf);
        Assert.Equal(0.5f, Get<joy>("gui/game/joy_area/joy").axies.x, 3);
        Run("touch up");
        Assert.False(At("gui/game/joy_area/joy/dot").activeSelf);
        float turned = Cam.angle.y;
        Run("touch down 800 400\ntouch move 900 400\ntouch up");
        Assert.Equal(100 * Cam.speed_rot / 60, Cam.angle.y - turned, 3);
    }
#endif

    [Fact]
    public void SpeedIsCappedAndTheRollSoundPlaysOnlyWhileTheBallTouchesSomething()
    {
        Open($"{data}/levels/1/1.lev", 1);
        AudioSource roll = Get<AudioSource>("ball/roll_audio");
        At("ball").transform.position = At("root/#0").transform.position + Vector3.up;
        Body.velocity = new Vector3(0, 0, -15);
        Run("wait 0.07");
        Assert.Equal(10, Body.velocity.magnitude, 3);
        Assert.True(roll.isPlaying);
        At("ball").transform.position = new Vector3(20, 0.5f, 0);
        Run("wait 0.05");
        Assert.False(roll.isPlaying);
        Body.velocity = new Vector3(0, 0, -15);
        Run("wait 0.1");
        Assert.Equal(15, Body.velocity.magnitude, 3);

        AudioSource hits = At("ball").GetComponent<AudioSource>();
        Collider floor = At("root/#0").GetComponent<Collider>();
        Collision twoPoints = new Collision(Vector3.up * 5, new ContactPoint(Vector3.zero, floor), new ContactPoint(Vector3.one, floor));
        for (int i = 0; i < 2; i++)
        {
            hits.lastOneShot = null;
            At("ball").SendMessage("OnCollisionEnter", twoPoints);
            Assert.NotNull(hits.lastOneShot);
            At("ball").SendMessage("OnCollisionExit", twoPoints);
        }
    }

    [Fact]
    public void CameraTurnsAndZoomsWithinLimitsAndFollowsInPlay()
    {
        Boot();
        Run("send gui LoadEditor\nwait 3.5\nhold Mouse1\naxis Mouse X 2\nwait 0.5\naxis Mouse Y 100\naxis Mouse X 0\nrelease Mouse1\naxis Mouse Y 0");
        Assert.True(Cam.angle.x == 80 && Cam.angle.y > 100);
        Run("axis Mouse Y -100\nwait 0.1");
        Assert.Equal(80, Cam.angle.x);
        Run("hold Mouse1\nrelease Mouse1\naxis Mouse Y 0");
        Assert.Equal(-40, Cam.angle.x);
        Run("axis Mouse ScrollWheel 1\nwait 1\naxis Mouse ScrollWheel 0");
        Assert.Equal(3, Cam.dist.z);
        Run("axis Mouse ScrollWheel -5\nwait 1\naxis Mouse ScrollWheel 0");
        Assert.Equal(20, Cam.dist.z);

        Run("send gui TestGame");
        At("ball").transform.position = new Vector3(5, 0.5f, 5);
        Run("wait 1");
        Assert.True(Vector3.Distance(new Vector3(5, 0.5f, 5), Cam.transform.position) < 0.01f);
    }
}
