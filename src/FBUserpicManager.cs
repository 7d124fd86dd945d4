using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// Creates the leaderboard slots, hands the "last update" age to the slots, and toggles all of them
/// together.
/// </summary>
public class FBUserpicManager : MonoBehaviour
{
    public GameObject UserpicInstancePrefab;            // our userpic prefab, that holds all the rendering data for userpool
    public MeshRenderer LeaderCup;                      // the leader cup with a sprite showing the leader's userpic
    public MeshRenderer WreathMesh;                     // shown if we're logged into FB

    public GameObject[] UserpicInstancesGO;             // the instances of the UserpicInstancePrefab, i.e. the leaderboard positions
    public FBUserpicInstance[] fbUserpicInstances;
    public Text[] fbScoresInstances;
    public int maxUsers = 4;
    public float fUpicNonLeaderScale = 0.84f;                // scale factor applied per position below the leader
    public float fUpicInitialOffset = 1.7f;
    public float fUpicNonLeaderOffset = 0.6f;
    public float fUpicNonLinearity = 0.9f;                  // extra offset to keep them visually pleasing when going over two digits
    bool bIsLeaderboardLerping;
    public bool bLeaderboardExpanded;
    public bool BIsLerping { get => bIsLeaderboardLerping; }

    void Awake()
    {      
    }

    // Use this for initialization
    void Start()
    {
        ReadPics();                                     // read them all in!
        WreathMesh.enabled = FB.IsLoggedIn;
    }

    void ReadPics()
    {
        UserpicInstancesGO = new GameObject[maxUsers];
        fbUserpicInstances = new FBUserpicInstance[maxUsers];
        fbScoresInstances = new Text[maxUsers];

        // instantiate all of them...

        for (int i = 0; i < maxUsers; i++)
        {
            Vector3 instPos = transform.position;
            // Each slot is placed slightly further back in z so that overlapping slots draw in a
            // fixed order.
            instPos.z += i * 0.2f;
            UserpicInstancesGO[i] = Instantiate(UserpicInstancePrefab, instPos, Quaternion.identity);
            UserpicInstancesGO[i].name += i;
            // Slot 0, the leader, is not added to the options menu icons, and the others fill them
            // in reverse, with index maxUsers-1-i.
            if (i>0)
            {
                _GM.instance.optionsMenu.PlayerIcons[maxUsers - 1 - i] = UserpicInstancesGO[i];
            }
            fbUserpicInstances[i] = UserpicInstancesGO[i].GetComponent<FBUserpicInstance>();
            // This ActivePos is overwritten by Rescale every frame for i > 0 and is only used as
            // is by slot 0, which never lerps.
            fbUserpicInstances[i].ActivePos = new Vector3(instPos.x + i * 5, instPos.y, instPos.z);
            fbUserpicInstances[i].order = i;
            if (i == 0)
            {
                // The leader slot cannot be tapped, since ExpandContract ignores order 0 anyway.
                UserpicInstancesGO[i].GetComponent<CircleCollider2D>().enabled = false;

            }

            fbScoresInstances[i] = UserpicInstancesGO[i].transform.GetComponentInChildren<Text>();
            fbScoresInstances[i].text = string.Empty;
        }

        // read the last userpic update date, if there is none we take now. it gets stored once we have loaded succesfully!

        var tmpOldDateString = PlayerPrefs.GetString("LastUserpicUpdate", System.DateTime.Now.ToString());
        var tmpDateTime = System.DateTime.Parse(tmpOldDateString);
        // TimeSpan.Days counts whole days only: 47 hours gives 1.
        Global.iDaysSinceLastUserpicUpdated = System.DateTime.Now.Subtract(tmpDateTime).Days;
    }

    public void UpdatePics()
    {
        // call this internally if we press login. picture availability changes when user changes!
        WreathMesh.enabled = FB.IsLoggedIn;
        for (int i = 0; i < maxUsers; i++)
        {
            fbUserpicInstances[i].UpdateUserpic();
            UserpicInstancesGO[i].SetActive(FB.IsLoggedIn);

            if (!FB.IsLoggedIn)
            {
                fbScoresInstances[i].text = string.Empty;
            }
        }
    }

    public void ExpandContractPics()
    {
        // calls Expand Contract on all instances!
        for (int i = 0; i < maxUsers; i++)
        {
            fbUserpicInstances[i].ExpandContract();
        }
        // The flag flips even while slots are mid-lerp, and each slot keeps its own Active state.
        bLeaderboardExpanded = !bLeaderboardExpanded;
    }


    IEnumerator WaitForCacheFill(FBUserpicInstance instanceToWait)
    {
        print("!!!!COROUTINE STARTED. WAITING FOR ID IN THE CACHE: " + instanceToWait.iD);
        // Polls once per frame and has no timeout, so it only ends if some download stores this
        // ID.
        while (!Global.UserpicCache.ContainsKey(instanceToWait.iD))
        {
            yield return null;
        }
        print("!!!!COROUTINE DONE. ID " + instanceToWait.iD + " IS IN THE CACHE!");
        Global.PictureReadingQueue.Remove(instanceToWait.iD);
        // The flag is cleared before re-reading so that the cache hit in ReadUserpic can update
        // the shader.
        instanceToWait.bReadingFromFB = false;
        instanceToWait.ReadUserpic();
    }
}
