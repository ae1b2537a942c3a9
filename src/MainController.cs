/*
 * Runs an AR capture screen built with FairyGUI. Start builds the UI from the "AR界面" package,
 * wires its buttons, and loads categories and models once the network is reachable. Picking a
 * category fills the model list, and picking a model hands loading to DownloaderHelper (MODEL_TYPE
 * 0) or UnZipTool (MODEL_TYPE 1), which report back through SetProgress and ResetPos. Recording is
 * split into segments that total at most 20 seconds; the record button, FinishRecord, FlashBack,
 * CancelRecord and Update all share time, vediolist and the static status field. The kept segment
 * paths go to the Android activity as one comma-joined string.
 */
using EasyAR;
using FairyGUI;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class MainController : MonoBehaviour {

    /// <summary>
    /// The record button's switch reads this state: Rec_Start means the next press starts a segment
    /// and Rec_Stop means it ends one. Photo has a case in that switch, but the case does nothing.
    /// </summary>
    public enum StatusEffect {
        Rec_Start,
        Rec_Stop,
        Photo,
    }
    /// <summary>
    /// status_c holds the camera that the next press of Camera_btn will open. Each press opens that
    /// camera and then flips status_c to the other value.
    /// </summary>
    public enum CameraEffect {
        Front_Camera,
        Back_Camera,
    }
    /// <summary>
    /// meun is the root component. Every other component, button, controller and bar below is
    /// looked up inside it in Start by child name, so renaming a child in the UI package breaks the
    /// matching GetChild call.
    /// </summary>
    GComponent meun;
    GComponent Buttom2;
    GComponent Top;
    GComponent TipTextfield;
    GComponent ModelPlane;
    GComponent CategoryPlane;
    GComponent Guide1;
    GComponent Guide2;
    GComponent NetWorkcom;
    public static GList Model_List;
    public static GList Category_List;

    GButton Model_btn;
    GButton Rec_btn;
    GButton BackLuan;
    GButton Top_Reset;
    GButton Top_Stop_Ani;
    GButton Top_Stop_Music;
    GButton Top_Delete;
    GButton CountDown_btn;
    GButton FlashLight_btn;
    GButton Camera_btn;
    GButton Blank_btn;
    GButton BlankAll_btn;
    GButton Guide_btn;
    GButton IsOK;
    GButton QuikeRecord_btn;
    GButton Reload_btn;
    GButton FinishRecord_btn;
    GButton FlashBack_btn;
    GButton Double_btn;
    GButton One_btn;
    GButton Uploading_btn;
    Controller Top_move;
    Controller SHOW_MODEL;
    /// <summary>
    /// showdouble is set to 0 whenever the model panel slides up and to 1 whenever it slides away
    /// or the 2-second start-up delay finds the panel closed.
    /// </summary>
    Controller showdouble;
    /// <summary>
    /// Loading is shown while selectID waits for a model to be fetched by id, and hidden again when
    /// the model arrives or the network is unreachable.
    /// </summary>
    public static GComponent Loading = null;
    GProgressBar bar;
    GProgressBar ModelPlayBar;
    GProgressBar iconbar;
    public static GTextField TipTextField_name;
    public static GTextField TipTextField_description;

    /// <summary>
    /// IsStartTimer is true while a segment is being recorded; only then does Update advance time
    /// and the record bar.
    /// </summary>
    private bool IsStartTimer = false;
    private bool Ani_IsPaused = false;
    private bool Music_IsMuted = false;
    private bool IsSelect = false;
    private bool IsCountTime = false;
    private bool IsFlashLight = false;
    /// <summary>
    /// IsModelPlayTimer is true while a placed model's animation is playing; Update then advances
    /// Model_Time and runs the hide-and-reshow loop.
    /// </summary>
    private bool IsModelPlayTimer = false;
    /// <summary>
    /// IsBlank is true while the model panel is raised. Blank_btn closes the panel only when this
    /// is true, and the start-up delay shows the scale buttons only when it is false.
    /// </summary>
    private bool IsBlank = false;
    /// <summary>
    /// IsShowModel is true once a real model is picked; it decides whether the Top bar rests above
    /// the panel or slides off screen when the panel moves.
    /// </summary>
    private bool IsShowModel = false;
    /// <summary>
    /// IsSelectIn is set by selectID so that the next category load auto-clicks the first real
    /// model tile and then clears the flag.
    /// </summary>
    private bool IsSelectIn = false;
    /// <summary>
    /// IsPressCountTimeBtn records whether the countdown toggle is on; the record button reads it
    /// to choose between starting at once and running the five-second countdown.
    /// </summary>
    private bool IsPressCountTimeBtn = false;
    /// <summary>
    /// IsRecord is true from the moment a segment starts until it is stopped or handled by a stop
    /// callback; FinishRecord and CancelRecord branch on it.
    /// </summary>
    private bool IsRecord = false;
    private bool IsShowHuman=false;
    public static Transition showTips;
    public static Transition CountTimeTips;
    /// <summary>
    /// time is the total length in seconds of all segments kept so far, with the current one
    /// included. Update adds frame time while recording, stop-failure handlers and FlashBack roll
    /// it back to the end of the last kept segment, and CancelRecord resets it to 0. bar shows it
    /// against a maximum of 20.
    /// </summary>
    private float time = 0f;
    /// <summary>
    /// Model_Time is the elapsed time in the current loop of the placed model; ModelPlayBar follows
    /// it and Update resets it after each loop.
    /// </summary>
    private float Model_Time = 0f;
    /// <summary>
    /// Tiptime is the seconds elapsed in the countdown; Update reads it to pick the icon for each
    /// one-second window.
    /// </summary>
    private float Tiptime = 0f;
    public GLoader loader_counttime;
    /// <summary>
    /// Select_Model_Length is the animation length that ResetPos received, used by Update to know
    /// when one play-through ends.
    /// </summary>
    private float Select_Model_Length;
    /// <summary>
    /// ModelIconList is replaced in AddEmpty with the current category's models, padded by one
    /// blank Model at the front and five at the end. List item indices map straight onto it, so
    /// index 0 is the "no model" tile.
    /// </summary>
    public List<Model> ModelIconList;
    /// <summary>
    /// CategoryIconList_Server is the category list from the latest CategoryRequest; its order
    /// matches Category_List items and CategoryIndexID.
    /// </summary>
    public static List<Category> CategoryIconList_Server;
    public static List<Category> CategoryIconList_Local;

    /// <summary>
    /// ModelIndexID is -1 when nothing is selected, 0 after the blank tile is clicked (reset to -1
    /// right away), and otherwise the index into ModelIconList of the placed model.
    /// </summary>
    private static int ModelIndexID;
    private static int CategoryIndexID = 0;
    /// <summary>
    /// ModelSelectCategory is the category index that was active when the current model was picked,
    /// so returning to that category restores the list selection.
    /// </summary>
    private static int ModelSelectCategory;
    private static int MODEL_TYPE; //0为识别类模型  1为真人合拍类
    /// <summary>
    /// DelayTime is the picked model's delaytime, in seconds, during which Update keeps the model
    /// hidden between animation loops.
    /// </summary>
    private static int DelayTime = 0;

    HelloARRecording hellorecord;
    public GameObject Point_Pos;
    public GameObject Obj_Instance;
    public GameObject Plex_Obj;
    public GameObject CamerDevice;
    public GameObject RealityPlane;
    Model[] modellocal;
    /// <summary>
    /// CategoryID_Dir is the locally stored record of categories keyed by id. Its num values are
    /// compared with the server's to decide whether a category's dot is shown, and it is written
    /// back to Category.txt whenever it changes.
    /// </summary>
    Dictionary<string, Category> CategoryID_Dir;
    /// <summary>
    /// filePathlocal holds downloaded files of MODEL_TYPE 0 models, and filepathlocal_person holds
    /// one folder per MODEL_TYPE 1 model. CheckAsset and the stale-file cleanup look in both, using
    /// the last segment of the model's path as the name.
    /// </summary>
    string filePathlocal;
    string filepathlocal_person;
    string TempPath_Text;
    /// <summary>
    /// model_select is the model most recently picked from the list or by selectID. Top_Reset
    /// reloads it and the record button adds it to the recent list; Top_Delete and the blank tile
    /// clear it.
    /// </summary>
    static Model model_select;
    CallBackReset callset;
    CallBackProgress callprogress;
    string Vedio_path;
    /// <summary>
    /// Lately_Model is the recently used model list, kept in LaterUserModel.txt. Lately_Model_Str
    /// is a JSON form of it built by WriterReaderHelper and sent with each model-list request.
    /// </summary>
    List<Model> Lately_Model;
    /// <summary>
    /// AllModelList caches each fetched category's model list by category id, so a category whose
    /// list has already arrived is not requested again.
    /// </summary>
    Dictionary<string, List<Model>> AllModelList;
    string Lately_Model_Str;
    /// <summary>
    /// OldVersion holds the guide version read from guide.txt, or set when Guide2 is acknowledged;
    /// ClickItemModel compares it to decide whether to show Guide2.
    /// </summary>
    string OldVersion;
    /// <summary>
    /// modelId is the id of the picked model as a string; it is passed to the Android "toEditVideo"
    /// call together with the segment paths.
    /// </summary>
    string modelId;
    /// <summary>
    /// UnloadModelList is recreated on each category click and filled by CheckAsset with ids whose
    /// files are missing locally. The category request callback then deletes older local copies of
    /// those models.
    /// </summary>
    List<string> UnloadModelList;
    /// <summary>
    /// vediolist holds one VedioProperty per kept segment, in recording order. Each entry holds its
    /// file path, the cumulative time at its end, and the mark drawn on bar.
    /// </summary>
    List<VedioProperty> vediolist;
    /// <summary>
    /// One_Scale and Double_Scale are captured from RealityPlane two seconds after Start;
    /// Double_Scale is twice the captured scale.
    /// </summary>
    Vector3 One_Scale;
    Vector3 Double_Scale;

    /// <summary>
    /// Runs before Start and registers MyGloader as the loader extension, so loaders created from
    /// packages in Start use it. It also sets ModelIndexID to -1 (no model) and creates the empty
    /// category cache.
    /// </summary>
    private void Awake()
    {
        UIObjectFactory.SetLoaderExtension(typeof(MyGloader));
        ModelIndexID = -1;
        Lately_Model_Str = string.Empty;
        modelId = string.Empty;
        AllModelList = new Dictionary<string, List<Model>>();
    }
    
    /// <summary>
    /// Builds the whole screen. It creates the data folders, loads the UI package, picks a layout,
    /// looks up every child, repositions some for the screen size, and registers button handlers.
    /// It then shows the guide on first run and starts data loading if the network is reachable.
    /// </summary>
    void Start () {
        // Three folders under persistentDataPath hold downloaded models, unpacked person models,
        // and JSON text caches. They are passed to WriterReaderHelper.DirectoryExist before
        // anything reads or writes under them.
        filePathlocal = Application.persistentDataPath + "/LuanRuTempData/";
        filepathlocal_person = Application.persistentDataPath + "/LuanRuTempData_Person/";
        TempPath_Text = Application.persistentDataPath + "/LuanRuTempText";
        WriterReaderHelper.DirectoryExist(filePathlocal);
        WriterReaderHelper.DirectoryExist(filepathlocal_person);
        WriterReaderHelper.DirectoryExist(TempPath_Text + "/");
        Application.targetFrameRate = 60;
        // Scales UI content against the actual screen size, matching width or height, so package
        // coordinates map onto the device.
        GRoot.inst.SetContentScaleFactor(Screen.width, Screen.height,UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
        UIPackage.AddPackage("UI/AR界面");
        // A 1440-pixel-wide screen gets the "meun_2K" layout; any other width gets "meun".
        if (Screen.width == 1440)
        {
            meun = UIPackage.CreateObject("AR界面", "meun_2K").asCom;
        }
        else
        {
            meun = UIPackage.CreateObject("AR界面", "meun").asCom;
        }
        Buttom2 = meun.GetChild("Buttom_2").asCom;
        // The lower bar sits three quarters down the screen, for example at y 1440 on a 1920-high
        // screen.
        Buttom2.y = Screen.height*3/4;
        Top = meun.GetChild("Top").asCom;
        ModelPlane = meun.GetChild("ModelPlane").asCom;
        // The model panel starts just below the screen bottom; Model_btn and Guide_btn tween it up
        // by its own height and Blank_btn tweens it back to Screen.height.
        ModelPlane.y = Screen.height;
        CategoryPlane = ModelPlane.GetChild("CategoryPlane").asCom;
        Model_List = ModelPlane.GetChild("Model_list").asList;
        Top_Reset = Top.GetChild("Reset").asButton;
        Top_Stop_Ani = Top.GetChild("stop_ani").asButton;
        Top_Stop_Music = Top.GetChild("stop_music").asButton;
        Top_Delete = Top.GetChild("delete").asButton;
        Top_move = meun.GetController("Top_move");
        bar = Buttom2.GetChild("Rec_bar").asProgress;
        ModelPlayBar = Top.GetChild("Ani_Bar").asProgress;
        Rec_btn = Buttom2.GetChild("Rec_btn").asButton;
        QuikeRecord_btn = meun.GetChild("QuikeRecord_btn").asButton;
        BackLuan = meun.GetChild("backmain").asButton;
        TipTextfield = meun.GetChild("TipText").asCom;
        Model_btn = Buttom2.GetChild("Model_btn").asButton;
        Blank_btn = meun.GetChild("Blank").asButton;
        // Blank_btn fills the space above the raised panel and the Top bar, so a tap there closes
        // the panel. For example, 1920 − 600 − 120 = 1200 for a 600-high panel and a 120-high bar.
        Blank_btn.height = (Screen.height - ModelPlane.height-Top.height);
        BlankAll_btn = meun.GetChild("BlankAll").asButton;
        TipTextField_name = TipTextfield.GetChild("name").asTextField;
        TipTextField_description = TipTextfield.GetChild("description").asTextField;
        loader_counttime = meun.GetChild("CountTime").asLoader;
        showTips = meun.GetTransition("t2");
        CountTimeTips = meun.GetTransition("t4");
        CountDown_btn = meun.GetChild("CountDown").asButton;
        FlashLight_btn = meun.GetChild("FlashLight").asButton;
        Camera_btn = meun.GetChild("Camera").asButton;
        SHOW_MODEL = meun.GetController("ShowModelList");
        showdouble = meun.GetController("showdouble");
        Category_List = CategoryPlane.GetChild("Categorylist").asList;
        Guide1 = meun.GetChild("Guide1").asCom;
        Guide2 = meun.GetChild("Guide2").asCom;
        // On screens 1080 wide but not 1920 high, guide pieces are stretched to the screen height
        // or aligned with the lower bar, which Start has already placed at three quarters of the
        // height.
        if (Screen.width==1080&&Screen.height!=1920)
        {
            Guide1.GetChild("n2").y = Screen.height;
            Guide1.GetChild("n19").y = Buttom2.y - (Buttom2.height *2/ 3);
            Guide2.GetChild("n13").height = Screen.height;
            Guide2.GetChild("n66").y = Screen.height*3 /4- Buttom2.height;
        }
        Guide_btn = Guide1.GetChild("n14").asButton;
        IsOK = Guide2.GetChild("IsOK").asButton;
        Loading = meun.GetChild("Loading").asCom;
        Loading.GetChild("n2").height = Screen.height;
        NetWorkcom = meun.GetChild("NetWork").asCom;
        Reload_btn = NetWorkcom.GetChild("ReLoad").asButton;
        FinishRecord_btn = meun.GetChild("FinishRecord").asButton;
        FlashBack_btn = Buttom2.GetChild("FlashBack_btn").asButton;
        Double_btn = meun.GetChild("Double").asButton;
        One_btn = meun.GetChild("One").asButton;
        // The scale buttons sit 100 pixels above the lower bar's top edge, which is at
        // Screen.height*3/4.
        One_btn.y= Screen.height *3/ 4-100;
        Double_btn.y = Screen.height * 3 / 4 - 100;

        Uploading_btn = Buttom2.GetChild("Uploading_btn").asButton;
        // bar runs from 0 to 20, matching the 20-second limit that Update enforces on time.
        bar.max = 20;
        bar.value = 0;
        CategoryIndexID = 0;
        model_select = null;
        // HelloARRecording must be on the same GameObject as this component; every start and stop
        // of recording goes through it.
        hellorecord = transform.GetComponent<HelloARRecording>();
        loader_counttime.visible = false;
        QuikeRecord_btn.visible = false;
        Loading.visible = false;
        NetWorkcom.visible = false;
        FlashBack_btn.visible = false;
        // The plane's scale is captured 2 s after start, for the One and Double buttons. The
        // Double button is shown only if the model panel is not open by then.
        StartCoroutine(Delay.DelayToInvokeDo(() =>
        {
            One_Scale = RealityPlane.transform.localScale;
            Double_Scale = RealityPlane.transform.localScale * 2;
            if (!IsBlank)
            {
                showdouble.selectedIndex = 1;
            }
        }, 2f));
        // The menu is attached to GRoot only after it is fully configured.
        GRoot.inst.AddChild(meun);

        // guide.txt stores the guide version the user has seen. If it is missing or holds a
        // different version, Guide1 is shown and the current version is written at once, so the
        // guide appears only on that launch.
        if (File.Exists(TempPath_Text+"/guide.txt"))
        {
            string s = WriterReaderHelper.ReaderText(TempPath_Text + "/guide.txt");
            Guide guide = JsonUtility.FromJson<Guide>(s);
            OldVersion = guide.version;
            if (guide.version == "20180112")
            {
                Guide1.visible = false;
                Guide2.visible = false;
            }
            else
            {
                Guide1.visible = true;
                Guide2.visible = false;
                Guide ss = new Guide();
                ss.version = "20180112";
                string ssa = JsonUtility.ToJson(ss);
                WriterReaderHelper.WriterText(TempPath_Text + "/guide.txt", ssa);
            }
        }
        else
        {
               Guide1.visible = true;
               Guide2.visible = false;
               Guide ss = new Guide();
               ss.version = "20180112";
               string ssa = JsonUtility.ToJson(ss);
               WriterReaderHelper.WriterText(TempPath_Text + "/guide.txt", ssa);
        }
        // When offline, only the network panel is shown and its reload button retries. Otherwise
        // model data starts loading 1.5 seconds after Start.
        if (Application.internetReachability==NetworkReachability.NotReachable)
        {
     
            NetWorkcom.visible = true;
        }
        else
        {
           StartCoroutine( Delay.DelayToInvokeDo(() => { LoadModelData(); }, 1.5f));
        }
        // Reload checks reachability again and hides the network panel only when LoadModelData has
        // been started.
        Reload_btn.onClick.Set(() => {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                NetWorkcom.visible = true;
            }
            else
            {
                LoadModelData();
                NetWorkcom.visible = false;
            }
        });
        // While a finger is down on the model or category list, the placed object's Move component
        // gets isOntouch false, and the matching touch-end handlers set it back to true.
        Model_List.onTouchBegin.Add(() => {
            if (Obj_Instance != null && Obj_Instance.GetComponent<Move>() != null)
            {
                var isMove = Obj_Instance.GetComponent<Move>();
                isMove.isOntouch = false;
            }
        });
        // Opening the panel clears the tip text, hides the lower bar and scale buttons, and slides
        // the panel up. If a model is shown, Top moves to rest just above the panel.
        Model_btn.onClick.Add(() => {
            if (IsShowModel) {
                Top.TweenMoveY(Screen.height -ModelPlane.height- Top.height, 0.3f);
            }
            TipTextField_name.text = string.Empty;
            TipTextField_description.text = string.Empty;
            Buttom2.visible = false;
            showdouble.selectedIndex = 0;
            ModelPlane.TweenMoveY(Screen.height - ModelPlane.height, 0.3f);
            IsBlank = true;

        });
        // The quick-record button and the flash-back button only ask the Android activity to show
        // a dialog; the matching actions run later through CancelRecord or FlashBack.
        QuikeRecord_btn.onClick.Set(()=> {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            javaobj.Call("showCancelConfirmDialog");
        });
        // Guide_btn opens the panel the same way Model_btn does, except showdouble is left
        // unchanged, and then disposes Guide1 so it cannot be shown again this session.
        Guide_btn.onClick.Set(()=> {
            if (IsShowModel)
            {
                Top.TweenMoveY(Screen.height - ModelPlane.height-Top.height, 0.3f);
            }
            TipTextField_name.text = string.Empty;
            TipTextField_description.text = string.Empty;
            Buttom2.visible = false;
            ModelPlane.TweenMoveY(Screen.height - ModelPlane.height, 0.3f);
            IsBlank = true;
            Guide1.visible = false;
            Guide1.Dispose();
        });
        // Acknowledging Guide2 sets OldVersion to the current guide version, so ClickItemModel
        // stops showing Guide2 for later picks.
        IsOK.onClick.Set(()=> {
            Guide2.visible = false;
            OldVersion = "20180112";
            Guide2.Dispose();
        });
        // Closing the panel moves Top to just above the bottom edge if a model is shown, or off
        // screen below it if not. It then restores the lower bar and the scale buttons.
        Blank_btn.onClick.Set(() => {
            if (IsBlank)
            {
                if (IsShowModel)
                {
                    Top.TweenMoveY(Screen.height - Top.height, 0.3f);
                }
                else
                {
                    Top.TweenMoveY(Screen.height +Top.height, 0.3f);
                }
                ModelPlane.TweenMoveY(Screen.height, 0.3f);
                showdouble.selectedIndex = 1;
                Buttom2.visible = true;
                IsBlank = false;
            }
        });
        Category_List.onTouchBegin.Add(() => {
            if (Obj_Instance != null && Obj_Instance.GetComponent<Move>() != null)
            {
                var isMove = Obj_Instance.GetComponent<Move>();
                isMove.isOntouch = false;
            }
            
        });
        Model_List.onTouchEnd.Add(() => {
            if (Obj_Instance != null && Obj_Instance.GetComponent<Move>() != null)
            {
                var isMove = Obj_Instance.GetComponent<Move>();
                isMove.isOntouch = true;
            }
           
        });
        Category_List.onTouchEnd.Add(() => {
            if (Obj_Instance != null && Obj_Instance.GetComponent<Move>() != null)
            {
                var isMove = Obj_Instance.GetComponent<Move>();
                isMove.isOntouch = true;
            }
           
        });
        // Toggles countdown mode; the icon change is the only visible state, and the countdown in
        // Update clears the flag and resets this icon after it fires.
        CountDown_btn.onClick.Set(() => {
            if (IsPressCountTimeBtn)
            {
                CountDown_btn.icon = "ui://neyb65a3p8bcdv";
                IsPressCountTimeBtn = false;
            }
            else
            {
                CountDown_btn.icon = "ui://neyb65a3p8bcds";
                IsPressCountTimeBtn = true;
            }
        });
        // The torch is driven on the first camera device only; Camera_btn disables this button
        // while the front camera is open.
        FlashLight_btn.onClick.Set(()=> {
            if (IsFlashLight)
            {
                IsFlashLight = false;
                EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].SetFlashTorchMode(false);
                FlashLight_btn.icon = "ui://neyb65a3p8bcdt";
            }
            else
            {
                IsFlashLight = true;
                EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].SetFlashTorchMode(true);
                FlashLight_btn.icon = "ui://neyb65a3p8bcdu";
            }
        });
        // The camera is closed first, and reopened with the new device type 0.3 seconds later
        // inside a delayed callback.
        Camera_btn.onClick.Set(() => {
            EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].Close();
            switch (status_c)
            {
                case CameraEffect.Back_Camera:
                    StartCoroutine(Delay.DelayToInvokeDo(() =>
                    {
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].CameraDeviceType = CameraDeviceBaseBehaviour.DeviceType.Back;
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].OpenAndStart();
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].HorizontalFlip = false;
                        FlashLight_btn.touchable = true;
                        status_c = CameraEffect.Front_Camera;
                    }, 0.3f));

                    break;
                case CameraEffect.Front_Camera:
                    // Switching to the front camera turns the torch off first and resets its icon,
                    // because the torch button becomes untouchable until the back camera returns.
                    if (IsFlashLight)
                    {
                        IsFlashLight = false;
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].SetFlashTorchMode(false);
                        FlashLight_btn.icon = "ui://neyb65a3i68x6q";
                    }
                    StartCoroutine(Delay.DelayToInvokeDo(() =>
                    {
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].CameraDeviceType = CameraDeviceBaseBehaviour.DeviceType.Front;
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].OpenAndStart();
                        EasyAR.ARBuilder.Instance.CameraDeviceBehaviours[0].HorizontalFlip = false;
                        FlashLight_btn.touchable = false;
                        status_c = CameraEffect.Back_Camera;
                    }, 0.3f));
                    break;
            }
        });
        // Leaving removes any placed model through Top_Delete's handlers, then waits 0.4 seconds
        // before calling "backToShelf" on the Android activity.
        BackLuan.onClick.Add(() => {
            if (Obj_Instance != null) {
                Top_Delete.FireClick(true);
                Top_Delete.onClick.Call();
            }
            StartCoroutine(Delay.DelayToInvokeDo(() =>
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                javaobj.Call("backToShelf");
            }, 0.4f));
        });
        // Starts or stops a segment depending on status; presses are ignored once time reaches
        // 18.5 seconds, and Update stops the last segment itself at 20.
        Rec_btn.onClick.Add(() => {
           string[] model = WriterReaderHelper.ModelandModelIDtoJson(Lately_Model);
            
            if (time < 18.5f)
            {
                switch (status)
                {
                    case StatusEffect.Rec_Start:
                        Uploading_btn.visible = false;
                        Model_btn.visible = false;
                        // Hiding upload and model buttons while recording keeps the scene from
                        // changing mid-segment; Delay.PreventDuplicateClicks is given Rec_btn and
                        // 1.5 seconds.
                        StartCoroutine(Delay.PreventDuplicateClicks(1.5f, Rec_btn));
                        if (vediolist==null)
                        {
                            Debug.Log("新建的一个vediolist");
                            vediolist = new List<VedioProperty>();
                        }
                        // In countdown mode nothing is recorded yet: Update counts five seconds
                        // and then clicks this button again with the flag cleared, so the next
                        // pass takes the immediate-start branch.
                        if (IsPressCountTimeBtn)
                        {
                            IsCountTime = true;
                            loader_counttime.visible = true;
                            Rec_btn.touchable = false;
                            BackLuan.visible = false;
                            CountDown_btn.touchable = false;
                        }
                        else
                        {
                            QuikeRecord_btn.visible = true;
                            IsStartTimer = true;
                            IsRecord = true;
                            status = StatusEffect.Rec_Stop;
                            hellorecord.StartRecord();
                            BackLuan.visible = false;
                            CountDown_btn.touchable = false;
                            FlashBack_btn.visible = false;
                            Rec_btn.icon = "ui://neyb65a3izicbl";
                            // The picked model is added to the recent list only if a model is
                            // selected and its id is not already in the list.
                            bool isAdd = true;
                            if (model_select != null)
                            {
                                foreach (Model ss in Lately_Model)
                                {
                                    if (ss.id == model_select.id)
                                    {
                                        isAdd = false;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log("当前没有选择模型");
                                isAdd = false;
                            }
                            
                            if (isAdd)
                            {
                                // The oldest entry is dropped only when there are more than 20, so
                                // the list peaks at 21: 21 entries become 20 after RemoveAt and 21
                                // again after Add.
                                if (Lately_Model.Count > 20)
                                {
                                    Lately_Model.RemoveAt(0);
                                }
                                Lately_Model.Add(model_select);
                                string[] models = WriterReaderHelper.ModelandModelIDtoJson(Lately_Model);
                                Lately_Model_Str = models[0];
                                WriterReaderHelper.WriterText(TempPath_Text + "/LaterUserModel.txt", models[1]);
                            }

                             


                        }
                        break;
                    // Stopping creates the segment record before the recorder answers. Its mark
                    // angle is time/20*360, so a stop at 5 seconds draws a mark rotated 90 degrees
                    // on bar.
                    case StatusEffect.Rec_Stop:
                        Model_btn.visible = true;
                        IsRecord = false;
                        FlashBack_btn.visible = true;
                        IsStartTimer = false;
                        status = StatusEffect.Rec_Start;
                        Rec_btn.icon = "ui://neyb65a3izicby";
                        Debug.Log(time / 20f * 360 + "");
                        VedioProperty vediopro = new VedioProperty();
                        vediopro.time = time;
                        vediopro.angle = time / 20f * 360;
                        vediopro.com = CreateMark(time / 20f * 360);
                        // The recorder reports the file path and a status string. Only
                        // "FileSucceeded" keeps the segment; every other status disposes the mark,
                        // deletes any file written, and rolls back.
                        CallBackVedioPath callpath = (vediopath, status) =>
                        {
                            switch (status)
                            {
                                case "FileSucceeded":
                                    Vedio_path = vediopath;
                                    vediopro.VedioPath = Vedio_path;
                                    vediolist.Add(vediopro);
                                    break;
                                // On failure with earlier segments kept, time returns to the last
                                // kept segment's end. For example, a segment kept at 6.2 s and a
                                // failed stop at 9.0 s bring the bar back to 6.2. With nothing
                                // kept, the screen goes back to its pre-recording state.
                                case "FileFailed":
                                    vediopro.com.Dispose();
                                    if (vediolist.Count > 0)
                                    {
                                        VedioProperty last = vediolist[vediolist.Count - 1];
                                        if (File.Exists(vediopath)) {
                                            File.Delete(vediopath);
                                        }
                                        time = last.time;
                                        bar.TweenValue(time, 0.3f);
                                    }
                                    else
                                    {
                                        time = 0f;
                                        if (File.Exists(vediopath)) {
                                            File.Delete(vediopath);
                                        }
                                        vediopro.com.Dispose();
                                        bar.TweenValue(0, 0.3f);
                                        FinishRecord_btn.TweenFade(0.4f, 1f);
                                        FinishRecord_btn.touchable = false;
                                        FlashBack_btn.visible = false;
                                        QuikeRecord_btn.visible = false;
                                        BackLuan.visible = true;
                                    }
                                    break;
                                case "FailedToStart":
                                    vediopro.com.Dispose();
                                    if (vediolist.Count > 0)
                                    {
                                        VedioProperty last = vediolist[vediolist.Count - 1];
                                        if (File.Exists(vediopath)) {
                                            File.Delete(vediopath);
                                        }
                                        time = last.time;
                                        bar.TweenValue(time, 0.3f);
                                    }
                                    else
                                    {
                                        time = 0f;
                                        if (File.Exists(vediopath))
                                        {
                                            File.Delete(vediopath);
                                        }
                                        bar.TweenValue(0, 0.3f);
                                        FinishRecord_btn.TweenFade(0.4f, 1f);
                                        FinishRecord_btn.touchable = false;
                                        FlashBack_btn.visible = false;
                                        QuikeRecord_btn.visible = false;
                                        BackLuan.visible = true;
                                    }
                                    break;
                                default:
                                    vediopro.com.Dispose();
                                    if (vediolist.Count > 0)
                                    {
                                        VedioProperty last = vediolist[vediolist.Count - 1];
                                        if (File.Exists(vediopath)) {
                                            File.Delete(vediopath);
                                        }
                                        time = last.time;
                                        bar.TweenValue(time, 0.3f);
                                    }
                                    else
                                    {
                                        time = 0f;
                                        if (File.Exists(vediopath)) {
                                            File.Delete(vediopath);
                                        }
                                        bar.TweenValue(0, 0.3f);
                                        FinishRecord_btn.TweenFade(0.4f, 1f);
                                        FinishRecord_btn.touchable = false;
                                        FlashBack_btn.visible = false;
                                        QuikeRecord_btn.visible = false;
                                        BackLuan.visible = true;
                                    }
                                    break;
                            }
                        };
                        hellorecord.StopRecord(callpath);
                        CountDown_btn.touchable = true;
                        break;
                    case StatusEffect.Photo:

                        break;
                }
            }
        });
        // Reload replays the selected model from the start. A type 0 instance is destroyed and
        // loaded again through DownloaderHelper; type 1 reloads its zip into Plex_Obj.
        Top_Reset.onClick.Add(() => {
            if (Obj_Instance != null && MODEL_TYPE == 0)
            {
                Destroy(Obj_Instance);
            }
            Model_Time = 0;
            ModelPlayBar.value = 0;
           
            switch (MODEL_TYPE) {
                case 0:
                    DownloaderHelper.inst.LoadBundle(model_select, callprogress, iconbar, callset, ModelIndexID, Music_IsMuted);
                    break;
                case 1:
                    UnZipTool.inst.LoadPersonZip(model_select, callprogress, iconbar, callset, ModelIndexID,Music_IsMuted,Plex_Obj);
                    break;
            }
            
        });
        // Pressing toggles the speed between 0 and 1 on an Animation or, failing that, an
        // Animator found on the object or its first child. It also pauses or plays its audio and
        // the loop timer together.
        Top_Stop_Ani.onClick.Set(() => {
            AudioSource music = Obj_Instance != null ? Obj_Instance.GetComponent<AudioSource>() : null;
            int SettingParameters = 0;
            if (Obj_Instance != null)
            {
                switch (MODEL_TYPE)
                {
                    case 0:
                        Animation n_animation = Obj_Instance.GetComponent<Animation>();
                        if (n_animation == null)
                        {
                            n_animation = Obj_Instance.transform.GetChild(0).GetComponent<Animation>();
                        }
                        Animator animator = Obj_Instance.GetComponent<Animator>();
                        if (animator == null)
                        {
                            animator = Obj_Instance.transform.GetChild(0).GetComponent<Animator>();
                        }
                        if (Ani_IsPaused)
                        {
                            if (n_animation != null)
                            {
                                n_animation[n_animation.clip.name].speed = 1;
                            }
                            else if (animator != null)
                            {
                                animator.speed = 1;
                            }
                            SettingParameters = 1;
                            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5g";
                            Ani_IsPaused = false;
                            if (music != null)
                            {
                                music.Play();
                            }
                            IsModelPlayTimer = true;
                        }
                        else
                        {
                            if (n_animation != null)
                            {
                                n_animation[n_animation.clip.name].speed = 0;
                            }
                            else if (animator != null)
                            {
                                animator.speed = 0;
                            }
                            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5e";
                            Ani_IsPaused = true;
                            SettingParameters = 0;
                            if (music != null)
                            {
                                music.Pause();
                            }
                            IsModelPlayTimer = false;
                        }
                        // The extra handling runs only when the object's first child has more than
                        // one child. If its first grandchild is named "Effect" or "Animator", any
                        // ParticleSystem on it is played and every Animator under it gets the same
                        // speed. If its second grandchild is named "Animator", every Animator
                        // under that one gets the same speed.
                        if (Obj_Instance.transform.GetChild(0).childCount > 1)
                        {
                            Transform child = Obj_Instance.transform.GetChild(0).GetChild(0);
                            if (child.name == "Effect" || child.name == "Animator")
                            {
                                if (child.GetComponent<ParticleSystem>() != null)
                                {
                                    child.GetComponent<ParticleSystem>().Play();
                                }
                                if (child.childCount > 0)
                                {
                                    Transform[] Effect_Comps = child.GetComponentsInChildren<Transform>();
                                    foreach (Transform children in Effect_Comps)
                                    {
                                        if (children.GetComponent<Animator>() != null)
                                        {
                                            children.GetComponent<Animator>().speed = SettingParameters;
                                        }
                                    }
                                }
                            }
                            Transform child2 = Obj_Instance.transform.GetChild(0).GetChild(1);
                            if (child2.name == "Animator" && child2.childCount > 0)
                            {
                                Transform[] Effect_Comps = child2.GetComponentsInChildren<Transform>();
                                foreach (Transform children in Effect_Comps)
                                {
                                    if (children.GetComponent<Animator>() != null)
                                    {
                                        children.GetComponent<Animator>().speed = SettingParameters;
                                    }
                                }
                            }
                        }
                        break;
                        // Person models (MODEL_TYPE 1) pause and resume the VideoManagerAPI
                        // playback and the audio on Plex_Obj instead of an animation component.
                        case 1:
                        if (Ani_IsPaused)
                        {
                            Plex_Obj.GetComponent<VideoManagerAPI>().Play(0, 30);
                            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5g";
                            Ani_IsPaused = false;
                            Plex_Obj.GetComponent<AudioSource>().Play();
                            IsModelPlayTimer = true;
                        }
                        else
                        {
                            Plex_Obj.GetComponent<VideoManagerAPI>().Pause();
                            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5e";
                            Ani_IsPaused = true;
                            Plex_Obj.GetComponent<AudioSource>().Pause();
                            IsModelPlayTimer = false;
                        }
                        break;
                }
            }
        });
        // Muting sets the volume to 0 instead of stopping, so playback position is kept and
        // unmuting resumes in sync.
        Top_Stop_Music.onClick.Add(() => {
            if (Obj_Instance != null)
            {
                AudioSource oldmusic = Obj_Instance.GetComponent<AudioSource>();
                if (Music_IsMuted)
                {
                    if (MODEL_TYPE==1)
                    {
                        Plex_Obj.GetComponent<AudioSource>().volume =1;
                    }else if (MODEL_TYPE == 0 && oldmusic != null)
                    {
                        oldmusic.volume = 1;
                    }
                    
                    Top_Stop_Music.icon = "ui://neyb65a3ecqr5d";
                    Music_IsMuted = false;
                }
                else
                {
                    if (MODEL_TYPE == 1)
                    {
                        Plex_Obj.GetComponent<AudioSource>().volume = 0;
                    }
                    else if (MODEL_TYPE == 0 && oldmusic != null)
                    {
                        oldmusic.volume = 0;
                    }
                   
                    Top_Stop_Music.icon = "ui://neyb65a3ecqr5n";
                    Music_IsMuted = true;
                }
            }
        });
        // Removes the current model and resets all model state. BackLuan, FinishRecord, the blank
        // tile and the 20-second auto-stop all trigger it from code, so everything they rely on
        // after removal is reset here.
        Top_Delete.onClick.Add(() => {
            // Type 1 content lives on the reused Plex_Obj, so its audio, decoder and mesh are
            // cleared and the object hidden; a type 0 instance is destroyed outright.
            if (MODEL_TYPE == 1)
            {
                Plex_Obj.GetComponent<AudioSource>().Stop();
                Plex_Obj.GetComponent<VideoManagerAPI>().Release_Decompression();
                Plex_Obj.GetComponent<MeshFilter>().mesh.Clear();
                Plex_Obj.SetActive(false);
                Obj_Instance = null;
            }
            else if (MODEL_TYPE == 0)
            {
                Plex_Obj.SetActive(false);
                Destroy(Obj_Instance);
                Obj_Instance = null;
            }
            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5g";
            Ani_IsPaused = false;
            Top.TweenMoveY(Screen.height + Top.height, 0.3f);
            Model_List.ClearSelection();
            ModelPlayBar.value = 0;
            IsModelPlayTimer = false;
            Model_Time = 0f;
            
            // MODEL_TYPE returns to 0 only after the branch above has used the old value.
            MODEL_TYPE = 0;
            IsShowModel = false;
            model_select = null;
            ModelIndexID=-1;
        });
        // Finishing shows the blocking overlay, asks Android to show loading, and removes the
        // model. If a segment is still recording, it is stopped first and the hand-off waits for
        // its callback; otherwise the hand-off starts at once.
        FinishRecord_btn.onClick.Add(() => {

            BlankAll_btn.visible = true;
            AndroidJavaClass jca = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaobj = jca.GetStatic<AndroidJavaObject>("currentActivity");
            javaobj.Call("startLoading");
            Model_btn.visible = true;
            if (Obj_Instance!=null)
            {
                
                Top_Delete.FireClick(true);
                Top_Delete.onClick.Call();

            }
            if (IsRecord)
            {

                FlashBack_btn.visible = true;
                IsStartTimer = false;
                status = StatusEffect.Rec_Start;
                Rec_btn.icon = "ui://neyb65a3izicby";
                Debug.Log(time / 20f * 360 + "");
                VedioProperty vediopro = new VedioProperty();
                vediopro.time = time;
                vediopro.angle = time / 20f * 360;
                vediopro.com = CreateMark(time / 20f * 360);
                CallBackVedioPath callpath = (vediopath, status) =>
                {
                    switch (status)
                    {
                        case "FileSucceeded":
                            Vedio_path = vediopath;
                            vediopro.VedioPath = Vedio_path;
                            IsRecord = false;
                            vediolist.Add(vediopro);
                            string pathstr = string.Empty;
                            foreach (VedioProperty vp in vediolist) {
                                pathstr += vp.VedioPath + ",";
                            }
                            // The paths are joined with a trailing comma and the last character is
                            // cut off. For example, "a.mp4,b.mp4," becomes "a.mp4,b.mp4". The
                            // delayed call then passes that string, modelId and MODEL_TYPE to
                            // "toEditVideo".
                            pathstr= pathstr.Substring(0,(pathstr.Length-1));
                            StartCoroutine(Delay.DelayToInvokeDo(() =>
                            {
                                javaobj.Call("stopLoading");
                                BlankAll_btn.visible = false;
                                javaobj.Call("toEditVideo", pathstr, modelId,MODEL_TYPE);
                                Debug.Log(pathstr);
                            }, 1.4f));
                            break;
                        // A failed final stop hides the loading overlay and leaves the screen
                        // editable, with time rolled back as in the record button's handler,
                        // instead of opening the editor.
                        case "FileFailed":
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            IsRecord = false;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                               VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath))
                                {
                                    File.Delete(vediopath);
                                }
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath))
                                {
                                    File.Delete(vediopath);
                                }
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                        case "FailedToStart":
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            IsRecord = false;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                                VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                        default:
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            IsRecord = false;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                                VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath))
                                {
                                    File.Delete(vediopath);
                                }
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath))
                                {
                                    File.Delete(vediopath);
                                }
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                    }
                };
                hellorecord.StopRecord(callpath);
                CountDown_btn.touchable = true;
            }
            else
            {
                // When nothing is recording, the kept segments are handed over directly; this
                // relies on vediolist holding at least one entry.
                string pathstr = string.Empty;
                foreach (VedioProperty vp in vediolist)
                {
                    pathstr += vp.VedioPath + ",";
                }
                pathstr = pathstr.Substring(0, (pathstr.Length - 1));
                Debug.Log(pathstr);
                StartCoroutine(Delay.DelayToInvokeDo(() =>
                {
                    javaobj.Call("stopLoading");
                    BlankAll_btn.visible = false;
                    javaobj.Call("toEditVideo", pathstr, modelId, MODEL_TYPE);
                    Debug.Log(pathstr);
                }, 1.4f));
            }
        });

        FlashBack_btn.onClick.Add(()=> {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            javaobj.Call("showDropConfirmDialog");
        });
        // The scale buttons switch RealityPlane between the scale captured at start and twice that
        // scale; before the two-second capture both fields are still zero vectors.
        Double_btn.onClick.Set(() => { RealityPlane.transform.localScale = Double_Scale; });
        One_btn.onClick.Set(() => { RealityPlane.transform.localScale = One_Scale; });
        Uploading_btn.onClick.Set(() => {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            javaobj.Call("uploadLocalVideo");
        });
       }
    /// <summary>
    /// Creates a marker component from the "Ani" template as a child of bar, centred on its pivot,
    /// and rotates it to the given angle with zero duration. The marker is returned so its segment
    /// record can dispose it when the segment is dropped.
    /// </summary>
    public GComponent CreateMark(float angle) {
        var pro = UIPackage.CreateObject("AR界面", "Ani").asCom;
        bar.AddChild(pro);
        pro.SetPivot(0.5f, 0.5f);
        pro.SetXY(0, 0);
        pro.TweenRotate(angle,0);
        return pro;
    }
    /// <summary>
    /// Runs once per frame for four jobs: the model's animation loop, the recording timer with its
    /// 4 s, 18.3 s and 20 s thresholds, the five-second countdown, and the Escape key.
    /// </summary>
    void Update () {
        
        if (IsModelPlayTimer)
        {
            Model_Time += Time.deltaTime;
            ModelPlayBar.TweenValue(Model_Time, 1);
            // Past the animation length the model is hidden and the bar reset; after DelayTime
            // more seconds it is shown again and the loop restarts. For example, length 10 and
            // delay 3 leave it hidden from 10 s to 13 s.
            if (Model_Time > Select_Model_Length)
            {
                Obj_Instance.SetActive(false);
                ModelPlayBar.value = 0;
                ModelPlayBar.max = Select_Model_Length;
                
            }
            if (Model_Time >= Select_Model_Length+ DelayTime)
            {
                Obj_Instance.SetActive(true);
              
                Model_Time = 0;
            }
        }
        if (IsStartTimer)
        {
            time += Time.deltaTime;
            bar.TweenValue(time, 1);
            // Finish becomes usable once total recorded time passes 4 seconds; rollbacks to 4
            // seconds or less fade it back down.
            if (time > 4f)
            {
                FinishRecord_btn.TweenFade(1, 1f);
                FinishRecord_btn.touchable = true;

            }
            // After 18.3 seconds both the record and finish buttons stop taking touches, leaving
            // the 20-second auto-stop as the only way the last segment ends.
            if (time > 18.3f)
            {
                Rec_btn.touchable = false;
                FinishRecord_btn.touchable = false;
                
            }
            // At 20 seconds recording stops by itself, exactly as a finish press would. The
            // overlay goes up, the model is removed, and the segment is stopped, then handed off
            // 1.3 seconds after a successful callback.
            if (time >= 20f)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                javaobj.Call("startLoading");
                Model_btn.visible = true;
                Uploading_btn.visible = true;
                IsRecord = false;
                BlankAll_btn.visible = true;
                FinishRecord_btn.touchable = true;
                Rec_btn.touchable = false;
                if (Obj_Instance != null)
                {
                    Top_Delete.FireClick(true);
                    Top_Delete.onClick.Call();
                }
                FlashBack_btn.visible = true;
              
                IsStartTimer=false;
                status = StatusEffect.Rec_Start;
                Rec_btn.icon = "ui://neyb65a3izicby";
                Debug.Log(time / 20f * 360 + "");
                VedioProperty vediopro = new VedioProperty();
                vediopro.time = time;
                vediopro.angle = time / 20f * 360;
                vediopro.com = CreateMark(time / 20f * 360);


                CallBackVedioPath callpath = (vediopath, status) =>
                {
                    string pathstr;
                    switch (status)
                    {
                        case "FileSucceeded":
                            vediopro.VedioPath = vediopath;
                            IsRecord = false;
                            vediolist.Add(vediopro);
                             pathstr= string.Empty;
                            foreach (VedioProperty vp in vediolist)
                            {
                                pathstr += vp.VedioPath + ",";
                            }
                            pathstr = pathstr.Substring(0, (pathstr.Length - 1));
                            Debug.Log(pathstr);
                            StartCoroutine(Delay.DelayToInvokeDo(() =>
                            {
                                javaobj.Call("stopLoading");
                                BlankAll_btn.visible = false;
                                javaobj.Call("toEditVideo", pathstr, modelId, MODEL_TYPE);
                                Debug.Log(pathstr);
                            }, 1.3f));
                            break;
                        // Unlike the manual paths, failure here makes Rec_btn touchable again,
                        // because the code above disabled it.
                        case "FileFailed":
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            Rec_btn.touchable = true;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                                VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                        case "FailedToStart":
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            Rec_btn.touchable = true;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                                VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                        default:
                            javaobj.Call("stopLoading");
                            BlankAll_btn.visible = false;
                            Rec_btn.touchable = true;
                            vediopro.com.Dispose();
                            if (vediolist.Count > 0)
                            {
                                VedioProperty last = vediolist[vediolist.Count - 1];
                                if (File.Exists(vediopath))
                                {
                                    File.Delete(vediopath);
                                }
                                time = last.time;
                                bar.TweenValue(time, 0.3f);
                            }
                            else
                            {
                                time = 0f;
                                if (File.Exists(vediopath)) {
                                    File.Delete(vediopath);
                                }
                                bar.TweenValue(0, 0.3f);
                                FinishRecord_btn.TweenFade(0.4f, 1f);
                                FinishRecord_btn.touchable = false;
                                FlashBack_btn.visible = false;
                                QuikeRecord_btn.visible = false;
                                BackLuan.visible = true;
                            }
                            break;
                    }
                };
                hellorecord.StopRecord(callpath);
                CountDown_btn.touchable = true;
            }
        }
        // The countdown splits five seconds into one-second windows, each with its own icon and a
        // replay of the CountTimeTips transition. A new play starts only when the previous one has
        // finished.
        if (IsCountTime)
        {
            Tiptime += Time.deltaTime;
            if (Tiptime > 0f && Tiptime < 1f)
            {
                if (!CountTimeTips.playing)
                {
                    loader_counttime.icon = "ui://neyb65a3ecqr5u";
                    CountTimeTips.Play();
                }
            }
            else if (Tiptime > 1f && Tiptime < 2f)
            {
                if (!CountTimeTips.playing)
                {
                    loader_counttime.icon = "ui://neyb65a3ecqr5t";
                    CountTimeTips.Play();
                }

            }
            else if (Tiptime > 2f && Tiptime < 3f)
            {
                if (!CountTimeTips.playing)
                {
                    loader_counttime.icon = "ui://neyb65a3ecqr5s";
                    CountTimeTips.Play();
                }

            }
            else if (Tiptime > 3f && Tiptime < 4f)
            {
                if (!CountTimeTips.playing)
                {
                    loader_counttime.icon = "ui://neyb65a3ecqr5r";
                    CountTimeTips.Play();
                }
            }
            else if (Tiptime > 4f && Tiptime < 5f)
            {
                if (!CountTimeTips.playing)
                {
                    loader_counttime.icon = "ui://neyb65a3ecqr5q";
                    CountTimeTips.Play();
               }
            }
            else  {
                // Past five seconds the countdown clears its flags first and then clicks Rec_btn,
                // so the click starts recording immediately instead of counting again. It also
                // closes the panel and restores the lower bar.
                Tiptime = 0f;
                IsCountTime = false;
                IsPressCountTimeBtn = false;
                CountDown_btn.icon = "ui://neyb65a3p8bcdv";
                loader_counttime.visible = false;
                Rec_btn.touchable = true;
                Rec_btn.FireClick(true);
                Rec_btn.onClick.Call();
                if (Obj_Instance != null)
                {
                    Top.TweenMoveY(Screen.height - Top.height, 0.3f);
                }
                ModelPlane.TweenMoveY(Screen.height, 0.3f);
                Buttom2.visible = true;
                IsBlank = false;
            }
        }
        // The Escape key (the Android back button) asks the activity to return via "backToShelf"
        // without removing the model first, unlike BackLuan.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaobj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            javaobj.Call("backToShelf");
        }
    }
    /// <summary>
    /// Item renderer for the category list. The red point is hidden only when the local record has
    /// this id with a num at least equal to the server's; for example, server 12 and local 10 keep
    /// the point visible.
    /// </summary>
    private void RenderListCategoryIcon(int index, GObject obj)
    {
        GButton item = (GButton)obj;
        item.title = CategoryIconList_Server[index].name;
        GImage point = item.GetChild("point").asImage;
        
        point.visible = true;
        if(CategoryID_Dir.ContainsKey(CategoryIconList_Server[index].id)&& CategoryIconList_Server[index].num <= CategoryID_Dir[CategoryIconList_Server[index].id].num)
        {
            point.visible = false;
        }
    }
    /// <summary>
    /// Item renderer for the model list. It also stores the item's progress bar in iconbar, so the
    /// field ends up pointing at whichever item was rendered last.
    /// </summary>
    private void RenderListModelIcon(int index, GObject obj)
    {
        GButton item = (GButton)obj;
        iconbar = item.GetChild("Loading").asProgress;
        GButton LoadImage = item.GetChild("Loading_btn").asButton;
        // The last five indices are the padding AddEmpty appended and are hidden. For example,
        // three real models make nine items: Count−6 = 3, so indices 4 to 8 are hidden, index 0 is
        // the "no model" tile, and 1 to 3 are models.
        if (index > ModelIconList.Count - 6)
        {
            item.visible = false;
            item.touchable = false;
            iconbar.visible = false;
            LoadImage.visible = false;
            return;
        }
        if (index == 0)
        {
            item.icon = "ui://neyb65a3pvs76z";
            item.title = string.Empty;
            item.visible = true;
            iconbar.visible = false;
            LoadImage.visible = false;
            return;
        }
        item.touchable = true;
        item.visible = true;
        iconbar.visible = true;
        LoadImage.visible = true;
        item.icon = ModelIconList[index].cover;
        iconbar.max = 100;
        string str = ModelIconList[index].path;
        // The local file or folder name is the part of the model path after the last slash;
        // CheckAsset and the cleanup pass use the same rule.
        string modelname = str.Substring(str.LastIndexOf("/") + 1);
        string modelID = ModelIconList[index].id;
        CheckAsset(modelID, modelname, iconbar, LoadImage);
    }
    /// <summary>
    /// A model counts as present when a file with that name exists in the model folder or a folder
    /// with that name exists in the person folder. Present models hide the progress bar and
    /// download overlay; missing ones have their id queued in UnloadModelList.
    /// </summary>
    public void CheckAsset(string id, string name, GProgressBar gp, GButton btn)
    {
        if (File.Exists(filePathlocal + name) || Directory.Exists(filepathlocal_person + name))
        {
            gp.visible = false;
            btn.visible = false;
        }
        else
        {
            UnloadModelList.Add(id);
        }
    }
    /// <summary>
    /// Handles a category click. It restores or clears the model selection, updates the stored
    /// category count, then builds the model list from the memory cache or from a request to
    /// ModelRequest. A request is also used when a cached text file exists, so old local copies can
    /// be removed.
    /// </summary>
    void ClickitemCategory(EventContext context)
    {
        GButton item = (GButton)context.data;
        GImage point = item.GetChild("point").asImage;
        CategoryIndexID = Category_List.selectedIndex;
        // The earlier model selection is shown again only in the category it was picked from.
        if (CategoryIndexID == ModelSelectCategory)
        {
            Model_List.selectedIndex = ModelIndexID;
        }
        else
        {
            Model_List.ClearSelection();
        }
        string listID = CategoryIconList_Server[CategoryIndexID].id;
        Debug.Log("当前分类个数的为：" + CategoryIconList_Server[CategoryIndexID].num + "   ID为：" + listID);
        // Must be reset before the model list renders, because CheckAsset appends to it for each
        // rendered tile that has no local files.
        UnloadModelList = new List<string>();
        // Clicking marks the category as seen by storing the server's num locally and hiding the
        // point. A category not yet in the record is added, and the whole record is rewritten to
        // Category.txt.
        if (CategoryID_Dir.ContainsKey(CategoryIconList_Server[CategoryIndexID].id))
        {
            if (CategoryIconList_Server[CategoryIndexID].num != CategoryID_Dir[CategoryIconList_Server[CategoryIndexID].id].num)
            {
                point.visible = false;
                CategoryID_Dir[CategoryIconList_Server[CategoryIndexID].id].num = CategoryIconList_Server[CategoryIndexID].num;
                Category[] a2 = new Category[CategoryID_Dir.Count];
                CategoryID_Dir.Values.CopyTo(a2, 0);
                Categoryinfo cgg = new Categoryinfo();
                cgg.collections = a2;
                string ssa = JsonUtility.ToJson(cgg);
                WriterReaderHelper.WriterText(TempPath_Text + "/Category.txt", ssa);
            }
            Debug.Log("CategoryID_Dircount111111:" + CategoryID_Dir.Count);
        }
        else
        {
            point.visible = false;
            List<Category> categoriesList = new List<Category>();
            Category[] a = new Category[CategoryID_Dir.Count];
            CategoryID_Dir.Values.CopyTo(a, 0);
            foreach (Category c in a)
            {
                categoriesList.Add(c);
            }
            categoriesList.Add(CategoryIconList_Server[CategoryIndexID]);
            CategoryID_Dir.Add(CategoryIconList_Server[CategoryIndexID].id, CategoryIconList_Server[CategoryIndexID]);
            Debug.Log("CategoryID_Dircount:" + CategoryID_Dir.Count);
            Category[] a1 = new Category[categoriesList.Count];
            for (int i = 0; i < categoriesList.Count; i++)
            {
                a1[i] = categoriesList[i];
            }
            Categoryinfo cg = new Categoryinfo();
            cg.collections = a1;
            string s = JsonUtility.ToJson(cg);
            WriterReaderHelper.WriterText(TempPath_Text + "/Category.txt", s);

        }
        
        // A cached list still carries the padding from its last AddEmpty call, so the leading
        // blank and the five trailing blanks are stripped before padding again. For example, 1+3+5
        // = 9 entries shrink back to 3.
        if (AllModelList.ContainsKey(listID)) {
            Debug.Log("内存字典拿到的模型类别id：" + listID+"类别名字:"+ CategoryIconList_Server[CategoryIndexID].name);
            AllModelList[listID].RemoveAt(0);
            AllModelList[listID].RemoveRange((AllModelList[listID].Count)-5, 5);
            AddEmpty(AllModelList[listID]);
        }

        else if (File.Exists(TempPath_Text + "/Modeltempdata" + listID + ".txt"))
        {
           
           // The previous response for this category is read first, so that after the new list
           // arrives, old files of models that no longer match locally can be found by id and
           // removed.
           Debug.Log("类别id："+ listID + "类别name："+ CategoryIconList_Server[CategoryIndexID].name);
            string modeltempdata = WriterReaderHelper.ReaderText(TempPath_Text + "/Modeltempdata" + listID + ".txt");
            Debug.Log(TempPath_Text + ":::::" + modeltempdata);
            Modelinfo modelinfo;
            // Saved text may be in either of two layouts. A true success field means the models
            // sit under data; otherwise the text is parsed directly as a Modelinfo.
            ModelData md = JsonUtility.FromJson<ModelData>(modeltempdata);
            if (md.success)
            {
                Debug.Log("new");
                modelinfo = md.data;
                modellocal = modelinfo.collections;
            }
            else
            {
                Debug.Log("old");
                modelinfo = JsonUtility.FromJson<Modelinfo>(modeltempdata);
                modellocal = modelinfo.collections;
            }
            StartCoroutine(ModelRequest.Inst.GetRequestData((list,text)=> {
                // The list for category id "13" is never stored in AllModelList, so every click on
                // that category issues a fresh request.
                if (listID != "13")
                {
                    AllModelList.Add(listID, list);
                }
                AddEmpty(list);
                Debug.Log("分类列表的num："+ CategoryIndexID  +" 未下载或已更新的模型个数为：" + UnloadModelList.Count);
                // Each id that CheckAsset found missing is matched against the previously saved
                // list. Its old file in the model folder, or its folder in the person folder with
                // the files directly inside, is deleted before the new response replaces the saved
                // text.
                foreach (string id in UnloadModelList)
                {
                    foreach (Model oldmodel in modellocal)
                    {
                        if (id == oldmodel.id)
                        {
                            string str = oldmodel.path;
                            string name1 = str.Substring(str.LastIndexOf("/") + 1);
                            if (File.Exists(filePathlocal+name1))
                            {
                                File.Delete(filePathlocal+name1);
                                Debug.Log("删除id为：" + id + "名字为：" + name1+"的旧版普通模型文件");
                            }
                            else if (Directory.Exists(filepathlocal_person+name1))
                            {
                                Debug.Log("删除id为：" + id + "名字为：" + name1+ "的旧版真人模型文件夹及子文件");
                                DirectoryInfo dirs = new DirectoryInfo(filepathlocal_person+name1);
                                FileInfo[] fileInfo = dirs.GetFiles();
                                foreach (FileInfo fi in fileInfo)
                                {
                                    fi.Delete();
                                }
                                dirs.Delete();
                            }
                        }
                    }
                }
                WriterReaderHelper.WriterText(TempPath_Text + "/Modeltempdata" + listID + ".txt", text);
                // After selectID, the first real model tile (child 1, since child 0 is the blank
                // tile) is clicked from code, and Top slides into view.
                if (IsSelectIn)
                {
                    GButton Btn = Model_List.GetChildAt(1).asButton;
                    Btn.FireClick(true);
                    Btn.onClick.Call();
                    Top.TweenMoveY(Screen.height - Top.height, 0.3f);
                    IsShowModel = true;
                    IsSelectIn = false;
                }
            }, listID, Lately_Model_Str));
            Debug.Log("Lately_Model_Str"+ Lately_Model_Str);

        }
        else
        {
            // With no cache and no saved text, the response is shown and saved without any cleanup
            // pass.
            StartCoroutine(ModelRequest.Inst.GetRequestData((list,text)=> {
                AddEmpty(list);
                WriterReaderHelper.WriterText(TempPath_Text + "/Modeltempdata" + listID + ".txt", text);
                if (IsSelectIn)
                {
                    GButton Btn = Model_List.GetChildAt(1).asButton;
                    Btn.FireClick(true);
                    Btn.onClick.Call();
                    IsSelectIn = false;
                    Top.TweenMoveY(Screen.height - Top.height, 0.3f);
                    IsShowModel = true;
                }

            }, listID, Lately_Model_Str));
            Debug.Log("First:" + Lately_Model_Str);
        }
    }
    /// <summary>
    /// Handles a model click. It may show Guide2, records the pick, and starts loading by type. The
    /// blank tile at index 0 removes the current model instead.
    /// </summary>
    void ClickItemModel(EventContext context)
    {
        // Guide2 appears after a pick only while the stored guide version differs from the current
        // one; acknowledging it updates OldVersion.
        if (OldVersion == "20180112")
        {
            Guide1.visible = false;
            Guide2.visible = false;
        }
        else
        {
            Guide1.visible = false;
            Guide2.visible = true;
        }
        ModelIndexID = Model_List.selectedIndex;
        ModelSelectCategory = CategoryIndexID;
        // The blank tile clears the list selection and runs Top_Delete's handlers, then resets the
        // selection state so nothing is selected.
        if (ModelIndexID==0)
        {
            Model_List.ClearSelection();
            
            Top_Delete.FireClick(true);
            Top_Delete.onClick.Call();
            ModelIndexID = -1;
            MODEL_TYPE = 0;
            model_select = null;
            return;
        }
        else
        {
            
            IsShowModel = true;
        }
        if (Obj_Instance != null)
        {
            Top_Stop_Ani.icon = "ui://neyb65a3ecqr5g";
            Ani_IsPaused = false;
        }
       
        GButton item = (GButton)context.data;
        
        iconbar = item.GetChild("Loading").asProgress;
        GButton LoadImage = item.GetChild("Loading_btn").asButton;
        LoadImage.visible = false;
        // All pick state comes from the padded list at the clicked index, so model indices must
        // match ModelIconList.
        MODEL_TYPE = ModelIconList[ModelIndexID].model_type;
        modelId = ModelIconList[ModelIndexID].id+string.Empty;
        model_select = ModelIconList[ModelIndexID];
        DelayTime = ModelIconList[ModelIndexID].delaytime;
        Debug.Log("当前模型的ID为: " + modelId + "  listID: " + ModelIndexID+"延迟播放时间："+ModelIconList[ModelIndexID].delaytime);
        if (showTips.playing)
        {
            showTips.Stop();
        }
     
        // The progress and placement callbacks are set before loading starts, so the loader can
        // report into SetProgress and ResetPos.
        callprogress = SetProgress;
        callset = ResetPos;
        ModelPlayBar.value = 0;
        IsModelPlayTimer = false;
        Model_Time = 0f;
        // Before a type 0 bundle loads, the shared Plex_Obj's decoder and mesh are cleared and the
        // object hidden. A type 1 load shows and clears Plex_Obj, and UnZipTool then loads into
        // it.
        switch (MODEL_TYPE) {
            case 0:
                Plex_Obj.GetComponent<VideoManagerAPI>().Release_Decompression();
                Plex_Obj.GetComponent<MeshFilter>().mesh.Clear();
                Plex_Obj.SetActive(false);
                DownloaderHelper.inst.LoadBundle(ModelIconList[ModelIndexID], callprogress, iconbar, callset, ModelIndexID, Music_IsMuted);
                Top.TweenMoveY(Screen.height - ModelPlane.height - Top.height, 0.3f);

                break;
            case 1:
                Plex_Obj.SetActive(true);
                Plex_Obj.GetComponent<VideoManagerAPI>().Release_Decompression();
                Plex_Obj.GetComponent<MeshFilter>().mesh.Clear();
                Top.TweenMoveY(Screen.height - ModelPlane.height - Top.height, 0.3f);
                UnZipTool.inst.LoadPersonZip(model_select, callprogress, iconbar, callset, ModelIndexID, Music_IsMuted, Plex_Obj);
                break;
        }

   }
    /// <summary>
    /// Shows the inverse of the reported value on the given bar; a reported 30 displays as 70 out
    /// of the bar's max of 100.
    /// </summary>
    public void SetProgress(GProgressBar gbar ,float value)
    {
        gbar.value = 100 - value;
    }
    /// <summary>
    /// Placement callback used by both loaders. It takes the new object as Obj_Instance, moves it
    /// to Point_Pos, and turns it about the vertical axis to the bearing of Point_Pos seen from the
    /// world origin.
    /// </summary>
    public void ResetPos(GameObject obj , float Model_Length)
    {
        Obj_Instance = obj;
        float angle;
        float x = Point_Pos.transform.position.x;
        float z = Point_Pos.transform.position.z;
        // Atan alone only covers bearings between −90 and 90, so 180 is added when z is not
        // positive. For example, x=1, z=1 gives 45, and x=1, z=−1 gives −45+180 = 135.
        if (z > 0)
        {
            angle = Mathf.Atan(x / z) * Mathf.Rad2Deg;
        }
        else
        {
            angle = Mathf.Atan(x / z) * Mathf.Rad2Deg + 180;
        }
        Quaternion rotationY = Quaternion.AngleAxis(angle, Vector3.up);
        Obj_Instance.transform.position = Point_Pos.transform.TransformPoint(Vector3.zero);
        Obj_Instance.transform.rotation= rotationY;
        // A length of −1 means there is no animation to loop, so the play bar and Update's loop
        // timer are left off.
        if (Model_Length!=-1)
        {
            ModelPlayBar.value = 0;
            ModelPlayBar.max = Model_Length;
            IsModelPlayTimer = true;
            Select_Model_Length = Model_Length;
            Debug.Log("Model_Length:" + Model_Length);
        }

    }
    /// <summary>
    /// Pads the list with one blank entry in front for the "no model" tile and five blanks behind,
    /// which the renderer hides. It then makes this list the data source of Model_List. The
    /// argument itself is modified, which is why cached lists are stripped before reuse.
    /// </summary>
    public void AddEmpty(List<Model> list)
    {
        ModelIconList = list;
        Model empty = new Model();
        ModelIconList.Insert(0, empty);
        Model empty2 = new Model();
        Model empty3 = new Model();
        Model empty4 = new Model();
        Model empty5 = new Model();
        Model empty6 = new Model();
        ModelIconList.Add(empty2);
        ModelIconList.Add(empty3);
        ModelIconList.Add(empty4);
        ModelIconList.Add(empty5);
        ModelIconList.Add(empty6);
        Model_List.itemRenderer = RenderListModelIcon;
        Model_List.numItems = ModelIconList.Count;
        Model_List.onClickItem.Set(ClickItemModel);
    }
    /// <summary>
    /// Opens a model by its numeric id string. It parses the id, closes the panel, fetches the
    /// model after two seconds, and moves it to the end of the recent list. It then clicks the
    /// category at index 1 with IsSelectIn set, so the first real model of that category is
    /// auto-picked.
    /// </summary>
    public void selectID(string id)
    {
       
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NetWorkcom.visible = true;
            Loading.visible = false;
        }
        else
        {
            Loading.visible = true;
            CategoryIndexID = 0;
            ModelPlane.TweenMoveY(Screen.height, 0.3f);
            Buttom2.visible = true;
            // int.Parse throws if id is not a plain integer, before any request is made.
            int number = int.Parse(id);
            StartCoroutine(Delay.DelayToInvokeDo(() =>
            {
                StartCoroutine(ModelRequest.Inst.GetModelFromID((Model model) =>
                {
                    model_select = model;
                    callset = ResetPos;
                    // Earlier entries with the same id are dropped, so the selected model appears
                    // once and last. The same cap of more than 20 applies as in the record button.
                    if (File.Exists(TempPath_Text + "/LaterUserModel.txt"))
                    {
                        Lately_Model = new List<Model>();
                        string s = WriterReaderHelper.ReaderText(TempPath_Text + "/LaterUserModel.txt");
                        Modelinfo modelinfo = JsonUtility.FromJson<Modelinfo>(s);
                        Model[] md = modelinfo.collections;
                        foreach (Model mm in md)
                        {
                            if (mm.id != model_select.id)
                            {
                                Lately_Model.Add(mm);
                            }
                        }
                        Lately_Model_Str = WriterReaderHelper.ModelToJson(Lately_Model);
                        if (Lately_Model.Count > 20)
                        {
                            Lately_Model.RemoveAt(0);
                        }
                        Lately_Model.Add(model_select);
                    }
                    else
                    {
                        Lately_Model = new List<Model> { model_select };
                    }
                    string[] models = WriterReaderHelper.ModelandModelIDtoJson(Lately_Model);
                    Lately_Model_Str = models[0];
                    Debug.Log("QQQ"+ models[0]);
                    WriterReaderHelper.WriterText(TempPath_Text + "/LaterUserModel.txt", models[1]);
                    Category_List.itemRenderer = RenderListCategoryIcon;
                    Category_List.numItems = CategoryIconList_Server.Count;
                    Category_List.onClickItem.Set(ClickitemCategory);
                    // The second category item is clicked from code to start the category load
                    // that IsSelectIn relies on.
                    GButton Btn = Category_List.GetChildAt(1).asButton;
                    Btn.FireClick(true);
                    Btn.onClick.Call();
                    IsSelectIn = true;
                    Loading.visible = false;
                }, number));
            }, 2f));
        }
    }
    /// <summary>
    /// Fetches the categories from CategoryRequest, passing IsShowHuman, and fills CategoryID_Dir.
    /// Local counts come from Category.txt when it exists; otherwise the fetched list is stored
    /// with zero counts. The handler then loads the recent-model list and clicks the current
    /// category to load its models.
    /// </summary>
    public void LoadModelData()
    {
        CategoryID_Dir = new Dictionary<string, Category>();
       Category[] CategoryLocal = null ;
        StartCoroutine(CategoryRequest.Single.GetRequestData((list, text) =>
        {
            
            CategoryIconList_Server = list;
            // The stored file wins over the fresh response for counts, so each category's red
            // point reflects what the user has already opened.
            if (File.Exists(TempPath_Text + "/Category.txt"))
            {
                string s = WriterReaderHelper.ReaderText(TempPath_Text + "/Category.txt");
                Categoryinfo categoryinfo;
                CategoryData caa = JsonUtility.FromJson<CategoryData>(s);
                if (caa.success){
                    Debug.Log("new");
                    categoryinfo = caa.data;
                }
                else
                {
                    Debug.Log("old");
                    categoryinfo = JsonUtility.FromJson<Categoryinfo>(s);
                }
                
                CategoryLocal = categoryinfo.collections;
                for (int i = 0; i < CategoryLocal.Length; i++)
                {
                    string id = CategoryLocal[i].id;
                     CategoryID_Dir.Add(id, CategoryLocal[i]);
                }
            }
            else
            {
                // On first run every stored num is set to 0, so every category with a positive
                // server num shows its red point until it is opened.
                Debug.Log(text);
                Categoryinfo categoryinfo;
                CategoryData caa = JsonUtility.FromJson<CategoryData>(text);
                if (caa.success)
                {
                    Debug.Log("new");
                    categoryinfo = caa.data;
                }
                else
                {
                    Debug.Log("old");
                    categoryinfo = JsonUtility.FromJson<Categoryinfo>(text);
                }
                CategoryLocal = categoryinfo.collections;
                Debug.Log(text);
                for (int i = 0; i < CategoryLocal.Length; i++)
                {
                    CategoryLocal[i].num = 0;
                    string id = CategoryLocal[i].id;
                    CategoryID_Dir.Add(id, CategoryLocal[i]);

                }
                string s = JsonUtility.ToJson(categoryinfo);
                WriterReaderHelper.WriterText(TempPath_Text + "/Category.txt", s);
            }
            // Without LaterUserModel.txt the recent list starts empty and Lately_Model_Str keeps
            // the empty string set in Awake.
            if (File.Exists(TempPath_Text + "/LaterUserModel.txt"))
            {
                Lately_Model = new List<Model>();
                string s = WriterReaderHelper.ReaderText(TempPath_Text + "/LaterUserModel.txt");
                Modelinfo modelinfo = JsonUtility.FromJson<Modelinfo>(s);
                Model[] md = modelinfo.collections;
                foreach (Model mm in md)
                {
                    Lately_Model.Add(mm);
                }
                Lately_Model_Str = WriterReaderHelper.ModelToJson(Lately_Model);
            }
            else
            {
                Lately_Model = new List<Model>();
            }
            Category_List.itemRenderer = RenderListCategoryIcon;
            Category_List.numItems = CategoryIconList_Server.Count;
            Category_List.onClickItem.Set(ClickitemCategory);
            // Clicking the current category from code both selects it and starts the model request
            // through ClickitemCategory.
            GButton Btn = Category_List.GetChildAt(CategoryIndexID).asButton;
            Btn.FireClick(true);
            Btn.onClick.Call();
        }, IsShowHuman));
    }
    /// <summary>
    /// Drops the last kept segment: its file is deleted, its mark disposed, and time rolled back to
    /// the end of the segment before it. With only one segment left, the screen returns to its
    /// pre-recording state.
    /// </summary>
    public void FlashBack()
    {
        Rec_btn.touchable = true;
        Debug.Log("vediolist.Count" + vediolist.Count);
        // For example, segments ending at 3 s and 7 s leave time at 3 after the second is dropped,
        // and Finish fades out because 3 ≤ 4.
        if (vediolist.Count > 1)
        {
            VedioProperty vp = vediolist[(vediolist.Count-1)];
            File.Delete(vp.VedioPath);
            vp.com.Dispose();
            vediolist.RemoveAt(vediolist.Count - 1);
            VedioProperty vp2 = vediolist[(vediolist.Count - 1)];
            time = vp2.time;
            bar.TweenValue(time, 0.3f);
            if (time <= 4f)
            {

                FinishRecord_btn.TweenFade(0.4f, 1f);
                FinishRecord_btn.touchable = false;
            }
        }
        else if (vediolist.Count == 1)
        {
            // The only segment is removed and the record, upload, model and back buttons return as
            // before the first recording.
            VedioProperty vp = vediolist[0];
            vediolist.RemoveAt(vediolist.Count - 1);
            time = 0f;
            File.Delete(vp.VedioPath);
            vp.com.Dispose();
            bar.TweenValue(0, 0.3f);
            FinishRecord_btn.TweenFade(0.4f, 1f);
            FinishRecord_btn.touchable = false;
            FlashBack_btn.visible = false;
            QuikeRecord_btn.visible = false;
            BackLuan.visible = true;
            Uploading_btn.visible = true;
            Model_btn.visible = true;
        }
    }
    /// <summary>
    /// Throws away the whole take: every kept segment's mark is disposed and its file deleted, and
    /// time returns to 0. A segment still recording is stopped, and its file is deleted whatever
    /// status the recorder reports.
    /// </summary>
    public void CancelRecord()
    {
        FinishRecord_btn.touchable = false;
        FinishRecord_btn.TweenFade(0.4f, 1f);
        if (IsRecord)
        {
            QuikeRecord_btn.visible = false;
            IsStartTimer = false;
            status = StatusEffect.Rec_Start;
            bar.TweenValue(0, 0.25f);
            BackLuan.visible = true;
            time = 0f;
            // The record and countdown buttons become usable again only after the recorder
            // answers, so a new segment cannot start before the stop finishes.
            CallBackVedioPath callpath = (vediopath, status) =>
            {
                Vedio_path = vediopath;
                Rec_btn.touchable = true;
                CountDown_btn.touchable = true;
                File.Delete(Vedio_path);
            };
            if (vediolist.Count>0)
            {
                foreach (VedioProperty vp in vediolist)
                {
                    vp.com.Dispose();
                    File.Delete(vp.VedioPath);
                }
            }
            vediolist.Clear();
           
            hellorecord.StopRecord(callpath);
            FlashBack_btn.visible = false;
            Model_btn.visible = true;
        }
        else
        {
            // With nothing recording, the buttons are restored immediately because no stop
            // callback will follow.
            QuikeRecord_btn.visible = false;
            Rec_btn.touchable = true;
            IsStartTimer = false;
            status = StatusEffect.Rec_Start;
            bar.TweenValue(0, 0.25f);
            BackLuan.visible = true;
            time = 0f;
            if (vediolist.Count > 0)
            {
                foreach (VedioProperty vp in vediolist)
                {
                    vp.com.Dispose();
                    File.Delete(vp.VedioPath);
                }
            }
            vediolist.Clear();
            FlashBack_btn.visible = false;
            CountDown_btn.touchable = true;
            Uploading_btn.visible = true;
            Model_btn.visible = true;
        }
    }
    /// <summary>
    /// "0" turns the flag off and "1" turns it on; other integers leave it unchanged, and
    /// non-numeric text makes int.Parse throw. The flag takes effect on the next LoadModelData
    /// call.
    /// </summary>
    public void HumanIsShow(string num)
    {
        int a =int.Parse(num);
        if (a == 0)
        {
            IsShowHuman = false;
        }
        else if(a==1)
        {
            IsShowHuman = true;
        }
    }
    public void BackUnity() {
        
    }
    private void OnGUI()
    {
    }
    /// <summary>
    /// Starts as Front_Camera, so the first press of Camera_btn switches to the front camera.
    /// </summary>
    public static CameraEffect status_c = CameraEffect.Front_Camera;
    /// <summary>
    /// status is static and shared by the record button, FinishRecord, the 20-second auto-stop and
    /// CancelRecord, which all set it back to Rec_Start when a segment ends.
    /// </summary>
    public static StatusEffect status = StatusEffect.Rec_Start;
}
