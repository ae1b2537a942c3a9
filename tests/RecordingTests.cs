/*
 * Records takes with the Buttom_2 record button. It checks the bar, its markers and the .mp4 files
 * in the data folder, the countdown, finishing by hand and at the 20 s limit, rollback when a
 * segment fails, the drop and cancel requests to the activity, and the camera and torch switches.
 * Activity calls are read back from AndroidJavaObject.Calls. A failing save is provoked by
 * pointing Application.persistentDataPath at a missing folder.
 */
using EasyAR;
using FairyGUI;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests
{
    static Host Placed()
    {
        Host h = Host.Loaded();
        h.Models.TapItem(1);
        h.Until(() => h.main.Obj_Instance != null);
        return h;
    }

    /// <summary>
    /// Both presses must hit the button; the first starts one segment and the second ends it,
    /// seconds apart.
    /// </summary>
    static void Record(Host h, float seconds)
    {
        Assert.True(h.Click("Buttom_2/Rec_btn"));
        h.Step(seconds);
        Assert.True(h.Click("Buttom_2/Rec_btn"));
    }

    static GProgressBar Bar(Host h)
    {
        return h.Find("Buttom_2/Rec_bar").asProgress;
    }

    static string[] Videos(Host h)
    {
        return Directory.GetFiles(h.data, "*.mp4");
    }

    [Fact]
    public void SegmentsGetMarkersKeepTheirTimeAndAddTheModelOnce()
    {
        Host h = Placed();
        Record(h, 2);
        Assert.Equal(1, Bar(h).numChildren);
        // Marker rotation follows recorded time against the 20 s limit: 2 s of 20 is 36 degrees,
        // and 4 s gives 72, with up to a degree from frame rounding.
        Assert.Equal(36, Bar(h).GetChildAt(0).rotation, 0);
        Assert.True(h.Find("Buttom_2/FlashBack_btn").visible);
        Record(h, 2);
        Assert.Equal(2, Bar(h).numChildren);
        Assert.InRange(Bar(h).GetChildAt(1).rotation, 72, 73);
        // The bar value is the number of seconds recorded, summed over segments.
        Assert.Equal(4, Bar(h).value, 1);
        Assert.Equal(2, Videos(h).Length);
        Modelinfo recent = JsonUtility.FromJson<Modelinfo>(File.ReadAllText(h.Text + "LaterUserModel.txt"));
        // Two segments with the same model add it to the recent list only once.
        Assert.Equal(new[] { "1" }, recent.collections.Select(m => m.id));
    }

    [Fact]
    public void CountdownStartsRecordingAfterFiveSeconds()
    {
        Host h = Host.Loaded();
        // With the countdown on, the record button starts a 5 s countdown. Status is still
        // Rec_Start at 4.9 s and is Rec_Stop by 5.1 s; CountTime is then hidden and the CountDown
        // button's icon changes.
        h.Click("CountDown");
        h.Click("Buttom_2/Rec_btn");
        Assert.True(h.Find("CountTime").visible);
        h.Step(1.5f);
        Assert.Equal("ui://neyb65a3ecqr5t", h.Find("CountTime").icon);
        h.Step(3.4f);
        Assert.Equal(MainController.StatusEffect.Rec_Start, MainController.status);
        h.Step(0.2f);
        Assert.Equal(MainController.StatusEffect.Rec_Stop, MainController.status);
        Assert.False(h.Find("CountTime").visible);
        Assert.Equal("ui://neyb65a3p8bcdv", h.Find("CountDown").icon);
    }

    [Fact]
    public void FinishIsOfferedAfterFourSecondsAndHandsTheSegmentsOn()
    {
        Host h = Placed();
        Record(h, 2);
        // The second segment keeps running. At 3.5 s in total Finish is not offered, and at 4.5 s
        // it is.
        h.Click("Buttom_2/Rec_btn");
        h.Step(1.5f);
        Assert.False(h.Click("FinishRecord"));
        h.Step(1);
        Assert.True(h.Click("FinishRecord"));
        // Finishing removes the placed model. 1.5 s later, toEditVideo receives the comma-joined
        // video paths in name order, the model id "1" and 0.
        Assert.Null(h.main.Obj_Instance);
        h.Step(1.5f);
        object[] call = AndroidJavaObject.Calls.Last();
        Assert.Equal("toEditVideo", call[0]);
        Assert.Equal(string.Join(",", Videos(h).OrderBy(f => f)), call[1]);
        Assert.Equal("1", call[2]);
        Assert.Equal(0, call[3]);
        Assert.False(h.Find("BlankAll").visible);
    }

    [Fact]
    public void TheTwentySecondLimitFinishesTheTake()
    {
        Host h = Placed();
        h.Click("Buttom_2/Rec_btn");
        h.Step(18.4f);
        Assert.False(h.Click("FinishRecord"));
        // At 20.1 s the status is back to Rec_Start, so the take stopped at the limit. By 21.5 s
        // the activity has received startLoading, stopLoading and toEditVideo with the one video.
        h.Step(1.7f);
        Assert.Equal(MainController.StatusEffect.Rec_Start, MainController.status);
        h.Step(1.4f);
        Assert.Equal(new[] { "startLoading", "stopLoading", "toEditVideo" }, h.Calls);
        Assert.Equal(Videos(h).Single(), AndroidJavaObject.Calls.Last()[1]);
    }

    [Fact]
    public void AFailedSegmentRollsBackToTheLastKeptOne()
    {
        Host h = Placed();
        string data = Application.persistentDataPath;
        // A missing save folder makes the segment fail: no marker, no time and no FlashBack
        // button.
        Application.persistentDataPath = data + "/missing";
        Record(h, 2);
        Assert.Equal(0, Bar(h).numChildren);
        Assert.Equal(0, Bar(h).value);
        Assert.False(h.Find("Buttom_2/FlashBack_btn").visible);
        Application.persistentDataPath = data;
        Record(h, 2);
        // Closing the camera makes the third segment fail too, so only the good 2 s segment and
        // its file remain.
        ARBuilder.Instance.CameraDeviceBehaviours[0].Close();
        Record(h, 2);
        Assert.Equal(1, Bar(h).numChildren);
        Assert.Equal(2, Bar(h).value, 1);
        Assert.Single(Videos(h));
    }

    [Fact]
    public void AFailedLastSegmentAtFinishOrAtTheLimitReleasesTheScreen()
    {
        Host h = Placed();
        string data = Application.persistentDataPath;
        // When the last segment fails, at Finish or at the 20 s limit, the activity gets
        // startLoading and stopLoading but no toEditVideo. BlankAll is hidden again, and the
        // record button still works.
        Application.persistentDataPath = data + "/missing";
        h.Click("Buttom_2/Rec_btn");
        h.Step(4.5f);
        Assert.True(h.Click("FinishRecord"));
        Assert.Equal(new[] { "startLoading", "stopLoading" }, h.Calls);
        Assert.False(h.Find("BlankAll").visible);
        h.Click("Buttom_2/Rec_btn");
        h.Step(20.5f);
        Assert.Equal(new[] { "startLoading", "stopLoading", "startLoading", "stopLoading" }, h.Calls);
        Assert.False(h.Find("BlankAll").visible);
        Assert.Equal(0, Bar(h).value);
        Assert.True(h.Click("Buttom_2/Rec_btn"));
    }

    [Fact]
    public void DropAndCancelAskTheActivityWhichThenDropsOrDiscards()
    {
        Host h = Placed();
        Record(h, 2);
        Record(h, 2);
        // The button only asks the activity through showDropConfirmDialog. The test then calls
        // FlashBack itself as the answer, which deletes the last file by name and its marker.
        h.Click("Buttom_2/FlashBack_btn");
        string last = Videos(h).OrderBy(f => f).Last();
        h.main.FlashBack();
        Assert.False(File.Exists(last));
        Assert.Equal(1, Bar(h).numChildren);
        Assert.Equal(2, Bar(h).value, 1);
        h.Click("Buttom_2/Rec_btn");
        h.Step(1);
        // Cancel works the same way: CancelRecord removes every video and marker and shows
        // backmain.
        h.Click("QuikeRecord_btn");
        h.main.CancelRecord();
        Assert.Empty(Videos(h));
        Assert.Equal(0, Bar(h).numChildren);
        Assert.True(h.Find("backmain").visible);
        Assert.Equal(new[] { "showDropConfirmDialog", "showCancelConfirmDialog" }, h.Calls);
    }

    [Fact]
    public void CameraSwitchesAfterAReopenAndTheFrontCameraHasNoTorch()
    {
        Host h = new Host(online: false);
        CameraDeviceBaseBehaviour camera = ARBuilder.Instance.CameraDeviceBehaviours[0];
        h.Click("FlashLight");
        Assert.True(camera.TorchOn);
        // Switching closes the camera and turns the torch off. About 0.35 s later the front camera
        // opens, where FlashLight can't be pressed, and switching back makes FlashLight usable
        // again.
        h.Click("Camera");
        Assert.False(camera.Opened);
        Assert.False(camera.TorchOn);
        h.Step(0.35f);
        Assert.True(camera.Opened);
        Assert.Equal(CameraDeviceBaseBehaviour.DeviceType.Front, camera.CameraDeviceType);
        Assert.False(h.Click("FlashLight"));
        h.Click("Camera");
        h.Step(0.35f);
        Assert.Equal(CameraDeviceBaseBehaviour.DeviceType.Back, camera.CameraDeviceType);
        Assert.True(h.Click("FlashLight"));
        Assert.True(camera.TorchOn);
        h.Click("FlashLight");
        Assert.False(camera.TorchOn);
    }
}
