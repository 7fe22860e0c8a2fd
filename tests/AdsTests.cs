#if UNITY_ANDROID
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class AdsTests : EngineTest
{
    [Fact]
    public void InterstitialLoadsAtStartShowsOnExitToMenuAndLoadsAgainAfterClosing()
    {
        var output = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            Boot();
            Assert.Single(Regex.Matches(output.ToString(), "ADS Loaded"));
            Run("send gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#0 Click\nwait 3.1\nwait 5.2\nsend gui EitToMainMenu");
            Assert.Equal(2, Regex.Matches(output.ToString(), "ADS Loaded").Count);
            Run("wait 3.1\nsend gui OpenLevelsGUI\nsend gui/levels/panel/scroll/buttons/#0 Click\nwait 3.1\nwait 5.2");
            UnityEngine.Object.FindObjectOfType<ball_control>().transform.position = At("death_trigger").transform.position;
            Run("wait 0.1");
            Assert.Equal(3, Regex.Matches(output.ToString(), "ADS Loaded").Count);
        }
        finally { Console.SetOut(stdout); }
    }
}
#endif
