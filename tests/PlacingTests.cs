/*
 * Places models from the content list and checks the placed object. It covers a bundle model's
 * position, yaw, tip and hide-and-show loop, reuse of a kept bundle, and a human clip unzipped
 * into frame files and played with sound. It also covers the Top bar's pause, mute, reset and
 * delete, dragging, and selectID. Pick gives most tests a placed model from a Host started offline
 * that then loads explicitly, so startup does not fetch on its own.
 */
using FairyGUI;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlacingTests
{
    /// <summary>
    /// Category 0 needs no tap. The callers pass 3 for the human-clip category, and Pick waits
    /// until index 1 holds a model_type 1 entry before tapping the item.
    /// </summary>
    static Host Pick(int category, int item)
    {
        Host h = new Host(online: false);
        h.main.HumanIsShow("1");
        h.main.LoadModelData();
        h.Until(() => h.Models.numItems > 0);
        if (category > 0)
        {
            h.Categories.TapItem(category);
            h.Until(() => h.main.ModelIconList[1].model_type == 1);
        }
        h.Models.TapItem(item);
        h.Until(() => h.main.Obj_Instance != null && h.main.Obj_Instance.activeSelf);
        return h;
    }

    static float Volume(GameObject obj)
    {
        return obj.GetComponent<AudioSource>().volume;
    }

    [Fact]
    public void BundleModelIsKeptPlacedWithTheYawRuleAndLoops()
    {
        Host h = new Host(online: false);
        // The model should appear at this placement point. For this position the test expects a
        // 135-degree turn about the up axis.
        h.main.Point_Pos.transform.position = new Vector3(1, 0, -1);
        h.main.LoadModelData();
        h.Until(() => h.Models.numItems > 0);
        h.Models.TapItem(1);
        // The second guide shows as soon as a model is tapped, before it is placed.
        Assert.True(h.Find("Guide2").visible);
        h.Until(() => h.main.Obj_Instance != null);
        GameObject cat = h.main.Obj_Instance;
        Assert.True(File.Exists(h.data + "/LuanRuTempData/cat_v1.bundle"));
        Assert.Equal("(1.00, 0.00, -1.00)", cat.transform.position.ToString());
        Quaternion yaw = Quaternion.AngleAxis(135, Vector3.up);
        // Compares y and w to four decimals instead of comparing the whole quaternion.
        Assert.Equal(yaw.y, cat.transform.rotation.y, 4);
        Assert.Equal(yaw.w, cat.transform.rotation.w, 4);
        Assert.Equal("小猫", MainController.TipTextField_name.text);
        Assert.Equal(1, MainController.showTips.playTimes);
        GProgressBar bar = h.Models.GetChildAt(1).asCom.GetChild("Loading").asProgress;
        // The item's progress reads 100 once the download has finished.
        Assert.Equal(100, bar.value);
        Assert.NotNull(cat.GetComponent<Move>());
        // 3.05 s after placing, the model is hidden, and a second later it is shown again. This is
        // the loop in the test name.
        h.Step(3.05f);
        Assert.False(cat.activeSelf);
        h.Step(1);
        Assert.True(cat.activeSelf);
        // Confirming the second guide removes it from the root, so Find returns null.
        h.Click("Guide2/IsOK");
        Assert.Null(h.Find("Guide2"));
    }

    [Fact]
    public void SecondPickLoadsTheKeptFileAndReplacesTheModel()
    {
        Host h = Pick(0, 1);
        GameObject first = h.main.Obj_Instance;
        // Overwrites the kept file with a model named Kept that has one child, Body. Seeing Kept
        // after the second tap shows that the bundle was read from disk.
        File.WriteAllText(h.data + "/LuanRuTempData/cat_v1.bundle", "{\"name\":\"Kept\",\"children\":[{\"name\":\"Body\"}]}");
        h.Models.TapItem(1);
        h.Until(() => h.main.Obj_Instance.name == "Kept");
        // The first instance must be destroyed, not only replaced.
        Assert.DoesNotContain(first, Engine.Objects);
        Assert.Equal(0, h.main.Obj_Instance.transform.GetChild(0).childCount);
    }

    [Fact]
    public void HumanClipIsUnzippedOnceAndPlayedWithSound()
    {
        Host h = Pick(3, 1);
        GameObject plex = h.main.Plex_Obj;
        string folder = h.data + "/LuanRuTempData_Person/dance_v1.zip/";
        Assert.Same(plex, h.main.Obj_Instance);
        // The clip is unzipped into 61 files.
        Assert.Equal(61, Directory.GetFiles(folder).Length);
        Assert.True(plex.GetComponent<VideoManagerAPI>().playing);
        Assert.True(plex.GetComponent<AudioSource>().isPlaying);
        // After 0.1 s of play the mesh holds 4 vertices and its first vertex differs from before,
        // so a new frame was applied.
        Vector3 before = plex.GetComponent<MeshFilter>().mesh.vertices[0];
        h.Step(0.1f);
        Assert.Equal(4, plex.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.NotEqual(before, plex.GetComponent<MeshFilter>().mesh.vertices[0]);
        Assert.Equal("跳舞", MainController.TipTextField_name.text);
        // Removing one frame file and picking again gives the animation bar a max of 59/30 s. The
        // existing folder is therefore read again rather than unzipped anew.
        File.Delete(folder + "59.txt");
        h.Models.TapItem(1);
        h.Until(() => h.Find("Top/Ani_Bar").asProgress.max == 59 / 30f);
    }

    [Fact]
    public void TopBarPausesMutesResetsAndDeletesABundleModel()
    {
        Host h = Pick(0, 1);
        GameObject cat = h.main.Obj_Instance;
        Animation animation = cat.GetComponent<Animation>();
        Animator[] effects = cat.transform.GetComponentsInChildren<Animator>();
        // Pause sets the cat_idle clip and every child Animator to speed 0 and stops the sound.
        // Five seconds later the object is still shown, so the hide loop does not run while
        // paused.
        h.Click("Top/stop_ani");
        Assert.Equal(0, animation["cat_idle"].speed);
        Assert.All(effects, a => Assert.Equal(0, a.speed));
        Assert.False(cat.GetComponent<AudioSource>().isPlaying);
        h.Step(5);
        Assert.True(cat.activeSelf);
        // A second press resumes at speed 1 with the sound on.
        h.Click("Top/stop_ani");
        Assert.Equal(1, animation["cat_idle"].speed);
        Assert.All(effects, a => Assert.Equal(1, a.speed));
        Assert.True(cat.GetComponent<AudioSource>().isPlaying);
        h.Click("Top/stop_music");
        Assert.Equal(0, Volume(cat));
        // Reset builds a new instance, destroys the old one and keeps the mute, so the new object
        // starts at volume 0.
        h.Click("Top/Reset");
        h.Until(() => h.main.Obj_Instance != cat);
        Assert.DoesNotContain(cat, Engine.Objects);
        Assert.Equal(0, Volume(h.main.Obj_Instance));
        h.Click("Top/stop_music");
        Assert.Equal(1, Volume(h.main.Obj_Instance));
        GameObject placed = h.main.Obj_Instance;
        h.Click("Top/delete");
        Assert.Null(h.main.Obj_Instance);
        Assert.DoesNotContain(placed, Engine.Objects);
        // Deleting moves the Top bar to 150 below the 1920 screen height, out of view.
        Assert.Equal(1920 + 150, h.Find("Top").y);
    }

    [Fact]
    public void TopBarPausesMutesResetsAClipAndTheBlankItemRemovesIt()
    {
        Host h = Pick(3, 1);
        GameObject plex = h.main.Plex_Obj;
        h.Click("Top/stop_ani");
        Assert.False(plex.GetComponent<VideoManagerAPI>().playing);
        Assert.False(plex.GetComponent<AudioSource>().isPlaying);
        h.Click("Top/stop_ani");
        Assert.True(plex.GetComponent<VideoManagerAPI>().playing);
        h.Click("Top/stop_music");
        Assert.Equal(0, Volume(plex));
        h.Click("Top/stop_music");
        Assert.Equal(1, Volume(plex));
        // For a clip, Reset keeps the same object and starts it playing again.
        h.Click("Top/Reset");
        h.Step(0.1f);
        Assert.Contains(plex, Engine.Objects);
        Assert.True(plex.GetComponent<VideoManagerAPI>().playing);
        // Tapping the blank first item hides the clip, stops its sound, empties its mesh and
        // clears the list selection.
        h.Models.TapItem(0);
        Assert.False(plex.activeSelf);
        Assert.False(plex.GetComponent<AudioSource>().isPlaying);
        Assert.Empty(plex.GetComponent<MeshFilter>().mesh.vertices);
        Assert.Equal(-1, h.Models.selectedIndex);
    }

    [Fact]
    public void DragMovesTheModelButNotWhileAListIsTouched()
    {
        Host h = Pick(0, 1);
        Transform cat = h.main.Obj_Instance.transform;
        // While the model list is touched, a drag leaves the model at x 0. After the touch ends,
        // the same drag moves it.
        h.Models.onTouchBegin.Call();
        Scene.Drag(100, 0);
        Assert.Equal(0, cat.position.x);
        h.Models.onTouchEnd.Call();
        Scene.Drag(100, 0);
        Assert.True(cat.position.x > 0);
    }

    [Fact]
    public void SelectIdPlacesTheModelAndPutsItNewestInTheRecentList()
    {
        Host h = Host.Loaded();
        // selectID shows Loading and then selects category 1 and model 1. The Top bar moves to 150
        // above the bottom of the 1920 screen.
        h.main.selectID("4");
        Assert.True(h.Find("Loading").visible);
        h.Step(2);
        h.Until(() => h.main.Obj_Instance != null && h.main.Obj_Instance.name == "Fireworks");
        Assert.Equal(1, h.Categories.selectedIndex);
        Assert.Equal(1, h.Models.selectedIndex);
        Assert.False(h.Find("Loading").visible);
        Assert.Equal(1920 - 150, h.Find("Top").y);
        h.main.selectID("1");
        h.Step(2);
        h.Until(() => h.main.Obj_Instance.name == "Cat");
        Assert.Equal(1920 - 150, h.Find("Top").y);
        // Selecting 4 again moves it to the newest end without adding a second entry, so the
        // stored list reads 1 then 4, oldest first.
        h.main.selectID("4");
        h.Step(2);
        h.Until(() => h.main.Obj_Instance.name == "Fireworks");
        Modelinfo recent = JsonUtility.FromJson<Modelinfo>(File.ReadAllText(h.Text + "LaterUserModel.txt"));
        Assert.Equal(new[] { "1", "4" }, recent.collections.Select(m => m.id));
    }
}
