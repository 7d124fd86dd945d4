/*
 * Revive button: it shows while revives remain and, when clicked during play, spends one revive to
 * rebuild the stack of bags. After a click, two coroutines run at once. One stops the player,
 * lifts the bags, destroys and respawns them and restarts the walk on a real-time schedule; the
 * other fades the bags out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetPileButton : MonoBehaviour
{
    public ParticleSystem FeatherFX;

    private AudioSource sfx;
    private Material tmp;
    private MeshRenderer mesh;
    private BoxCollider2D col;

    void Start()
    {
        sfx = GetComponent<AudioSource>();
        mesh = GetComponent<MeshRenderer>();
        col = GetComponent<BoxCollider2D>();
        if (mesh && !col)     // must be an object with required prerequisites
            Debug.LogError("REVIVE BUTTON MUST HAVE MESH AND COLLIDER2D COMPONENTS!");

        StartCoroutine("ListenTheIcon");
    }

    /// <summary>
    /// Runs every frame: with no revives left the icon and collider are off; outside play or after
    /// a loss the icon shows at 0.2 alpha.
    /// </summary>
    private IEnumerator ListenTheIcon()
    {
        while (true)
        {
            bool showIcon = Global.iReviveCount > 0;
            bool iconTransparent = (!_GM.instance.bIsInGame || _GM.instance.bGameLost);

            Color tmpCol = mesh.material.color;
            tmpCol.a = (iconTransparent) ? 0.2f : 1f;
            mesh.material.color = tmpCol;

            mesh.enabled = showIcon;
            col.enabled = showIcon;
            yield return null;
        }
    }


    public void OnMouseDown()
    {
        // Blocked outside play, while reviving, after a loss, or in the tutorial except at step 3;
        // these return before claiming the frame's hit.
        if (
            (_GM.instance.tutorial.bActive && _GM.instance.tutorial.currentStep != 3) |
            !_GM.instance.bIsInGame |
            _GM.instance.bIsReviving |
            _GM.instance.bGameLost
          )
            return;

        _GM.instance.bButtonHitInThisFrame = true;

        // One revive per session: a second click claims the hit but does nothing.
        if (Global.iReviveCount <= 0 || _GM.instance.RevivesUsedPerSession > 0)
            return;

        if (_GM.instance.optionsMenu.bActive)
            _GM.instance.optionsButton.OnMouseDown();

        if (Global.bSoundActive)
            sfx.Play();

        FeatherFX.Play();
        // The remaining count is saved under the Revives key so it persists between sessions.
        Global.iReviveCount--;
        ++Global.iRevivesUsed;
        ++_GM.instance.RevivesUsedPerSession;
        PlayerPrefs.SetInt("Revives", Global.iReviveCount);
        PlayerPrefs.Save();

        StartCoroutine(StopWaitSpawn());
        StartCoroutine(Dissolve());
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }


    private void StopDonkey()
    {
        _GM.instance.DonkeyAnimator.SetBool("bIsWalking", false);
        _GM.instance.Donkey.VDir = Vector2.zero;
    }
    private void GoDonkey()
    {
        _GM.instance.DonkeyAnimator.SetBool("bIsWalking", true);
        _GM.instance.Donkey.VDir = _GM.instance.v2DonkeySpeedAfterStart;
    }

    public void DestroyStack()
    {
        // Loops over bags.Length but destroys bagsGO, so bagsGO needs at least as many entries.
        for (int i = 0; i < _GM.instance.bags.Length; ++i)
        {
            DestroyImmediate(_GM.instance.bagsGO[i]);
        }
    }
    public void AntigravStack()
    {
        for (int i = 0; i < _GM.instance.bags.Length; ++i)
        {
            // Negative gravity lifts the bags, higher indices faster: index 0 gets -6, index 2
            // gets -16; high drag keeps the rise slow.
            _GM.instance.bagsRB[i].gravityScale = -6f - i * 5f;
            _GM.instance.bagsRB[i].velocity = Vector2.zero;
            _GM.instance.bagsRB[i].drag = 40f;
            _GM.instance.bagsRB[i].angularDrag = 5f;
        }
    }

    /// <summary>
    /// Timeline in real time: lift at 0, destroy at 0.66 s, respawn at 0.99 s, walk again at 2.32
    /// s; bIsReviving blocks clicks throughout.
    /// </summary>
    private IEnumerator StopWaitSpawn()
    {
        _GM.instance.bIsReviving = true;
        StopDonkey();
        AntigravStack();

        yield return new WaitForSecondsRealtime(0.66f);
        DestroyStack();

        yield return new WaitForSecondsRealtime(0.33f);
        _GM.instance.bagSpawn.Spawn();

        yield return new WaitForSecondsRealtime(1.33f);
        GoDonkey();
        _GM.instance.bIsReviving = false;
    }

    private IEnumerator Dissolve()
    {
        float diss_time = 0.66f;
        float mult = 1;
        // The first bag's color is written to all bags with only alpha changed. Alpha drops from 1
        // toward 0 over roughly 0.66 s of scaled time, faster each frame as mult grows 5%, and is
        // then set to exactly 0.
        Color c = _GM.instance.bagsSMesh[0].material.color;
        while (diss_time > 0)
        {
            for (int i = 0; i < _GM.instance.bags.Length; ++i)
            {
                c.a = diss_time / 0.66f;
                _GM.instance.bagsSMesh[i].material.color = c;
            }
            diss_time -= Time.deltaTime * mult;
            mult *= 1.05f;
            yield return null;
        }

        for (int i = 0; i < _GM.instance.bags.Length; ++i)
        {
            c.a = 0;
            _GM.instance.bagsSMesh[i].material.color = c;
        }
    }
}
