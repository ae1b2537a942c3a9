/*
 * Checks how a scene starts: the data folders and the one-time first guide, the layout chosen by
 * screen size, and the network panel when unreachable. It also checks opening and closing the
 * model panel, the activity calls for back and upload, and the One and Double scale buttons. Most
 * tests start offline, so no content fetch runs.
 */
using EasyAR;
using FairyGUI;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstStartMakesFoldersAndShowsTheGuideOnce()
    {
        Host h = new Host(online: false);
        Assert.True(Directory.Exists(h.data + "/LuanRuTempData"));
        Assert.True(Directory.Exists(h.data + "/LuanRuTempData_Person"));
        Assert.True(h.Find("Guide1").visible);
        Assert.False(h.Find("Guide2").visible);
        Assert.Equal("meun", GRoot.inst.GetChildAt(0).name);
        // A second Host on the same folder stands for a restart, and the first guide is not shown
        // again.
        Host again = new Host(online: false, data: h.data);
        Assert.False(again.Find("Guide1").visible);
    }

    [Fact]
    public void ScreenSizeChoosesTheLayoutAndMovesTheGuide()
    {
        // A 1440x2560 screen loads the meun_2K layout. On 1080x2340 the guides follow the height,
        // with n66 at 2340*3/4-300 = 1455.
        new Host(online: false, width: 1440, height: 2560);
        Assert.Equal("meun_2K", GRoot.inst.GetChildAt(0).name);
        Host h = new Host(online: false, width: 1080, height: 2340);
        Assert.Equal(2340, h.Find("Guide1/n2").y);
        Assert.Equal(2340 * 3 / 4 - 300, h.Find("Guide2/n66").y);
    }

    [Fact]
    public void OfflineShowsTheNetworkPanelAndReloadRetries()
    {
        Host h = new Host(online: false);
        h.Step(2);
        Assert.True(h.Find("NetWork").visible);
        Assert.Equal(0, h.Categories.numItems);
        // ReLoad keeps the panel while still unreachable. Once reachable, it hides the panel and
        // fetches the 3 categories.
        h.Click("NetWork/ReLoad");
        Assert.True(h.Find("NetWork").visible);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        h.Click("NetWork/ReLoad");
        Assert.False(h.Find("NetWork").visible);
        h.Until(() => h.Categories.numItems == 3);
    }

    [Fact]
    public void ModelPanelOpensAndClosesAndTheGuideOpensIt()
    {
        Host h = new Host(online: false);
        Assert.True(h.Click("Guide1/n14"));
        Assert.Null(h.Find("Guide1"));
        // Open means the panel's y is 1220, 700 above the 1920 bottom, with Buttom_2 hidden. Blank
        // closes it to 1920 and shows Buttom_2.
        Assert.Equal(1920 - 700, h.Find("ModelPlane").y);
        Assert.False(h.Find("Buttom_2").visible);
        h.Click("Blank");
        Assert.Equal(1920, h.Find("ModelPlane").y);
        Assert.Equal(1920 + 150, h.Find("Top").y);
        Assert.True(h.Find("Buttom_2").visible);
        h.Click("Buttom_2/Model_btn");
        Assert.Equal(1920 - 700, h.Find("ModelPlane").y);
    }

    [Fact]
    public void BackAndUploadCallTheActivity()
    {
        Host h = new Host(online: false);
        h.Click("backmain");
        h.Step(0.5f);
        // The Escape key does the same as backmain, so backToShelf is called twice.
        Input.Feed(KeyCode.Escape);
        h.Step();
        h.Click("Buttom_2/Uploading_btn");
        Assert.Equal(new[] { "backToShelf", "backToShelf", "uploadLocalVideo" }, h.Calls);
    }

    [Fact]
    public void OneAndDoubleScaleThePlaneFromItsScaleAtTwoSeconds()
    {
        Host h = new Host(online: false);
        Transform plane = h.main.RealityPlane.transform;
        plane.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Double can't be pressed before 2 s. At 2.1 s it doubles the 0.5 scale to 1, and One
        // returns the plane to its earlier 0.5.
        Assert.False(h.Click("Double"));
        h.Step(2.1f);
        Assert.True(h.Click("Double"));
        Assert.Equal(1f, plane.localScale.x);
        h.Click("One");
        Assert.Equal(0.5f, plane.localScale.z);
    }

    [Fact]
    public void DoubleStaysHiddenWhileTheModelPanelIsOpen()
    {
        Host h = new Host(online: false);
        h.Click("Buttom_2/Model_btn");
        h.Step(2.1f);
        // Double stays unavailable while the model panel is open and becomes available once Blank
        // closes the panel.
        Assert.False(h.Click("Double"));
        h.Click("Blank");
        Assert.True(h.Click("Double"));
    }
}
