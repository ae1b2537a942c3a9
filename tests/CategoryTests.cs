using FairyGUI;
using System.IO;
using System.Threading;
using Xunit;

public class CategoryTests
{
    /// <summary>
    /// True when the point child of the category item at index is visible. The tests read it as the
    /// sign that the server has more models for that category than the cached count.
    /// </summary>
    static bool Point(Host h, int index)
    {
        return h.Categories.GetChildAt(index).asCom.GetChild("point").visible;
    }

    [Fact]
    public void CategoriesLoadOneAndAHalfSecondsAfterStartAndTheFirstOpens()
    {
        // 1.4 s of frames, 300 ms of real time and one more frame are still before the first
        // fetch, so no category may be shown yet.
        Host h = new Host();
        h.Step(1.4f);
        Thread.Sleep(300);
        h.Step();
        Assert.Equal(0, h.Categories.numItems);
        h.Until(() => h.Models.numItems > 0);
        Assert.Equal(3, h.Categories.numItems);
        Assert.Equal(0, h.Categories.selectedIndex);
        Assert.Contains("\"num\":0", File.ReadAllText(h.Text + "Category.txt"));
    }

    [Fact]
    public void PointShowsWhereTheServerHasMoreModelsAndClearsWhenOpened()
    {
        string data = Path.Combine(Path.GetTempPath(), "arscreen-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data + "/LuanRuTempText");
        // Seeds the cached counts: 3 for category 1, 0 for 13 and 1 for 2. Against the server's
        // counts the test expects no point on items 0 and 1, a point on item 2, where the cache
        // holds fewer, and a point on item 3, the human-clip category that the cache lacks.
        File.WriteAllText(data + "/LuanRuTempText/Category.txt", "{\"collections\":[{\"id\":\"1\",\"num\":3},{\"id\":\"13\",\"num\":0},{\"id\":\"2\",\"num\":1}]}");
        Host h = new Host(data: data);
        // Asks for human-clip categories, so a fourth, uncached category appears.
        h.main.HumanIsShow("1");
        h.Until(() => h.Models.numItems > 0);
        Assert.False(Point(h, 0));
        Assert.False(Point(h, 1));
        Assert.True(Point(h, 2));
        Assert.True(Point(h, 3));
        // Opening a category clears its point and rewrites its cached count to the server's 2.
        h.Categories.TapItem(2);
        Assert.False(Point(h, 2));
        Assert.Contains("{\"id\":\"2\",\"name\":null,\"num\":2}", File.ReadAllText(h.Text + "Category.txt"));
        // A new Host on the same data folder stands for a restart, and the rewritten count keeps
        // item 2 unmarked.
        Host again = new Host(data: data);
        again.Until(() => again.Models.numItems > 0);
        Assert.False(Point(again, 2));
    }

    [Fact]
    public void ModelListHasABlankFirstFivePadsAndCovers()
    {
        Host h = new Host();
        // Puts a bundle into the model folder before loading. The test then expects item 2 to show
        // neither Loading nor Loading_btn, while item 1, whose file is not on disk, shows Loading.
        Directory.CreateDirectory(h.data + "/LuanRuTempData");
        File.WriteAllText(h.data + "/LuanRuTempData/dog_v1.bundle", "{}");
        h.Until(() => h.Models.numItems > 0);
        GList list = h.Models;
        // Nine items: the blank item at 0, three models, and five pad items at 4 to 8 that the
        // loop checks are hidden and untouchable.
        Assert.Equal(9, list.numItems);
        Assert.Equal("ui://neyb65a3pvs76z", list.GetChildAt(0).icon);
        Assert.False(list.GetChildAt(0).asCom.GetChild("Loading").visible);
        for (int i = 4; i < 9; i++)
        {
            Assert.False(list.GetChildAt(i).visible || list.GetChildAt(i).touchable);
        }
        // Waits for the cover of item 3, the last model, before the Loading states are checked.
        h.Until(() => list.GetChildAt(3).asCom.GetChild("icon").asLoader.texture != null);
        Assert.True(list.GetChildAt(1).asCom.GetChild("Loading").visible);
        Assert.False(list.GetChildAt(2).asCom.GetChild("Loading").visible);
        Assert.False(list.GetChildAt(2).asCom.GetChild("Loading_btn").visible);
    }

    [Fact]
    public void LaterOpeningsComeFromTheCacheFileThenFromMemory()
    {
        // Loading the first category leaves a cache file named by its category id.
        Host h = Host.Loaded();
        Assert.True(File.Exists(h.Text + "Modeltempdata1.txt"));
        h.Categories.TapItem(2);
        // Item 2 has 8 entries: the blank item, two models and five pads.
        h.Until(() => h.Models.numItems == 8);
        // The second opening of item 2 is served from its cache file. The third, after the server
        // URL is repointed, must come from memory.
        h.Categories.TapItem(2);
        h.Step(0.5f);
        h.Categories.TapItem(0);
        h.Until(() => h.Models.numItems == 9);
        AppConfig.ServerUrl = "http://127.0.0.1:9/";
        h.Categories.TapItem(2);
        Assert.Equal(8, h.Models.numItems);
        Assert.Equal("4", h.main.ModelIconList[1].id);
    }

    [Fact]
    public void ReplacedModelFilesAndClipFoldersAreRemoved()
    {
        // An unreachable start skips the startup fetch, so the stale cache files below are in
        // place before LoadModelData runs.
        Host h = new Host(online: false);
        Directory.CreateDirectory(h.data + "/LuanRuTempData_Person/dance_v0.zip");
        File.WriteAllText(h.data + "/LuanRuTempData_Person/dance_v0.zip/0.txt", "0 0 0");
        File.WriteAllText(h.data + "/LuanRuTempData/cat_v0.bundle", "{}");
        File.WriteAllText(h.Text + "Modeltempdata1.txt", "{\"success\":true,\"data\":{\"collections\":[{\"id\":\"1\",\"path\":\"x/cat_v0.bundle\"}]}}");
        File.WriteAllText(h.Text + "Modeltempdata5.txt", "{\"collections\":[{\"id\":\"6\",\"path\":\"x/dance_v0.zip\"}]}");
        h.main.HumanIsShow("1");
        h.main.LoadModelData();
        h.Until(() => h.Models.numItems == 9);
        // Loading category 1 finds the newer path and deletes the kept _v0 bundle.
        Assert.False(File.Exists(h.data + "/LuanRuTempData/cat_v0.bundle"));
        h.Categories.TapItem(3);
        h.Until(() => h.Models.numItems == 8);
        // For a clip, the whole unzipped folder of the old version is removed, and the cache file
        // is rewritten with the new path.
        Assert.False(Directory.Exists(h.data + "/LuanRuTempData_Person/dance_v0.zip"));
        Assert.Contains("dance_v1.zip", File.ReadAllText(h.Text + "Modeltempdata5.txt"));
    }

    [Fact]
    public void RecentCategoryIsFetchedEveryTimeWithTheRecentString()
    {
        Host h = new Host(online: false);
        File.WriteAllText(h.Text + "LaterUserModel.txt", "{\"collections\":[{\"id\":\"3\"},{\"id\":\"1\"}]}");
        h.main.LoadModelData();
        h.Until(() => h.Models.numItems == 9);
        h.Categories.TapItem(1);
        h.Until(() => h.Models.numItems == 8 && h.main.ModelIconList[1].id == "1");
        Assert.Equal("3", h.main.ModelIconList[2].id);
        // Leaving the recent category and opening it again fetches it again instead of reusing
        // memory.
        h.Categories.TapItem(0);
        h.Until(() => h.main.ModelIconList[1].id == "1" && h.Models.numItems == 9);
        h.Categories.TapItem(1);
        h.Until(() => h.Models.numItems == 8);
        // With the server unreachable the recent fetch fails, and half a second later the list
        // still holds the 9 items of category 0.
        AppConfig.ServerUrl = "http://127.0.0.1:9/";
        h.Categories.TapItem(0);
        h.Categories.TapItem(1);
        h.Step(0.5f);
        Assert.Equal(9, h.Models.numItems);
    }

    [Fact]
    public void HumanIsShowDecidesTheNextFetch()
    {
        Host h = Host.Loaded();
        Assert.Equal(3, h.Categories.numItems);
        h.main.HumanIsShow("1");
        h.main.LoadModelData();
        h.Until(() => h.Categories.numItems == 4);
        h.main.HumanIsShow("0");
        h.main.LoadModelData();
        h.Until(() => h.Categories.numItems == 3);
    }
}
