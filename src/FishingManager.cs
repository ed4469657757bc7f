/*
 * Runs one fish-catch sequence at a time. A catch is chosen either by FishCall with a fish id or
 * by an inspector switch that Update polls. Either way the code stores the current id, writes a
 * weight into the catch display, sets any size or variant switch, and calls that fish's Fishing
 * method. The Fishing method instantiates the fish prefab through Addressables on first use (later
 * catches reactivate it), points the shared loop and joint transforms at it, aims the sub line at
 * its mouth, configures the line target and camera, and sends a serial command pair. The public
 * Loop methods (none is called inside this class) then hand the main line to the fish joint, start
 * the camera and UI timing, and fill the name plate. EndEvent waits four seconds, releases the
 * fish, resets the ropes and clears IsFishing so the next catch can start.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using System;

public class FishingManager : MonoBehaviour
{
    /// <summary>
    /// Main rope. SetRope writes its Segments, SegmentLength and IsFish. Each Loop method moves its
    /// EndPoint onto the fish joint, and every End method calls ResetRope on it once the fish is
    /// released.
    /// </summary>
    [SerializeField] GameObject Line;
    /// <summary>
    /// Secondary rope. SetSubRope gives it 3 segments during fish setup, and its EndPoint is aimed
    /// at an object found by a per-fish tag. Some Loop methods retarget it to a second tag before
    /// the main line takes over.
    /// </summary>
    [SerializeField] GameObject SubLine;
    /// <summary>
    /// Hidden in Awake, and hidden again by each End method when a catch finishes.
    /// </summary>
    [SerializeField] GameObject Water;
    /// <summary>
    /// Catch display. Its DeletePattern receives the weight (kgnum), two timing values and a text
    /// speed. Its child renderer and TextMeshPro receive the fish name texture and the weight unit
    /// from SetName. It is shown either by CameraMove or by UIBlackhead.
    /// </summary>
    [SerializeField] GameObject UIFish;
    /// <summary>
    /// Moved to (600, 0, 4) when a fish is set up, and to (600, 0, 0) at the start of CameraMove,
    /// so each catch moves it between those two z values.
    /// </summary>
    [SerializeField] GameObject CameraY;
    /// <summary>
    /// Parent of every instantiated fish. SetParent is called with worldPositionStays false, so
    /// each prefab keeps its own local position, rotation and scale under this object.
    /// </summary>
    [SerializeField] GameObject FishList;
    /// <summary>
    /// UISet chooses which of its three level methods runs when a fish is looped.
    /// </summary>
    [SerializeField] UIFishParticle UIFishEffect;
    /// <summary>
    /// Read by TextureWhalechange and LoopWhale to pick the whale variant. Levels 1 and 2 use the
    /// base material at scales 6 and 7, level 3 uses the gold material at scale 7, and level 4 uses
    /// a third material at scale 9. Any other value sets nothing up.
    /// </summary>
    public int WhaleLevel = 1; //鯨魚等級
    /// <summary>
    /// Filled asynchronously from the labels loaded in Start. The Texture methods search these
    /// lists by asset name with List.Find, which returns the first match, or null when no asset of
    /// that name has been added yet.
    /// </summary>
    List<Texture2D> MantarayTexture = new List<Texture2D>(); //蝠鰩貼圖LIST
    List<Material> SharkMaterial = new List<Material>(); //鯊魚材質LIST
    List<Material> WhaleMaterial = new List<Material>(); //鯨魚材質LIST

    private AsyncOperationHandle<IList<Texture2D>> MantarayHandle;

    private AsyncOperationHandle<IList<Material>> SharkHandle;
    private AsyncOperationHandle<IList<Material>> WhaleHandle;
    GameObject Prefeb;

    public bool Fishing;

    /// <summary>
    /// One cached instance per fish prefab. Each is assigned when its InstantiateAsync completes,
    /// and is reactivated on later catches. After an End method releases the instance, Unity's
    /// overloaded null comparison treats the destroyed object as null, so the next catch of that
    /// fish instantiates it again.
    /// </summary>
    GameObject WhaleObj;
    GameObject BlackheadObj;
    GameObject NumagareiObj;

    GameObject MantarayObj;
    GameObject DolphinObj;
    GameObject TunaObj;
    GameObject SharkObj;
    GameObject OrcaObj;

    GameObject ReddrumObj;
    GameObject BigeyeTrevallyObj;
    GameObject PacificCodObj;

    GameObject PufferfishObj;
    GameObject BlueMarlinObj;

    GameObject CuttleObj;
    GameObject GiantsquidObj;

    GameObject MegaObj;
    /// <summary>
    /// Shared between the Fishing, Texture, Loop, RotateFish and End methods. The loop transform is
    /// the fish's animated root, which is scaled and rotated. The joint carries the Rigidbody and
    /// the per-fish component. Both always refer to the fish set up most recently, so a Loop or End
    /// call reads whatever the last setup stored.
    /// </summary>
    Transform FishObj_Loop;
    Transform FishObj_JNT;
    /// <summary>
    /// Found once in Awake by tag. Its LineControl gets LowPostion, FirstSet and Ispostion at
    /// setup, gets CanMove from CameraMove, and has Ispostion and CanMove cleared in EndEvent.
    /// </summary>
    GameObject LineTarget;
    /// <summary>
    /// Holds the fish-name texture that SetName loads from Resources.
    /// </summary>
    Texture2D SparkImage;
    /// <summary>
    /// Holds the mantaray texture picked by TextureMantaraychange.
    /// </summary>
    Texture2D SkinImage;
    /// <summary>
    /// Holds the shark or whale material picked by name from the preloaded lists.
    /// </summary>
    Material SkinMaterial;
    /// <summary>
    /// Scratch reference to whichever renderer is being changed. No method reads it back after the
    /// call that set it.
    /// </summary>
    Renderer _renderer;
    /// <summary>
    /// Id of the current fish. It must be assigned before setup because Kgremake, RotateFish,
    /// SetName, CameraMove and ObjMove all branch on it. RotateFish may run inside an Addressables
    /// callback on a later frame and still reads this value.
    /// </summary>
    int Fishpid;
    /// <summary>
    /// True from the start of a catch until an End method clears it. While it is set, FishCall
    /// returns at once and Update clears any switch that is raised.
    /// </summary>
    public bool IsFishing;

    /// <summary>
    /// Each switch below is polled by Update. Ticking one starts one catch of that fish and clears
    /// the switch. A switch with no matching block in Update stays set.
    /// </summary>
    [Header("Test Btn")]
    public bool NumagareiFishing;
    public bool SmallWhaleFishing;
    public bool LargeWhaleFishing;
    public bool GoldWhaleFishing;
    public bool WhiteWhaleFishing;

    public bool BlackheadFishing;

    public bool SmallMantarayFishing;
    public bool LargeMantarayFishing;

    public bool DolphinFishing;
    public bool TunaFishing;
    public bool SharkFishing;
    public bool SmallGoldSharkFishing;
    public bool LargeGoldSharkFishing;
    public bool OrcaFishing;

    public bool ReddrumFishing;
    public bool PacificCodFishing;
    public bool BigeyeTrevallyFishing;

    public bool PufferfishFishing;
    public bool BlueMarlinFishing;

    public bool CuttleFishing;
    public bool GiantsquidFishing;

    public bool SmallMegaFishing;
    public bool LargeMegaFishing;

    /// <summary>
    /// Labels refreshed by the TestPlus and TestMinus methods with the two rope counters.
    /// </summary>
    public Text DragText;
    public Text Line1Text;
    public Text Line2Text;

    public bool MantaraySize;
    /*0為小魟魚 1為大魟魚*/

    public bool MegaSize;
    /*0為小巨0 1為大巨0*/

    public bool IsGoldShark;

    public bool GoldSharkSize;
    //0為小黃金鯊魚 1為大黃金鯊魚
    int KgInt;

    /// <summary>
    /// Counters shown on Line1Text and Line2Text. Awake starts them at 3 and 3.3, the same segment
    /// count and length that every fish setup passes to SetSubRope.
    /// </summary>
    int Line1int;
    float Line2float;
    float TestDrag;

    private void Awake()
    {
        // The line target is looked up once. FindWithTag returns null if no active object carries
        // the tag at this moment, and every later LineControl access would then fail.
        LineTarget = GameObject.FindWithTag("LineTarget");

        // Activating and then deactivating the effect object lets its components run their
        // first-activation callbacks, while the effect ends up hidden until a level method is
        // used.
        UIFishEffect.gameObject.SetActive(true);
        UIFishEffect.gameObject.SetActive(false);
        Water.SetActive(false);

        // Starting values for the test counters; they match the default sub-rope settings.
        TestDrag = 1;
        Line1int = 3;
        Line2float = 3.3f;
    }

    void Start()
    {
        #region 提前加載材質

        // Starts the asynchronous load of every texture under this key. The per-asset callback
        // runs as each asset arrives, and Completed runs once with the full result.
        // TextureMantaraychange looks these textures up by name. A mantaray set up before loading
        // finishes gets null from Find.
        MantarayHandle = Addressables.LoadAssetsAsync<Texture2D>("Mantaray",
        result =>
        {
            MantarayTexture.Add(result);
        });

        MantarayHandle.Completed += (result) =>
        {
            MantarayTexture.AddRange(result.Result);
        };

        // Shark materials are looked up by name in TextureSharkchange. If the load has not
        // finished, Find returns null and the renderer is given a null material.
        SharkHandle = Addressables.LoadAssetsAsync<Material>("Shark",
            result =>
            {
                SharkMaterial.Add(result);
            });

        SharkHandle.Completed += (result) =>
        {
            SharkMaterial.AddRange(result.Result);
        };

        // Whale materials are looked up by name in TextureWhalechange for all four whale levels.
        WhaleHandle = Addressables.LoadAssetsAsync<Material>("Whale",
        result =>
        {
            WhaleMaterial.Add(result);
        });

        WhaleHandle.Completed += (result) =>
        {
            WhaleMaterial.AddRange(result.Result);
        };
        #endregion
    }

    // Update is called once per frame
    void Update()
    {

        // Every switch block follows one pattern. If a catch is running, the switch is cleared and
        // Update returns for this frame. Otherwise it sets the id and DeletePattern weight,
        // applies variant switches, sets up the fish and raises IsFishing. The first block to
        // start a catch sets IsFishing, so any other raised switch is cleared by its guard on this
        // or a later frame. Only the first raised switch in this order runs.
        if (Fishing)
        {
            if (IsFishing) { Fishing = false; return; }
            // Switch blocks write fixed weights straight into kgnum. Only the blocks for ids 101
            // to 105 go through Kgremake.
            Fishpid = 151;
            UIFish.GetComponent<DeletePattern>().kgnum = 100;
            // Setup may finish on a later frame through the Addressables callback. IsFishing is
            // raised immediately anyway, so the guard holds during loading.
            FishingOrca();
            Fishing = false;
            IsFishing = true;
        }

        if (OrcaFishing)
        {
            if (IsFishing) { OrcaFishing = false; return; }
            Fishpid = 151;
            UIFish.GetComponent<DeletePattern>().kgnum = 100;
            FishingOrca();
            OrcaFishing = false;
            IsFishing = true;
        }

        if (SharkFishing)
        {
            if (IsFishing) { SharkFishing = false; return; }
            Fishpid = 142;
            UIFish.GetComponent<DeletePattern>().kgnum = 90;
            // Both shark variant fields must be set before FishingShark, because
            // TextureSharkchange reads them to choose scale, material, mass and line depth. That
            // read can happen inside an async callback after this block has returned.
            IsGoldShark = false;
            FishingShark();
            SharkFishing = false;
            IsFishing = true;
        }

        if (SmallGoldSharkFishing)
        {
            if (IsFishing) { SmallGoldSharkFishing = false; return; }
            // Id 172 selects the small gold shark: gold material, scale 19, mass 30.
            Fishpid = 172;
            UIFish.GetComponent<DeletePattern>().kgnum = 50;
            IsGoldShark = true;
            GoldSharkSize = false;
            FishingShark();
            SmallGoldSharkFishing = false;
            IsFishing = true;
        }

        if (LargeGoldSharkFishing)
        {
            if (IsFishing) { LargeGoldSharkFishing = false; return; }
            // Id 173 selects the large gold shark: scale 24, mass 40 and the deeper LowPostion of
            // 25.25.
            Fishpid = 173;
            UIFish.GetComponent<DeletePattern>().kgnum = 100;
            IsGoldShark = true;
            GoldSharkSize = true;
            FishingShark();
            LargeGoldSharkFishing = false;
            IsFishing = true;
        }

        if (CuttleFishing)
        {
            if (IsFishing) { CuttleFishing = false; return; }
            // Squid ids 121 and 122 use fixed weights of 10 and 20 here. FishCall would instead
            // divide their base weight by 10.
            Fishpid = 121;
            UIFish.GetComponent<DeletePattern>().kgnum = 10;
            FishingCuttle();
            CuttleFishing = false;
            IsFishing = true;
        }
        if (GiantsquidFishing)
        {
            if (IsFishing) { GiantsquidFishing = false; return; }
            Fishpid = 122;
            UIFish.GetComponent<DeletePattern>().kgnum = 20;
            FishingGiantsquid();
            GiantsquidFishing = false;
            IsFishing = true;
        }
        if (TunaFishing)
        {
            if (IsFishing) { TunaFishing = false; return; }
            Fishpid = 132;
            UIFish.GetComponent<DeletePattern>().kgnum = 40;
            FishingTuna();
            TunaFishing = false;
            IsFishing = true;
        }
        if (BlueMarlinFishing)
        {
            if (IsFishing) { BlueMarlinFishing = false; return; }
            Fishpid = 141;
            UIFish.GetComponent<DeletePattern>().kgnum = 50;
            FishingBlueMarlin();
            BlueMarlinFishing = false;
            IsFishing = true;
        }
        if (DolphinFishing)
        {
            if (IsFishing) { DolphinFishing = false; return; }
            Fishpid = 171;
            UIFish.GetComponent<DeletePattern>().kgnum = 10;
            FishingDolphin();
            DolphinFishing = false;
            IsFishing = true;
        }

        if (SmallMantarayFishing)
        {
            if (IsFishing) { SmallMantarayFishing = false; return; }
            Fishpid = 111;
            UIFish.GetComponent<DeletePattern>().kgnum = 1000;
            // LoopMantaray reads MantaraySize again when the line is attached, so it must stay
            // unchanged between setup and the loop step.
            MantaraySize = false;
            FishingMantaray();
            SmallMantarayFishing = false;
            IsFishing = true;
        }
        if (LargeMantarayFishing)
        {
            if (IsFishing) { LargeMantarayFishing = false; return; }
            Fishpid = 112;
            UIFish.GetComponent<DeletePattern>().kgnum = 5;
            MantaraySize = true;
            FishingMantaray();
            LargeMantarayFishing = false;
            IsFishing = true;
        }

        if (BlackheadFishing)
        {
            if (IsFishing) { BlackheadFishing = false; return; }
            Fishpid = 104;
            // Kgremake with Iskg false multiplies by 100 regardless of the id, so the argument 4
            // stores 400 in kgnum. Fishpid is still assigned first because Kgremake reads it.
            KgInt = Kgremake(4, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingBlackhead();
            BlackheadFishing = false;
            IsFishing = true;
        }
        if (NumagareiFishing)
        {
            if (IsFishing) { NumagareiFishing = false; return; }
            Fishpid = 101;
            // Same scaling as above: argument 1 gives a weight of 100.
            KgInt = Kgremake(1, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingNumagarei();
            NumagareiFishing = false;
            IsFishing = true;
        }

        if (ReddrumFishing)
        {
            if (IsFishing) { ReddrumFishing = false; return; }
            Fishpid = 102;
            KgInt = Kgremake(2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingReddrum();
            ReddrumFishing = false;
            IsFishing = true;
        }
        if (PacificCodFishing)
        {
            if (IsFishing) { PacificCodFishing = false; return; }
            Fishpid = 105;
            KgInt = Kgremake(5, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingPacificCod();
            PacificCodFishing = false;
            IsFishing = true;
        }
        if (BigeyeTrevallyFishing)
        {
            if (IsFishing) { BigeyeTrevallyFishing = false; return; }
            Fishpid = 103;
            KgInt = Kgremake(3, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingBigeyeTrevally();
            BigeyeTrevallyFishing = false;
            IsFishing = true;
            // This block and the whale and Mega blocks below end with return, so once one of them
            // starts a catch, the rest of Update is skipped for this frame.
            return;
        }


        if (SmallWhaleFishing)
        {
            if (IsFishing) { SmallWhaleFishing = false; return; }
            Fishpid = 152;
            // TextureWhalechange and LoopWhale choose the variant from the level, not the id, so
            // it is set before FishingWhale runs.
            WhaleLevel = 1;
            UIFish.GetComponent<DeletePattern>().kgnum = 150;
            FishingWhale();
            SmallWhaleFishing = false;
            IsFishing = true;
            return;
        }
        if (LargeWhaleFishing)
        {
            if (IsFishing) { LargeWhaleFishing = false; return; }
            Fishpid = 153;
            WhaleLevel = 2;
            UIFish.GetComponent<DeletePattern>().kgnum = 200;
            FishingWhale();
            LargeWhaleFishing = false;
            IsFishing = true;
            return;
        }
        if (GoldWhaleFishing)
        {
            if (IsFishing) { GoldWhaleFishing = false; return; }
            Fishpid = 154;
            WhaleLevel = 3;
            UIFish.GetComponent<DeletePattern>().kgnum = 300;
            FishingWhale();
            GoldWhaleFishing = false;
            IsFishing = true;
            return;
        }
        if (SmallMegaFishing)
        {
            if (IsFishing) { SmallMegaFishing = false; return; }
            Fishpid = 191;
            UIFish.GetComponent<DeletePattern>().kgnum = 100;
            MegaSize = false;
            FishingMega();
            SmallMegaFishing = false;
            IsFishing = true;
            return;
        }
        if (LargeMegaFishing)
        {
            if (IsFishing) { LargeMegaFishing = false; return; }
            Fishpid = 192;
            UIFish.GetComponent<DeletePattern>().kgnum = 200;
            // MegaSize picks scale 1.1 and mass 40 in TextureMegachange instead of 0.9 and 30.
            MegaSize = true;
            FishingMega();
            LargeMegaFishing = false;
            IsFishing = true;
        }
    }

    /// <summary>
    /// 釣魚事件
    /// </summary>
    /// <param name="cpid">魚PID</param>
    public void FishCall(int cpid)
    {
        // A call made while a catch is running is dropped, not queued.
        if (IsFishing) { return; }

        // The id is stored first because Kgremake reads it. For cpid 111, Kgremake multiplies even
        // though Iskg is true.
        Fishpid = cpid;
        // The second item of the looked-up tuple is the base weight passed to Kgremake in every
        // branch below. An id with no branch still overwrites Fishpid, but starts nothing and
        // leaves IsFishing false.
        var findFish = SingletonSc<FishData>.instance.FindFish(cpid);

        // Ids 101 to 105 pass Iskg false, so their base is multiplied by 100: a base of 3 becomes
        // 300. Every id from 111 on passes Iskg true.
        if (Fishpid == 101)
        {
            KgInt = Kgremake(findFish.Item2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingNumagarei();
            IsFishing = true;
        }
        if (Fishpid == 102)
        {
            KgInt = Kgremake(findFish.Item2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingReddrum();
            IsFishing = true;
        }
        if (Fishpid == 103)
        {
            KgInt = Kgremake(findFish.Item2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingBigeyeTrevally();
            IsFishing = true;
        }
        if (Fishpid == 104)
        {
            KgInt = Kgremake(findFish.Item2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingBlackhead();
            IsFishing = true;
        }
        if (Fishpid == 105)
        {
            KgInt = Kgremake(findFish.Item2, false);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingPacificCod();
            IsFishing = true;
        }
        if (Fishpid == 111)
        {
            // For id 111, Kgremake still multiplies by 100: a base of 5 becomes 500. For id 112
            // the branch below divides instead: a base of 25 becomes 2.
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            MantaraySize = false;
            FishingMantaray();
            IsFishing = true;
        }
        if (Fishpid == 112)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            MantaraySize = true;
            FishingMantaray();
            IsFishing = true;
        }
        if (Fishpid == 121)
        {
            // With Iskg true and an id other than 111, the base is divided by 10 with truncation:
            // a base of 38 gives 3, and any base below 10 gives 0.
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingCuttle();
            IsFishing = true;
        }
        if (Fishpid == 122)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingGiantsquid();
            IsFishing = true;
        }
        if (Fishpid == 131)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingPufferfish();
            IsFishing = true;
        }

        if (Fishpid == 132)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingTuna();
            IsFishing = true;
        }
        if (Fishpid == 141)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingBlueMarlin();
            IsFishing = true;
        }
        // Id 142 clears IsGoldShark, so TextureSharkchange applies the base material with scale 19
        // and mass 30.
        if (Fishpid == 142)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            LargeGoldSharkFishing = false;
            IsGoldShark = false;
            FishingShark();
            IsFishing = true;
        }
        if (Fishpid == 151)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingOrca();
            IsFishing = true;
        }
        if (Fishpid == 152)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            WhaleLevel = 1;
            FishingWhale();
            IsFishing = true;
        }
        if (Fishpid == 153)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            WhaleLevel = 2;
            FishingWhale();
            IsFishing = true;
        }
        if (Fishpid == 154)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            WhaleLevel = 3;
            FishingWhale();
            IsFishing = true;
        }
        if (Fishpid == 171)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            FishingDolphin();
            IsFishing = true;
        }
        // Gold shark ids set both variant fields before FishingShark. IsFishing is raised before
        // setup here, which makes no difference because setup never reads it.
        if (Fishpid == 172)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            GoldSharkSize = false;
            IsGoldShark = true;
            IsFishing = true;
            FishingShark();
        }
        if (Fishpid == 173)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            GoldSharkSize = true;
            IsGoldShark = true;
            IsFishing = true;
            FishingShark();
        }

        if (Fishpid == 191)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            MegaSize = false;
            FishingMega();
            IsFishing = true;
        }
        if (Fishpid == 192)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            MegaSize = true;
            FishingMega();
            IsFishing = true;
        }
        // Id 193 reuses the whale prefab at level 4: the third material, scale 9, the deepest
        // LowPostion of 29.25, and in LoopWhale 8 segments with text speed 45.
        if (Fishpid == 193)
        {
            KgInt = Kgremake(findFish.Item2, true);
            UIFish.GetComponent<DeletePattern>().kgnum = KgInt;
            WhaleLevel = 4;
            FishingWhale();
            IsFishing = true;
        }
    }

    /// <summary>
    /// 釣魚公斤數做基礎數値重新分配
    /// </summary>
    /// <param name="kg"></param>
    /// <param name="Iskg"></param>
    /// <returns></returns>
    int Kgremake(int kg, bool Iskg)
    {
        // Three outcomes. Iskg false multiplies by 100 (2 gives 200). Iskg true with the current
        // id 111 also multiplies by 100. Any other id with Iskg true divides by 10 using integer
        // truncation (47 gives 4, 9 gives 0). The multiplication is unchecked, so a base above
        // 21474836 wraps around. Because the result depends on Fishpid, callers assign the id
        // before calling.
        if (!Iskg)
        {
            return kg * 100;
        }
        else
        {
            if (Fishpid == 111)
            {
                return kg * 100;
            }
            else
            {
                return kg / 10;
            }
        }
    }

    #region QuestingNumagarei 四方倉皚
    void FishingNumagarei()
    {
        // Every Fishing method follows this pattern. On the first catch the prefab is instantiated
        // asynchronously and all setup runs in the completion callback, so the shared loop and
        // joint transforms are valid only after it fires. On later catches the cached instance is
        // reactivated and the same steps run at once.
        if (NumagareiObj == null)
        {
            // The callback runs on a later frame. The matching Loop method reads the joint
            // transform and its Rigidbody, so it must not run before this completes.
            Addressables.InstantiateAsync("Prefabs/Numagarei").Completed += (obj) =>
            {
                NumagareiObj = obj.Result;
                // Placing the instance under FishList with worldPositionStays false keeps the
                // prefab's authored local pose relative to the list.
                NumagareiObj.transform.SetParent(FishList.transform, false);
                NumagareiObj.name = "Numagarei";

                // Transform.Find returns null when the child name does not match, and the
                // following .transform access then throws. The child names must match the prefab
                // hierarchy exactly.
                FishObj_Loop = NumagareiObj.transform.Find("landing_Numagarei_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Numagarei:JNT").transform;
                // FindWithTag only returns active objects, so this works only once the new
                // instance is in the scene and active. The tagged object becomes the sub line's
                // end point.
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("NumagareiGet").transform;
                // LowPostion differs per fish: 14.25 for most small fish, 16.25 to 22.25 for
                // mid-sized ones, and up to 29.25 for whale level 4. FirstSet and Ispostion are
                // raised together with it.
                LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                // The camera goes to z 4 during setup. CameraMove returns it to z 0 once the line
                // is attached.
                CameraY.transform.position = new Vector3(600, 0, 4);

                // Each setup ends by starting setprotocol, which sends the serial command pair
                // without blocking this method.
                StartCoroutine(setprotocol());
            };
        }
        else
        {
            // Reactivation must come before the tag lookup below, because FindWithTag skips
            // inactive objects.
            NumagareiObj.SetActive(true);

            FishObj_Loop = NumagareiObj.transform.Find("landing_Numagarei_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Numagarei:JNT").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("NumagareiGet").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopNumagarei()
    {
        // The sub line moves from the catch point to the mouth tag before the main line takes the
        // joint, so both ropes are attached to the fish at once.
        SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("numagareiMouse").transform;
        // Once the main line ends on the joint and its Rigidbody gets gravity, the fish hangs from
        // the rope. SetRope also raises the rope's IsFish flag, which ObjMove clears later.
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(5, 2.7f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        // Move false leaves LineControl.CanMove off for this fish. A delay of 0 shows the catch
        // display as soon as the coroutine resumes.
        StartCoroutine(CameraMove(false, 0));
        // Display timing for this fish: both times 10 and text speed 18. UISet(1) picks effect
        // level 1, which ids 101 to 105 use.
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 10;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 10;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 18;
        UISet(1);
        // SetName branches on Fishpid, so it relies on the id from setup still being current.
        SetName();
    }

    #endregion
    #region QuestingReddrum 紅棍
    /// <summary>
    /// Same setup pattern as the other fish, with the sub line aimed at the mouth tag directly
    /// instead of a separate catch point.
    /// </summary>
    void FishingReddrum()
    {
        if (ReddrumObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Reddrum").Completed += (obj) =>
            {
                ReddrumObj = obj.Result;
                ReddrumObj.transform.SetParent(FishList.transform, false);
                ReddrumObj.name = "Reddrum";
                FishObj_Loop = ReddrumObj.transform.Find("landing_Reddrum_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Reddrum_0002:JNT").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("ReddrumMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            ReddrumObj.SetActive(true);

            FishObj_Loop = ReddrumObj.transform.Find("landing_Reddrum_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Reddrum_0002:JNT").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("ReddrumMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopReddrum()
    {
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        // Six segments of 3.2. Each Loop method uses its own pair, ranging from 5 to 8 segments
        // and 2.5 to 4.0 in length.
        SetRope(6, 3.2f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(false, 0f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 10f;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 10f;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 30f;
        UISet(1);
        SetName();
    }
    #endregion

    #region QuestingBigeyeTrevally 砂糖
    /// <summary>
    /// Setup for id 103. The first-use branch sets LowPostion 16.25 and the reactivation branch
    /// sets 14.25, so the value depends on whether the instance was cached.
    /// </summary>
    void FishingBigeyeTrevally()
    {
        if (BigeyeTrevallyObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/BigeyeTrevally").Completed += (obj) =>
            {
                BigeyeTrevallyObj = obj.Result;
                BigeyeTrevallyObj.transform.SetParent(FishList.transform, false);
                BigeyeTrevallyObj.name = "Reddrum";
                FishObj_Loop = BigeyeTrevallyObj.transform.Find("landing_BigeyeTrevally_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("BigeyeTrevally:JNT").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("BigeyeTrevallyMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 16.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            BigeyeTrevallyObj.SetActive(true);

            FishObj_Loop = BigeyeTrevallyObj.transform.Find("landing_BigeyeTrevally_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("BigeyeTrevally:JNT").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("BigeyeTrevallyMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopBigeyeTrevally()
    {
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        // Seven segments of 3.1 with text speed 40 for this fish.
        SetRope(7, 3.1f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(false, 0f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 10;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 10;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 40;
        UISet(1);
        SetName();
    }
    #endregion

    #region QuestingBlackhead 黑鯛
    /// <summary>
    /// Setup for id 104. Its loop step is split into LoopBlackhead for the rope and UIBlackhead for
    /// the display.
    /// </summary>
    void FishingBlackhead()
    {
        if (BlackheadObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Blackhead_seabream").Completed += (obj) =>
            {
                BlackheadObj = obj.Result;
                BlackheadObj.transform.SetParent(FishList.transform, false);
                BlackheadObj.name = "BlackHead";
                FishObj_Loop = BlackheadObj.transform.Find("landing_Blackhead_seabream_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Blackhead_seabream:JNT").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("blackheadMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            BlackheadObj.SetActive(true);

            FishObj_Loop = BlackheadObj.transform.Find("landing_Blackhead_seabream_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Blackhead_seabream:JNT").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("blackheadMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    /// <summary>
    /// Shows the catch display for the blackhead. LoopBlackhead passes a negative delay, so
    /// CameraMove skips activating UIFish, and this method sets the timing, effect level and name
    /// and activates UIFish itself.
    /// </summary>
    public void UIBlackhead()
    {
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 10;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 10;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 60;
        UISet(1);
        SetName();
        UIFish.SetActive(true);
    }

    public void LoopBlackhead()
    {
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(5, 2.8f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        // The delay of -1 fails the non-negative check in CameraMove, so the display stays hidden
        // until UIBlackhead is called. Move false keeps CanMove off.
        StartCoroutine(CameraMove(false, -1f));
    }

    #endregion

    #region QuestingPacificCod 太平洋真鱈魚
    /// <summary>
    /// Setup for id 105. The sub line first ends on a catch-point tag and is moved to a mouth tag
    /// in LoopPacificCod.
    /// </summary>
    void FishingPacificCod()
    {
        if (PacificCodObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/PacificCod").Completed += (obj) =>
            {
                PacificCodObj = obj.Result;
                PacificCodObj.transform.SetParent(FishList.transform, false);
                PacificCodObj.name = "PacificCod";
                FishObj_Loop = PacificCodObj.transform.Find("landing_PacificCod_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("PacificCod:JNT").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("PacificcodGet").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            PacificCodObj.SetActive(true);

            FishObj_Loop = PacificCodObj.transform.Find("landing_PacificCod_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("PacificCod:JNT").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("PacificcodGet").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.2f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopPacificCod()
    {
        // Retargets the sub line to the mouth tag before the main line takes the joint.
        SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("PacificcodMouse").transform;
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(6, 3.4f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
        // A delay of 0.5 shows the display half a second after the camera resets.
        StartCoroutine(CameraMove(false, 0.5f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 10;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 10;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 80;
        UISet(1);
        SetName();
    }
    #endregion

    #region QuestingCuttle 鎖管
    /// <summary>
    /// Setup for id 121. Its hierarchy uses rig and joint names that differ from the landing-loop
    /// pattern of the fish above.
    /// </summary>
    void FishingCuttle()
    {
        if (CuttleObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Cuttle").Completed += (obj) =>
            {
                CuttleObj = obj.Result;
                CuttleObj.transform.SetParent(FishList.transform, false);
                CuttleObj.name = "Cuttle";
                FishObj_Loop = CuttleObj.transform.Find("cuttle_rig").transform;
                FishObj_JNT = FishObj_Loop.Find("cuttle_jnt").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("CuttleMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 19.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            CuttleObj.SetActive(true);

            FishObj_Loop = CuttleObj.transform.Find("cuttle_rig").transform;
            FishObj_JNT = FishObj_Loop.Find("cuttle_jnt").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("CuttleMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 19.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopCuttle()
    {
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(6, 3.5f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
        // Move true enables LineControl.CanMove 2.5 seconds after the delay. With a delay of 1
        // that is 3.5 seconds after this call, and the display appears after 1 second.
        StartCoroutine(CameraMove(true, 1f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 2f;
        // Level 2 is used by ids 111, 112, 121, 122, 131, 132, 141 and 171.
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingGiantsquid 巨大魷魚
    /// <summary>
    /// Setup for id 122, with LowPostion 22.25.
    /// </summary>
    void FishingGiantsquid()
    {
        if (GiantsquidObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Giantsquid").Completed += (obj) =>
            {
                GiantsquidObj = obj.Result;
                GiantsquidObj.transform.SetParent(FishList.transform, false);
                GiantsquidObj.name = "Giantsquid";
                FishObj_Loop = GiantsquidObj.transform.Find("giantsquid_rig").transform;
                FishObj_JNT = FishObj_Loop.Find("Giantsquid_jnt").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("GiantsquidMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            GiantsquidObj.SetActive(true);

            FishObj_Loop = GiantsquidObj.transform.Find("giantsquid_rig").transform;
            FishObj_JNT = FishObj_Loop.Find("Giantsquid_jnt").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("GiantsquidMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopGiantsquid()
    {
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        // Seven segments of 3.4, with the display held for 20 and text speed 3.5.
        SetRope(7, 3.4f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
        StartCoroutine(CameraMove(true, 0.5f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 3.5f;
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingShark 鯊魚
    /// <summary>
    /// Shark setup only resolves the hierarchy. All variant work, including the tag lookup and the
    /// serial commands, is delegated to TextureSharkchange, which runs in the callback on first
    /// use.
    /// </summary>
    void FishingShark()
    {
        if (SharkObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Shark").Completed += (obj) =>
            {
                SharkObj = obj.Result;
                SharkObj.transform.SetParent(FishList.transform, false);
                SharkObj.name = "Shark";
                FishObj_Loop = SharkObj.transform.Find("landing_greatwhiteshark3_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("GreatWhiteShark_005:GreatWhiteShark_Jnt").transform;
                // Runs inside the callback so the variant is applied to the freshly instantiated
                // object.
                TextureSharkchange();
            };
        }
        else
        {
            SharkObj.SetActive(true);

            FishObj_Loop = SharkObj.transform.Find("landing_greatwhiteshark3_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("GreatWhiteShark_005:GreatWhiteShark_Jnt").transform;
            TextureSharkchange();
        }
    }
    void TextureSharkchange()
    {
        // Three variants. The base shark gets the base material, scale 19, mass 30 and LowPostion
        // 22.25. The small gold shark gets the gold material with the same numbers. The large gold
        // shark gets scale 24, mass 40 and LowPostion 25.25.
        if (!IsGoldShark)
        {
            FishObj_Loop.localScale = new Vector3(19f, 19f, 19f);
            SkinMaterial = SharkMaterial.Find(x => x.name == "GreatWhiteShark_BaseMap");
            // Assigning Renderer.material replaces this instance's material. A null result from
            // Find leaves the mesh with no material.
            _renderer = SharkObj.transform.Find("landing_greatwhiteshark3_LOOP").Find("GreatWhiteShark_005:GreatWhiteShark_Geo").Find("GreatWhiteShark_005:SK_GreatWhiteShark").transform.GetComponent<Renderer>();
            _renderer.material = SkinMaterial;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 30;
            // RotateFish reads Fishpid, so the 120 degree yaw is applied only for ids 142, 172 and
            // 173. Any other id leaves the rotation unchanged.
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("SharkMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else
        {
            if (!GoldSharkSize)
            {
                FishObj_Loop.localScale = new Vector3(19f, 19f, 19f);
                SkinMaterial = SharkMaterial.Find(x => x.name == "GreatWhiteShark_GoldMap");
                _renderer = SharkObj.transform.Find("landing_greatwhiteshark3_LOOP")
                .Find("GreatWhiteShark_005:GreatWhiteShark_Geo").Find("GreatWhiteShark_005:SK_GreatWhiteShark")
                .transform.GetComponent<Renderer>();
                _renderer.material = SkinMaterial;
                FishObj_JNT.GetComponent<Rigidbody>().mass = 30;
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("SharkMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            }
            else
            {
                FishObj_Loop.localScale = new Vector3(24f, 24f, 24f);
                SkinMaterial = SharkMaterial.Find(x => x.name == "GreatWhiteShark_GoldMap");
                _renderer = SharkObj.transform.Find("landing_greatwhiteshark3_LOOP")
                .Find("GreatWhiteShark_005:GreatWhiteShark_Geo").Find("GreatWhiteShark_005:SK_GreatWhiteShark")
                .transform.GetComponent<Renderer>();
                _renderer.material = SkinMaterial;
                FishObj_JNT.GetComponent<Rigidbody>().mass = 40;
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("SharkMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 25.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            }
        }
    }
    public void LoopShark()
    {
        // The large gold shark gets 8 segments and text speed 13. Every other shark gets 7
        // segments, with text speed 6 for the small gold shark and 12 for the base shark.
        if (IsGoldShark && GoldSharkSize)
        {
            // Turns the shark to a yaw of 70 before the line attaches, replacing the 120 set at
            // setup.
            RotateFish(false);
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(8, 3.5f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 1f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
            UIFish.GetComponent<DeletePattern>().TextSpeed = 13f;
            SetName();
            // Level 3 is used by ids 142, 151, 152 to 154, 172, 173, 191, 192 and 193.
            UISet(3);
        }
        else
        {
            RotateFish(false);
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(7, 3.5f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 1f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
            if (IsGoldShark)
            {
                UIFish.GetComponent<DeletePattern>().TextSpeed = 6f;
            }
            else
            {
                UIFish.GetComponent<DeletePattern>().TextSpeed = 12f;
            }
            SetName();
            UISet(3);
        }
    }
    #endregion

    #region QuestingOrca
    /// <summary>
    /// Setup for id 151. The first-use branch sets LowPostion 22.25 and the reactivation branch
    /// sets 17.25.
    /// </summary>
    void FishingOrca()
    {
        if (OrcaObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Orca").Completed += (obj) =>
            {
                OrcaObj = obj.Result;
                OrcaObj.transform.SetParent(FishList.transform, false);
                OrcaObj.name = "Orca";
                FishObj_Loop = OrcaObj.transform.Find("landing_orca_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Orca_001:Orca_Jnt").transform;
                // For id 151, RotateFish(true) sets yaw 180. The loop step turns the orca to 290.
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("Orca_Mouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            OrcaObj.SetActive(true);

            FishObj_Loop = OrcaObj.transform.Find("landing_orca_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Orca_001:Orca_Jnt").transform;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("Orca_Mouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 17.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopOrca()
    {
        // Yaw changes from 180 to 290 before the main line takes the joint.
        RotateFish(false);
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(7, 3.4f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
        StartCoroutine(CameraMove(true, 1f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 15f;
        SetName();
        UISet(3);
    }
    #endregion

    #region QuestingMantaray 蝠鰩
    /// <summary>
    /// Mantaray setup resolves the hierarchy and leaves the size-dependent work to
    /// TextureMantaraychange.
    /// </summary>
    void FishingMantaray()
    {
        if (MantarayObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Mantaray").Completed += (obj) =>
            {
                MantarayObj = obj.Result;
                MantarayObj.transform.SetParent(FishList.transform, false);
                MantarayObj.name = "Mantaray";
                FishObj_Loop = MantarayObj.transform.Find("landing_manta_ray_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("MantaRay_001:Manta_Ray_Jnt").transform;
                TextureMantaraychange();
            };
        }
        else
        {
            MantarayObj.SetActive(true);

            FishObj_Loop = MantarayObj.transform.Find("landing_manta_ray_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("MantaRay_001:Manta_Ray_Jnt").transform;
            TextureMantaraychange();
        }
    }

    void TextureMantaraychange()
    {
        // The small mantaray gets scale (12, 14, 12), the _B texture and mass 30. The large one
        // gets scale (15, 18, 15), the other texture and mass 40. Both use LowPostion 14.25.
        if (!MantaraySize)
        {
            FishObj_Loop.localScale = new Vector3(12f, 14f, 12f);
            SkinImage = MantarayTexture.Find(x => x.name == "mantaray_body_BaseMap_B");
            _renderer = MantarayObj.transform.Find("landing_manta_ray_LOOP").Find("MantaRay_001:Manta_Ray_Geo").Find("MantaRay_001:Manta_Ray").transform.GetComponent<Renderer>();
            // Reading Renderer.material creates a per-renderer copy, so changing its main texture
            // affects only this instance.
            _renderer.material.mainTexture = SkinImage;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 30;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("MantarayMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else
        {
            FishObj_Loop.localScale = new Vector3(15f, 18f, 15f);
            SkinImage = MantarayTexture.Find(x => x.name == "mantaray_body_BaseMap");
            _renderer = MantarayObj.transform.Find("landing_manta_ray_LOOP").Find("MantaRay_001:Manta_Ray_Geo").Find("MantaRay_001:Manta_Ray").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SkinImage;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 40;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("MantarayMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopMantaray()
    {
        // The small mantaray uses 5 segments of 2.7 and text speed 100. The large one uses 5
        // segments of 2.5 and text speed 1. Both show the display at once and enable CanMove.
        if (!MantaraySize)
        {
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(5, 2.7f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 0f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
            UIFish.GetComponent<DeletePattern>().TextSpeed = 100;
            UISet(2);
            SetName();
        }
        else
        {
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(5, 2.5f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 0f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
            UIFish.GetComponent<DeletePattern>().TextSpeed = 1f;
            UISet(2);
            SetName();
        }
    }
    #endregion

    #region QuestingDolphin 海豚
    /// <summary>
    /// Setup for id 171. The first-use branch sets LowPostion 22.25 and the reactivation branch
    /// sets 20.25.
    /// </summary>
    void FishingDolphin()
    {
        if (DolphinObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Dolphin").Completed += (obj) =>
            {
                DolphinObj = obj.Result;
                DolphinObj.transform.SetParent(FishList.transform, false);
                DolphinObj.name = "Dolphin";
                FishObj_Loop = DolphinObj.transform.Find("landing_dolphin3_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Dolphin_001:Dolphin_Jnt").transform;
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("DolphinMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            DolphinObj.SetActive(true);

            FishObj_Loop = DolphinObj.transform.Find("landing_dolphin3_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Dolphin_001:Dolphin_Jnt").transform;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("DolphinMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 20.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopDolphin()
    {
        // Seven segments of 3.4. Move true, so CanMove is enabled 2.5 seconds after the display
        // appears.
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(7, 3.4f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(true, 0f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 2f;
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingTuna 鮪魚
    /// <summary>
    /// Setup for id 132. RotateFish(true) gives it a yaw of 310.
    /// </summary>
    void FishingTuna()
    {
        if (TunaObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Tuna").Completed += (obj) =>
            {
                TunaObj = obj.Result;
                TunaObj.transform.SetParent(FishList.transform, false);
                TunaObj.name = "Tuna";
                FishObj_Loop = TunaObj.transform.Find("landing_tuna_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("Tuna_001:tuna_Jnt").transform;
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("TunaMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            TunaObj.SetActive(true);

            FishObj_Loop = TunaObj.transform.Find("landing_tuna_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("Tuna_001:tuna_Jnt").transform;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("TunaMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopTuna()
    {
        // For id 132, this turns the tuna to yaw 115 and also sets its world x to 601.5, keeping y
        // and z.
        RotateFish(false);
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(7, 2.8f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(true, 0f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 8f;
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingBluemarlin 藍劍魚
    /// <summary>
    /// Setup for id 141. RotateFish(true) gives it a yaw of 90.
    /// </summary>
    void FishingBlueMarlin()
    {
        if (BlueMarlinObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Bluemarlin").Completed += (obj) =>
            {
                BlueMarlinObj = obj.Result;
                BlueMarlinObj.transform.SetParent(FishList.transform, false);
                BlueMarlinObj.name = "BlueMarlin";
                FishObj_Loop = BlueMarlinObj.transform.Find("landing_bluemarlin_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("BlueMarlin_001:BlueMarlin_jnt").transform;
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("BluemarlinMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            BlueMarlinObj.SetActive(true);

            FishObj_Loop = BlueMarlinObj.transform.Find("landing_bluemarlin_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("BlueMarlin_001:BlueMarlin_jnt").transform;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("BluemarlinMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 22.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }
    public void LoopBlueMarlin()
    {
        // Turns the marlin from yaw 90 to 270 before attaching 8 segments of 3.4.
        RotateFish(false);
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(8, 3.4f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(true, 0f));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 7.5f;
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingPufferfish 氣泡魚
    /// <summary>
    /// Setup for id 131. The joint is a deformation root, not a named joint, and LowPostion is
    /// 16.25.
    /// </summary>
    void FishingPufferfish()
    {
        if (PufferfishObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Pufferfish").Completed += (obj) =>
            {
                PufferfishObj = obj.Result;
                PufferfishObj.transform.SetParent(FishList.transform, false);
                PufferfishObj.name = "Pufferfish";
                FishObj_Loop = PufferfishObj.transform.Find("Pufferfish_Swimming_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("pufferFish:DeformationSystem").transform;
                RotateFish(true);
                SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("PufferfishMouse").transform;
                LineTarget.GetComponent<LineControl>().LowPostion = 16.25f;
                LineTarget.GetComponent<LineControl>().FirstSet = true;
                LineTarget.GetComponent<LineControl>().Ispostion = true;
                SetSubRope(3, 3.3f);
                CameraY.transform.position = new Vector3(600, 0, 4);

                StartCoroutine(setprotocol());
            };
        }
        else
        {
            PufferfishObj.SetActive(true);

            FishObj_Loop = PufferfishObj.transform.Find("Pufferfish_Swimming_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("pufferFish:DeformationSystem").transform;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("PufferfishMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 16.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopPufferfish()
    {
        // For id 131, the pitch stays at 270 while the yaw moves from 0 to 110.
        RotateFish(false);
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(6, 3.0f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;

        StartCoroutine(CameraMove(true, 0));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 20;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 20;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 6.5f;
        UISet(2);
        SetName();
    }
    #endregion

    #region QuestingMega 巨口魷
    /// <summary>
    /// Setup for ids 191 and 192. The reactivation branch also renames the instance.
    /// </summary>
    void FishingMega()
    {
        if (MegaObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Mega").Completed += (obj) =>
            {
                MegaObj = obj.Result;
                MegaObj.transform.SetParent(FishList.transform, false);
                MegaObj.name = "Mega";
                FishObj_Loop = MegaObj.transform.Find("Mega_Loop").transform;
                FishObj_JNT = FishObj_Loop.Find("root").transform;
                TextureMegachange();
            };
        }
        else
        {
            MegaObj.SetActive(true);
            MegaObj.name = "Mega";
            FishObj_Loop = MegaObj.transform.Find("Mega_Loop").transform;
            FishObj_JNT = FishObj_Loop.Find("root").transform;
            TextureMegachange();
        }
    }

    void TextureMegachange()
    {
        // The small size uses scale 0.9 and mass 30, and the large uses 1.1 and 40. No material is
        // changed, and both use LowPostion 14.25.
        if (!MegaSize)
        {
            FishObj_Loop.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            FishObj_JNT.GetComponent<Rigidbody>().mass = 30;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("MegaMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else
        {
            FishObj_Loop.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            FishObj_JNT.GetComponent<Rigidbody>().mass = 40;
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("MegaMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 14.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopMega()
    {
        RotateFish(false);
        Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
        SetRope(5, 2.8f);
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
        // Move false keeps CanMove off, and the display uses level 3 with text speed 15.
        StartCoroutine(CameraMove(false, 0));
        UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
        UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
        UIFish.GetComponent<DeletePattern>().TextSpeed = 15;
        SetName();
        UISet(3);
    }
    #endregion

    #region QuestingWhale 鯨魚
    /// <summary>
    /// All four whale levels share this one prefab and cached instance. TextureWhalechange does the
    /// variant work and the serial commands.
    /// </summary>
    void FishingWhale()
    {
        if (WhaleObj == null)
        {
            Addressables.InstantiateAsync("Prefabs/Rightwhale").Completed += (obj) =>
            {
                WhaleObj = obj.Result;
                WhaleObj.transform.SetParent(FishList.transform, false);
                WhaleObj.name = "Rightwhale";
                FishObj_Loop = WhaleObj.transform.Find("landing_rightwhale_LOOP").transform;
                FishObj_JNT = FishObj_Loop.Find("RightWhale_001:RightWhale_Jnt").transform;
                TextureWhalechange();
            };
        }
        else
        {
            WhaleObj.SetActive(true);

            FishObj_Loop = WhaleObj.transform.Find("landing_rightwhale_LOOP").transform;
            FishObj_JNT = FishObj_Loop.Find("RightWhale_001:RightWhale_Jnt").transform;
            TextureWhalechange();
        }
    }

    void TextureWhalechange()
    {
        // Levels differ in material name, scale (6, 7, 7, 9), mass (30, then 35) and LowPostion
        // (25.25, except 29.25 for level 4). A level outside 1 to 4 sets nothing up and sends no
        // serial commands.
        if (WhaleLevel == 1)
        {
            FishObj_Loop.localScale = new Vector3(6f, 6f, 6f);
            SkinMaterial = WhaleMaterial.Find(x => x.name == "RightWhale_BaseMap");
            _renderer = WhaleObj.transform.Find("landing_rightwhale_LOOP").Find("RightWhale_001:RightWhale_Geo").Find("RightWhale_001:SK_RightWhale").transform.GetComponent<Renderer>();
            _renderer.material = SkinMaterial;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 30;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("whaleMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 25.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else if (WhaleLevel == 2)
        {
            FishObj_Loop.localScale = new Vector3(7f, 7f, 7f);
            SkinMaterial = WhaleMaterial.Find(x => x.name == "RightWhale_BaseMap");
            _renderer = WhaleObj.transform.Find("landing_rightwhale_LOOP").Find("RightWhale_001:RightWhale_Geo").Find("RightWhale_001:SK_RightWhale").transform.GetComponent<Renderer>();
            _renderer.material = SkinMaterial;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 35;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("whaleMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 25.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else if (WhaleLevel == 3)
        {
            FishObj_Loop.localScale = new Vector3(7f, 7f, 7f);
            SkinMaterial = WhaleMaterial.Find(x => x.name == "RightWhale_GoldMap");
            _renderer = WhaleObj.transform.Find("landing_rightwhale_LOOP").Find("RightWhale_001:RightWhale_Geo").Find("RightWhale_001:SK_RightWhale").transform.GetComponent<Renderer>();
            _renderer.material = SkinMaterial;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 35;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("whaleMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 25.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
        else if (WhaleLevel == 4)
        {
            FishObj_Loop.localScale = new Vector3(9f, 9f, 9f);
            SkinMaterial = WhaleMaterial.Find(x => x.name == "WhiteWhale_BaseMap");
            _renderer = WhaleObj.transform.Find("landing_rightwhale_LOOP").Find("RightWhale_001:RightWhale_Geo").Find("RightWhale_001:SK_RightWhale").transform.GetComponent<Renderer>();
            _renderer.material = SkinMaterial;
            FishObj_JNT.GetComponent<Rigidbody>().mass = 35;
            RotateFish(true);
            SubLine.GetComponent<RopeManager>().EndPoint = GameObject.FindWithTag("whaleMouse").transform;
            LineTarget.GetComponent<LineControl>().LowPostion = 29.25f;
            LineTarget.GetComponent<LineControl>().FirstSet = true;
            LineTarget.GetComponent<LineControl>().Ispostion = true;
            SetSubRope(3, 3.3f);
            CameraY.transform.position = new Vector3(600, 0, 4);

            StartCoroutine(setprotocol());
        }
    }

    public void LoopWhale()
    {
        // Level 1 uses 6 segments of 4.0 and text speed 20. Levels 2 and 3 use 6 segments of 3.8
        // with text speeds 25 and 30. Any other level, including 4, uses 8 segments of 3.3 and
        // text speed 45.
        if (WhaleLevel == 1)
        {
            RotateFish(false);
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(6, 4.0f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 1f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
            UIFish.GetComponent<DeletePattern>().TextSpeed = 20;
            SetName();
            UISet(3);
        }
        else if (WhaleLevel == 2 || WhaleLevel == 3)
        {
            RotateFish(false);
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(6, 3.8f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 1f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
            if (WhaleLevel == 2)
            {
                UIFish.GetComponent<DeletePattern>().TextSpeed = 25;
            }
            else
            {
                UIFish.GetComponent<DeletePattern>().TextSpeed = 30;
            }
            SetName();
            UISet(3);
        }
        else
        {
            RotateFish(false);
            Line.GetComponent<RopeManager>().EndPoint = FishObj_JNT;
            SetRope(8, 3.3f);
            FishObj_JNT.GetComponent<Rigidbody>().useGravity = true;
            StartCoroutine(CameraMove(true, 1f));
            UIFish.GetComponent<DeletePattern>().m_fDefaultTime = 30;
            UIFish.GetComponent<DeletePattern>().m_fDestoyTime = 30;
            UIFish.GetComponent<DeletePattern>().TextSpeed = 45;
            SetName();
            UISet(3);
        }
    }
    #endregion
    /// <summary>
    /// Turn true gives the pose used at setup, and false gives the pose used when the line
    /// attaches. Rotations are set in world space through Transform.rotation. Ids with no branch
    /// below leave the fish's rotation unchanged.
    /// </summary>
    public void RotateFish(bool Turn)
    {
        if (Fishpid == 111 || Fishpid == 112) //蝠鰩
        {
            if (Turn)
            {
                // The mantaray turns from yaw 180 at setup to 330 on attach.
                FishObj_Loop.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 330, 0f);
            }
        }
        else if (Fishpid == 171) //海豚
        {
            if (Turn)
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 170f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 120, 0f);
            }
        }
        else if (Fishpid == 141) //藍劍魚
        {
            if (Turn)
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 90f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 270, 0f);
            }
        }
        else if (Fishpid == 142 || Fishpid == 172 || Fishpid == 173) //鯊魚
        {
            if (Turn)
            {
                // The three shark ids share one pair of yaws: 120 at setup and 70 on attach.
                FishObj_Loop.rotation = Quaternion.Euler(0f, 120f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 70, 0f);
            }
        }
        else if (Fishpid == 151) //虎鯨
        {
            if (Turn)
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 290, 0f);
            }
        }
        else if (Fishpid == 131) //氣泡魚
        {
            if (Turn)
            {
                // The pufferfish is pitched 270 in both poses; only its yaw changes, from 0 to
                // 110.
                FishObj_Loop.rotation = Quaternion.Euler(270f, 0f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(270f, 110, 0f);
            }
        }
        else if (Fishpid == 132) //鮪魚
        {
            if (Turn)
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 310f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 115f, 0f);
                // The only position change in this method. It keeps y and z and places the tuna's
                // loop root at world x 601.5, near the camera's x of 600.
                FishObj_Loop.position = new Vector3(601.5f, FishObj_Loop.position.y, FishObj_Loop.position.z);
            }
        }
        else if (Fishpid == 152 || Fishpid == 153 || Fishpid == 154 || Fishpid == 193)//鯨魚
        {
            if (Turn)
            {
                // All whale ids, including 193, use yaw 345 at setup and 120 on attach.
                FishObj_Loop.rotation = Quaternion.Euler(0f, 345f, 0f);
            }
            else
            {
                FishObj_Loop.rotation = Quaternion.Euler(0f, 120, 0f);
            }
        }
    }
    private void UISet(int Level)
    {
        // Levels 1 to 3 each call one effect update. Any other value calls none.
        if (Level == 1)
        {
            UIFishEffect.UpdateEffectLevel1();
        }
        if (Level == 2)
        {
            UIFishEffect.UpdateEffectLevel2();
        }
        if (Level == 3)
        {
            UIFishEffect.UpdateEffectLevel3();
        }

    }

    private void SetName()
    {
        // Maps the id to a name texture and a unit. For example, 101 to 105 load fishname_01 to 05
        // with unit "g", 121 loads 08 with "kg", and 193 loads 23 with "Kg". Resources.Load
        // returns null for a missing path, which blanks the texture. An unmatched id leaves the
        // previous name in place.
        if (Fishpid == 101)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_01");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            // Transform.Find chains throw if the display hierarchy lacks these children. The unit
            // text pairs with the weight scaling in Kgremake, where ids 101 to 105 and 111 were
            // multiplied by 100.
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 102)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_02");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 103)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_03");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 104)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_04");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 105)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_05");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 193)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_23");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "Kg";
        }
        else if (Fishpid == 111)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_06");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "g";
        }
        else if (Fishpid == 112)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_07");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 171)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_18");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 172)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_19");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 173)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_20");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 131)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_10");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 132)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_11");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 141)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_12");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 142)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_13");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 151)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_14");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 152)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_15");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 153)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_16");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 154)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_17");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 121)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_08");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 122)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_09");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 191)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_21");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
        else if (Fishpid == 192)
        {
            SparkImage = Resources.Load<Texture2D>("Effect/Sources/texture/fishname_22");
            _renderer = UIFish.transform.Find("fishname_Name").transform.GetComponent<Renderer>();
            _renderer.material.mainTexture = SparkImage;
            UIFish.transform.Find("fishname_KG")
            .Find("Text_KG").GetComponent<TMPro.TextMeshPro>().text = "kg";
        }
    }

    private void SetRope(int Segments, float SegmentLength)
    {
        // Three separate GetComponent calls are made on the same RopeManager. IsFish stays true
        // until ObjMove clears it after a catch.
        Line.GetComponent<RopeManager>().Segments = Segments;
        Line.GetComponent<RopeManager>().SegmentLength = SegmentLength;
        Line.GetComponent<RopeManager>().IsFish = true;
    }

    private void SetSubRope(int Segments, float SegmentLength)
    {
        // Every setup passes 3 segments of 3.3, except the reactivation branch for id 105, which
        // passes 3.2.
        SubLine.GetComponent<RopeManager>().Segments = Segments;
        SubLine.GetComponent<RopeManager>().SegmentLength = SegmentLength;
        SubLine.GetComponent<RopeManager>().IsFish = true;
    }

    IEnumerator CameraMove(bool Move, float delayUI)
    {
        // Timeline from the start: the camera moves to z 0 at once; after the delay the display is
        // shown if the delay is not negative; one second later id 111 sets SmallMantaray; 1.5
        // seconds after that CanMove is raised when Move is true. With a delay of 0.5, the display
        // appears at 0.5 s and CanMove at 3.0 s.
        CameraY.transform.position = new Vector3(600, 0, 0);
        yield return Misc.YieldInstructionCache.WaitForSeconds(delayUI);
        if (delayUI >= 0f)
        {
            UIFish.SetActive(true);
        }
        yield return Misc.YieldInstructionCache.WaitForSeconds(1f);
        // Fishpid is read a second or more after the call, which works because IsFishing prevents
        // a new catch from changing the id meanwhile.
        if (Fishpid == 111)
        {
            UIFish.GetComponent<DeletePattern>().SmallMantaray = true;
        }
        yield return Misc.YieldInstructionCache.WaitForSeconds(1.5f);
        if (Move)
        {
            LineTarget.GetComponent<LineControl>().CanMove = true;
        }
    }

    public void EndEvent()
    {
        // The line target is stopped at once. Releasing the fish waits four seconds in ObjMove,
        // and IsFishing stays true until then.
        LineTarget.GetComponent<LineControl>().Ispostion = false;
        LineTarget.GetComponent<LineControl>().CanMove = false;
        StartCoroutine(ObjMove());
    }

    IEnumerator ObjMove()
    {
        // The rope flags are cleared only after the wait. The End method is then chosen by
        // Fishpid, and the first matching branch wins.
        yield return Misc.YieldInstructionCache.WaitForSeconds(4f);
        Line.GetComponent<RopeManager>().IsFish = false;
        SubLine.GetComponent<RopeManager>().IsFish = false;
        if (Fishpid == 152 || Fishpid == 153 || Fishpid == 154 || Fishpid == 193)
        {
            EndWhale();
        }
        else if (Fishpid == 101)
        {
            EndNumagarei();
        }
        else if (Fishpid == 102)
        {
            EndReddrum();
        }
        else if (Fishpid == 103)
        {
            EndBigeyeTrevally();
        }
        else if (Fishpid == 104)
        {
            EndBlackHead();
        }
        else if (Fishpid == 105)
        {
            EndPacificCod();
        }
        else if (Fishpid == 121)
        {
            EndCuttle();
        }
        else if (Fishpid == 122)
        {
            EndGiantsquid();
        }
        else if (Fishpid == 111 || Fishpid == 112)
        {
            EndMantaray();
        }
        else if (Fishpid == 191 || Fishpid == 192)
        {
            EndMega();
        }
        else if (Fishpid == 171)
        {
            EndDolphin();
        }
        else if (Fishpid == 131)
        {
            EndPufferfish();
        }
        else if (Fishpid == 132)
        {
            EndTuna();
        }
        else if (Fishpid == 141)
        {
            EndBlueMarlin();
        }
        else if (Fishpid == 142 || Fishpid == 172 || Fishpid == 173 || Fishpid == 191 || Fishpid == 192)
        {
            Endshark();
        }
        else if (Fishpid == 151)
        {
            EndOrca();
        }
    }

    private void EndWhale()
    {
        // Every End method keeps this order. Gravity is turned off, the fish component's SetPos
        // runs while the instance still exists, ReleaseInstance destroys the instance, the water
        // and main rope are reset, and IsFishing is cleared last so a new catch cannot start
        // part-way through.
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.transform.GetComponent<Whale>().SetPos();
        // ReleaseInstance destroys an object created by InstantiateAsync. The cached field then
        // compares equal to null, so the next whale catch instantiates again.
        Addressables.ReleaseInstance(WhaleObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndNumagarei()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Numagarei>().SetPos();
        Addressables.ReleaseInstance(NumagareiObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndReddrum()
    {
        // Unlike the other End methods, this one calls no SetPos on the fish component before
        // releasing.
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        Addressables.ReleaseInstance(ReddrumObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndBlackHead()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Blackhead>().SetPos();
        Addressables.ReleaseInstance(BlackheadObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndBigeyeTrevally()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<BigeyeTrevally>().SetPos();
        Addressables.ReleaseInstance(BigeyeTrevallyObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndPacificCod()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<PacificCod>().SetPos();
        Addressables.ReleaseInstance(PacificCodObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndCuttle()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Cuttle>().SetPos();
        Addressables.ReleaseInstance(CuttleObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndGiantsquid()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Giantsquid>().SetPos();
        Addressables.ReleaseInstance(GiantsquidObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndPufferfish()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Puferfish>().SetPos();
        Addressables.ReleaseInstance(PufferfishObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndMantaray()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Mantaray>().SetPos();
        Addressables.ReleaseInstance(MantarayObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndDolphin()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.GetComponent<Dolphin>().SetPos();
        Addressables.ReleaseInstance(DolphinObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndTuna()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.transform.GetComponent<Tuna>().SetPos();
        Addressables.ReleaseInstance(TunaObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void EndBlueMarlin()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.transform.GetComponent<BlueMarlin>().SetPos();
        Addressables.ReleaseInstance(BlueMarlinObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    private void Endshark()
    {
        // Used for ids 142, 172 and 173. All three share one cached shark instance.
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.transform.GetComponent<Shark>().SetPos();
        Addressables.ReleaseInstance(SharkObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }
    private void EndOrca()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        FishObj_JNT.transform.GetComponent<Orca>().SetPos();
        Addressables.ReleaseInstance(OrcaObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }
    private void EndMega()
    {
        FishObj_JNT.GetComponent<Rigidbody>().useGravity = false;
        // Used for ids 191 and 192, which share one cached instance.
        FishObj_JNT.transform.GetComponent<Mega>().SetPos();
        Addressables.ReleaseInstance(MegaObj);
        Water.SetActive(false);
        Line.GetComponent<RopeManager>().ResetRope();
        IsFishing = false;
    }

    public void TestPlus1()
    {
        // Only the counter and its label change. Nothing feeds this value back into the ropes, and
        // it has no lower or upper bound, so four presses of TestMinus1 from 3 give -1.
        Line1int++;
        Line1Text.text = Line1int.ToString();
    }

    public void TestPlus2()
    {
        // Rounding to two decimals after each step keeps float error from building up: 3.3f plus
        // 0.1f comes out slightly above 3.4, is rounded to 3.4, and is shown as "3.40".
        Line2float += 0.1f;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestPlus3()
    {
        // Whole-unit step; the value is rounded and shown with the same two-decimal format.
        Line2float += 1;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestPlus4()
    {
        // The smallest step. Rounding after each press keeps repeated 0.01 steps from drifting, so
        // 3.3 becomes 3.31 and then 3.32.
        Line2float += 0.01f;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestMinus1()
    {
        Line1int--;
        Line1Text.text = Line1int.ToString();
    }

    public void TestMinus2()
    {
        // Can go below zero, since nothing clamps the value.
        Line2float -= 0.1f;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestMinus3()
    {
        Line2float -= 1;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestMinus4()
    {
        Line2float -= 0.01f;
        Line2float = (float)Math.Round(Line2float, 2);
        Line2Text.text = Line2float.ToString("F2");
    }

    public void TestFish()
    {
        // Update picks the switch up on the next frame. It starts a catch with id 105 and a weight
        // of 500 from Kgremake(5, false), unless a catch is already running, in which case the
        // switch is cleared.
        PacificCodFishing = true;
        //氣泡魚131 121鐵販 巨大魷魚122  紅棍102 鮪魚132 真雕105
    }

    void SetDrag()
    {
        FishObj_JNT.GetComponent<Rigidbody>().drag = 0.8f;
    }
    IEnumerator setprotocol()
    {
        // Sends two fixed command strings to the serial-port singleton, 0.1 seconds apart. Because
        // this runs as a coroutine, the setup method that starts it returns before the second
        // string is sent.
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(LP1F)");
        yield return Misc.YieldInstructionCache.WaitForSeconds(0.1f);
        SingletonMono<UnitySerialPort>.instance.OnSendSerialData("(MT1F)");

    }
}
