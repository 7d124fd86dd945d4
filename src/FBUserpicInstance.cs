using UnityEngine;
using System.Collections;
using System.IO;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// Shows one leaderboard slot's profile picture, loading it from the shared in-memory cache, then
/// the on-disk PNG, and only then from the Graph API.
/// </summary>
public class FBUserpicInstance : MonoBehaviour
{
    public string ID                                   // entry point from FBUserpicManager to set our local ID
    {
        get
        {
            return iD;
        }
        set
        {
            iD = value;
            // An empty or null ID counts as "no ID", and the slot gets no file name and reads
            // nothing.
            bHasID = !string.IsNullOrEmpty(iD);         // do we have our own id?

            if (bHasID)
            {
                // The highlight is only raised here and is only cleared again in UpdateUserpic
                // when logged out, so a slot that gets another logged-in ID keeps the highlight.
                if (iD == Global.sFBCurrentlyLoggedID && iD != Global.sFBLeaderID)
                {
                    // we're currently logged in, this is us, but we're not #1 in the leaderboard!
                    Color tc = meshRenderer.material.GetColor("_HighlightedColor");
                    tc.a = 1;
                    meshRenderer.material.SetColor("_HighlightedColor", tc);
                    scoreText.color = Global.UIUserHighlightColor;
                }

                // Instances holding the same ID share one cache file, named after the ID.
                fileName = Path.Combine(Application.persistentDataPath, iD + ".png");
                ReadUserpic();
            }
            else
            {
                fileName = string.Empty;                // well, we don't have a valid ID, so why do we care about the file?
            }
        }
    }                                                   // gets or sets my (unique) ID from FB
    public bool Lerping { get => lerping; }             // is it expanding or contracting?

    public string iD;
    public Shader PictureShader;                        // shader used when we SHOW THE USERPIC
    public Shader NoPictureShader;                      // shader used if the userpic can't be read, or is not present
    /// <summary>
    /// Compared against Global.iDaysSinceLastUserpicUpdated with "&gt;", so 1 keeps a file for one
    /// full day and re-reads it on the second.
    /// </summary>
    public int cacheUpdateInterval;                     // how many days before reading a new picture? (1 = every day)
    public float animationSpeed = 8f;                   // how fast the leaderboard expands/shrinks
    float minLerpDist = 0.05f;                          // minimum lerp lenght to be performed
    public bool bHasID = false;                         // do we have an ID that corresponds to anyone?
    public bool bUserpicIsSilhouette;                   // true if a silhouette avatar is supplied by default by Fb (not shown)
    public GameObject Clone;                            // clone of our userpic. in our case, the pause button userpic
    public Vector3 ActivePos;                           // position we lerp to when leaderboard is expanded
    public Vector3 PassivePos;                          // position we lerp to when leaderboard is contracted
    public Text scoreText;
    float posDifference;                                // distance from activepos and passivepos
    [HideInInspector]public bool Active;                // am i active or not? (am I in ActivePos?)
    MeshRenderer meshRenderer;                          // our renderer
    bool bUserpicReadSuccessful = false;                // to check if we did pull out something from FB
    Texture2D myTexture;                                // the Texture downloaded from FB

    string fileName;                                    // our file name when stored in userpic cache
    bool lerping;                                       // are we currently lerping?
    public bool bReadingFromFB = false;                 // if we're reading from facebook, don't re/update shader since the picture isn't read
    FBUserpicManager uManager;                          // maintains information about scale/pos, calls contract/expand methods on all userpics
    public int order = 0;                               // used to decide the offset/render size of this userpic.
    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        fileName = string.Empty;
        uManager = _GM.instance.UserpicManager;
        // LoadImage resizes a placeholder texture to the file's real size. Each file read gets a
        // new one, so a texture shared through the cache is never written over.
        myTexture = new Texture2D(128, 128);
        myTexture.filterMode = FilterMode.Point;
    }
    // Use this for initialization
    void Start()
    {
        bHasID = !string.IsNullOrEmpty(iD);

        PassivePos = transform.position;                // our current position is the passive one

        Active = false;
        lerping = false;
        bReadingFromFB = false;
    }

    public void ReadUserpic()
    {
        bUserpicReadSuccessful = false;

        if (!bHasID)
            return;

        // Every path out of this method has to decrement this counter once the picture is in, or
        // bReadingFromFB is never cleared after a local file read.
        Global.iUserpicReadingCount++;
        _GM.instance.LogText.text += " *** Userpic " + iD + " Reading STARTED ***\n";

        // A cache hit skips the age check, so a cached texture stays in use until the cache is
        // cleared, however old the file is.
        if (Global.UserpicCache.ContainsKey(iD))
        {
            myTexture = Global.UserpicCache[iD];
            bUserpicReadSuccessful = true;
            Global.iUserpicReadingCount--;
            _GM.instance.LogText.text += " *** Userpic " + iD + " Reading ENDED *** CACHE HIT\n";
            UpdateUserpic();
        }
        else if (File.Exists(fileName))
        {
            // One global age counts for every file, so when it expires every userpic is fetched
            // again, not just the older ones.
            if (FileIsOld())
            {
                print(iD + " file exists, but it's too old, re-reading from FB...");
                ReReadFromFB();
                return;
            }

            print("File " + fileName + " exists! Reading data...");

                byte[] data = File.ReadAllBytes(fileName);
                myTexture = new Texture2D(128, 128);
                myTexture.filterMode = FilterMode.Point;
                if (myTexture.LoadImage(data))
                {
                    print(" SUCCESS!");
                    bUserpicReadSuccessful = true;
                    Global.iUserpicReadingCount--;
                _GM.instance.LogText.text += " *** Userpic " + iD + " Reading ENDED *** READ FROM LOCAL FILE\n";
                // Dictionary.Add throws if the ID is already cached, for example after a download
                // for the same ID has finished meanwhile.
                Global.UserpicCache.Add(iD, myTexture);
                    if (Global.iUserpicReadingCount == 0)
                    bReadingFromFB = false;
                    UpdateUserpic();
                }
                else
                {
                    print(" FAILED. Re-reading from FB...");
                    ReReadFromFB();
                }
        }
        else
        {
            ReReadFromFB();
        }
    }

    private void ReReadFromFB()
    {
        print(name + " Re Reading From FB...");
        bReadingFromFB = true;
        // insert the file name in the picture reading queue. if we need to read the same file more than once
        // (that is, multiple instances hold the same ID), it's useful to make sure the file is being downloaded once only
        // while other instances wait for it to be stored in the cache

        if (Global.PictureReadingQueue.Contains(iD))
        {
            // it's been requested - wait until it's there and call the filewrite/update again!

            _GM.instance.UserpicManager.StartCoroutine("WaitForCacheFill", this);

        }
        else
        {
            Global.PictureReadingQueue.Add(iD);
            string imageSize = Global.UPIC_SIZE.ToString();
            // Asks the Graph API for a square picture of UPIC_SIZE x UPIC_SIZE, 128 x 128 by
            // default.
            string pictureRequest = "/" + iD + "/picture?type=square&width=" + imageSize + "&height=" + imageSize;
            string requestedID = iD;
            FB.API(pictureRequest, HttpMethod.GET, result => PictureCallback(result, requestedID));
        }
    }

    public void Rescale()
    {
        // Each position below the leader shrinks geometrically: with 0.84, order 2 gives 0.84^2 =
        // 0.7056.
        float scale = Mathf.Pow(uManager.fUpicNonLeaderScale, order);
        transform.localScale = new Vector3(scale, scale, 1f);
        // The exponent is 1 / order: with the defaults, order 1 gives 1.7 + 1*(0.6 - 0.9) = 1.4
        // and order 3 gives 1.7 + 3*(0.6 - 0.9655) = 0.6. Only order > 0 calls this.
        ActivePos.x = PassivePos.x + uManager.fUpicInitialOffset + (order * (uManager.fUpicNonLeaderOffset - Mathf.Pow(uManager.fUpicNonLinearity, 1f / order)));
    }

    private void Update()
    {
        // Rescaling every frame keeps the slots in line with the manager's values when those
        // change at runtime.
        if(order > 0)
        {
            Rescale();
        }
    }

    public void UpdateUserpic()
    {
        // called when Userpic is loaded
        // pulls the appropriate shader to show the downloaded userpic.

        if (bReadingFromFB)
            return;                                     // we're reading this userpic from FB, so don't bother updating for now

        if (!FB.IsLoggedIn)
        {
            meshRenderer.material.shader = NoPictureShader;
            // Setting the ID property to empty also clears the file name, so the next login has to
            // assign the ID again.
            ID = string.Empty;
            if (order > 0)
            {
                Rescale();
            }
            Color tc = meshRenderer.material.GetColor("_HighlightedColor");
            tc.a = 0;
            meshRenderer.material.SetColor("_HighlightedColor", tc);
            return;
        }
        if (bUserpicReadSuccessful)
        {
            meshRenderer.material.shader = PictureShader;
            meshRenderer.material.mainTexture = myTexture;
            // The leader slot is found by its object name, and the manager appends the index to
            // that name, so a name holding "0" elsewhere would also match.
            if (name.Contains("0"))                         // leader picture
            {
                uManager.LeaderCup.material.mainTexture = myTexture;
            }



        }
        else
        {
            meshRenderer.material.shader = NoPictureShader;
        }
    }

    public void ExpandContract()
    {
        // The leader slot never moves, and only the slots below it slide out and in.
        if (order == 0)
        {
            return;
        }
        Active = !Active;                           // flip state. if we were active, now we're not, hence the contract lerp, and vice versa
        // Stopping the running lerp first lets a quick second tap reverse the movement from where
        // it currently is.
        StopCoroutine("ExpandContractLeaderboard"); // stop all other coroutines
        StartCoroutine("ExpandContractLeaderboard", Active);
    }

    IEnumerator ExpandContractLeaderboard(bool toActive)
    {
        Text tmpText = this.gameObject.transform.GetComponentInChildren<Text>();

        lerping = true;
        // The distance is measured from the current position, so a reversed lerp fades over the
        // distance that is still left.
        float dist = toActive ? Vector3.Distance(ActivePos, transform.position) : Vector3.Distance(PassivePos, transform.position);
        Vector3 targetPos = toActive ? ActivePos : PassivePos;
        float targetAlpha = toActive ? 1 : 0;
        float initialDist = dist;
        Color tmpCol = tmpText.color;

        while (dist > minLerpDist)
        {
            // lerp till we reach our target

            transform.position = Vector3.Lerp(transform.position, targetPos, animationSpeed * Time.unscaledDeltaTime);
            dist = Vector3.Distance(targetPos, transform.position);
            // The alpha follows the remaining distance: halfway to an expand target it is Lerp(1,
            // 0, 0.5) = 0.5.
            var tmpValue = Mathf.Lerp(targetAlpha, 1 - targetAlpha, Mathf.Abs(dist / initialDist));
            meshRenderer.material.SetFloat("_Alpha", tmpValue);
            tmpCol.a = tmpValue;
            tmpText.color = tmpCol;
            yield return null;
        }
        meshRenderer.material.SetFloat("_Alpha", targetAlpha);
        tmpCol.a = targetAlpha;
        tmpText.color = tmpCol;
        // Easing only comes within minLerpDist of the target, so the final values are forced here.
        transform.position = targetPos;                 // make sure that our final position is EXACTLY the target's!

        lerping = false;
    }

    public bool FileIsOld()
    {
        return Global.iDaysSinceLastUserpicUpdated > cacheUpdateInterval;
    }

    void PictureCallback(IGraphResult result, string requestedID)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            // The texture from the SDK is stored and cached under the ID that was asked for. It
            // takes the place of the preallocated one only if this slot still holds that ID.
            Texture2D texture = result.Texture;
            texture.filterMode = FilterMode.Point;
            byte[] bytes = texture.EncodeToPNG();
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, requestedID + ".png"), bytes);

            // update the last userpic update time if it's stored

            PlayerPrefs.SetString("LastUserpicUpdate", System.DateTime.Now.ToString());
            PlayerPrefs.Save();

            if (requestedID == iD)
            {
                myTexture = texture;
                bUserpicReadSuccessful = true;
            }
            Global.UserpicCache.Add(requestedID, texture);       // and store it in the cache!

            if (Clone != null)
            {
                Clone.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", myTexture);
            }

        }
        else
        {
            print("Error retrieving user picture: " + result.Error);
            _GM.instance.LogText.text += " *** Userpic " + requestedID + " Reading ERROR: " + result.Error + "\n";
            bUserpicReadSuccessful = false;
        }

        // This runs on success and on error alike, so waiting instances are released and the
        // counter stays balanced. After an error, waiters keep polling a cache that never gets the
        // ID.
        bReadingFromFB = false;
        Global.PictureReadingQueue.Remove(requestedID);
        Global.iUserpicReadingCount--;
        UpdateUserpic();
    }


}
